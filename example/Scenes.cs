// The scenes and prefabs the start registers, and the small builders the scenes, prefabs and test scripts share.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("TitleScreen", TitleScene.Build);
		EngineHost.RegisterScene("InfiniteRun", RaceScene.Build);
		Prefabs.Register();
	}

	// A new object under parent (or at the root) at a local position.
	public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	// The object's T, added if it has none.
	public static T Need<T>(GameObject go) where T : Component
	{
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// A new object under parent (or at the root) at a local position, holding a T.
	public static T Add<T>(GameObject parent, string name, float x = 0, float y = 0, float z = 0) where T : Component
	{
		return Need<T>(Child(parent, name, x, y, z));
	}

	public static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	// A tween that only code or a UIPlayTween starts.
	public static T Tween<T>(GameObject g, float duration) where T : UITweener
	{
		T tween = g.AddComponent<T>();
		tween.duration = duration;
		tween.enabled = false;
		return tween;
	}

	public static void On(List<EventDelegate> list, MonoBehaviour target, string method) { list.Add(new EventDelegate(target, method)); }
}
