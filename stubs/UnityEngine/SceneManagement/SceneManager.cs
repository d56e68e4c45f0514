// Stand-in for the Unity engine: SceneManager. A scene is built by the host's registered builder; a
// load takes effect at the start of the next frame, after which sceneLoaded is raised.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        private readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name
        {
            get { return data == null ? null : data.name; }
        }

        public bool isLoaded
        {
            get { return data != null && data.isLoaded; }
        }

        public int handle
        {
            get { return data == null ? 0 : data.handle; }
        }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static int sceneCount
        {
            get { return Runtime.scenes.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Runtime.activeScene);
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(Runtime.scenes[index]);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Runtime.QueueSceneWork(() => Runtime.LoadSceneNow(sceneName, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Runtime.HasScene(sceneName))
            {
                Debug.LogError(string.Format("Scene '{0}' couldn't be loaded because it has not been added to the build settings.", sceneName));
                return null;
            }
            var operation = new AsyncOperation();
            Runtime.QueueSceneWork(() =>
            {
                Runtime.LoadSceneNow(sceneName, mode);
                operation.Complete();
            });
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var scene = Runtime.scenes.Find(s => s.name == sceneName);
            if (scene == null)
            {
                Debug.LogError(string.Format("Scene '{0}' is not loaded.", sceneName));
                return null;
            }
            var operation = new AsyncOperation();
            Runtime.QueueSceneWork(() =>
            {
                Runtime.UnloadNow(scene);
                operation.Complete();
            });
            return operation;
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void RaiseSceneUnloaded(Scene scene)
        {
            sceneUnloaded?.Invoke(scene);
        }

        internal static void ClearHandlers()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
