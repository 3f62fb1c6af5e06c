// Plain stand-in for the Unity engine's player loop, written for this project: lifecycle
// messages, scene loading through host-registered builders, the serializer's empty defaults,
// Instantiate, coroutines, Invoke and one frame per Step(). The host (the example and the tests)
// plays the rest of the engine through the public members here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Every Step advances time by exactly this amount, unlike Unity, whose frame time varies
        /// from frame to frame.
        /// </summary>
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object target, float at)> pendingDestroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> builtObjects;
        static string pendingScene;

        internal static bool MakingAsset;
        public static int Frame { get; private set; }
        /// <summary>Exceptions thrown by the game's messages, logged as Unity does and kept here.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Run once a frame after the coroutines (the tween stand-in hooks in here).</summary>
        public static event Action FrameHooks;
        static readonly Queue<Action> nextFrame = new Queue<Action>();

        /// <summary>Runs an action in the frame loop, after the Updates and coroutines, where the
        /// stand-ins answer what would come back over the network; an exception is logged.</summary>
        public static void NextFrame(Action action) => nextFrame.Enqueue(action);

        class InvokeEntry
        {
            public MonoBehaviour Target; public string Method; public float At; public float Repeat;
        }

        /// <summary>Forgets every object, scene builder state, timer and PlayerPref (a fresh install).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); coroutines.Clear(); nextFrame.Clear(); invokes.Clear(); pendingDestroys.Clear();
            Exceptions.Clear(); sceneBuilders.Clear();
            builtObjects = null; pendingScene = null; Frame = 0; FrameHooks = null;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            SceneManagement.SceneManager.active = new SceneManagement.Scene("", -1);
        }

        public static void RegisterScene(string name, Action builder) => sceneBuilders[name] = builder;

        /// <summary>Makes prefab objects (assets outside the scene: no messages, not found by Find).</summary>
        public static GameObject MakePrefab(string name, Action<GameObject> build = null)
        {
            bool was = MakingAsset;
            MakingAsset = true;
            try
            {
                var go = new GameObject(name);
                build?.Invoke(go);
                return go;
            }
            finally { MakingAsset = was; }
        }

        /// <summary>Loads a scene at once (the start of the game, or a host's call).</summary>
        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            // As when Unity unloads a scene: every object is disabled first, then destroyed.
            List<GameObject> unloading = objects.Where(g => g.transform.parent == null && !g.persistent && !g.isAsset).ToList();
            foreach (GameObject go in unloading) if (go.activeInHierarchy) Deactivate(go);
            foreach (GameObject go in unloading) DestroyNow(go);
            if (!sceneBuilders.TryGetValue(name, out Action builder))
                throw new InvalidOperationException("No builder registered for scene " + name);
            // The build index here is the scene's position in registration order, whereas Unity
            // takes it from the build settings list.
            SceneManagement.SceneManager.active = new SceneManagement.Scene(name, sceneBuilders.Keys.ToList().IndexOf(name));
            builtObjects = new List<GameObject>();
            try { builder(); }
            finally
            {
                List<GameObject> made = builtObjects;
                builtObjects = null;
                foreach (GameObject go in made.Where(g => g.transform.parent == null || !made.Contains(g.transform.parent.gameObject)))
                    if (go && go.activeInHierarchy) Activate(go);
            }
            Debug.Log("Scene loaded: " + name);
        }

        internal static void RequestScene(string name) => pendingScene = name;

        public static bool SceneRegistered(string name) => sceneBuilders.ContainsKey(name);

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && !g.isAsset).ToList();

        internal static void Register(GameObject go)
        {
            if (go.isAsset) return;
            objects.Add(go);
            builtObjects?.Add(go);
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (go.isAsset || builtObjects != null && builtObjects.Contains(go.transform.root.gameObject)) return;
            if (go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.enabledSent && c.gameObject.activeInHierarchy && !c.destroyed)
            {
                c.enabledSent = true;
                if (c is MonoBehaviour) Send(c, "OnEnable");
            }
        }

        static void Activate(GameObject go)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) if (c.gameObject == go) Wake(c);
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (!c.enabledSent) continue;
                c.enabledSent = false;
                if (c is MonoBehaviour) Send(c, "OnDisable");
            }
            StopCoroutines(go);
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || builtObjects != null && builtObjects.Contains(go)) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || b.gameObject.isAsset || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.enabledSent)
            {
                b.enabledSent = false;
                if (b is MonoBehaviour) Send(b, "OnDisable");
            }
        }

        internal static void DestroyLater(Object obj, float t) => pendingDestroys.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.isAsset) Deactivate(go);
                DestroyTree(go);
                go.transform.parentValue?.children.Remove(go.transform);
                go.transform.parentValue = null;
            }
            else if (obj is Component c)
            {
                if (c.enabledSent) { c.enabledSent = false; if (c is MonoBehaviour) Send(c, "OnDisable"); }
                if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
                if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToList())
            {
                if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy");
                c.destroyed = true;
                if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methodCache.TryGetValue((type, name + "/" + argCount), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == argCount)
                        ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            methodCache[(type, name + "/" + argCount)] = found;
            return found;
        }

        /// <summary>Calls a method by name whatever its access (as Unity's messages do); logs exceptions.</summary>
        internal static object Call(Component target, string method, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), method, args.Length);
            if (m == null) return null;
            object[] pass = m.GetParameters().Length == 0 ? Array.Empty<object>() : args;
            try { return m.Invoke(target, pass); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
        }

        public static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        /// <summary>Sends a message as the engine does; an IEnumerator result runs as a coroutine.</summary>
        public static void Send(Component target, string method, params object[] args)
        {
            if (!target) return;
            object result = Call(target, method, args);
            if (result is IEnumerator e && target is MonoBehaviour mb && mb) StartCoroutine(mb, e);
        }

        /// <summary>Sends a message to every active, enabled MonoBehaviour (as Photon's callbacks are).</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour mb && mb && mb.isActiveAndEnabled) Send(mb, method, args);
        }

        /// <summary>Tells every component the app went to or came back from the background.</summary>
        public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>Reports a contact between two objects, sent to both as the engine would.
        /// phase is "Enter", "Stay" or "Exit"; trigger sends OnTrigger*, else OnCollision*.</summary>
        public static void Contact(GameObject a, GameObject b, string phase = "Enter", bool trigger = false)
        {
            ContactTo(a, b, phase, trigger);
            ContactTo(b, a, phase, trigger);
        }

        static void ContactTo(GameObject receiver, GameObject other, string phase, bool trigger)
        {
            // Unlike Unity, a collision message needs no Rigidbody or colliders here, and a
            // trigger message needs only a Collider on the other object. Disabled MonoBehaviours
            // are skipped, whereas Unity sends collision and trigger messages to them too.
            if (!receiver || !other || !receiver.activeInHierarchy) return;
            object arg = trigger ? (object)other.GetComponent<Collider>() : new Collision(other);
            if (arg == null) return;
            foreach (Component c in receiver.components.ToList())
                if (c is MonoBehaviour mb && mb && mb.enabled)
                    Send(mb, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                co.Done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.Owner == owner && which(c)).ToList())
            {
                c.Done = true;
                coroutines.Remove(c);
            }
        }

        static void StopCoroutines(GameObject go)
        {
            foreach (Coroutine c in coroutines.Where(c => c.Owner.gameObject == go).ToList())
            {
                c.Done = true;
                coroutines.Remove(c);
            }
        }

        static bool Waiting(Coroutine co)
        {
            switch (co.Wait)
            {
                case null: return co.LastFrame == Frame;
                case WaitForSeconds w: return Time.time < co.WaitStart + w.Seconds - 1e-5f;
                case WaitForSecondsRealtime w: return Time.unscaledTime < co.WaitStart + w.Seconds - 1e-5f;
                case CustomYieldInstruction y: return y.keepWaiting;
                case Coroutine child: return !child.Done;
                case AsyncOperation op: return !op.isDone;
                // WaitForEndOfFrame, WaitForFixedUpdate and any other yielded value resume on the
                // next frame, the same as null. Unity resumes the first of these at the end of the
                // same frame and the second after the next physics step.
                default: return co.LastFrame == Frame;
            }
        }

        static void Advance(Coroutine co)
        {
            co.LastFrame = Frame;
            co.Wait = null;
            while (!co.Done)
            {
                IEnumerator top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); more = false; co.Stack.Clear(); }
                if (!more)
                {
                    if (co.Stack.Count > 0) co.Stack.Pop();
                    if (co.Stack.Count == 0) { co.Done = true; coroutines.Remove(co); }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.Stack.Push(nested); continue; }
                co.Wait = current;
                co.WaitStart = current is WaitForSecondsRealtime ? Time.unscaledTime : Time.time;
                return;
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
            => invokes.Add(new InvokeEntry { Target = target, Method = method, At = Time.time + time, Repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour target, string method)
            => invokes.RemoveAll(i => i.Target == target && (method == null || i.Method == method));

        internal static bool IsInvoking(MonoBehaviour target, string method)
            => invokes.Any(i => i.Target == target && (method == null || i.Method == method));

        // ---- the frame loop ----

        /// <summary>Runs one frame: a pending scene load, Starts, Updates, coroutines, invokes, tweens.</summary>
        public static void Step()
        {
            if (pendingScene != null) LoadSceneNow(pendingScene);
            Frame++;
            Time.Advance(FrameTime);
            Input.BeginFrame();

            List<MonoBehaviour> live = LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in live)
                if (mb && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start"); }
            // FixedUpdate runs exactly once per frame here, just before Update. Unity runs it on
            // its own fixed timestep, which can mean zero or several calls in one frame.
            foreach (MonoBehaviour mb in live) if (mb && mb.started && mb.isActiveAndEnabled) Call(mb, "FixedUpdate", Array.Empty<object>());
            foreach (MonoBehaviour mb in live) if (mb && mb.started && mb.isActiveAndEnabled) Call(mb, "Update", Array.Empty<object>());

            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.Done) continue;
                if (!co.Owner) { coroutines.Remove(co); continue; }
                if (!Waiting(co)) Advance(co);
            }

            foreach (InvokeEntry entry in invokes.ToList())
            {
                if (!invokes.Contains(entry) || Time.time < entry.At - 1e-5f) continue;
                if (!entry.Target) { invokes.Remove(entry); continue; }
                if (entry.Repeat < 0) invokes.Remove(entry);
                else entry.At += Math.Max(entry.Repeat, FrameTime);
                Call(entry.Target, entry.Method, Array.Empty<object>());
            }

            foreach (var pd in pendingDestroys.Where(p => Time.time >= p.at - 1e-5f).ToList())
            {
                pendingDestroys.Remove(pd);
                DestroyNow(pd.target);
            }

            for (int count = nextFrame.Count; count > 0 && nextFrame.Count > 0; count--)
            {
                try { nextFrame.Dequeue()(); }
                catch (Exception e) { LogException(e); }
            }
            FrameHooks?.Invoke();
            foreach (MonoBehaviour mb in live) if (mb && mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate", Array.Empty<object>());
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given number of seconds of game time (unscaled).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        // ---- the serializer ----

        static bool IsSerialized(FieldInfo f)
            => !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
               && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static IEnumerable<FieldInfo> Fields(Type type, Type stopAt)
        {
            for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool IsGameType(Type t) => t.Assembly != typeof(Object).Assembly;

        static bool IsPlainSerializable(Type t)
            => t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
               && !typeof(Object).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true
               && t.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>Gives a new component's null serialized fields the empty values Unity's serializer would.</summary>
        internal static void ApplySerializerDefaults(object target, int depth = 0)
        {
            // Nested serializable classes are filled only down to depth 6 here, where Unity's
            // serializer goes down to ten levels.
            if (depth > 6 || !IsGameType(target.GetType())) return;
            foreach (FieldInfo f in Fields(target.GetType(), typeof(MonoBehaviour)).Where(IsSerialized))
            {
                if (f.GetValue(target) != null) continue;
                object value = EmptyValue(f.FieldType, depth);
                if (value != null) f.SetValue(target, value);
            }
        }

        static object EmptyValue(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters) return Activator.CreateInstance(t);
            if (IsPlainSerializable(t))
            {
                object o = Activator.CreateInstance(t);
                ApplySerializerDefaults(o, depth + 1);
                return o;
            }
            return null;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject so) return CloneScriptable(so);
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.localPosition = position.Value;
            // The rotation is always applied as a local rotation, and so is the position when
            // there is no parent. With a parent, Unity treats both as world values, so under a
            // rotated parent the copy's world rotation differs from Unity's.
            if (rotation.HasValue) copy.transform.localRotation = rotation.Value;
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, IsGameType(from.GetType()));
            if (parent != null)
            {
                copy.transform.parentValue = parent;
                parent.children.Add(copy.transform);
                if (position.HasValue) copy.transform.position = position.Value;
            }
            if (builtObjects == null && copy.activeInHierarchy) Activate(copy);
            return map[original];
        }

        static ScriptableObject CloneScriptable(ScriptableObject so)
        {
            var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
            CopyFields(so, copy, new Dictionary<Object, Object>(), true);
            copy.name = so.name + "(Clone)";
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            bool was = MakingAsset;
            MakingAsset = false;
            GameObject copy;
            try { copy = new GameObject(source.name); }
            finally { MakingAsset = was; }
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            if (source.transform.GetType() != typeof(Transform)) copy.AddComponent(source.transform.GetType());
            Transform st = source.transform, ct = copy.transform;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            if (st is RectTransform sr && ct is RectTransform cr)
            {
                cr.anchoredPosition = sr.anchoredPosition; cr.sizeDelta = sr.sizeDelta;
            }
            map[st] = ct;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObjectValue = copy;
                copy.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentValue = ct;
                ct.children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool serializedOnly)
        {
            Type stop = from is Object ? (IsGameType(from.GetType()) ? typeof(MonoBehaviour) : typeof(Component)) : null;
            foreach (FieldInfo f in Fields(from.GetType(), stop))
            {
                if (f.IsStatic || (serializedOnly && !IsSerialized(f))) continue;
                if (f.IsInitOnly && !serializedOnly && !f.FieldType.IsValueType) { CopyInto(f.GetValue(from), f.GetValue(to), map); continue; }
                f.SetValue(to, Remap(f.GetValue(from), map, 0));
            }
            if (to is Behaviour b && from is Behaviour fb) b.enabled = fb.enabled;
        }

        static void CopyInto(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is IList src && to is IList dst && !(to is Array))
            {
                dst.Clear();
                foreach (object o in src) dst.Add(Remap(o, map, 0));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Events.UnityEventBase ev: return ev.CloneFresh(x => (Object)Remap(x, map, depth));
                case string _: return value;
                case Array arr:
                    {
                        Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                        for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
                        return copy;
                    }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object o in list) copy.Add(Remap(o, map, depth + 1));
                        return copy;
                    }
            }
            Type t = value.GetType();
            if (depth < 6 && IsPlainSerializable(t))
            {
                object copy = Activator.CreateInstance(t);
                foreach (FieldInfo f in Fields(t, null).Where(IsSerialized)) f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        internal string MethodName => Root?.GetType().Name.Split('>')[0].TrimStart('<');
        internal object Wait;
        internal float WaitStart;
        internal int LastFrame;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Root = routine;
            if (routine != null) Stack.Push(routine);
            else Done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSecondsRealtime(float time) { Seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation reports done from the start, so a coroutine yielding one resumes on the
        /// next frame. In Unity a load takes time, and progress climbs from 0 toward 1 while it
        /// runs.
        /// </summary>
        public bool isDone { get; internal set; } = true;
        public float progress => isDone ? 1f : 0f;
    }
}
