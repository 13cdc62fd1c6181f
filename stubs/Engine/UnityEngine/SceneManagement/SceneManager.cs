// Stand-in for UnityEngine.SceneManagement: LoadScene(Async) runs, at the end of the frame, the setup the host registered with Engine.RegisterScene;
// an additive load adds the scene's objects to those there, UnloadSceneAsync takes them away.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public bool isLoaded
        {
            get { return !string.IsNullOrEmpty(name); }
        }

        // The active scene's root objects (those kept with DontDestroyOnLoad are in no scene).
        public GameObject[] GetRootGameObjects()
        {
            return Engine.Roots().FindAll(go => !go.m_DontDestroyOnLoad).ToArray();
        }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestSceneLoad(sceneName, null);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.RequestSceneLoad(sceneName, null, mode == LoadSceneMode.Additive);
        }

        // Done at the end of the frame.
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            Engine.RequestSceneUnload(sceneName, operation);
            return operation;
        }

        // Done at the end of the frame that loads the scene.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            Engine.RequestSceneLoad(sceneName, operation);
            return operation;
        }

        public static Scene GetActiveScene()
        {
            var scene = new Scene();
            scene.name = Engine.ActiveSceneName;
            return scene;
        }
    }
}
