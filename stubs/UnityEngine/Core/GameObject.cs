// Stand-in of Unity's GameObject: a named node holding components and a Transform, with active state,
// tag and layer, component look-ups and the activation calls (Awake/OnEnable/OnDisable) it drives.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal string m_tag = "Untagged";
        internal int m_layer;
        internal string m_scene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
            Transform t = new Transform();
            t.m_gameObject = this;
            m_transform = t;
            m_components.Add(t);
            s_components.Add(t);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        // A GameObject with no components yet (Instantiate fills it).
        internal GameObject(string name, bool bare)
        {
            m_name = name;
            m_scene = SceneManagement.SceneManager.CurrentSceneForNewObjects();
            s_gameObjects.Add(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed)
                {
                    return false;
                }
                for (Transform t = m_transform; t is not null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public int layer
        {
            get { return m_layer; }
            // Any int is stored as the layer here, while Unity logs an error and rejects values
            // outside 0 to 31.
            set { m_layer = value; }
        }

        public string tag
        {
            get { return m_tag; }
            // Any string is accepted and null becomes "Untagged", unlike Unity, which throws when
            // the tag is not defined in the Tag Manager.
            set { m_tag = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag)
        {
            return m_tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool isActive = activeInHierarchy;
            if (isActive && !wasActive)
            {
                ActivateTree();
            }
            else if (wasActive && !isActive)
            {
                DeactivateTree();
            }
        }

        // Calls Awake (first time) and OnEnable on this object and its active children, parent first.
        internal void ActivateTree()
        {
            foreach (Component component in m_components.ToArray())
            {
                if (!activeInHierarchy)
                {
                    return;
                }
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour is not null && !behaviour.m_destroyed)
                {
                    behaviour.RunAwake();
                    if (behaviour.m_enabled && activeInHierarchy)
                    {
                        behaviour.RunOnEnable();
                    }
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf && activeInHierarchy)
                {
                    child.m_gameObject.ActivateTree();
                }
            }
        }

        // Calls OnDisable and stops coroutines on this object and its children.
        internal void DeactivateTree()
        {
            foreach (Component component in m_components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour is not null)
                {
                    behaviour.StopAllCoroutines();
                    behaviour.RunOnDisable();
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf)
                {
                    child.m_gameObject.DeactivateTree();
                }
            }
        }

        internal void DestroyTree()
        {
            if (m_destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                DeactivateTree();
            }
            DestroyTreeInner();
            if (m_transform.m_parent is not null)
            {
                m_transform.m_parent.m_children.Remove(m_transform);
                m_transform.m_parent = null;
            }
        }

        private void DestroyTreeInner()
        {
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.m_gameObject.DestroyTreeInner();
            }
            foreach (Component component in m_components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour is not null)
                {
                    behaviour.StopAllCoroutines();
                    if (behaviour.m_awoken)
                    {
                        MonoBehaviour.CallMessage(behaviour, "OnDestroy");
                    }
                }
                component.m_destroyed = true;
                s_components.Remove(component);
            }
            m_destroyed = true;
            s_gameObjects.Remove(this);
        }

        internal void RemoveComponent(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour is not null)
            {
                behaviour.StopAllCoroutines();
                behaviour.RunOnDisable();
                if (behaviour.m_awoken)
                {
                    MonoBehaviour.CallMessage(behaviour, "OnDestroy");
                }
            }
            m_components.Remove(component);
            s_components.Remove(component);
            component.m_destroyed = true;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added.");
                return null;
            }
            if (m_destroyed)
            {
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return m_transform;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) is null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_gameObject = this;
            m_components.Add(component);
            s_components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour is not null && activeInHierarchy)
            {
                behaviour.RunAwake();
                if (behaviour.m_enabled && !behaviour.m_destroyed && activeInHierarchy)
                {
                    behaviour.RunOnEnable();
                }
            }
            return component;
        }

        private void ReplaceTransform(Transform replacement)
        {
            Transform old = m_transform;
            replacement.m_gameObject = this;
            replacement.m_parent = old.m_parent;
            replacement.m_children.AddRange(old.m_children);
            foreach (Transform child in old.m_children)
            {
                child.m_parent = replacement;
            }
            if (old.m_parent is not null)
            {
                int index = old.m_parent.m_children.IndexOf(old);
                old.m_parent.m_children[index] = replacement;
            }
            replacement.localPosition = old.localPosition;
            replacement.localRotation = old.localRotation;
            replacement.localScale = old.localScale;
            m_components[m_components.IndexOf(old)] = replacement;
            s_components.Remove(old);
            s_components.Add(replacement);
            old.m_destroyed = true;
            m_transform = replacement;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_components)
            {
                if (type.IsInstanceOfType(component) && !component.m_destroyed)
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            Component component = GetComponent(typeof(T));
            return component is null ? default(T) : (T)(object)component;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> found = new List<Component>();
            CollectComponents(type, found);
            return found.ToArray();
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            GetComponents(found);
            return found.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component component in m_components)
            {
                if (component is T && !component.m_destroyed)
                {
                    results.Add((T)(object)component);
                }
            }
        }

        private void CollectComponents(Type type, List<Component> found)
        {
            foreach (Component component in m_components)
            {
                if (type.IsInstanceOfType(component) && !component.m_destroyed)
                {
                    found.Add(component);
                }
            }
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectComponents(type, found);
            foreach (Transform child in m_transform.m_children)
            {
                child.m_gameObject.CollectInChildren(type, includeInactive, found);
            }
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.Count > 0 ? found[0] : null;
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Component component = GetComponentInChildren(typeof(T), includeInactive);
            return component is null ? default(T) : (T)(object)component;
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> results = new List<T>();
            GetComponentsInChildren(includeInactive, results);
            return results.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            List<Component> found = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, found);
            foreach (Component component in found)
            {
                results.Add((T)(object)component);
            }
        }

        public Component GetComponentInParent(Type type)
        {
            // The walk up the parents never checks active state, so components on inactive
            // GameObjects are returned. Unity's GetComponentInParent skips inactive GameObjects
            // unless includeInactive is passed as true.
            for (Transform t = m_transform; t is not null; t = t.m_parent)
            {
                Component component = t.m_gameObject.GetComponent(type);
                if (component is not null)
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            Component component = GetComponentInParent(typeof(T));
            return component is null ? default(T) : (T)(object)component;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> results = new List<T>();
            for (Transform t = m_transform; t is not null; t = t.m_parent)
            {
                if (includeInactive || t.m_gameObject.activeInHierarchy)
                {
                    foreach (Component component in t.m_gameObject.m_components)
                    {
                        if (component is T && !component.m_destroyed)
                        {
                            results.Add((T)(object)component);
                        }
                    }
                }
            }
            return results.ToArray();
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in m_components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour is not null && !behaviour.m_destroyed)
                {
                    MonoBehaviour.SendMessageTo(behaviour, methodName, value);
                }
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            SendMessage(methodName, parameter);
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.m_gameObject.BroadcastMessage(methodName, parameter);
            }
        }

        // ---- finding live objects ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool fromRoot = name.StartsWith("/", StringComparison.Ordinal);
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in s_gameObjects.ToArray())
            {
                if (g.m_destroyed || g.m_name != parts[parts.Length - 1] || !g.activeInHierarchy)
                {
                    continue;
                }
                Transform t = g.m_transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.m_parent;
                    if (t is null || t.m_gameObject.m_name != parts[i])
                    {
                        match = false;
                        break;
                    }
                }
                if (match && (!fromRoot || t.m_parent is null))
                {
                    return g;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object carries, defined or not, just gives an empty array here, unlike
            // Unity, which throws a UnityException for a tag that is not defined.
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject g in s_gameObjects.ToArray())
            {
                if (!g.m_destroyed && g.m_tag == tag && g.activeInHierarchy)
                {
                    found.Add(g);
                }
            }
            return found.ToArray();
        }
    }
}
