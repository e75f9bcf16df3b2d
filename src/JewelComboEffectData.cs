using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ジェムセット効果のデータ (gemseteffect の1行)
/// </summary>
public class JewelComboEffectData
{
	public byte series;
	public ushort needCount;
	public ushort effectType;
	/// <summary>ティアごとの効果量(%)</summary>
	public List<int> effectPower = new List<int>();

	/// <summary>
	/// 効果の種類 (ジェムのボーナス区分の名前)
	/// </summary>
	public string EffectTypeText()
	{
		return G.JewelInventory.Util.MatchComboBonusCategory((byte)effectType).ToString();
	}

	/// <summary>
	/// 発動に要る数
	/// </summary>
	public string NeedCountText()
	{
		return string.Format("{0}個装着で発動", needCount);
	}

	/// <summary>
	/// Each full group of needCount jewels of this series makes one effect, taken from the highest
	/// tiers first; a group's tier is the lowest among its jewels.
	/// </summary>
	public List<JewelComboEffectInfo> CheckComboMatch(List<JewelInfo> jewels)
	{
		var result = new List<JewelComboEffectInfo>();
		if (needCount == 0)
		{
			return result;
		}
		var tiers = jewels.Where(jewel => jewel != null && jewel.Master.series == series)
			.Select(jewel => (int)jewel.GetJewelTier())
			.OrderByDescending(tier => tier)
			.ToList();
		for (int i = needCount - 1; i < tiers.Count; i += needCount)
		{
			result.Add(new JewelComboEffectInfo(this, tiers[i]));
		}
		return result;
	}
}
