/// <summary>
/// 文字列テーブル(strings_jp)のID: the whisper target list's captions
/// </summary>
public static class Initializer
{
	public enum StringsParam : uint
	{
		ui_EVENT_COMM_001 = 900401,
		ui_EVENT_COMM_002 = 900402,
	}
}
