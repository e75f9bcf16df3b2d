/*
 * Lets a raid phase method be tagged with the judgement kinds it handles and a position among
 * them. A method can carry the attribute several times, once for each kind. Order is 0 when it
 * isn't given.
 */
using System;

namespace Controller.Judge
{
	/// <summary>
	/// 判定の種類（レイドの各フェーズ）
	/// </summary>
	public enum eJUDGE_TYPE
	{
		PHASE_BATTLE_RAID_INITIALIZE,
		PHASE_BATTLE_RAID_SENDREADY,
		PHASE_BATTLE_RAID_NEWCOMER,
		PHASE_BATTLE_RAID_TARGETSELECT,
		PHASE_BATTLE_RAID_TARGETCHANGE,
		PHASE_BATTLE_RAID_TAUNT,
		PHASE_BATTLE_RAID_SHIELD,
		PHASE_BATTLE_RAID_REBIRTH,
		PHASE_BATTLE_RAID_GUARDFAINT,
		PHASE_BATTLE_RAID_TIERCHANGE,
		PHASE_BATTLE_RAID_JUDGEGAMEEND,
		PHASE_BATTLE_RAID_SENDFINISHTURNEND,
	}

	/// <summary>
	/// フェーズのメソッドに判定の種類と順番を付ける
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class JudgeAttribute : Attribute
	{
		public JudgeAttribute(eJUDGE_TYPE type, int Order = 0)
		{
			this.Type = type;
			this.Order = Order;
		}

		public eJUDGE_TYPE Type { get; private set; }
		public int Order { get; private set; }
	}
}
