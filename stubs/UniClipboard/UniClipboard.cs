// Stand-in for UniClipboard, the plugin that puts text on the device's clipboard. There is no
// device clipboard here: the text is kept for the process, as a paste would read it.
public static class UniClipboard
{
	static string s_text = string.Empty;

	public static void SetText(string text)
	{
		s_text = text ?? string.Empty;
	}
}
