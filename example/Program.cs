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
		foreach (Assembly a in new[] { typeof(TitleScreenManager).Assembly, typeof(GameObject).Assembly, typeof(UILabel).Assembly }) {
			Type t = a.GetType(name);
			if (t != null)
				return t;
		}
		throw new ArgumentException("no type " + name);
	}

	// "TYPE.METHOD" or "TYPE[OBJECT].METHOD" picks the active component of that type (on that object).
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
		Component c = EngineHost.SceneObjects().Where(g => g.activeInHierarchy && (objectName == null || g.name == objectName))
			.Select(g => g.GetComponent(type)).FirstOrDefault(x => x != null);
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
	}

	// The screen: the text of every active UILabel.
	public static List<string> Show()
	{
		List<string> lines = new List<string>();
		foreach (GameObject g in EngineHost.SceneObjects()) {
			UILabel label = g.GetComponent<UILabel>();
			if (g.activeInHierarchy && label != null && label.enabled && !string.IsNullOrEmpty(label.text))
				lines.Add("[" + g.name + "] " + label.text);
		}
		return lines;
	}
}
