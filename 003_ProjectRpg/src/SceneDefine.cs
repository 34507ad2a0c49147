/// <summary>
/// Build indexes of scenes that are not game scenes of their own.
/// </summary>
public static class SceneDefine
{
    public enum SceneIndex
    {
        /// <summary>
        /// The scene the application closes into; it comes after the last SceneName scene. No
        /// singleton is handed out while it is active.
        /// </summary>
        Main = 7,
    }
}
