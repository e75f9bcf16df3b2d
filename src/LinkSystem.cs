using UnityEngine;

/// <summary>
/// ライブラリが共通で使う性質の処理を行うクラス
/// </summary>
public class LinkSystem {

	/// <summary>
	/// Cached after the first lookup, so the Java class is resolved once.
	/// </summary>
	private static AndroidJavaClass m_logger;
	/// <summary>
	/// ログをかくクラスを取得する
	/// </summary>
	/// <returns>ログ出力用のJavaクラス</returns>
	private static AndroidJavaClass logger()
	{
		if (m_logger == null) {
			// Uses the Android Java bridge, so these logging calls need the Android runtime.
			m_logger = new AndroidJavaClass("com.solleren.link.common.SollerenLinkLogger");
		}
		return m_logger;
	}

	/// <summary>
	/// LinkLibのインスタンスのが持つメソッドを呼び出すための前処理
	/// </summary>
	public static void Initialize()
	{
		// Must run before anything that posts work through LinkSystemObject, such as
		// ForceConsume's result.
		LinkSystemObject.Initialize ();
	}

	/// <summary>
	/// デバック用ログを設定する
	/// </summary>
	/// <param name="b">出力するか否か</param>
	public static void SetDebugEnabled(bool b)
	{
		logger ().CallStatic ("setDebugEnabled", b);
	}
	/// <summary>
	/// デバック用ログが設定されているか確認する
	/// </summary>
	/// <returns><c>true</c>, if debug enabled was gotten, <c>false</c> otherwise.</returns>
	public static bool GetDebugEnabled()
	{
		return logger ().CallStatic<bool> ("isDebugEnabled");
	}

	/// <summary>
	/// ログを表示する
	/// </summary>
	/// <param name="text">ログに表示する内容</param>
	public static void Log(string text)
	{
		// The debug flag is read from the Java side on every call, so a Log call always makes one
		// bridge round trip even when nothing is printed.
		if (GetDebugEnabled())
			LinkNativeLog.show ("[LINKLIB_Unity] " + text);
	}
}
