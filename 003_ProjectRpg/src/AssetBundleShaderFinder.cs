using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the character shaders. Shaders that came with the asset bundles are looked up by name
/// once and kept, so later calls do not search again.
/// </summary>
public static class AssetBundleShaderFinder
{
    public enum ShaderType
    {
        CharacterDefault,
        CharacterFade,
    }

    private static readonly Dictionary<ShaderType, string> s_shaderNames = new Dictionary<ShaderType, string>
    {
        { ShaderType.CharacterDefault, "ProjectRpg/Character/Default" },
        { ShaderType.CharacterFade, "ProjectRpg/Character/Fade" },
    };

    private static readonly Dictionary<ShaderType, Shader> s_shaders = new Dictionary<ShaderType, Shader>();

    /// <summary>
    /// Null when no shader of that name is loaded; a miss is not kept, so a later call after the
    /// bundles have loaded finds it.
    /// </summary>
    public static Shader ShaderFind(ShaderType type)
    {
        Shader shader;
        if (s_shaders.TryGetValue(type, out shader) && shader != null)
        {
            return shader;
        }

        string shaderName;
        if (s_shaderNames.TryGetValue(type, out shaderName) == false)
        {
            DalnoTix.LogError("not found shader name : " + type);
            return null;
        }

        shader = Shader.Find(shaderName);
        if (shader == null)
        {
            DalnoTix.LogError("not found shader : " + shaderName);
            return null;
        }

        s_shaders[type] = shader;
        return shader;
    }
}
