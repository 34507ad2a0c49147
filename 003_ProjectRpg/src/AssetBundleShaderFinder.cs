using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

/// <summary>
/// Finds the character shaders, which ship in the asset bundles rather than in the build, so
/// Shader.Find cannot see them. Each type is looked up by its name once and then kept.
/// </summary>
public static class AssetBundleShaderFinder
{
	public enum ShaderType
	{
		CharacterDefault,
		CharacterFade,
	}

	private static readonly Dictionary<ShaderType, Shader> s_shaders = new Dictionary<ShaderType, Shader>();

	/// <summary>
	/// Returns null while no bundle holds the shader; a miss is not kept, so a later call after the
	/// download tries again.
	/// </summary>
	public static Shader ShaderFind(ShaderType type)
	{
		Shader shader;
		if (s_shaders.TryGetValue(type, out shader) && shader != null)
		{
			return shader;
		}

		shader = AssetBundleManager.LoadAsset<Shader>(type.ToString());
		if (shader != null)
		{
			s_shaders[type] = shader;
		}
		return shader;
	}
}
