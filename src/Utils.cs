/// <summary>
/// パラメータ計算用
/// </summary>
public static class Utils
{
	public static class Math
	{
		/// <summary>
		/// Rounds down to a whole value; a negative value gives 0.
		/// </summary>
		public static uint Floor(double value)
		{
			return value <= 0 ? 0u : (uint)System.Math.Floor(value);
		}
	}
}
