//==================================================================================================
// 値1つをテキストファイル1つに置く端末内の保存(DebugRegist.Convertが dbgregist.txt へ移す旧形式)
internal static class LocalRegist
{
	// メモ == 読み込み：ファイルの中身を返す ==
	public static string Load(string path)
	{
		// ReadAllText returns the whole file as one string; a missing file throws rather than
		// giving null or empty.
		return System.IO.File.ReadAllText(path);
	}
}
