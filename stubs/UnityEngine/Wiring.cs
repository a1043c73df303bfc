// Stand-in for a scene file's inspector links: fills null component/GameObject/Transform fields of project scripts.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        const int MaxWireDepth = 3;
        static readonly Dictionary<Type, List<FieldInfo>> linkFields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>
        /// Unlike a Unity scene load, which restores the links saved in the scene and leaves unset
        /// ones null, this guesses each null link from the tree: the sole component of the field's
        /// type, else an object named like the field, else a new child object made for it, nested
        /// at most three levels deep.
        /// </summary>
        public static void Wire(GameObject root)
        {
            var tree = new List<GameObject>();
            Collect(root, tree);
            building++;
            try { WireObjects(tree, tree, 0); }
            finally { EndBuild(); }
        }

        static void WireObjects(List<GameObject> targets, List<GameObject> pool, int depth)
        {
            foreach (GameObject g in targets.ToArray())
                foreach (Component c in g.components.ToArray())
                    foreach (FieldInfo f in LinkFields(c.GetType()))
                        if (f.GetValue(c) as Object == null) f.SetValue(c, Link(c, f, pool, depth));
        }

        // Public instance fields of project types (not the stand-ins' own) that link a GameObject,
        // Transform or component; arrays, lists and [HideInInspector]/[NonSerialized] fields are left out.
        static List<FieldInfo> LinkFields(Type type)
        {
            if (linkFields.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
            {
                if (t.Assembly == typeof(EngineHost).Assembly) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && !f.IsDefined(typeof(HideInInspector), true)
                        && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))) list.Add(f);
                }
            }
            linkFields[type] = list;
            return list;
        }

        static Object Link(Component owner, FieldInfo f, List<GameObject> pool, int depth)
        {
            Type ft = f.FieldType;
            bool plain = ft == typeof(GameObject) || ft == typeof(Transform);
            if (plain)
            {
                GameObject named = ByName(owner.gameObject, f.Name, pool, null);
                if (named != null) return ft == typeof(GameObject) ? (Object)named : named.transform;
            }
            else
            {
                Component only = null;
                int count = 0;
                foreach (GameObject g in pool)
                    foreach (Component c in g.components)
                        if (ft.IsInstanceOfType(c)) { only = c; count++; }
                if (count == 1) return only;
                if (count > 1)
                {
                    GameObject named = ByName(owner.gameObject, f.Name, pool, ft);
                    if (named != null) return named.GetComponent(ft);
                }
            }
            if (depth >= MaxWireDepth || (!plain && (ft.IsAbstract || IsCoreType(ft)))) return null;
            var child = new GameObject(f.Name);
            child.transform.Attach(owner.transform);
            if (ft == typeof(GameObject)) return child;
            if (ft == typeof(Transform)) return child.transform;
            Component made = child.AddComponent(ft);
            WireObjects(new List<GameObject> { child }, pool, depth + 1);
            return made;
        }

        // An object named like the field (and holding the type, if given): nearest in the owner's own tree, else the only one in the pool.
        static GameObject ByName(GameObject owner, string name, List<GameObject> pool, Type holding)
        {
            var queue = new Queue<Transform>();
            queue.Enqueue(owner.transform);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                if (t.gameObject != owner && t.name == name && (holding == null || t.gameObject.GetComponent(holding) != null)) return t.gameObject;
                foreach (Transform c in t.children) queue.Enqueue(c);
            }
            GameObject found = null;
            foreach (GameObject g in pool)
                if (g.name == name && (holding == null || g.GetComponent(holding) != null))
                {
                    if (found != null) return null;
                    found = g;
                }
            return found;
        }
    }
}
