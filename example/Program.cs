// The start: plays the engine's part. It registers the scenes and prefabs, loads all saved state, loads
// "TitleScreen" and reads typed commands from standard input, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			if (!Run(line) || EngineHost.QuitRequested)
				break;
		}
		return 0;
	}

	public static void Start()
	{
		Scenes.Register();
		SaveDataManager.loadAll();
		Application.LoadLevel("TitleScreen");
		EngineHost.Run(1f);
	}

	// One typed command; false ends the program.
	public static bool Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		string rest = line.Trim().Substring(words[0].Length).Trim();
		try {
			switch (words[0]) {
			case "load": Application.LoadLevel(rest); EngineHost.Step(); break;
			case "wait": EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); EngineHost.Step(); EngineHost.Step(); break;
			case "call": Call(words[1], words.Skip(2).ToArray()); EngineHost.Step(); break;
			case "input": SetInput(words[1], rest.Substring(words[1].Length).Trim()); break;
			case "add": Add(words.Skip(1)); EngineHost.Step(); break;
			case "show": foreach (string text in Show()) Console.WriteLine(text); break;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		} catch (Exception e) {
			Console.WriteLine("command failed: " + (e.InnerException ?? e).Message);
		}
		return true;
	}

	static Type FindType(string name)
	{
		foreach (Assembly a in new[] { typeof(TitleScreenManager).Assembly, typeof(GameObject).Assembly }) { // the game's, the stand-ins'
			Type t = a.GetType(name);
			if (t != null)
				return t;
		}
		throw new ArgumentException("no type " + name);
	}

	// "TYPE.METHOD" or "TYPE[OBJECT].METHOD" picks the component of that type (on that object), an active one first.
	static void Call(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		string typeName = target.Substring(0, dot), method = target.Substring(dot + 1), objectName = null;
		int bracket = typeName.IndexOf('[');
		if (bracket > 0) {
			objectName = typeName.Substring(bracket + 1, typeName.Length - bracket - 2);
			typeName = typeName.Substring(0, bracket);
		}
		Type type = FindType(typeName);
		// A button reaches a hidden panel through its link, so an inactive one serves when no active one is there.
		List<Component> found = EngineHost.SceneObjects().Where(g => objectName == null || g.name == objectName)
			.Select(g => g.GetComponent(type)).Where(x => x != null).ToList();
		Component c = found.FirstOrDefault(x => x.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
		if (c == null)
			throw new ArgumentException("no active " + target.Substring(0, dot));
		MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public).First(x => x.Name == method && x.GetParameters().Length == args.Length);
		object[] values = m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		object result = m.Invoke(c, values);
		if (result is System.Collections.IEnumerator routine)
			((MonoBehaviour)c).StartCoroutine(routine);
	}

	static void SetInput(string objectName, string text)
	{
		UIInput input = EngineHost.SceneObjects().Where(g => g.name == objectName).Select(g => g.GetComponent<UIInput>()).FirstOrDefault(x => x != null);
		if (input == null)
			throw new ArgumentException("no UIInput on " + objectName);
		input.value = text;
	}

	static void Add(IEnumerable<string> typeNames)
	{
		GameObject go = new GameObject(string.Join("+", typeNames));
		foreach (string name in typeNames)
			go.AddComponent(FindType(name));
		TestScripts.Prepare(go);
	}

	// The screen: the text of every active UILabel that is not faded out (its own or a parent's alpha 0), in the
	// order of the scene's tree, a grid's rows in the order it lays them out (GetChildList).
	public static List<string> Show()
	{
		List<string> lines = new List<string>();
		foreach (GameObject g in EngineHost.SceneObjects())
			if (g.transform.parent == null)
				Show(g.transform, lines);
		return lines;
	}

	static void Show(Transform t, List<string> lines)
	{
		UILabel label = t.GetComponent<UILabel>();
		if (t.gameObject.activeInHierarchy && label != null && label.enabled && !string.IsNullOrEmpty(label.text) && Visible(t))
			lines.Add("[" + t.name + "] " + label.text);
		UIGrid grid = t.GetComponent<UIGrid>();
		if (grid != null) foreach (Transform child in grid.GetChildList()) Show(child, lines);
		else foreach (Transform child in t) Show(child, lines);
	}

	static bool Visible(Transform t)
	{
		for (; t != null; t = t.parent) {
			UIWidget widget = t.GetComponent<UIWidget>();
			UIPanel panel = t.GetComponent<UIPanel>();
			if ((widget != null && widget.alpha <= 0.001f) || (panel != null && panel.alpha <= 0.001f))
				return false;
		}
		return true;
	}
}
