// The "TitleScreen" scene, built in code.
using UnityEngine;

public static class TitleScene
{
	public static void Build()
	{
	}
}
