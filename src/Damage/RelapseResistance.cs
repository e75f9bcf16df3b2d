namespace Damage
{
	/// <summary>
	/// 基本的なステータスを付与するスキルの再発生耐性
	/// RelapseResistanceManagerによって、付与数が管理される。
	/// </summary>
	public class RelapseResistance
	{
		public RelapseResistance(byte value = 0)
		{
			Value = value;
		}

		/// <summary>
		/// 耐性（パーセント）
		/// </summary>
		/// <value>The value.</value>
		public byte Value { get; private set; }

		/// <summary>
		/// 加算。
		/// 200で頭打ち。
		/// </summary>
		public void Add()
		{
			Value = Increment(Value);
		}

		/// <summary>
		/// Each application adds 50 and caps at 200: 0 -&gt; 50 -&gt; 100 -&gt; 150 -&gt; 200 -&gt;
		/// 200. Adding in int first keeps the byte from wrapping at 255.
		/// </summary>
		public static byte Increment(byte current)
		{
			int value = current + 50;

			return ((byte)CompatibleMath.Min((double)value, 200d));
		}
	}
}
