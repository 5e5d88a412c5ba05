// Stand-in for the Unity engine's player loop: a plain replacement, not Unity's code. It keeps the
// objects, calls the MonoBehaviour messages by name, runs coroutines, sends trigger messages,
// destroys objects at the end of a frame, and gives the example host its surface (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const int k_DontDestroyScene = -1;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static int s_PrefabDepth;
        internal static int s_LoadingScene = -2;
        internal static int s_ActiveScene;
        internal static int s_Frame;
        internal static bool s_InFrame;
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

        private static int s_DeferDepth;
        private static readonly List<MonoBehaviour> s_Pending = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly HashSet<(Collider, Collider)> s_Overlaps = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool s_InEndOfFrame;
        private static readonly List<Action> s_Later = new List<Action>();

        /// <summary>Runs an action at the start of the next frame, as an SDK's answer comes back.</summary>
        internal static void Later(Action action) { s_Later.Add(action); }

        internal static void Register(GameObject go)
        {
            go.m_IsPrefab = s_PrefabDepth > 0;
            go.m_Scene = s_LoadingScene != -2 ? s_LoadingScene : s_ActiveScene;
            s_Objects.Add(go);
        }

        internal static void BeginDefer() { s_DeferDepth++; }

        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0) return;
            List<MonoBehaviour> pending = new List<MonoBehaviour>(s_Pending);
            s_Pending.Clear();
            foreach (MonoBehaviour mb in pending) wake(mb);
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour mb && !component.gameObject.m_IsPrefab)
            {
                if (s_DeferDepth > 0) s_Pending.Add(mb);
                else wake(mb);
            }
        }

        private static void wake(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (!mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (go.m_IsPrefab || go.m_Destroyed || wasActive == isActive) return;
            walkActive(go, isActive);
        }

        private static void walkActive(GameObject go, bool isActive)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                if (!(component is MonoBehaviour mb) || mb.m_Destroyed) continue;
                if (isActive)
                {
                    if (mb.m_Awoken || s_DeferDepth == 0) wake(mb);
                }
                else
                {
                    if (mb.m_Awoken && mb.enabled) Call(mb, "OnDisable");
                    StopCoroutines(c => c.m_Owner == mb);
                }
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf) walkActive(child.gameObject, isActive);
            }
        }

        internal static void Call(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo info = findMethod(mb.GetType(), method, args.Length);
            if (info == null) return;
            try
            {
                if (info.Invoke(mb, args) is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static MethodInfo findMethod(Type type, string method, int argCount)
        {
            if (s_Methods.TryGetValue((type, method), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo info in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (info.Name == method && info.GetParameters().Length == argCount)
                    {
                        found = info;
                        break;
                    }
                }
                if (found != null) break;
            }
            s_Methods[(type, method)] = found;
            return found;
        }

        internal static List<Object> FindAll(Type type)
        {
            List<Object> all = new List<Object>();
            foreach (GameObject go in s_Objects)
            {
                if (go.m_IsPrefab || go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component component in go.m_Components)
                {
                    if (type.IsInstanceOfType(component) && !component.m_Destroyed) all.Add(component);
                }
            }
            return all;
        }

        // Instantiate: copies the object with its children and components, then wakes them.

        internal static GameObject Clone(GameObject original, Transform parent, Vector3? position = null, Quaternion? rotation = null)
        {
            BeginDefer();
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = cloneTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component source && !(source is Transform)) copyFields(source, pair.Value, source.GetType(), map);
            }
            copy.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            EndDefer();
            return copy;
        }

        private static GameObject cloneTree(GameObject original, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.m_Components)
            {
                if (component is Transform) continue;
                Component c = (Component)Activator.CreateInstance(component.GetType(), true);
                c.gameObject = copy;
                copy.m_Components.Add(c);
                map[component] = c;
                ComponentAdded(c);
            }
            foreach (Transform child in original.transform)
            {
                cloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void copyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false))) continue;
                    field.SetValue(target, copyValue(field.GetValue(source), map));
                }
            }
        }

        private static object copyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object unityObject) return map.TryGetValue(unityObject, out object mapped) ? mapped : unityObject;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(copyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(copyValue(item, map));
                return copy;
            }
            if (value.GetType().IsSerializable && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                copyFields(value, copy, value.GetType(), map);
                return copy;
            }
            return null;
        }

        // Destroy: at the end of the frame, or after its delay.

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                collect(go, tree);
                bool wasActive = go.activeInHierarchy;
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.m_Awoken && mb.enabled && wasActive && g.activeInHierarchy) Call(mb, "OnDisable");
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray()) destroyComponent(c, false);
                    g.m_Destroyed = true;
                    s_Objects.Remove(g);
                }
                if (!(go.transform.parent is null)) go.transform.SetParent(null, false);
            }
            else if (obj is Component component)
            {
                destroyComponent(component, true);
                component.gameObject.m_Components.Remove(component);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform) collect(child.gameObject, tree);
        }

        private static void destroyComponent(Component c, bool disable)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (disable && mb.m_Awoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                StopCoroutines(co => co.m_Owner == mb);
            }
            c.m_Destroyed = true;
        }

        // Coroutines: null waits a frame, WaitForSeconds scaled time, WaitForEndOfFrame the frame's end.

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // No check is made that the owner's object is active, while Unity refuses to start a
            // coroutine on an inactive object and logs an error.
            Coroutine c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            step(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (match(c)) c.m_Done = true;
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        private static void step(Coroutine c)
        {
            try
            {
                while (!c.m_Done)
                {
                    IEnumerator top = c.m_Stack.Peek();
                    if (!top.MoveNext())
                    {
                        c.m_Stack.Pop();
                        if (c.m_Stack.Count == 0) c.m_Done = true;
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        c.m_Stack.Push(nested);
                        continue;
                    }
                    c.m_Wait = top.Current;
                    c.m_Frame = s_InEndOfFrame ? s_Frame + 1 : s_Frame;
                    if (c.m_Wait is WaitForSeconds wait) wait.m_Until = Time.time + wait.m_Seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                c.m_Done = true;
                Debug.LogException(e);
            }
        }

        private static void runCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy) { c.m_Done = true; continue; }
                bool ready;
                if (c.m_Wait is WaitForEndOfFrame) ready = endOfFrame && s_Frame >= c.m_Frame;
                else if (endOfFrame) ready = false;
                else if (c.m_Wait is WaitForSeconds wait) ready = Time.time >= wait.m_Until;
                else if (c.m_Wait is Coroutine other) ready = other.m_Done;
                else ready = c.m_Frame < s_Frame;
                if (ready) step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // Triggers: overlaps of active colliders, one of them a trigger, sent to both objects.

        private static void runTriggers()
        {
            // Overlaps are tested here once per frame between enabled colliders, one of them a
            // trigger, with no Rigidbody needed. Unity tests them in its physics step and sends
            // trigger messages only when a Rigidbody is attached to one of the pair. OnTriggerStay
            // is never sent here.
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in s_Objects)
            {
                if (go.m_IsPrefab || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                {
                    if (c is Collider collider && collider.enabled && !collider.m_Destroyed) colliders.Add(collider);
                }
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
                    now.Add(a.m_Id < b.m_Id ? (a, b) : (b, a));
                }
            }
            foreach ((Collider, Collider) pair in now)
            {
                if (s_Overlaps.Contains(pair)) continue;
                send(pair.Item1, pair.Item2, "OnTriggerEnter");
            }
            foreach ((Collider, Collider) pair in s_Overlaps)
            {
                if (now.Contains(pair) || pair.Item1 == null || pair.Item2 == null) continue;
                if (pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy) send(pair.Item1, pair.Item2, "OnTriggerExit");
            }
            s_Overlaps.Clear();
            s_Overlaps.UnionWith(now);
        }

        private static void send(Collider a, Collider b, string message)
        {
            foreach (Component c in a.gameObject.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Call(mb, message, b);
            }
            foreach (Component c in b.gameObject.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Call(mb, message, a);
            }
        }

        // The frame.

        private static List<MonoBehaviour> behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            // Behaviours are listed in the order their objects were registered and then in
            // component order. Start, Update and LateUpdate therefore run in that fixed order each
            // frame, an order Unity does not promise.
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_IsPrefab || go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour mb && mb.m_Awoken && mb.enabled && !mb.m_Destroyed) list.Add(mb);
                }
            }
            return list;
        }

        private static bool live(MonoBehaviour mb) { return !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        /// <summary>
        /// A frame here calls only Start, Update and LateUpdate, with the trigger, coroutine and
        /// tween passes between them. There is no FixedUpdate, physics step or rendering as in
        /// Unity's player loop. The frame's length is the deltaTime the host passes in, not
        /// measured time.
        /// </summary>
        internal static void RunFrame(float deltaTime)
        {
            s_InFrame = true;
            s_Frame++;
            Time.advance(deltaTime);
            Input.beginFrame();
            SceneManager.updateAsync();
            Action[] later = s_Later.ToArray();
            s_Later.Clear();
            foreach (Action action in later) action();
            foreach (MonoBehaviour mb in behaviours())
            {
                if (!mb.m_Started && live(mb))
                {
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
            }
            runTriggers();
            foreach (MonoBehaviour mb in behaviours())
            {
                if (mb.m_Started && live(mb)) Call(mb, "Update");
            }
            runCoroutines(false);
            DG.Tweening.DOTween.update();
            foreach (MonoBehaviour mb in behaviours())
            {
                if (mb.m_Started && live(mb)) Call(mb, "LateUpdate");
            }
            s_InEndOfFrame = true;
            runCoroutines(true);
            s_InEndOfFrame = false;
            foreach (KeyValuePair<Object, float> entry in s_DestroyQueue.ToArray())
            {
                if (entry.Value > Time.time) continue;
                s_DestroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
            Input.endFrame();
            s_InFrame = false;
            SceneManager.runQueued();
        }
    }

    /// <summary>What the example host uses to play the engine's part.</summary>
    public static class EngineHost
    {
        public static void RegisterScene(string name, Action builder) { SceneManager.register(name, builder); }

        /// <summary>Makes a prefab: objects outside every scene, in no loop until instantiated.</summary>
        public static GameObject MakePrefab(string name, Action<GameObject> build)
        {
            Engine.s_PrefabDepth++;
            GameObject prefab = new GameObject(name);
            build(prefab);
            Engine.s_PrefabDepth--;
            Engine.s_Prefabs[name] = prefab;
            return prefab;
        }

        public static void RunFrames(int count, float deltaTime)
        {
            for (int i = 0; i < count; i++) Engine.RunFrame(deltaTime);
        }

        /// <summary>The active objects of the loaded scenes, in the order they were made.</summary>
        public static List<GameObject> ActiveObjects()
        {
            return Engine.s_Objects.FindAll(go => !go.m_IsPrefab && !go.m_Destroyed && go.activeInHierarchy);
        }

        public static void PressKey(KeyCode key) { Input.s_PendingKeys.Add(key); }
        public static void PressMouse(int button) { Input.s_PendingMouse.Add(button); }
        public static void SetAxis(float value) { Input.s_Horizontal = Mathf.Clamp(value, -1f, 1f); }
    }
}
