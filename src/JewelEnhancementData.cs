using System.Linq;

/// <summary>
/// ジェム強化マスターデータ (rarity,level,cost)
/// </summary>
public class JewelEnhancementData : IMasterData {
	public const string FileName = "jewelenhancementdata";
	public JewelEnhancementData() {}

	public string Key { get { return Rarity.ToString(); } }
	public byte Rarity { get; private set; }
	public byte Level { get; private set; }
	public uint EnhancementCost { get; private set; }

	public bool Parse(string line) {
		if ( line.StartsWith( "//" ) ) return false;

		var ary = line.Split(',');
		if (ary.Length < 3)
			return false;

		Rarity = byte.Parse(ary[0]);
		Level = byte.Parse(ary[1]);
		EnhancementCost = uint.Parse(ary[2]);
		return true;
	}

	/// <summary>
	/// The row for the jewel's rarity and current level, or null when there is none.
	/// </summary>
	public static JewelEnhancementData GetJewelEnhancementData(JewelInfo jewel) {
		var list = G.jewelEnhancementDataHolder.GetListByKey(jewel.Master.rarity.ToString());
		return list == null ? null : list.FirstOrDefault(data => data.Level == jewel.Level);
	}
}
