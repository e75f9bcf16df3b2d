// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI (GUI, GUILayout) that the
// debug screens draw from OnGUI, and AOT.MonoPInvokeCallback. Nothing is drawn and no button is
// ever pressed: there is no screen to press it on.
using System;

namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}
}

namespace AOT
{
	/// <summary>Marks a static method that native code calls back (iOS). Nothing reads it here.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}
}
