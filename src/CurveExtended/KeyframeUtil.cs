/*
 * Builds Unity animation keyframes by writing left and right tangent modes straight into
 * Keyframe's non-public m_TangentMode integer through reflection. That integer is treated as a bit
 * field: bit 0 is the broken flag, bits 1–2 hold the left mode and bits 3–4 hold the right mode.
 * GetNew boxes a new Keyframe and passes that one box to SetKeyBroken and SetKeyTangentMode, so
 * every reflected write lands on the same copy. It then unboxes the result and gives stepped sides
 * infinite tangents. The two GetKeyTangentMode overloads decode the same bit positions, one from a
 * raw integer and one from a keyframe.
 */
using UnityEngine;

namespace CurveExtended
{
    public class KeyframeUtil
    {
        //If broken = true, you can manully adjust the tangent of a frame to be not correlated with the other
        public static Keyframe GetNew(float time, float value, TangentMode leftAndRight)
        {
            // Uses the same mode for both sides.
            return GetNew(time, value, leftAndRight, leftAndRight);
        }

        //If broken = true, you can manully adjust the tangent of a frame to be not correlated with the other
        public static Keyframe GetNew(float time, float value, TangentMode left, TangentMode right)
        {
            // The keyframe is boxed so that FieldInfo.SetValue writes into this object. Passing
            // the struct itself would let reflection change only a temporary copy.
            object boxK = new Keyframe(time, value);

            // The broken flag is set first so that each side keeps its own mode.
            SetKeyBroken(boxK, true);

            SetKeyTangentMode(boxK, 0, left);
            SetKeyTangentMode(boxK, 1, right);

            // Unboxing copies out the keyframe with the reflected bits already applied. The
            // tangent edits below act on this copy.
            Keyframe k = (Keyframe)boxK;
            
            // A stepped side is given an infinite tangent value, which is set after unboxing
            // because it is a public property.
            if (left == TangentMode.Stepped)
            {
                k.inTangent = Mathf.Infinity;
            }

            if (right == TangentMode.Stepped)
            {
                k.outTangent = Mathf.Infinity;
            }

            return k;
        }

        //directly set tangentMode variable of a "key" in private category
        public static void SetKeyTangentMode(object keyframe, int leftRight, TangentMode mode)
        {
            System.Type t = typeof(Keyframe);

            // The field is looked up again on every call. The binding flags find it whether it is
            // public or not.
            System.Reflection.FieldInfo info = t.GetField("m_TangentMode", System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance);

            int tangentMode = (int)info.GetValue(keyframe);
            
            // A leftRight of 0 selects the left side, and any other value selects the right.
            if (leftRight == 0)
            {
                // Example: a mode value of 2 on the left clears bits 1–2 with ~0x6 and then ORs in
                // 2 << 1 = 4. On the right it clears with ~0x18 and ORs in 2 << 3 = 16. Only mode
                // values 0–3 fit in the two bits.
                tangentMode &= ~0x6;
                tangentMode |= (int)mode << 1;
            }
            else
            {
                tangentMode &= ~0x18;
                tangentMode |= (int)mode << 3;
            }

            // This writes back into the boxed object passed in, so the caller must unbox that same
            // object to see the change.
            info.SetValue(keyframe, tangentMode);
            // Reads the bits back through the integer overload and logs a message if they differ
            // from the requested mode.
            if (GetKeyTangentMode(tangentMode, leftRight) != mode)
                Debug.Log("bug");
        }

        //get current tangentmode of a left/right
        public static TangentMode GetKeyTangentMode(int tangentMode, int leftRight)
        {
            if (leftRight == 0)
            {
                // These masks and shifts reverse the ones used in SetKeyTangentMode.
                return (TangentMode)((tangentMode & 0x6) >> 1);
            }
            else
            {
                return (TangentMode)((tangentMode & 0x18) >> 3);
            }
        }

        //get current tangentmode of a left/right
        public static TangentMode GetKeyTangentMode(Keyframe keyframe, int leftRight)
        {
            System.Type t = typeof(Keyframe);

            System.Reflection.FieldInfo info = t.GetField("m_TangentMode", System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance);

            // Only reads, so working on a boxed copy of the struct is enough here.
            int tangentMode = (int)info.GetValue(keyframe);

            if (leftRight == 0)
            {
                return (TangentMode)((tangentMode & 0x6) >> 1);
            }
            else
            {
                return (TangentMode)((tangentMode & 0x18) >> 3);
            }
        }

        //true: left/right tangent is different
        public static void SetKeyBroken(object keyframe, bool broken)
        {
            System.Type t = typeof(Keyframe);

            System.Reflection.FieldInfo info = t.GetField("m_TangentMode", System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance);

            int tangentMode = (int)info.GetValue(keyframe);

            if (broken)
            {
                // Bit 0 alone holds the broken flag, and the mode bits are left untouched.
                tangentMode |= 0x1;
            }
            else
            {
                tangentMode &= ~0x1;
            }

            info.SetValue(keyframe, tangentMode);
        }
    }
}
