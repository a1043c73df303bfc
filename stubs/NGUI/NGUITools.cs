// Stand-in for NGUI's NGUITools: the helpers this game calls.
public static class NGUITools
{
	// Like Random.Range, but max is included.
	public static int RandomRange(int min, int max)
	{
		if (min >= max) return min;
		return UnityEngine.Random.Range(min, max + 1);
	}
}
