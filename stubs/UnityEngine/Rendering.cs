// Stand-in for Unity 4 visuals (Renderer, Material, Camera, LineRenderer, ParticleSystem(+Renderer), Animator): nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        /// <summary>
        /// Ignored in this stub; Unity stores the colour on the material.
        /// </summary>
        public void SetColor(string propertyName, Color color) { }
    }

    public class Renderer : Component
    {
        Material mat;
        public Material material { get { return mat ?? (mat = new Material()); } }
    }

    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position) { }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float velocityScale { get; set; }
    }

    public class Camera : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float emissionRate { get; set; } = 10f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;

        public void Play() { Play(true); }
        public void Play(bool withChildren) { Set(true, withChildren); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Set(false, withChildren); }

        void Set(bool playing, bool withChildren)
        {
            if (!withChildren) { isPlaying = playing; return; }
            var all = new List<ParticleSystem>();
            gameObject.ComponentsInChildren(all);
            foreach (ParticleSystem p in all) p.isPlaying = playing;
        }
    }

    public class Animator : Behaviour
    {
        // Stable across runs (string.GetHashCode is not).
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        /// <summary>
        /// Parameters are discarded here, whereas Unity's Animator stores them and they can drive
        /// its transitions.
        /// </summary>
        public void SetFloat(int id, float value) { }
        public void SetTrigger(string name) { }
    }
}
