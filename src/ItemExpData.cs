/*
 * Parses one comma-separated master-data line into rarity, level, experience to next level and an
 * optional cost, and formats them for logging. Key is the rarity alone, so rows of one rarity at
 * different levels share a Key.
 */
using System;

public class ItemExpData : IMasterData {
	public const string FileName = "itemexpdata";
	public ItemExpData() {}

	public string Key { get { return Rarity.ToString(); } }
	public byte Rarity { get; private set; }
	public byte Level { get; private set; }
	public uint NextExp { get; private set; }
	public uint Cost { get; private set; }

	public bool Parse(string line) {
		// Comment lines are rejected before splitting.
		if ( line.StartsWith( "//" ) ) return false;

		var ary = line.Split(',');
		if (ary.Length < 3)
			return false;

		Rarity = byte.Parse(ary[0]);
		Level = byte.Parse(ary[1]);
		NextExp = uint.Parse(ary[2]);
		// The fourth column is optional; when it is absent, Cost keeps its previous value, which
		// is 0 on a fresh instance.
		if (ary.Length > 3) {
			Cost = uint.Parse (ary [3]);
		}
		
		return true;
	}

	public override string ToString() {
		return string.Format ("ItemExpData Key: {0}, Rarity: {1}, Level: {2}, Exp: {3}, Cost: {4}", 
			Key, Rarity, Level, NextExp, Cost);
	}
}
