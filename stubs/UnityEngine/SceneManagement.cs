// Stand-in for Unity's scene manager: a load happens at the end of the frame; no scene files, the start's
// Host.SceneBuilder makes each scene's objects. Only the scenes the start names in Host.ScenesInBuild load.
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene s_Active;
        static (string name, LoadSceneMode mode, AsyncOperation op, int frames)? s_Pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => s_Active;
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (InBuild(sceneName)) s_Pending = (sceneName, mode, null, 0);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!InBuild(sceneName)) return null;
            var op = new AsyncOperation();
            s_Pending = (sceneName, mode, op, 1);
            return op;
        }

        /// <summary>As Unity does, a scene not in the build is refused with a logged error and nothing loads.</summary>
        static bool InBuild(string sceneName)
        {
            if (Host.ScenesInBuild.Contains(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }

        /// <summary>An asynchronous load reports progress for one frame, then loads like LoadScene.</summary>
        internal static void EndOfFrame()
        {
            if (s_Pending == null) return;
            var p = s_Pending.Value;
            if (p.frames > 0)
            {
                p.op.progress = 0.9f;
                s_Pending = (p.name, p.mode, p.op, p.frames - 1);
                return;
            }
            s_Pending = null;
            if (p.mode == LoadSceneMode.Single) s_Active = new Scene { name = p.name };
            Engine.LoadScene(p.name, p.mode);
            if (p.op != null)
            {
                p.op.progress = 1;
                p.op.isDone = true;
            }
            sceneLoaded?.Invoke(new Scene { name = p.name }, p.mode);
        }
    }
}
