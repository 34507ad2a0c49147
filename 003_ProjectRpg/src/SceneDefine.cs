/// <summary>
/// Build indexes of scenes that are not game scenes of their own.
/// </summary>
public static class SceneDefine
{
    public enum SceneIndex
    {
        /// <summary>
        /// The scene the application closes into. It is not among the built scenes, so no loaded
        /// scene has its index (-1 is "no scene", so this is -2); while it were active no singleton
        /// would be handed out.
        /// </summary>
        Main = -2,
    }
}
