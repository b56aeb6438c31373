// Stand-in of Unity's Component, Behaviour, MonoBehaviour and ScriptableObject: components on a GameObject,
// the enabled state, the message calls (Awake, OnEnable, Start, ...) found by reflection, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject is null ? null : m_gameObject.m_transform; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_gameObject.CompareTag(tag);
        }

        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return m_gameObject.GetComponents(type);
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public void GetComponents<T>(List<T> results)
        {
            m_gameObject.GetComponents(results);
        }

        public Component GetComponentInChildren(Type type)
        {
            return m_gameObject.GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return m_gameObject.GetComponentInChildren(type, includeInactive);
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return m_gameObject.GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return m_gameObject.GetComponentsInChildren(type, includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            m_gameObject.GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            m_gameObject.GetComponentsInChildren(includeInactive, results);
        }

        public Component GetComponentInParent(Type type)
        {
            return m_gameObject.GetComponentInParent(type);
        }

        public T GetComponentInParent<T>()
        {
            return m_gameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>()
        {
            return m_gameObject.GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentsInParent<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            m_gameObject.SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            m_gameObject.SendMessage(methodName, value);
        }

        public void BroadcastMessage(string methodName)
        {
            m_gameObject.BroadcastMessage(methodName, null);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            m_gameObject.BroadcastMessage(methodName, parameter);
        }
    }

    public partial class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                MonoBehaviour behaviour = this as MonoBehaviour;
                if (behaviour is null || m_destroyed || m_gameObject is null || !m_gameObject.activeInHierarchy)
                {
                    return;
                }
                if (value)
                {
                    // Awake runs here on enabling if it has not run yet; Unity calls Awake when
                    // the object becomes active, even for a disabled component, so there Awake is
                    // never put off until enabling.
                    behaviour.RunAwake();
                    behaviour.RunOnEnable();
                }
                else
                {
                    behaviour.RunOnDisable();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && !m_destroyed && m_gameObject is not null && m_gameObject.activeInHierarchy; }
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_enableCalled;
        internal List<Coroutine> m_coroutines = new List<Coroutine>();

        private static readonly Dictionary<(Type, string, bool), MethodInfo> s_messageCache =
            new Dictionary<(Type, string, bool), MethodInfo>();

        internal override void ResetAfterClone()
        {
            base.ResetAfterClone();
            m_awoken = false;
            m_started = false;
            m_enableCalled = false;
            m_coroutines = new List<Coroutine>();
        }

        internal void RunAwake()
        {
            if (m_awoken)
            {
                return;
            }
            m_awoken = true;
            CallMessage(this, "Awake");
        }

        internal void RunOnEnable()
        {
            if (m_enableCalled)
            {
                return;
            }
            m_enableCalled = true;
            CallMessage(this, "OnEnable");
        }

        internal void RunOnDisable()
        {
            if (!m_enableCalled)
            {
                return;
            }
            m_enableCalled = false;
            CallMessage(this, "OnDisable");
        }

        internal void RunStart()
        {
            if (m_started)
            {
                return;
            }
            m_started = true;
            CallMessage(this, "Start");
        }

        // Finds a method of that name on the class hierarchy above the stand-in's own classes
        // (private ones too); one taking a parameter is used when no parameterless one exists.
        private static MethodInfo FindMessage(Type type, string methodName, bool withParameter)
        {
            var key = (type, methodName, withParameter);
            MethodInfo found;
            if (s_messageCache.TryGetValue(key, out found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name == methodName && !method.IsGenericMethodDefinition
                        && method.GetParameters().Length == (withParameter ? 1 : 0))
                    {
                        found = method;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_messageCache[key] = found;
            return found;
        }

        internal static bool HasMessage(Type type, string methodName)
        {
            return FindMessage(type, methodName, false) != null;
        }

        // Sends one of the engine's messages: only a parameterless method of that name is called.
        internal static void CallMessage(object target, string methodName)
        {
            MethodInfo method = FindMessage(target.GetType(), methodName, false);
            if (method != null)
            {
                Invoke(target, method, null);
            }
        }

        // SendMessage/BroadcastMessage: a parameterless method, else one taking the value.
        internal static void SendMessageTo(object target, string methodName, object value)
        {
            MethodInfo method = FindMessage(target.GetType(), methodName, false);
            if (method != null)
            {
                Invoke(target, method, null);
                return;
            }
            method = FindMessage(target.GetType(), methodName, true);
            if (method != null)
            {
                Invoke(target, method, new object[] { value });
            }
        }

        private static void Invoke(object target, MethodInfo method, object[] arguments)
        {
            try
            {
                object result = method.Invoke(target, arguments);
                IEnumerator routine = result as IEnumerator;
                MonoBehaviour behaviour = target as MonoBehaviour;
                // Any message that returns an IEnumerator is started as a coroutine here; Unity
                // does this for Start but not for Awake or OnEnable.
                if (routine != null && behaviour is not null)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("StartCoroutine: the routine is null.");
            }
            if (m_destroyed || m_gameObject is null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Begin(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in m_coroutines.ToArray())
            {
                if (ReferenceEquals(coroutine.m_routine, routine))
                {
                    coroutine.Stop();
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_owner, this))
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in m_coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            s_scriptables.Add(instance);
            MonoBehaviour.CallMessage(instance, "Awake");
            MonoBehaviour.CallMessage(instance, "OnEnable");
            return instance;
        }
    }
}
