using UnityEngine;

using LANRIVEX.Tables;

/// <summary>
/// Percentage jewel bonus: adds floor(stat * power / 100) to one stat, based on the status passed
/// in.
/// </summary>
public class JewelBonusParamPer : IJewelBonus
{
	public JewelBonusParamPer()
		: base()
	{
	}

	/// <summary>
	/// 数値乗算型かどうかを判定する
	/// </summary>
	/// <returns><c>true</c> if this instance check the specified type; otherwise, <c>false</c>.</returns>
	/// <param name="type">Type.</param>
	public bool Check( byte type ) {
		switch (type) {
			case 2:		// 最大hp補正(%)
			case 4:		// 攻撃力補正(%)
			case 6:		// 防御力補正(%)
			case 8:		// 命中力補正(%)
			case 10:	// 回避補正(%)
			case 24:	// クリティカル補正
			case 25:	// 技補正(%)
			case 26:	// 力補正(%)
			case 15:	// 炎耐性(%)
			case 17:	// 水耐性(%)
			case 19:	// 木耐性(%)
			case 21:	// 光耐性(%)
			case 23:	// 闇耐性(%)
				return true;
		}
		return false;
	}

	/// <summary>
	/// ステータス補正の計算を行う
	/// </summary>
	/// <returns>The bonus.</returns>
	/// <param name="status">Status.</param>
	/// <param name="info">Info.</param>
	public ItemBattleStatus CalcBonus( ItemBattleStatus status, JewelInfo info )
	{
		JewelTypeInfo current = G.jewelInfoList.GetJewelTypeInfo( info, true );
		JewelTypeInfo prev = G.jewelInfoList.GetJewelTypeInfo( info, false );
		if ( current == null ) {
			TriLogger.LogError ( "Not found type data" );
		}

		// 現在の分として補正分とステータスをaddを取っておく
		ItemBattleStatus baseStatus = this.CalcBonus( status, info, prev ) - status;

		return this.CalcBonus( status, info, current ) + baseStatus;
	}

	/// <summary>
	/// ステータス補正の計算を行う
	/// </summary>
	/// <returns>The bonus.</returns>
	/// <param name="status">Status.</param>
	/// <param name="jewelType">Jewel type.</param>
	/// <param name="power">Power.</param>
	public ItemBattleStatus CalcBonus( ItemBattleStatus status, byte jewelType, ushort power )
	{
		ItemBattleStatus itemStatus = new ItemBattleStatus();

		switch (jewelType) {
			case 2:		// 最大hp補正
				itemStatus.hp = CalcPer(status.hp, (uint)power);
				break;
				
			case 4:		// 攻撃力補正
				itemStatus.atk = CalcPer(status.atk, (uint)power);
				break;
				
			case 6:		// 防御力補正
				itemStatus.def = CalcPer(status.def, (uint)power);
				break;
				
			case 8:		// 命中力補正
				itemStatus.accuracy = CalcPer(status.accuracy, power);
				break;
				
			case 10:	// 回避補正
				itemStatus.evasion = CalcPer(status.evasion, power);
				break;

			case 24:	// クリティカル補正
				itemStatus.critical = CalcPer(status.critical, power);
				break;
				
			case 25:	// 技補正
				itemStatus.technique = CalcPer(status.technique, power );
				break;
				
			// Type 26 is accepted by Check but adds nothing.
			case 26:	// 力補正
				break;
				
			case 15:	// 炎耐性
				itemStatus.element_fire = CalcPer(status.element_fire, power);
				break;
				
			case 17:	// 水耐性
				itemStatus.element_water = CalcPer(status.element_water, power);
				break;
				
			case 19:	// 木耐性
				itemStatus.element_tree = CalcPer(status.element_tree, power);
				break;
				
			case 21:	// 光耐性
				itemStatus.element_light = CalcPer(status.element_light, power);
				break;
				
			case 23:	// 闇耐性
				itemStatus.element_dark = CalcPer(status.element_dark, power);
				break;
		}

		return itemStatus + status;
	}

	/// <summary>
	/// ステータス補正の計算を行う
	/// </summary>
	/// <returns>The bonus.</returns>
	/// <param name="status">Status.</param>
	/// <param name="info">Info.</param>
	/// <param name="jewelTypeInfo">Jewel type info.</param>
	public ItemBattleStatus CalcBonus( ItemBattleStatus status, JewelInfo info, JewelTypeInfo jewelTypeInfo )
	{
		// Reads the type from a new Jewel table row, not from info.Master as the flat version
		// does.
		Jewel jewelTable = new Jewel(info.MasterJewelId);
		ushort level = (ushort)(info.Level-1);
		// Power grows linearly from level 1. Example: Level 3, EvolvePower 4, BasePower 10 gives
		// 2*4+10 = 18. Level 0 wraps level to 65535, and the cast truncates any total above 65535.
		ushort power = (ushort)((level * jewelTypeInfo.EvolvePower) + jewelTypeInfo.BasePower);

		return CalcBonus( status, jewelTable.type, power );
	}

	private ushort CalcPer( ushort baseValue, ushort per )
	{
		return (ushort)CalcPerFloat( baseValue, per );
	}

	private uint CalcPer( uint baseValue, uint per )
	{
		return (uint)CalcPerFloat( baseValue, per );
	}

	/// <summary>
	/// Floors toward zero. Example: 150 at 15 % is 22.5, giving 22.
	/// </summary>
	private float CalcPerFloat( float baseValue, float per )
	{
		float result1 = per / 100.0f;
		float result2 = baseValue * result1;

		return Mathf.Floor(result2);
	}
}
