// The scenes and prefabs the start registers, and the small builders they share.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("TitleScreen", TitleScene.Build);
		EngineHost.RegisterScene("InfiniteRun", RaceScene.Build);
		Prefabs.Register();
	}

	// A new object under parent (or at the root) holding a T.
	public static T Add<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	public static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}
}
