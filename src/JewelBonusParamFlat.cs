using UnityEngine;
using LANRIVEX.Tables;

/// <summary>
/// Flat jewel bonus: the jewel's power is added as is to one stat.
/// </summary>
public class JewelBonusParamFlat : IJewelBonus
{
	public JewelBonusParamFlat()
		: base()
	{
	}

	/// <summary>
	/// 数値加算型かどうかを判定する
	/// </summary>
	/// <returns><c>true</c> if this instance check the specified type; otherwise, <c>false</c>.</returns>
	/// <param name="type">Type.</param>
	public bool Check( byte type ) {
		// Odd types up to 11 and types 12 to 22 in steps of two are flat; JewelBonusParamPer takes
		// the rest, so the two lists must stay disjoint.
		switch (type) {
			case 1:		// 最大hp補正
			case 3:		// 攻撃力補正
			case 5:		// 防御力補正
			case 7:		// 命中力補正
			case 9:		// 回避補正
			case 11:		// クリティカル補正
			case 12:		// 技補正
			case 13:		// 力補正
			case 14:		// 炎耐性
			case 16:		// 水耐性
			case 18:		// 木耐性
			case 20:		// 光耐性
			case 22:		// 闇耐性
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

		switch ( jewelType ) {
			case 1:		// 最大hp補正
				itemStatus.hp = power;
				break;

			case 3:		// 攻撃力補正
				itemStatus.atk = power;
				break;

			case 5:		// 防御力補正
				itemStatus.def = power;
				break;

			case 7:		// 命中力補正
				itemStatus.accuracy = power;
				break;

			case 9:		// 回避補正
				itemStatus.evasion = power;
				break;

			case 11:	// クリティカル補正
				itemStatus.critical = power;
				break;

			case 12:	// 技補正
				itemStatus.technique = power;
				break;

			// Type 13 is accepted by Check but changes no stat, so it leaves status unchanged.
			case 13:	// 力補正
				break;

			case 14:	// 炎耐性
				itemStatus.element_fire = power;
				break;

			case 16:	// 水耐性
				itemStatus.element_water = power;
				break;

			case 18:	// 木耐性
				itemStatus.element_tree = power;
				break;

			case 20:	// 光耐性
				itemStatus.element_light = power;
				break;

			case 22:	// 闇耐性
				itemStatus.element_dark = power;
				break;
		}

		// Returns the full status with the bonus added, not just the bonus.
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
		ushort power = info.GetJewelBonusPower(jewelTypeInfo);
		return CalcBonus( status, info.Master.type, power );
	}

}
