// Stand-in for Unity's player loop (a stand-in-only API the host and tests call: RegisterScene, Frame, RunFrames, RunUntil, Reset): Awake, OnEnable, Start, Update, coroutines, tweens, LateUpdate, end of frame, Destroy, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Simulated seconds per frame; Time.deltaTime is this times Time.timeScale.
        public static float Step = 1f / 30f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> s_Invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> s_SceneOperations = new List<AsyncOperation>();
        static readonly List<Behaviour> s_AwakeQueue = new List<Behaviour>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static string s_PendingScene;
        // Additive loads (true) and unloads (false), in the order asked; the scene whose objects are being made while it loads additively.
        static readonly List<KeyValuePair<string, bool>> s_PendingAdditive = new List<KeyValuePair<string, bool>>();
        static string s_AdditiveScene;
        static bool s_LoadingScene;

        internal static string ActiveSceneName = "";

        // The setup creates the scene's root objects; it runs when SceneManager.LoadScene(name) takes effect.
        public static void RegisterScene(string name, Action setup)
        {
            s_Scenes[name] = setup;
        }

        public static void Frame()
        {
            Time.Advance(Step);
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_EnableCalled && !b.m_Started && !b.m_Destroyed)
                {
                    b.m_Started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_EnableCalled && b.m_Started && !b.m_Destroyed)
                    Send(b, "Update");
            }
            RunInvokes();
            RunCoroutines(false);
            DG.Tweening.DOTween.UpdateAll();
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_EnableCalled && b.m_Started && !b.m_Destroyed)
                    Send(b, "LateUpdate");
            }
            RunCoroutines(true);
            RunDestroys();
            RunSceneLoad();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
                Frame();
        }

        // Runs frames until done() is true (checked before each frame); false if maxFrames ran out first.
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                    return true;
                Frame();
            }
            return done();
        }

        // For tests: forgets every object, coroutine, Invoke, tween, registered scene and the project context; time, the random generator
        // (seeded anew), the cached PlayerPrefs and the recorded URLs/reports start over. Settings (Step, file paths, platform, screen) are kept.
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                    c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Scenes.Clear();
            s_SceneOperations.Clear();
            s_AwakeQueue.Clear();
            s_PendingScene = null;
            s_PendingAdditive.Clear();
            s_AdditiveScene = null;
            s_LoadingScene = false;
            ActiveSceneName = "";
            Time.Reset();
            Random.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            Social.Reports.Clear();
            DG.Tweening.DOTween.Reset();
            Zenject.ProjectContext.Reset();
        }

        internal static void Register(GameObject go)
        {
            go.m_Scene = s_AdditiveScene ?? ActiveSceneName;
            s_Objects.Add(go);
        }

        internal static List<GameObject> AllGameObjects()
        {
            return new List<GameObject>(s_Objects);
        }

        internal static List<GameObject> Roots()
        {
            return s_Objects.FindAll(go => go.transform.m_Parent == null);
        }

        // ---- components and their lifecycle ----

        internal static Component CreateComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !go.m_IsAsset)
                s_Behaviours.Add(b);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type, int level)
        {
            if (go.m_Destroyed)
                throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a concrete Component type");
            if (typeof(Transform).IsAssignableFrom(type))
                return go.transform;
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && go.GetComponent(required) == null)
                        AddComponent(go, required, level);
                }
            }
            Component c = CreateComponent(go, type);
            Serializer.InitializeFields(c, c, level);
            Behaviour b = c as Behaviour;
            if (b != null && !go.m_IsAsset)
            {
                if (s_LoadingScene)
                {
                    b.m_PendingAwake = true;
                    s_AwakeQueue.Add(b);
                }
                else if (go.activeInHierarchy)
                    Activate(b);
            }
            return c;
        }

        // Awake (once) and OnEnable for a behaviour whose GameObject is active in the hierarchy.
        static void Activate(Behaviour b)
        {
            if (b.m_Destroyed || b.m_PendingAwake)
                return;
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
            }
            if (b.m_Destroyed || !b.enabled || b.m_EnableCalled || !b.gameObject.activeInHierarchy)
                return;
            b.m_EnableCalled = true;
            Send(b, "OnEnable");
        }

        static void Deactivate(Behaviour b)
        {
            if (!b.m_EnableCalled)
                return;
            b.m_EnableCalled = false;
            Send(b, "OnDisable");
        }

        // After Instantiate: the copied tree wakes up (or waits for the scene setup to finish).
        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in Subtree(root, false))
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null)
                        continue;
                    if (s_LoadingScene)
                    {
                        b.m_PendingAwake = true;
                        s_AwakeQueue.Add(b);
                    }
                    else if (go.activeInHierarchy)
                        Activate(b);
                }
            }
        }

        internal static void HierarchyActiveChanged(GameObject root, bool active)
        {
            if (root.m_IsAsset)
                return;
            foreach (GameObject go in Subtree(root, true))
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null)
                        continue;
                    if (active)
                        Activate(b);
                    else
                    {
                        Deactivate(b);
                        StopCoroutinesOf(b);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.m_Awoken || b.m_PendingAwake || b.m_Destroyed || !b.gameObject.activeInHierarchy)
                return;
            if (b.enabled)
                Activate(b);
            else
                Deactivate(b);
        }

        // The tree under root; with skipInactive, branches whose own activeSelf is false are left out (their state does not change).
        static List<GameObject> Subtree(GameObject root, bool skipInactive)
        {
            var result = new List<GameObject>();
            var stack = new Stack<GameObject>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                result.Add(go);
                List<Transform> children = go.transform.m_Children;
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    if (!skipInactive || children[i].gameObject.m_ActiveSelf)
                        stack.Push(children[i].gameObject);
                }
            }
            return result;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_Methods.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_Methods[type] = methods;
            }
            MethodInfo method;
            if (methods.TryGetValue(name, out method))
                return method;
            for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            methods[name] = method;
            return method;
        }

        // Calls a message (Awake, Update, ...) if the script has it; an exception is logged and the loop goes on, as in Unity.
        internal static void Send(Object target, string message)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method == null)
                return;
            try
            {
                object result = method.Invoke(target, null);
                IEnumerator routine = result as IEnumerator;
                MonoBehaviour b = target as MonoBehaviour;
                if (routine != null && b != null)
                    StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void SendToAll(string message)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed && b.m_Awoken)
                    Send(b, message);
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Resume(co);
            return co;
        }

        // Runs the coroutine until it waits on something: a yielded IEnumerator (CustomYieldInstruction included) runs as a child first.
        static void Resume(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                    return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = yielded;
                co.m_WaitFrame = Time.frameCount;
                WaitForSeconds seconds = yielded as WaitForSeconds;
                if (seconds != null)
                    co.m_ResumeTime = Time.time + seconds.m_Seconds;
                return;
            }
        }

        // A finished coroutine resumes, at once, the coroutines that yielded it.
        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
            foreach (Coroutine waiting in s_Coroutines.ToArray())
            {
                if (waiting.m_Wait == co && !waiting.m_Done)
                {
                    waiting.m_Wait = null;
                    Resume(waiting);
                }
            }
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        internal static List<Coroutine> CoroutinesOf(MonoBehaviour owner)
        {
            return s_Coroutines.FindAll(c => c.m_Owner == owner);
        }

        static void StopCoroutinesOf(Behaviour b)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Owner == b)
                    StopCoroutine(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            object wait = co.m_Wait;
            bool nextFrame = Time.frameCount > co.m_WaitFrame;
            if (wait is WaitForSeconds)
                return nextFrame && Time.time >= co.m_ResumeTime;
            Coroutine child = wait as Coroutine;
            if (child != null)
                return child.m_Done;
            AsyncOperation operation = wait as AsyncOperation;
            if (operation != null)
                return nextFrame && operation.isDone;
            return nextFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || (co.m_Wait is WaitForEndOfFrame) != endOfFrame)
                    continue;
                if (endOfFrame || Ready(co))
                {
                    co.m_Wait = null;
                    Resume(co);
                }
            }
        }

        internal static void Invoke(MonoBehaviour target, string methodName, float time)
        {
            s_Invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(target, new KeyValuePair<string, float>(methodName, Time.time + time)));
        }

        static void RunInvokes()
        {
            foreach (var invoke in s_Invokes.ToArray())
            {
                if (Time.time < invoke.Value.Value)
                    continue;
                s_Invokes.Remove(invoke);
                MonoBehaviour target = invoke.Key;
                if (target.m_Destroyed)
                    continue;
                if (FindMethod(target.GetType(), invoke.Value.Key) == null)
                    Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + invoke.Value.Key + " couldn't be called.");
                else
                    Send(target, invoke.Value.Key);
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj != null)
                s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (var entry in s_Destroys.ToArray())
            {
                if (Time.time < entry.Value)
                    continue;
                s_Destroys.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
                DestroyGameObject(go);
            else if (component is Transform)
                Debug.LogError("Destroying the transform component is not allowed.");
            else if (component != null)
                DestroyComponent(component);
            else
                obj.m_Destroyed = true;
        }

        // OnDisable for the whole tree, then OnDestroy (for what was once awake), then everything is gone.
        static void DestroyGameObject(GameObject root)
        {
            List<GameObject> tree = Subtree(root, false);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null)
                    {
                        Deactivate(b);
                        StopCoroutinesOf(b);
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.m_Awoken && !b.m_Destroyed)
                        Send(b, "OnDestroy");
                }
            }
            Transform parent = root.transform.m_Parent;
            if (parent != null)
                parent.m_Children.Remove(root.transform);
            root.transform.m_Parent = null;
            foreach (GameObject go in tree)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null)
                        s_Behaviours.Remove(b);
                }
            }
            s_Objects.RemoveAll(go => go.m_Destroyed);
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                Deactivate(b);
                StopCoroutinesOf(b);
                if (b.m_Awoken)
                    Send(b, "OnDestroy");
            }
            c.gameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                s_Behaviours.Remove(mb);
        }

        // ---- scenes ----

        internal static bool RequestSceneLoad(string name, AsyncOperation operation, bool additive = false)
        {
            if (!s_Scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings (no Engine.RegisterScene for it).");
                return false;
            }
            if (additive)
                s_PendingAdditive.Add(new KeyValuePair<string, bool>(name, true));
            else
                s_PendingScene = name;
            if (operation != null)
                s_SceneOperations.Add(operation);
            return true;
        }

        internal static void RequestSceneUnload(string name, AsyncOperation operation)
        {
            s_PendingAdditive.Add(new KeyValuePair<string, bool>(name, false));
            s_SceneOperations.Add(operation);
        }

        // At the end of the frame: for a single load, the old scenes' objects go (not those kept with DontDestroyOnLoad) and the setup
        // builds the new one; then the additive loads (the setup adds its objects) and unloads (the scene's objects go) asked.
        static void RunSceneLoad()
        {
            if (s_PendingScene == null && s_PendingAdditive.Count == 0)
                return;
            string name = s_PendingScene;
            s_PendingScene = null;
            if (name != null)
            {
                foreach (GameObject root in Roots())
                {
                    if (!root.m_DontDestroyOnLoad && !root.m_Destroyed)
                        DestroyGameObject(root);
                }
                ActiveSceneName = name;
                SetupScene(name);
            }
            foreach (KeyValuePair<string, bool> pending in s_PendingAdditive.ToArray())
            {
                s_PendingAdditive.Remove(pending);
                if (!pending.Value)
                {
                    foreach (GameObject root in Roots())
                    {
                        if (root.m_Scene == pending.Key && !root.m_DontDestroyOnLoad && !root.m_Destroyed)
                            DestroyGameObject(root);
                    }
                    continue;
                }
                s_AdditiveScene = pending.Key;
                SetupScene(pending.Key);
                s_AdditiveScene = null;
            }
            foreach (AsyncOperation operation in s_SceneOperations.ToArray())
                operation.Complete();
            s_SceneOperations.Clear();
        }

        // The setup, then its objects wake up (ordered by [DefaultExecutionOrder], so a SceneContext injects before the others' Awake).
        static void SetupScene(string name)
        {
            s_LoadingScene = true;
            try
            {
                s_Scenes[name]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_LoadingScene = false;
            }
            List<Behaviour> queue = s_AwakeQueue.OrderBy(ExecutionOrder).ToList();
            s_AwakeQueue.Clear();
            foreach (Behaviour b in queue)
                b.m_PendingAwake = false;
            foreach (Behaviour b in queue)
            {
                if (!b.m_Destroyed && b.gameObject.activeInHierarchy)
                    Activate(b);
            }
        }

        static int ExecutionOrder(Behaviour b)
        {
            var attribute = (DefaultExecutionOrder)Attribute.GetCustomAttribute(b.GetType(), typeof(DefaultExecutionOrder), true);
            return attribute != null ? attribute.order : 0;
        }
    }
}
