// Stand-in for the Unity engine: the player loop that the host drives. It keeps the scenes, the
// object lifecycle (Awake, OnEnable, Start, Update..., OnDisable, OnDestroy), coroutines, deferred
// destruction, scene loading through the host's scene builders and prefabs from its prefab builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    /// <summary>A loaded scene: its name and root objects.</summary>
    internal sealed class SceneData
    {
        private static int nextHandle;

        public readonly int handle = ++nextHandle;
        public string name;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public static class Runtime
    {
        public const float FrameSeconds = 1f / 60f;

        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene;
        private static SceneData dontDestroyScene;
        private static SceneData buildTarget;

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Component> deferred = new List<Component>();
        private static readonly List<Action> pendingSceneWork = new List<Action>();
        private static int deferDepth;
        private static int assetDepth;
        private static int frame;
        private static readonly Dictionary<Component, List<string>> guiLabels = new Dictionary<Component, List<string>>();
        private static Component calling;

        /// <summary>Every message Debug writes; by default they go to standard error.</summary>
        public static event Action<LogType, string> LogReceived;

        /// <summary>True once the game called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The folder that Resources.Load reads (src/Resources, copied beside the program).</summary>
        public static string ResourcesPath { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Starts a fresh engine on the given data folder (Application.persistentDataPath), after ending
        /// the last run; the scene and prefab builders are registered afresh.
        /// </summary>
        public static void Reset(string persistentDataPath)
        {
            Shutdown();
            sceneBuilders.Clear();
            prefabBuilders.Clear();
            Time.Reset();
            Input.Reset();
            AndroidActivity.Reset();
            Application.Reset(persistentDataPath);
            PlayerPrefs.Reload();
            Resources.Reset();
            AssetBundle.UnloadAllAssetBundles(true);
            QualitySettings.SetQualityLevel(5, false);
            Rendering.GraphicsSettings.renderPipelineAsset = null;
            dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
            activeScene = new SceneData { name = "Untitled", isLoaded = true };
            scenes.Add(activeScene);
        }

        /// <summary>Ends the run as the player does on quitting: OnApplicationQuit sent, preferences saved, every object destroyed.</summary>
        public static void Shutdown()
        {
            if (Application.persistentDataPath != null)
            {
                CallAll("OnApplicationQuit");
                PlayerPrefs.Save();
            }
            foreach (var scene in scenes.ToArray())
            {
                UnloadNow(scene);
            }
            if (dontDestroyScene != null)
            {
                UnloadNow(dontDestroyScene);
            }
            foreach (var prefab in prefabs.Values)
            {
                DestroyNow(prefab);
            }
            scenes.Clear();
            prefabs.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            deferred.Clear();
            guiLabels.Clear();
            pendingSceneWork.Clear();
            deferDepth = 0;
            assetDepth = 0;
            frame = 0;
            buildTarget = null;
            QuitRequested = false;
            SceneManager.ClearHandlers();
            Application.persistentDataPath = null;
        }

        public static void RegisterScene(string name, Action build)
        {
            sceneBuilders[name] = build;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabBuilders[path] = build;
        }

        internal static bool HasScene(string name)
        {
            return sceneBuilders.ContainsKey(name);
        }

        /// <summary>Runs frames of 1/60 s for the given simulated seconds.</summary>
        public static void Run(float seconds)
        {
            for (var i = 0; i < Mathf.RoundToInt(seconds / FrameSeconds) && !QuitRequested; i++)
            {
                Frame(FrameSeconds);
            }
        }

        /// <summary>One frame: scene loads, Start, fixed steps, Update, coroutines, LateUpdate, OnGUI, end of frame, destroys.</summary>
        public static void Frame(float seconds)
        {
            frame++;
            Networking.UnityWebRequest.AwaitTransfers();
            Time.Advance(seconds);
            foreach (var work in pendingSceneWork.ToArray())
            {
                pendingSceneWork.Remove(work);
                work();
            }
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.BeginFixedStep();
                CallAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                ResumeCoroutines(c => c.waitingFor is WaitForFixedUpdate);
                Time.EndFixedStep();
                RunStarts();
            }
            CallAll("Update");
            ResumeCoroutines(c => c.waitFrame < frame && IsDue(c));
            CallAll("LateUpdate");
            guiLabels.Clear();
            // OnGUI runs once per frame here and gets no event, while Unity calls it several times
            // per frame (at least once for the layout event and once for the repaint event), so
            // each behaviour's label list holds what a single pass drew.
            CallAll("OnGUI");
            ResumeCoroutines(c => c.waitingFor is WaitForEndOfFrame);
            for (var i = 0; i < destroyQueue.Count; i++)
            {
                if (destroyQueue[i].Value <= Time.time)
                {
                    var obj = destroyQueue[i].Key;
                    destroyQueue.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
        }

        /// <summary>The labels that the behaviour's OnGUI drew in the last frame (GUI.Label records them for the behaviour being called).</summary>
        public static IReadOnlyList<string> GuiLabels(Component component)
        {
            List<string> labels;
            return guiLabels.TryGetValue(component, out labels) ? labels : (IReadOnlyList<string>)new string[0];
        }

        internal static void DrawLabel(string text)
        {
            List<string> labels;
            if (calling == null)
            {
                return;
            }
            if (!guiLabels.TryGetValue(calling, out labels))
            {
                guiLabels[calling] = labels = new List<string>();
            }
            labels.Add(text);
        }

        internal static void Log(LogType type, string message)
        {
            if (LogReceived != null)
            {
                LogReceived(type, message);
            }
            else
            {
                Console.Error.WriteLine("[{0}] {1}", type, message);
            }
        }

        internal static void QueueSceneWork(Action work)
        {
            pendingSceneWork.Add(work);
        }

        // ----- objects -----

        internal static void RegisterNew(GameObject gameObject)
        {
            if (assetDepth > 0)
            {
                gameObject.isAsset = true;
                return;
            }
            gameObject.sceneData = buildTarget ?? activeScene;
            gameObject.sceneData.roots.Add(gameObject);
        }

        internal static Component CreateComponent(GameObject gameObject, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = gameObject;
            gameObject.components.Add(component);
            var behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                behaviours.Add(behaviour);
            }
            return component;
        }

        /// <summary>Adding a RectTransform replaces the object's Transform, keeping its place in the hierarchy.</summary>
        internal static RectTransform ReplaceTransform(GameObject gameObject)
        {
            var old = gameObject.transformComponent;
            var replacement = new RectTransform { owner = gameObject, parentTransform = old.parentTransform };
            replacement.localPosition = old.localPosition;
            replacement.localRotation = old.localRotation;
            replacement.localScale = old.localScale;
            replacement.children.AddRange(old.children);
            old.children.ForEach(child => child.parentTransform = replacement);
            if (old.parentTransform != null)
            {
                var siblings = old.parentTransform.children;
                siblings[siblings.IndexOf(old)] = replacement;
            }
            gameObject.components[gameObject.components.IndexOf(old)] = replacement;
            gameObject.transformComponent = replacement;
            old.destroyed = true;
            return replacement;
        }

        internal static void ComponentAdded(Component component)
        {
            if (deferDepth > 0)
            {
                deferred.Add(component);
            }
            else if (component.gameObject.activeInHierarchy)
            {
                AwakeAndEnable(component);
            }
        }

        internal static void Reparent(Transform transform, Transform parent)
        {
            var gameObject = transform.gameObject;
            var scene = transform.root.gameObject.sceneData;
            if (transform.parentTransform == null)
            {
                scene?.roots.Remove(gameObject);
            }
            else
            {
                transform.parentTransform.children.Remove(transform);
            }
            transform.parentTransform = parent;
            gameObject.sceneData = null;
            if (parent == null)
            {
                if (!gameObject.isAsset)
                {
                    gameObject.sceneData = scene ?? activeScene;
                    gameObject.sceneData.roots.Add(gameObject);
                }
            }
            else
            {
                parent.children.Add(transform);
            }
        }

        internal static void KeepAcrossLoads(GameObject root)
        {
            if (root.sceneData != null && root.sceneData != dontDestroyScene)
            {
                root.sceneData.roots.Remove(root);
                root.sceneData = dontDestroyScene;
                dontDestroyScene.roots.Add(root);
            }
        }

        internal static IEnumerable<Transform> Subtree(Transform transform, bool activeOnly)
        {
            if (activeOnly && !transform.gameObject.activeInHierarchy)
            {
                yield break;
            }
            yield return transform;
            foreach (var child in transform.children.ToArray())
            {
                foreach (var descendant in Subtree(child, activeOnly))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>The root objects of the loaded scenes, then those kept across loads.</summary>
        public static List<GameObject> Roots()
        {
            var roots = new List<GameObject>();
            scenes.ForEach(scene => roots.AddRange(scene.roots));
            roots.AddRange(dontDestroyScene.roots);
            return roots;
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (var root in Roots())
            {
                foreach (var transform in Subtree(root.transform, false))
                {
                    yield return transform.gameObject;
                }
            }
        }

        internal static List<GameObject> FindActiveGameObjects(Predicate<GameObject> match)
        {
            var result = new List<GameObject>();
            foreach (var gameObject in AllGameObjects())
            {
                if (gameObject.activeInHierarchy && match(gameObject))
                {
                    result.Add(gameObject);
                }
            }
            return result;
        }

        internal static GameObject FindGameObject(string path)
        {
            var parts = path.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var gameObject in FindActiveGameObjects(go => go.name == parts[0]))
            {
                if (path.StartsWith("/") && gameObject.transform.parent != null)
                {
                    continue;
                }
                var found = parts.Length == 1 ? gameObject.transform : gameObject.transform.Find(parts[1]);
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            var result = new List<Object>();
            foreach (var gameObject in AllGameObjects())
            {
                if (!includeInactive && !gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(gameObject))
                {
                    result.Add(gameObject);
                }
                result.AddRange(gameObject.GetComponents(type));
            }
            return result;
        }

        internal static List<T> ComponentsOf<T>(GameObject gameObject)
        {
            var result = new List<T>();
            foreach (var component in gameObject.components)
            {
                if (component is T match && !component.destroyed)
                {
                    result.Add(match);
                }
            }
            return result;
        }

        internal static List<T> ComponentsInChildren<T>(GameObject gameObject, bool includeInactive, bool firstOnly, Type type = null)
        {
            var result = new List<T>();
            foreach (var transform in Subtree(gameObject.transform, !includeInactive))
            {
                foreach (var component in transform.gameObject.components)
                {
                    if (!component.destroyed && (type == null ? component is T : type.IsInstanceOfType(component)))
                    {
                        result.Add((T)(object)component);
                        if (firstOnly)
                        {
                            return result;
                        }
                    }
                }
            }
            return result;
        }

        // ----- lifecycle -----

        private static void AwakeAndEnable(Component component)
        {
            if (!component.IsAlive || !component.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!component.awoken)
            {
                component.awoken = true;
                Call(component, "Awake");
            }
            var behaviour = component as Behaviour;
            if (behaviour != null && behaviour.enabled && !component.enabledState && component.IsAlive && component.gameObject.activeInHierarchy)
            {
                component.enabledState = true;
                Call(component, "OnEnable");
            }
        }

        private static void Disable(Component component)
        {
            if (component.enabledState)
            {
                component.enabledState = false;
                Call(component, "OnDisable");
            }
            var behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                StopCoroutines(behaviour);
            }
        }

        internal static void HierarchyActivityChanged(GameObject gameObject, bool nowActive)
        {
            if (deferDepth > 0 || gameObject.isAsset)
            {
                return;
            }
            foreach (var transform in ActivitySubtree(gameObject.transform, true))
            {
                foreach (var component in transform.gameObject.components.ToArray())
                {
                    if (nowActive)
                    {
                        AwakeAndEnable(component);
                    }
                    else
                    {
                        Disable(component);
                    }
                }
            }
        }

        private static IEnumerable<Transform> ActivitySubtree(Transform transform, bool isRoot)
        {
            if (!isRoot && !transform.gameObject.activeSelf)
            {
                yield break;
            }
            yield return transform;
            foreach (var child in transform.children.ToArray())
            {
                foreach (var descendant in ActivitySubtree(child, false))
                {
                    yield return descendant;
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (deferDepth > 0 || !behaviour.awoken || !behaviour.isActiveAndEnabled && !behaviour.enabledState)
            {
                return;
            }
            if (behaviour.enabled)
            {
                AwakeAndEnable(behaviour);
            }
            else if (behaviour.enabledState)
            {
                behaviour.enabledState = false;
                Call(behaviour, "OnDisable");
            }
        }

        private static void BeginDefer()
        {
            deferDepth++;
        }

        private static void EndDefer()
        {
            if (--deferDepth > 0)
            {
                return;
            }
            var pending = deferred.ToArray();
            deferred.Clear();
            foreach (var component in pending)
            {
                AwakeAndEnable(component);
            }
        }

        private static void RunStarts()
        {
            for (var round = 0; round < 100; round++)
            {
                var ready = behaviours.FindAll(b => !b.started && b.awoken && b.enabledState && b.IsAlive);
                if (ready.Count == 0)
                {
                    return;
                }
                foreach (var behaviour in ready)
                {
                    if (!behaviour.started && behaviour.enabledState && behaviour.IsAlive)
                    {
                        behaviour.started = true;
                        Call(behaviour, "Start");
                    }
                }
            }
        }

        private static void CallAll(string message)
        {
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour.enabledState && behaviour.IsAlive && Find(behaviour.GetType(), message) != null)
                {
                    Call(behaviour, message);
                }
            }
        }

        internal static MethodInfo Find(Type type, string message)
        {
            MethodInfo method;
            if (messages.TryGetValue((type, message), out method))
            {
                return method;
            }
            for (var current = type; current != null && current != typeof(MonoBehaviour) && method == null; current = current.BaseType)
            {
                foreach (var candidate in current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == message && candidate.GetParameters().Length <= 1 && !candidate.IsGenericMethodDefinition)
                    {
                        method = candidate;
                        break;
                    }
                }
            }
            messages[(type, message)] = method;
            return method;
        }

        /// <summary>Calls a message found by name; a thrown exception is logged, as the engine does.</summary>
        internal static bool Call(Component component, string message, object argument = null)
        {
            var method = Find(component.GetType(), message);
            if (method == null)
            {
                return false;
            }
            var previous = calling;
            calling = component;
            try
            {
                var result = method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { argument });
                var routine = result as IEnumerator;
                var behaviour = component as MonoBehaviour;
                if (routine != null && behaviour != null)
                {
                    StartCoroutine(behaviour, routine);
                }
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
            finally
            {
                calling = previous;
            }
            return true;
        }

        internal static bool SendMessage(GameObject gameObject, string message, object argument)
        {
            var received = false;
            foreach (var component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour && component.IsAlive)
                {
                    received |= Call(component, message, argument);
                }
            }
            return received;
        }

        // ----- destruction -----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            var gameObject = obj as GameObject;
            var component = obj as Component;
            if (gameObject != null)
            {
                var subtree = new List<Transform>(Subtree(gameObject.transform, false));
                foreach (var transform in subtree)
                {
                    Array.ForEach(transform.gameObject.components.ToArray(), Disable);
                }
                foreach (var transform in subtree)
                {
                    foreach (var part in transform.gameObject.components.ToArray())
                    {
                        if (part.awoken)
                        {
                            part.awoken = false;
                            Call(part, "OnDestroy");
                        }
                    }
                }
                var scene = gameObject.transform.root.gameObject.sceneData;
                if (gameObject.transform.parentTransform != null)
                {
                    gameObject.transform.parentTransform.children.Remove(gameObject.transform);
                    gameObject.transform.parentTransform = null;
                }
                scene?.roots.Remove(gameObject);
                foreach (var transform in subtree)
                {
                    transform.gameObject.destroyed = true;
                    transform.gameObject.components.ForEach(part => part.destroyed = true);
                }
            }
            else if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                Disable(component);
                if (component.awoken)
                {
                    Call(component, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // ----- coroutines -----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.IsAlive || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", owner.name));
                return null;
            }
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in coroutines)
            {
                if (coroutine.owner == (object)owner)
                {
                    coroutine.finished = true;
                }
            }
        }

        private static bool IsDue(Coroutine coroutine)
        {
            var waitingFor = coroutine.waitingFor;
            if (waitingFor is WaitForSeconds)
            {
                return Time.time >= coroutine.resumeTime;
            }
            if (waitingFor is AsyncOperation)
            {
                return ((AsyncOperation)waitingFor).isDone;
            }
            if (waitingFor is Coroutine)
            {
                return ((Coroutine)waitingFor).finished;
            }
            return !(waitingFor is WaitForEndOfFrame) && !(waitingFor is WaitForFixedUpdate);
        }

        private static void ResumeCoroutines(Predicate<Coroutine> due)
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (!coroutine.finished && due(coroutine))
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.finished);
        }

        private static void Step(Coroutine coroutine)
        {
            while (coroutine.stack.Count > 0 && !coroutine.finished)
            {
                var routine = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    break;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                var current = routine.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitingFor = current;
                coroutine.waitFrame = frame;
                var seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    coroutine.resumeTime = Time.time + seconds.seconds;
                }
                return;
            }
            coroutine.finished = true;
        }

        // ----- scenes -----

        internal static SceneData LoadSceneNow(string name, LoadSceneMode mode)
        {
            Action build;
            if (!sceneBuilders.TryGetValue(name, out build))
            {
                Debug.LogError(string.Format("Scene '{0}' couldn't be loaded because it has not been added to the build settings.", name));
                return null;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var loaded in scenes.ToArray())
                {
                    UnloadNow(loaded);
                }
            }
            var scene = new SceneData { name = name };
            scenes.Add(scene);
            if (mode == LoadSceneMode.Single || activeScene == null)
            {
                activeScene = scene;
            }
            var previous = buildTarget;
            buildTarget = scene;
            BeginDefer();
            try
            {
                build();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
            finally
            {
                buildTarget = previous;
                EndDefer();
            }
            scene.isLoaded = true;
            SceneManager.RaiseSceneLoaded(new Scene(scene), mode);
            return scene;
        }

        internal static void UnloadNow(SceneData scene)
        {
            foreach (var root in scene.roots.ToArray())
            {
                DestroyNow(root);
            }
            scene.isLoaded = false;
            scenes.Remove(scene);
            if (activeScene == scene)
            {
                activeScene = scenes.Count > 0 ? scenes[0] : null;
            }
            SceneManager.RaiseSceneUnloaded(new Scene(scene));
        }

        // ----- prefabs and clones -----

        internal static GameObject LoadPrefab(string path)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab) && prefab)
            {
                return prefab;
            }
            Func<GameObject> build;
            if (!prefabBuilders.TryGetValue(path, out build))
            {
                return null;
            }
            assetDepth++;
            try
            {
                prefab = build();
            }
            finally
            {
                assetDepth--;
            }
            prefabs[path] = prefab;
            return prefab;
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            BeginDefer();
            GameObject cloneRoot;
            try
            {
                cloneRoot = CloneTree(sourceRoot.transform, null, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component)
                    {
                        Serialization.CopyFields(pair.Key, pair.Value, map);
                    }
                }
                cloneRoot.name = sourceRoot.name + "(Clone)";
                if (position.HasValue)
                {
                    cloneRoot.transform.SetParent(parent, false);
                    cloneRoot.transform.position = position.Value;
                    cloneRoot.transform.rotation = rotation.Value;
                }
                else if (parent != null)
                {
                    cloneRoot.transform.SetParent(parent, false);
                    if (worldSpace)
                    {
                        cloneRoot.transform.position = sourceRoot.transform.position;
                        cloneRoot.transform.rotation = sourceRoot.transform.rotation;
                    }
                }
                else
                {
                    cloneRoot.transform.position = sourceRoot.transform.position;
                    cloneRoot.transform.rotation = sourceRoot.transform.rotation;
                }
            }
            finally
            {
                EndDefer();
            }
            return original is GameObject ? cloneRoot : (Object)map[original];
        }

        private static GameObject CloneTree(Transform source, Transform parent, Dictionary<object, object> map)
        {
            var sourceObject = source.gameObject;
            var clone = new GameObject(sourceObject.name, source is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            clone.tag = sourceObject.tag;
            clone.layer = sourceObject.layer;
            clone.SetActive(sourceObject.activeSelf);
            map[sourceObject] = clone;
            map[source] = clone.transform;
            if (parent != null)
            {
                Reparent(clone.transform, parent);
            }
            foreach (var component in sourceObject.components)
            {
                if (!(component is Transform) && !component.destroyed)
                {
                    var copy = CreateComponent(clone, component.GetType());
                    deferred.Add(copy);
                    map[component] = copy;
                }
            }
            foreach (var child in source.children)
            {
                CloneTree(child, clone.transform, map);
            }
            return clone;
        }
    }
}
