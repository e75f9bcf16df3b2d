/*
 * Builds one jewel by reading its row from G.jewelItemParamHolder column by column, in the column
 * order named in the summary. Only IsRandomJewel is converted; it is true for any nonzero byte.
 */
namespace LANRIVEX.Tables
{
	/// <summary>
	/// ジュエルのデータテーブル (jewelitem: id,name,rarity,socket,series,type,random)
	/// </summary>
	public class Jewel
	{
		/// <summary>
		/// ジュエルの系統
		/// </summary>
		public enum eSeries : byte
		{
			Amethyst = 0,
			Ruby,
			Diamond,
			Iolite,
			Emerald,
			Sapphire,
			Peridot,
			Garnet,
			Aquamarine,
			Jadeite,
			Topaz,
			Jet,
		};

		public uint jewel_id;
		public string name;
		public byte rarity;
		public byte socket;
		public byte series;
		public byte type;
		public bool IsRandomJewel { get; private set; }

		public Jewel(uint jewelId)
		{
			// Column 0 holds the jewel ID itself.
			ushort id = (ushort)jewelId;
			// column++ makes the order of the reads the column order, so inserting or moving a
			// read shifts every field after it.
			int column = 1;
			jewel_id = jewelId;
			name = G.jewelItemParamHolder.Param<string>(id, column++);
			rarity = G.jewelItemParamHolder.Param<byte>(id, column++);
			socket = G.jewelItemParamHolder.Param<byte>(id, column++);
			series = G.jewelItemParamHolder.Param<byte>(id, column++);
			type = G.jewelItemParamHolder.Param<byte>(id, column++);
			IsRandomJewel = G.jewelItemParamHolder.Param<byte>(id, column++) != 0;
		}
	}
}
