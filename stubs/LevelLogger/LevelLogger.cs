// Stand-in for the LevelLogger logging library that the game's TriLogger fronts: each level is
// written to the engine's log (UnityEngine.Debug), warnings and errors as such, and a registered
// error handler is called with the text of each error.
using System;
using UnityEngine;

public static class LevelLogger
{
	static Action<string> s_errorHandler;

	public static void Log(object msg) { Debug.Log(msg); }
	public static void LogV(object msg) { Debug.Log(msg); }
	public static void LogD(object msg) { Debug.Log(msg); }
	public static void LogI(object msg) { Debug.Log(msg); }
	public static void LogW(object msg) { Debug.LogWarning(msg); }
	public static void LogE(object msg) { Error(msg); }
	public static void LogVerbose(object msg) { LogV(msg); }
	public static void LogDebug(object msg) { LogD(msg); }
	public static void LogInfo(object msg) { LogI(msg); }
	public static void LogWarning(object msg) { LogW(msg); }
	public static void LogError(object msg) { LogE(msg); }

	static void Error(object msg)
	{
		Debug.LogError(msg);
		if (s_errorHandler != null)
		{
			s_errorHandler(msg == null ? "Null" : msg.ToString());
		}
	}

	public static void RegisterErrorLogHandler(Action<string> handler) { s_errorHandler += handler; }

	public static bool IsOutputting() { return true; }
}
