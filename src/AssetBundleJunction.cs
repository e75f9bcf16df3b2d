class AssetBundleJunction
{
	/// <summary>
	/// 読み込みパス
	/// </summary>
	public static string ReadBase
	{
		get
		{
			// The read path uses a file URL; the write path below is a plain file-system path to
			// the same directory.
			return "file://" + UnityEngine.Application.persistentDataPath + "/";
		}
	}
	/// <summary>
	/// 書き込みパス
	/// </summary>
	public static string WriteBase
	{
		get
		{
			return UnityEngine.Application.persistentDataPath + "/";
		}
	}
}
