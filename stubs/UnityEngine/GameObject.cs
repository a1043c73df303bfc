// Stand-in for UnityEngine.GameObject (Unity 4): activation, tag/layer, Find, components, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, asset, keep;

        /// <summary>
        /// Any string is accepted as a tag here; Unity logs an error for a tag not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            EngineHost.Register(this);
        }

        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && self && (transform.parentField == null ? !asset : transform.parentField.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            EngineHost.SyncTree(this);
        }

        /// <summary>
        /// This compares names only. In Unity a name containing '/' is followed as a path through
        /// the hierarchy, so such names never match here as they would there.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in EngineHost.SceneObjects())
                if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            EngineHost.Register(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour m) EngineHost.Sync(m);
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() where T : Component
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        internal void ComponentsInChildren<T>(List<T> into) where T : Component
        {
            foreach (Component c in components) if (c is T t) into.Add(t);
            foreach (Transform ch in transform.children) ch.gameObject.ComponentsInChildren(into);
        }

        public void SendMessage(string methodName) { EngineHost.SendMessage(this, methodName, false, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { EngineHost.SendMessage(this, methodName, true, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { EngineHost.SendMessage(this, methodName, true, value, options); }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }
}
