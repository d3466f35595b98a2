// Stand-in for the Unity engine's scene manager (not on any registry here, and it can't run
// here): the build settings are the scenes the host added with Host.AddScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Host.scenes.Count;

        public static Scene GetActiveScene() => Host.activeScene;

        /// <summary>Loads at the end of the frame; called between frames, at once.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.RequestLoad(sceneBuildIndex);

        public static void LoadScene(string sceneName) => Host.RequestLoad(Host.scenes.FindIndex(s => s.name == sceneName));
    }
}
