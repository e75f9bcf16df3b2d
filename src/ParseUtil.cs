/// <summary>
/// テキストデータ解析の補助
/// </summary>
public static class ParseUtil
{
	/// <summary>
	/// 行の"//"以降(コメント)を取り除く
	/// </summary>
	public static string TrimComment(string line)
	{
		int index = line.IndexOf("//");
		return index < 0 ? line : line.Substring(0, index);
	}
}
