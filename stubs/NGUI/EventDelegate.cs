// Stand-in for NGUI's EventDelegate: a target component and a method name, called by reflection.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	// Calls the parameterless method (any visibility, also inherited).
	void Execute()
	{
		// Only a method with no parameters is found here, while NGUI's EventDelegate can also pass
		// the parameters set on the delegate.
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName, flags, null, System.Type.EmptyTypes, null);
			if (m == null) continue;
			m.Invoke(m.IsStatic ? null : target, null);
			return;
		}
		Debug.LogWarning("EventDelegate: no method " + methodName + "() on " + target.GetType().Name);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null) del.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null || del == null) return del;
		foreach (EventDelegate d in list)
			if (d != null && d.target == del.target && d.methodName == del.methodName) return d;
		list.Add(del);
		return del;
	}
}
