/*
 * Forwards calls through Unity's JNI bridge to an Android Java helper object, so it works only in
 * an Android player. Initialize creates the helper and stores it in the static instance field.
 * Every other method calls a Java method on it, named in its string, so calling any of them before
 * Initialize throws a NullReferenceException.
 */
using UnityEngine;

public static class Registry
{
	private static AndroidJavaObject instance = null;

	public static void Initialize ()
	{
		// The current activity is read from UnityPlayer and passed to the helper's constructor as
		// its argument.
		AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context = player.GetStatic<AndroidJavaObject> ("currentActivity");

		instance = new AndroidJavaObject ("com.aiming.oshogatsu.Registory", context);
	}

	public static long GetAvailableMemory ()
	{
		// The generic argument sets the Java return type that is read back, here a 64-bit long.
		return instance.Call<long> ("getAvailableMemory");
	}

	public static long GetNativeHeapAllocatedSize ()
	{
		return instance.Call<long> ("getNativeHeapAllocatedSize");
	}

	public static long GetRuntimeTotalMemory ()
	{
		return instance.Call<long> ("getRuntimeTotalMemory");
	}

	public static long GetRuntimeFreeMemory ()
	{
		return instance.Call<long> ("getRuntimeFreeMemory");
	}

	/// <summary>
	/// Setters pass one string argument and return nothing, while each matching getter reads back a
	/// Java string.
	/// </summary>
	public static void SetLoginCode_ (string loginCode)
	{
		instance.Call ("setLoginCode", loginCode);
	}

	public static string GetLoginCode_ ()
	{
		return instance.Call<string> ("getLoginCode");
	}

	public static void SetPassword_ (string password)
	{
		instance.Call ("setPassword", password);
	}

	public static string GetPassword_ ()
	{
		return instance.Call<string> ("getPassword");
	}

	public static void SetConfirmationCode_ (string confirmationCode)
	{
		instance.Call ("setConfirmationCode", confirmationCode);
	}

	public static string GetConfirmationCode_ ()
	{
		return instance.Call<string> ("getConfirmationCode");
	}

	public static void Delete_ ()
	{
		instance.Call ("delete");
	}
}
