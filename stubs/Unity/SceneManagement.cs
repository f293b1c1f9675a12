// Stand-in for the Unity engine (not rebuilt here): SceneManager.LoadScene by build index.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the current frame (or at the start of the next Engine.Frame when called between frames).
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
    }
}
