// The prefabs the code loads by name (Resources.Load, PhotonNetwork.Instantiate): blank placeholders with the
// child names and components the code looks up.
using UnityEngine;

public static class Prefabs
{
	public static void Register()
	{
	}
}
