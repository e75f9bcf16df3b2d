/*
 * The revival response, carrying the user's stones after the spend under the response key
 * alongside the base response's fields.
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	/// <summary>
	/// 復活（魔石消費）の結果
	/// </summary>
	[System.Serializable]
	public class BattleRevivalResponseData
	{
		[SerializeInfo("stones")]
		public Stones Stones { get; set; }
	}

	[System.Serializable]
	public class BattleRevivalResponse : ApiResponseBase
	{
		[SerializeInfo("response", true)]
		public BattleRevivalResponseData Value { get; set; }
	}
}
