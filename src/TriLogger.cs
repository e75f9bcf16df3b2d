/*
 * Static facade that forwards every call to LevelLogger, except Log, which goes to Unity's
 * Debug.Log instead when IsUnityLogger is set.
 */
using System;
using UnityEngine;

// LevelLoggerのファサードライブラリ.
public static class TriLogger
{
	/// <summary>
	/// Affects only Log; every level-specific method always uses LevelLogger.
	/// </summary>
	public static bool IsUnityLogger = false;

	public static void Log(object msg)
	{
        if (IsUnityLogger) UnityEngine.Debug.Log(msg);
        else LevelLogger.Log(msg);
	}

	/// <summary>
	/// The short and long names for each level, such as LogV and LogVerbose, call separate
	/// LevelLogger methods.
	/// </summary>
	public static void LogV(object msg)
	{
		LevelLogger.LogV(msg);
	}

	public static void LogD(object msg)
	{
		LevelLogger.LogD(msg);
	}

	public static void LogI(object msg)
	{
		LevelLogger.LogI(msg);
	}

	public static void LogW(object msg)
	{
		LevelLogger.LogW(msg);
	}

	public static void LogE(object msg)
	{
		LevelLogger.LogE(msg);
	}

	/// <summary>
	/// Verboseログ出力(短縮版).
	/// </summary>
	public static void LogVerbose(object msg)
	{
		LevelLogger.LogVerbose(msg);
	}

	/// <summary>
	/// Debugログ出力(短縮版).
	/// </summary>
	public static void LogDebug(object msg)
	{
		LevelLogger.LogDebug(msg);
	}

	/// <summary>
	/// Infoログ出力(短縮版).
	/// </summary>
	public static void LogInfo(object msg)
	{
		LevelLogger.LogInfo(msg);
	}

	/// <summary>
	/// Warningログ出力(短縮版).
	/// </summary>
	public static void LogWarning(object msg)
	{
		LevelLogger.LogWarning(msg);
	}

	/// <summary>
	/// Errorログ出力(短縮版).
	/// </summary>
	public static void LogError(object msg)
	{
		LevelLogger.LogError(msg);
	}

    /// <summary>
    /// Passes the handler to LevelLogger's error log handler registration.
    /// </summary>
    public static void RegisterAfterErrorLogHandler(Action<string> handler) {
        LevelLogger.RegisterErrorLogHandler(handler);
    }
	/// <summary>
	/// Returns LevelLogger's own output state unchanged.
	/// </summary>
	public static bool IsOutputting() {
		return LevelLogger.IsOutputting();
	}
}
