/*
 * Holds (x, y) keys and evaluates a piecewise-linear curve through them, keeping the end values
 * outside the key range. Keys must be added in ascending x, since evaluate scans from the front.
 */
using UnityEngine;

public class LinearCurve 
{
    BetterList<CurveKey> list_key;
    /// <summary>
    /// Mirrors the key count; addKey and removeKeyAt keep it in sync.
    /// </summary>
    public float length;

    public LinearCurve()
    {
        this.list_key = new BetterList<CurveKey>();
    }

    public void addKey( CurveKey key )
    {
        this.list_key.Add(key);
        this.length = this.list_key.size;
    }

    public void removeKeyAt(int pos )
    {
        // Positions at or beyond the count are ignored.
        if (pos < this.list_key.size)
        {
            this.list_key.RemoveAt(pos);
        }
        this.length = this.list_key.size;
    }

    public float evaluate(float x)
    {
        if (this.list_key.size == 0)
            return 0;

        int leftKey = 0;
        int rightKey = this.list_key.size - 1;
        // Stops at the first key whose x is not below x; the key before it is the left bracket.
        for (int i = 0; i < this.list_key.size; i++)
        {
            if (this.list_key[i].x < x)
                leftKey = i;
            else
            {
                rightKey = i;
                break;
            }
        }

        CurveKey left = list_key[leftKey];
        CurveKey right = list_key[rightKey];
        // Before the first key or past the last one the curve holds that key's value.
        if (leftKey == rightKey)
            return left.y;

        // Example: keys (0,0) and (2,4) at x=1 give M=2, C=0, result 2.
        float M = (right.y - left.y) / (right.x - left.x);
        float C = left.y - M * left.x;

        return M * x + C;
    }

    public struct CurveKey
    {
        public float x;
        public float y; // value

        public CurveKey(float keyX, float keyY)
        {
            x = keyX;
            y = keyY;
        }
    }


}
