// Stand-in for NGUI's EventDelegate: a list entry holding a callback. Add/Remove keep the lists that
// buttons, toggles, inputs, popups, sliders and tweens carry, and Execute calls every entry in turn;
// a callback that throws is logged and the rest still run, as in NGUI's player builds.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	readonly Callback m_callback;

	public EventDelegate(Callback call) { m_callback = call; }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try
				{
					if (del.m_callback != null) del.m_callback();
				}
				catch (System.Exception ex)
				{
					Debug.LogException(ex);
				}
				if (i >= list.Count) break;
				if (list[i] != del) continue;
			}
			++i;
		}
	}

	/// <summary>Adds the callback unless the list holds it already; returns its entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.m_callback == callback) return d;
		var ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].m_callback == callback) { list.RemoveAt(i); return true; }
		return false;
	}
}
