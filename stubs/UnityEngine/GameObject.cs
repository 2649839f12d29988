// Stands in for UnityEngine.GameObject: a named node carrying components, active or not.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Kept;
        internal bool m_Template;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform)) { }
        internal GameObject(string name, Type transformType, bool template = false)
        {
            m_Name = name;
            m_Template = template;
            Create(transformType);
            EngineLoop.Register(this);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                var p = transform.parent;
                return m_ActiveSelf && !m_Template && !m_Destroyed && (p is null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            RefreshHierarchy();
        }

        // Runs Awake/OnEnable/OnDisable for every behaviour below this object whose state changed.
        internal void RefreshHierarchy()
        {
            foreach (var c in m_Components.ToArray()) c.Refresh();
            foreach (var child in transform.m_Children.ToArray()) child.gameObject.RefreshHierarchy();
        }

        internal Component Create(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour b) EngineLoop.Register(b);
            return c;
        }

        // Adds a component without running any message (prefab loading, cloning).
        internal Component AddDormant(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddDormant(req);
            if (typeof(Transform).IsAssignableFrom(type))
                return type == typeof(RectTransform) && !(transform is RectTransform) ? transform.Swap(type) : transform;
            return Create(type);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            var c = AddDormant(componentType);
            foreach (var added in m_Components.ToArray()) added.Refresh();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return m_Components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return m_Components.OfType<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return m_Components.Where(type.IsInstanceOfType).ToArray(); }

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.m_Children.ToArray())
                foreach (var g in child.gameObject.Descendants(includeInactive)) yield return g;
        }
        internal IEnumerable<GameObject> Ancestors()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) yield return t.gameObject;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return Descendants(includeInactive).SelectMany(g => g.m_Components).FirstOrDefault(type.IsInstanceOfType);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Descendants(includeInactive).SelectMany(g => g.m_Components).OfType<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return Descendants(includeInactive).SelectMany(g => g.m_Components).Where(type.IsInstanceOfType).ToArray();
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            return Ancestors().SelectMany(g => g.m_Components).FirstOrDefault(type.IsInstanceOfType);
        }

        public static GameObject Find(string name)
        {
            // Here a path is always matched from a root: "Arm/Hand" never finds an Arm that has a
            // parent, unlike Unity, where only a leading '/' requires a root, and a lone root path
            // such as "/Player" throws because cut is -1, where Unity returns that root.
            if (name.Contains('/'))
            {
                var path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                foreach (var root in EngineLoop.Roots())
                    if (root.m_Name == path.Substring(0, cut) && root.activeInHierarchy)
                    {
                        var t = root.transform.Find(path.Substring(cut + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return EngineLoop.LiveObjects().FirstOrDefault(g => g.m_Name == name && g.activeInHierarchy);
        }
    }
}
