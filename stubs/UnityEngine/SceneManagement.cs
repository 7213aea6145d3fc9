// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and
// UnityEngine.AsyncOperation: loading a scene destroys every live root object not kept with
// DontDestroyOnLoad, makes it the active scene and raises sceneLoaded (where the host builds
// the scene); behaviours created by the handlers get Awake/OnEnable once all handlers returned.
// An asynchronous load activates at the end of a frame once allowSceneActivation is true.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;

        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : 0.9f;
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal string m_Name;

        public string name => m_Name;
    }

    public static class SceneManager
    {
        static Scene active;
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => Activate(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            pending.Add(op);
            return op;
        }

        internal static void ActivatePending()
        {
            while (pending.Count > 0 && pending[0].allowSceneActivation)
            {
                AsyncOperation op = pending[0];
                pending.RemoveAt(0);
                Activate(op.sceneName);
                op.isDone = true;
            }
        }

        static void Activate(string sceneName)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy && Engine.IsLive(go))
                    Engine.DestroyNow(go);
            active = new Scene { m_Name = sceneName };
            Engine.suspend++;
            try
            {
                sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            }
            finally
            {
                Engine.suspend--;
            }
            Engine.RunDeferred();
        }
    }
}
