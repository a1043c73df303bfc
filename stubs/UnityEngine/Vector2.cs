// Stand-in for UnityEngine's Vector2 (Unity 4): a 2D vector (mouse position, panel clip offset).
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }
}
