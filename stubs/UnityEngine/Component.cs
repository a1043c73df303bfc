// Stand-in for UnityEngine's Component and Behaviour (Unity 4): owner object, lookups, legacy shortcuts, enabled.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }

        /// <summary>
        /// Only three of Unity 4's legacy shortcut properties are here; camera, light, audio,
        /// animation and the others are absent.
        /// </summary>
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour m) EngineHost.Sync(m);
            }
        }
    }
}
