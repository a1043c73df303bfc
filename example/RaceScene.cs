// The "InfiniteRun" scene, built in code.
using UnityEngine;

public static class RaceScene
{
	public static void Build()
	{
	}
}
