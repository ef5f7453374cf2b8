// Stand-in for the Unity engine's SceneManager: scene files do not exist, so loading a scene destroys
// the objects of the one before (not those kept with DontDestroyOnLoad), makes it the active scene
// and raises sceneLoaded; code subscribed there creates what the scene holds.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "" };
        static string pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        // As in the engine, the load completes at the start of the next frame.
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            string sceneName = pending;
            pending = null;
            foreach (GameObject root in GameObject.roots.ToArray())
            {
                if (!root.keepOnLoad)
                {
                    root.DestroyNow();
                }
            }
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = new Scene { name = "" };
            pending = null;
            sceneLoaded = null;
        }
    }
}
