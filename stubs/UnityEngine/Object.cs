// Stand-in for UnityEngine.Object (Unity 4): name, Unity-style null, Destroy, DontDestroyOnLoad, Instantiate (tree clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o == null ? Dead(this) : o is Object ob && this == ob; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { EngineHost.ScheduleDestroy(obj, t); }

        // Unity keeps whole root trees; a child marks its root.
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject g = obj as GameObject ?? (obj is Component c ? c.gameObject : null);
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

        static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Any other kind of Object, such as a Material, throws here, while Unity can
            // instantiate any Object.
            if (src == null) throw new ArgumentException("Instantiate: only GameObjects and Components can be cloned here.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            EngineHost.building++;
            try
            {
                root = CloneTree(src, null, map);
                foreach (KeyValuePair<object, object> kv in map)
                    if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
                root.name = src.name + "(Clone)";
                root.transform.position = place ? pos : src.transform.position;
                root.transform.rotation = place ? rot : src.transform.rotation;
            }
            finally { EngineHost.building--; }
            EngineHost.SyncTree(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
            g.self = s.self;
            map[s] = g;
            map[s.transform] = g.transform;
            Transform st = s.transform, t = g.transform;
            if (parent != null) t.Attach(parent);
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (Component c in s.components.ToArray())
                if (!(c is Transform)) map[c] = g.AddComponent(c.GetType());
            foreach (Transform ch in st.children.ToArray()) CloneTree(ch.gameObject, t, map);
            return g;
        }

        static readonly Dictionary<Type, List<FieldInfo>> copyFields = new Dictionary<Type, List<FieldInfo>>();

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
            Type type = from.GetType();
            if (!copyFields.TryGetValue(type, out List<FieldInfo> fields))
            {
                fields = new List<FieldInfo>();
                // Every instance field of a script class, public or private, is copied unless
                // marked NonSerialized. Unity copies only serialized fields, so in a Unity clone a
                // private field without SerializeField, or a field of a type Unity cannot
                // serialize such as a dictionary, starts at its default. Here it keeps the
                // original's value.
                for (Type t = type; t != null && !EngineHost.IsCoreType(t); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false)) fields.Add(f);
                copyFields[type] = fields;
            }
            foreach (FieldInfo f in fields) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        // Links into the cloned tree point at the clones; arrays and lists are copied, other values shared.
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            if (v is global::EventDelegate d) return new global::EventDelegate((MonoBehaviour)Remap(d.target, map), d.methodName);
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsPrimitive)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)v) list.Add(Remap(o, map));
                return list;
            }
            // A plain serializable class instance ends up shared by the original and the clone
            // here, where Unity gives the clone its own copy.
            return v;
        }
    }
}
