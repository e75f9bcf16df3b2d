/// <summary>
/// 成立しているジェムセット効果1つ分
/// </summary>
public class JewelComboEffectInfo
{
	public JewelComboEffectData CurrentEffectData { get; private set; }

	/// <summary>
	/// セットを成すジェムのうち最も低いティア
	/// </summary>
	public int Tier { get; private set; }

	public JewelComboEffectInfo(JewelComboEffectData data, int tier)
	{
		CurrentEffectData = data;
		Tier = tier;
	}

	public int GetComboPower()
	{
		// Tier indexes effectPower directly, so tier 0 takes the first entry and a tier past the
		// list's end throws.
		return CurrentEffectData.effectPower[Tier];
	}
}
