// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here): scenes are the builders the host
// registered with Engine.RegisterScene; a load takes effect at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name => Engine.ActiveSceneName;
        public int buildIndex => Engine.ActiveSceneIndex;
        /// <summary>
        /// Always true, as is IsValid, even for a default Scene, which Unity reports as invalid and
        /// not loaded.
        /// </summary>
        public bool isLoaded => true;
        public bool IsValid() => true;
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(Engine.SceneHandle);
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName, -1);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(null, sceneBuildIndex);
        /// <summary>
        /// The mode is ignored, so Additive replaces the scene here, unlike Unity, which keeps the
        /// scenes already loaded.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Async(() => LoadScene(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Async(() => LoadScene(sceneBuildIndex));
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName);

        static AsyncOperation Async(Action load)
        {
            load();
            var op = new AsyncOperation();
            loading = op;
            return op;
        }
        static AsyncOperation loading;

        internal static void RaiseSceneLoaded()
        {
            loading?.MarkDone();
            loading = null;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}
