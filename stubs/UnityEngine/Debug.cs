// Stand-in for UnityEngine.Debug (Unity 4): console lines on standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }

        // "Type: message (at Class.Method)", like the first line of Unity's console entry; the place is the first non-System frame.
        public static void LogException(Exception e)
        {
            string at = "";
            foreach (var f in new System.Diagnostics.StackTrace(e).GetFrames())
            {
                Type t = f.GetMethod()?.DeclaringType;
                if (t == null || (t.Namespace ?? "").StartsWith("System")) continue;
                at = " (at " + t.Name + "." + f.GetMethod().Name + ")";
                break;
            }
            Console.WriteLine(e.GetType().Name + ": " + e.Message + at);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
