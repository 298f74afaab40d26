// Stand-in for the Unity engine (UnityEngine): the player loop. The host registers scenes and
// prefabs here and advances frames; each frame runs Start/Update, due Invoke calls, coroutine steps,
// deferred destroys and a requested scene load, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Invocation
        {
            public MonoBehaviour target;
            public string methodName;
            public float time;
            public float repeatRate;
        }

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> resourcePrefabs = new Dictionary<string, GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int building;
        static bool inFrame;
        static string pendingScene;
        internal static bool buildingTemplate;

        /// <summary>
        /// Exceptions thrown by scripts: logged and kept, and the frame goes on, as in Unity.
        /// </summary>
        public static readonly List<Exception> errors = new List<Exception>();

        public static string sceneName { get; private set; }

        /// <summary>
        /// The scene's root objects, without those kept by DontDestroyOnLoad.
        /// </summary>
        public static IEnumerable<GameObject> SceneRoots()
        {
            return roots.Where(r => !r.keptOnLoad).ToList();
        }

        public static void RegisterScene(string name, Action builder)
        {
            sceneBuilders[name] = builder;
        }

        /// <summary>
        /// Runs the recipe once to make the template that scripts' fields hold; it stays outside the
        /// scene and gets no messages. Instantiate runs the recipe again.
        /// </summary>
        public static GameObject RegisterPrefab(Func<GameObject> recipe, string resourcesPath = null)
        {
            bool wasBuildingTemplate = buildingTemplate;
            building++;
            buildingTemplate = true;
            GameObject template = recipe();
            buildingTemplate = wasBuildingTemplate;
            building--;
            template.recipe = recipe;
            if (resourcesPath != null)
            {
                resourcePrefabs[resourcesPath] = template;
            }
            return template;
        }

        internal static GameObject ResourcePrefab(string path)
        {
            GameObject template;
            resourcePrefabs.TryGetValue(path, out template);
            return template;
        }

        /// <summary>
        /// A copy is made by running the prefab's recipe again, so changes made to the original
        /// after it was built are not carried over, whereas Unity's Instantiate clones the object
        /// as it is now; an object outside any registered prefab throws here, though Unity can
        /// clone scene objects too.
        /// </summary>
        internal static Object CopyPrefab(GameObject original, Object wanted)
        {
            GameObject root = original.transform.root.gameObject;
            if (root.recipe == null)
            {
                throw new NotSupportedException("Only prefabs can be instantiated here: " + original.name);
            }
            List<int> path = new List<int>();
            for (Transform t = original.transform; t.parent != null; t = t.parent)
            {
                path.Insert(0, t.parent.children.IndexOf(t));
            }
            GameObject copy = Build(root.recipe);
            copy.recipe = root.recipe;
            copy.name += "(Clone)";
            Transform target = copy.transform;
            foreach (int index in path)
            {
                target = target.GetChild(index);
            }
            if (wanted is GameObject)
            {
                return target.gameObject;
            }
            Component[] sameType = original.components.Where(c => c.GetType() == wanted.GetType()).ToArray();
            int componentIndex = Array.IndexOf(sameType, wanted);
            return target.gameObject.components.Where(c => c.GetType() == wanted.GetType()).ElementAt(componentIndex);
        }

        static GameObject Build(Func<GameObject> builder)
        {
            bool wasBuildingTemplate = buildingTemplate;
            building++;
            buildingTemplate = false;
            GameObject built;
            try
            {
                built = builder();
            }
            finally
            {
                buildingTemplate = wasBuildingTemplate;
                building--;
            }
            if (building == 0)
            {
                foreach (GameObject root in roots.ToList())
                {
                    Activate(root);
                }
            }
            return built;
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.isTemplate && !roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToList())
            {
                Collect(root.transform, all);
            }
            return all;
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform child in t.children)
            {
                Collect(child, all);
            }
        }

        static List<Behaviour> Behaviours()
        {
            return SceneObjects().SelectMany(g => g.components).OfType<Behaviour>().ToList();
        }

        /// <summary>
        /// Awake, then OnEnable, for every behaviour of the object and its active children that has
        /// not had them yet. While a scene or prefab copy is being built the messages wait.
        /// </summary>
        internal static void Activate(GameObject go)
        {
            if (building > 0 || go.isTemplate || go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Behaviour behaviour in go.components.OfType<Behaviour>().ToList())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    SendMessage(behaviour, "Awake");
                }
                if (behaviour.enabled && !behaviour.onEnableCalled && !behaviour.destroyed && go.activeInHierarchy)
                {
                    behaviour.onEnableCalled = true;
                    SendMessage(behaviour, "OnEnable");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Behaviour behaviour in go.components.OfType<Behaviour>().ToList())
            {
                StopCoroutines(behaviour);
                if (behaviour.onEnableCalled)
                {
                    behaviour.onEnableCalled = false;
                    SendMessage(behaviour, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Calls a script message by name, private or public, if the script has it.
        /// </summary>
        internal static void SendMessage(Component target, string methodName)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName);
            if (method != null)
            {
                Run(() => method.Invoke(target, null));
            }
        }

        static MethodInfo FindMethod(Type type, string methodName)
        {
            string key = type.FullName + "." + methodName;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = method;
            }
            return method;
        }

        /// <summary>
        /// Runs a piece of script; an exception is logged and kept, as Unity's console does.
        /// </summary>
        public static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                errors.Add(inner);
                Console.Error.WriteLine("[exception] " + inner);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        /// <summary>
        /// OnDisable and OnDestroy run for the whole batch before any of it is gone.
        /// </summary>
        static void DestroyNow(List<Object> batch)
        {
            List<Behaviour> behaviours = new List<Behaviour>();
            List<GameObject> objects = new List<GameObject>();
            foreach (Object obj in batch.Where(o => o))
            {
                if (obj is GameObject)
                {
                    List<GameObject> all = new List<GameObject>();
                    Collect(((GameObject)obj).transform, all);
                    objects.AddRange(all);
                    behaviours.AddRange(all.SelectMany(g => g.components).OfType<Behaviour>());
                }
                else if (obj is Behaviour)
                {
                    behaviours.Add((Behaviour)obj);
                }
            }
            foreach (Behaviour behaviour in behaviours.Where(b => b.onEnableCalled))
            {
                behaviour.onEnableCalled = false;
                SendMessage(behaviour, "OnDisable");
            }
            foreach (Behaviour behaviour in behaviours.Where(b => b.awoken))
            {
                SendMessage(behaviour, "OnDestroy");
            }
            List<Object> alive = batch.Where(o => o).ToList();
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component component in go.components)
                {
                    component.destroyed = true;
                }
            }
            foreach (Behaviour behaviour in behaviours)
            {
                behaviour.destroyed = true;
            }
            foreach (Object obj in alive)
            {
                obj.destroyed = true;
                if (obj is Component)
                {
                    ((Component)obj).gameObject.components.Remove((Component)obj);
                }
                else if (obj is GameObject)
                {
                    ((GameObject)obj).transform.SetParent(null, false);
                    RemoveRoot((GameObject)obj);
                }
            }
            invocations.RemoveAll(i => i.target.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
        }

        public static void LoadScene(string name)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
                return;
            }
            if (inFrame)
            {
                pendingScene = name;
                return;
            }
            DestroyNow(roots.Where(r => !r.keptOnLoad).Cast<Object>().ToList());
            sceneName = name;
            Build(() =>
            {
                sceneBuilders[name]();
                return null;
            });
        }

        internal static void AddInvoke(MonoBehaviour target, string methodName, float delay, float repeatRate)
        {
            invocations.Add(new Invocation { target = target, methodName = methodName, time = Time.time + delay, repeatRate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour target, string methodName)
        {
            invocations.RemoveAll(i => i.target == target && (methodName == null || i.methodName == methodName));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            coroutines.RemoveAll(c => c.owner == owner);
        }

        static void Advance(Coroutine coroutine)
        {
            bool more = false;
            Run(() => more = coroutine.routine.MoveNext());
            coroutine.atEndOfFrame = false;
            if (!more)
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
                return;
            }
            object current = coroutine.routine.Current;
            if (current is WaitForEndOfFrame)
            {
                coroutine.atEndOfFrame = true;
            }
            else
            {
                // Every yielded value other than WaitForEndOfFrame resumes on the next frame,
                // including a WaitForSeconds or a nested coroutine, whereas Unity waits out the
                // seconds or the nested routine.
                coroutine.resumeTime = Time.time + 1e-6f;
            }
        }

        /// <summary>
        /// One frame of game time: 1 / Application.targetFrameRate when that is set, else 1/30 s.
        /// </summary>
        public static void Step()
        {
            inFrame = true;
            Time.deltaTime = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f;
            Time.time += Time.deltaTime;

            List<Behaviour> starting;
            while ((starting = Behaviours().Where(b => !b.started && b.onEnableCalled).ToList()).Count > 0)
            {
                foreach (Behaviour behaviour in starting.Where(b => !b.started && b.onEnableCalled && !b.destroyed))
                {
                    behaviour.started = true;
                    SendMessage(behaviour, "Start");
                }
            }
            // Step sends Start and Update but no LateUpdate or FixedUpdate, both of which Unity
            // also calls.
            foreach (Behaviour behaviour in Behaviours())
            {
                if (behaviour.started && behaviour.onEnableCalled && !behaviour.destroyed)
                {
                    SendMessage(behaviour, "Update");
                }
            }

            Invocation due;
            while ((due = invocations.Where(i => i.time <= Time.time + 1e-5f).OrderBy(i => i.time).FirstOrDefault()) != null)
            {
                if (due.repeatRate > 0)
                {
                    due.time += due.repeatRate;
                }
                else
                {
                    invocations.Remove(due);
                }
                if (due.target)
                {
                    MethodInfo method = FindMethod(due.target.GetType(), due.methodName);
                    if (method != null)
                    {
                        Run(() => method.Invoke(due.target, null));
                    }
                }
            }

            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.owner && (coroutine.atEndOfFrame || coroutine.resumeTime <= Time.time))
                {
                    Advance(coroutine);
                }
            }

            List<Object> batch = destroyQueue.ToList();
            destroyQueue.Clear();
            DestroyNow(batch);

            inFrame = false;
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Runs frames until that much game time has passed.
        /// </summary>
        public static void RunFor(float seconds)
        {
            float end = Time.time + seconds - 1e-4f;
            while (Time.time < end && !Application.isQuitRequested)
            {
                Step();
            }
        }
    }
}
