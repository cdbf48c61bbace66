// Stand-in for the Unity player loop: object registry, lifecycle calls (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy) in Unity's order, coroutines, end-of-frame destroy,
// Instantiate (clone and remap), serialized-field filling, scenes and the frame step the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const int DontDestroyScene = -1;
        internal const int PrefabScene = -2;
        /// <summary>
        /// Every frame advances game time by this fixed step, scaled by timeScale. In Unity,
        /// deltaTime follows the real length of each frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int order;
        static List<GameObject> building;

        internal static int CreationScene = 0;
        internal static int activeScene = -1;
        internal static bool sceneLoaded;
        internal static int frameCount;
        internal static float time, unscaledTime;
        internal static float timeScale = 1f;
        internal static bool pointerDown;
        internal static int pointerDownFrame = -1;
        internal static Vector3 pointerPosition;

        /// <summary>Where print and log lines go; null drops them.</summary>
        public static Action<string> LogHandler;

        /// <summary>Exceptions raised by game code during a frame, as Unity's console would show them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Destroys every object and clears all engine state, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) go.destroyed = true;
            objects.Clear(); pendingStart.Clear(); coroutines.Clear(); destroyQueue.Clear();
            pendingLoads.Clear(); sceneBuilders.Clear(); resources.Clear(); Errors.Clear();
            DG.Tweening.DOTween.KillAll();
            DG.Tweening.DOTween.timeScale = 1f;
            PlayerPrefs.Clear();
            Analytics.Analytics.Events.Clear();
            VoodooSauce.SetPremium(false);
            VoodooSauce.RewardedVideoAvailable = true;
            CreationScene = 0; activeScene = -1; sceneLoaded = false; frameCount = 0;
            time = unscaledTime = 0; timeScale = 1; pointerDown = false; pointerDownFrame = -1;
            building = null;
        }

        public static void RegisterScene(int buildIndex, Action build) { sceneBuilders[buildIndex] = build; }

        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

        internal static Object LoadResource(string path) { return resources.TryGetValue(path, out var o) ? o : null; }

        /// <summary>Builds an asset (a prefab): its objects take no part in the game until cloned.</summary>
        public static GameObject CreatePrefab(Func<GameObject> build)
        {
            int previous = CreationScene;
            CreationScene = PrefabScene;
            try { return build(); }
            finally { CreationScene = previous; }
        }

        /// <summary>
        /// The old scene's root objects are destroyed and the new scene is built at once, inside
        /// this call. Unity's SceneManager.LoadScene finishes loading only in the next frame.
        /// </summary>
        public static void LoadScene(int buildIndex) { Activate(new AsyncOperation(buildIndex)); }

        internal static AsyncOperation LoadSceneAsync(int buildIndex)
        {
            var op = new AsyncOperation(buildIndex);
            pendingLoads.Add(op);
            return op;
        }

        static void Activate(AsyncOperation op)
        {
            foreach (var go in objects.Where(g => !g.destroyed && g.transform.parent == null && g.scene >= 0).ToList())
                DestroyNow(go);
            activeScene = op.buildIndex;
            sceneLoaded = false;
            CreationScene = op.buildIndex;
            building = new List<GameObject>();
            try { sceneBuilders[op.buildIndex](); }
            finally
            {
                var built = building;
                building = null;
                foreach (var go in built) if (!go.destroyed && go.activeInHierarchy) WakeObject(go);
                sceneLoaded = true;
            }
        }

        // ---- frame ----

        public static void Step()
        {
            // A frame here has no FixedUpdate, physics step or rendering, unlike Unity. Only
            // Start, Update, coroutines, tweens, LateUpdate, end-of-frame destroys and pending
            // scene loads run, in that order.
            frameCount++;
            time += FrameTime * timeScale;
            unscaledTime += FrameTime;
            RunStarts();
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            RunCoroutines();
            DG.Tweening.DOTween.Update(FrameTime * timeScale, FrameTime);
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            ProcessDestroyQueue();
            foreach (var op in pendingLoads.ToList())
                if (op.allowSceneActivation) { pendingLoads.Remove(op); Activate(op); }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Presses (or drags to) a screen position in pixels; the press shows on the next frame.</summary>
        public static void PointerDown(Vector3 screenPosition)
        {
            if (!pointerDown) pointerDownFrame = frameCount + 1;
            pointerDown = true;
            pointerPosition = screenPosition;
        }

        public static void PointerUp()
        {
            pointerDown = false;
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToList();
                pendingStart.Clear();
                foreach (var b in batch)
                {
                    if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in objects)
                if (!go.destroyed && go.scene != PrefabScene && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is Behaviour b) list.Add(b);
            return list;
        }

        // ---- registry ----

        internal static int NextOrder() { return order++; }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            building?.Add(go);
        }

        static bool IsAsset(GameObject go) { return go.transform.root.gameObject.scene == PrefabScene; }

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed && !IsAsset(g)).ToList(); }

        internal static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (var go in Live())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T t) yield return t;
                foreach (var c in go.components.ToList()) if (c is T ct && !c.destroyed) yield return ct;
            }
        }

        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }

        /// <summary>The live objects with no parent, in creation order.</summary>
        public static IEnumerable<GameObject> Roots() { return Live().Where(g => g.transform.parent == null); }

        // ---- lifecycle ----

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            methods[(type, name)] = m;
            return m;
        }

        static void Call(Behaviour b, string name)
        {
            var m = Method(b.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, null);
                if (result is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        public static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static void Log(string message) { LogHandler?.Invoke(message); }

        static bool Inert(GameObject go) { return building != null || IsAsset(go) || go.destroyed; }

        static void Wake(Behaviour b)
        {
            if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            Enable(b);
        }

        static void Enable(Behaviour b)
        {
            if (b.enableCalled || b.destroyed || !b.awoken || !b.isActiveAndEnabled) return;
            b.enableCalled = true;
            Call(b, "OnEnable");
            if (!b.started) pendingStart.Add(b);
        }

        static void Disable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable");
        }

        static void WakeObject(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c is Behaviour b && go.activeInHierarchy) Wake(b);
        }

        static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(Transform t) { list.Add(t.gameObject); foreach (var c in t.children.ToList()) Walk(c); }
            Walk(root.transform);
            return list;
        }

        internal static void ActiveChanged(GameObject go, bool becameActive)
        {
            if (Inert(go)) return;
            foreach (var node in Subtree(go))
            {
                if (becameActive)
                {
                    if (node.activeInHierarchy) WakeObject(node);
                }
                else
                {
                    foreach (var c in node.components.ToList()) if (c is Behaviour b) Disable(b);
                    foreach (var co in coroutines) if (co.owner.gameObject == node) co.done = true;
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && !Inert(c.gameObject) && c.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (Inert(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Disable(b);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in batch)
                {
                    if (o is GameObject go) DestroyNow(go);
                    else if (o is Component c && !c.destroyed) DestroyComponent(c);
                    else o.destroyed = true;
                }
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            var nodes = Subtree(go);
            foreach (var n in nodes) foreach (var c in n.components.ToList()) if (c is Behaviour b) Disable(b);
            foreach (var n in nodes) foreach (var c in n.components.ToList()) if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
            foreach (var n in nodes)
            {
                n.destroyed = true;
                foreach (var c in n.components) c.destroyed = true;
            }
            foreach (var co in coroutines) if (co.owner.destroyed) co.done = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.RemoveAll(g => g.destroyed);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Disable(b);
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            foreach (var co in coroutines) if (co.owner == c) co.done = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                // Unity logs this as an error in its console. Here it only goes to LogHandler and
                // is not added to Errors.
                Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (co.owner == owner) co.done = true;
        }

        static void Resume(Coroutine co)
        {
            co.stepFrame = frameCount;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; Report(e); return; }
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.resumeAt = time + w.seconds;
            else if (co.wait is WaitForSecondsRealtime r) co.resumeAt = unscaledTime + r.seconds;
        }

        static bool Ready(Coroutine co)
        {
            if (co.stepFrame >= frameCount) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return time >= co.resumeAt - 1e-4f;
                case WaitForSecondsRealtime _: return unscaledTime >= co.resumeAt - 1e-4f;
                // Any other yielded value resumes on the next frame here. That includes null, an
                // AsyncOperation, and a nested IEnumerator or Coroutine. Unity instead waits for a
                // yielded nested coroutine or operation to finish before resuming.
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Resume(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- serialization ----

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
        }

        static IEnumerable<FieldInfo> Fields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>As Unity's serializer does: null strings, lists, arrays and serializable classes get a value.</summary>
        internal static void FillSerializedFields(object target)
        {
            foreach (var f in Fields(target.GetType(), typeof(Component)))
            {
                if (!IsSerialized(f) || f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t)) continue;
                if (t == typeof(string)) f.SetValue(target, string.Empty);
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (!t.IsValueType)
                {
                    var value = Activator.CreateInstance(t, true);
                    FillSerializedFields(value);
                    f.SetValue(target, value);
                }
            }
        }

        // ---- instantiate ----

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            int previous = CreationScene;
            CreationScene = activeScene;
            GameObject clone;
            try { clone = CloneTree(source, null, map, pairs); }
            finally { CreationScene = previous; }
            clone.name = source.name + "(Clone)";
            foreach (var (src, dst) in pairs)
            {
                Type stop = dst is Behaviour ? typeof(Behaviour) : typeof(Component);
                bool engineType = dst.GetType().Assembly == typeof(Object).Assembly;
                foreach (var f in Fields(dst.GetType(), stop))
                    if (engineType ? !f.IsInitOnly : IsSerialized(f))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
                if (src is Behaviour sb) ((Behaviour)dst).SetEnabledSilently(sb.enabled);
                FillSerializedFields(dst);
            }
            if (!Inert(clone) && clone.activeInHierarchy) ActiveChanged(clone, true);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.SetActiveSilently(src.activeSelf);
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) { go.transform.m_parent = parent; parent.children.Add(go.transform); }
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform sr) ((RectTransform)go.transform).sizeDelta = sr.sizeDelta;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.children) CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Events.UnityEventBase e: return e.CloneRemapped(map);
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            Type t = value.GetType();
            if (t.IsValueType || !t.IsSerializable || typeof(Delegate).IsAssignableFrom(t)) return value;
            var clone = Activator.CreateInstance(t, true);
            foreach (var f in Fields(t, null)) if (IsSerialized(f)) f.SetValue(clone, CopyValue(f.GetValue(value), map));
            return clone;
        }
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        internal readonly int buildIndex;
        public bool allowSceneActivation = true;
        internal AsyncOperation(int buildIndex) { this.buildIndex = buildIndex; }
    }
}
