// Stand-in for UnityEngine.MonoBehaviour (Unity 4): script base with coroutines and print; EngineHost drives its messages.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started, startQueued; // live = OnEnable called and no OnDisable since

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }

        public static void print(object message) { Debug.Log(message); }
    }
}
