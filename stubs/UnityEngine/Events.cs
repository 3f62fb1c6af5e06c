// Plain stand-in for UnityEngine.Events (UnityEvent with 0-2 arguments and UnityAction), written
// for this project. Persistent calls stand for listeners wired in a scene or prefab: Instantiate
// carries them over to the copy, runtime listeners are not carried over.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Object Target; public string Method; public object[] Args;
        }

        readonly List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>Host: a listener wired as in the editor: target's method by name, with fixed
        /// arguments (none: the event's own arguments are passed when the method takes them).</summary>
        public void AddPersistentListener(Object target, string methodName, params object[] args)
            => persistent.Add(new PersistentCall { Target = target, Method = methodName, Args = args });

        public int GetPersistentEventCount() => persistent.Count;

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (PersistentCall call in persistent.ToList())
            {
                if (!call.Target) continue;
                object[] args = call.Args.Length > 0 ? call.Args : eventArgs;
                // Only Component targets and GameObject.SetActive are run; persistent calls on any
                // other target or method are silently skipped.
                if (call.Target is Component c) EngineHost.Send(c, call.Method, args);
                else if (call.Target is GameObject go && call.Method == "SetActive") go.SetActive((bool)args[0]);
            }
        }

        internal UnityEventBase CloneFresh(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (PersistentCall call in persistent)
                copy.persistent.Add(new PersistentCall { Target = remap(call.Target), Method = call.Method, Args = call.Args });
            return copy;
        }

        public abstract void RemoveAllListeners();

        /// <summary>As in Unity, a listener whose target is a destroyed object is skipped.</summary>
        protected static bool AllowInvoke(Delegate listener) => !(listener.Target is Object o) || o;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (UnityAction l in listeners.ToList()) if (AllowInvoke(l)) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> l in listeners.ToList()) if (AllowInvoke(l)) l(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(new object[] { arg0, arg1 });
            foreach (UnityAction<T0, T1> l in listeners.ToList()) if (AllowInvoke(l)) l(arg0, arg1);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => name != null;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static Scene active = new Scene("", -1);
        public static Scene GetActiveScene() => active;
        /// <summary>Loads at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
        /// <summary>
        /// The mode argument is ignored here, so an Additive load replaces the scene just like
        /// Single, unlike Unity, where Additive keeps the loaded scenes and adds the new one.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// This stub only stores the object; Unity's SetSelectedGameObject also sends deselect and
        /// select events to the old and new selections.
        /// </summary>
        public void SetSelectedGameObject(GameObject go) => currentSelectedGameObject = go;
    }
}
