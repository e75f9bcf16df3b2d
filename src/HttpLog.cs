/// <summary>
/// Routes HTTP log lines to TriLogger's debug output through Log.
/// </summary>
public static class HttpLog
{
	public static void Log(string line)
	{
		TriLogger.LogD(line);
	}

	public static void SaveResponse(string url, string body)
	{
	}
}
