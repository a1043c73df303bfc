// Stand-in for UnityEngine's Keyframe and AnimationCurve (Unity 4): keys and cubic Hermite evaluation, clamped outside the keys.
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        int m_TangentMode; // read and written by reflection (CurveExtended.KeyframeUtil)

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; m_TangentMode = 0; }
    }

    public class AnimationCurve
    {
        Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // A copy, as in Unity: change a key through the array, then assign keys again.
        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Keyframe[] sorted = m_Keys;
                int[] order = new int[sorted.Length];
                for (int i = 0; i < order.Length; i++) order[i] = i;
                Array.Sort(order, (p, q) => { int c = sorted[p].time.CompareTo(sorted[q].time); return c != 0 ? c : p.CompareTo(q); });
                m_Keys = Array.ConvertAll(order, i => sorted[i]);
            }
        }
        public int length { get { return m_Keys.Length; } }

        /// <summary>
        /// This curve always holds the first and last values outside the keys. Unity's curve also
        /// has preWrapMode and postWrapMode, which can loop or ping-pong, and this stub has
        /// neither.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 0;
            while (time >= m_Keys[i + 1].time) i++;
            Keyframe a = m_Keys[i], b = m_Keys[i + 1];
            float dt = b.time - a.time;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
                + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }
}
