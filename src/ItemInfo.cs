/*
 * Holds one owned equipment item: master ID, level, experience, evolution, skill levels and its
 * jewel sockets. It is built blank, from a master ID, from a server item or as a copy, and
 * ToJsonObject writes it back under the server's key names. Normal sockets live in JewelIds by
 * position, with 0 meaning empty, while random sockets are a separate list of master jewel IDs.
 */
using System.Collections.Generic;
using System.Text;
using LANRIVEX;

/// <summary>
/// 所持装備アイテム情報
/// </summary>
public class ItemInfo
{
	/// <summary>
	/// Cached master row; Master rebuilds it whenever MasterItemId no longer matches its item_id.
	/// </summary>
	private LANRIVEX.Tables.Item master;

	public ulong Id { get; set; }

	public uint MasterItemId { get; set; }

	public byte Level { get; set; }

	public uint Exp { get; set; }

	public byte Evolution { get; set; }

	public byte Skill1Lv { get; set; }

	public byte Skill2Lv { get; set; }

	public long CreatedAt { get; set; }

	/// <summary>
	/// 装着中のジュエルID (ソケット順、空きは0)
	/// </summary>
	public List<ulong> JewelIds { get; set; }

	/// <summary>
	/// ランダムソケットのジュエルマスターID
	/// </summary>
	public List<ushort> MasterJewelIds { get; set; }

	/// <summary>
	/// Built lazily from MasterItemId.
	/// </summary>
	public LANRIVEX.Tables.Item Master
	{
		get
		{
			if (this.master == null || this.master.item_id != this.MasterItemId)
			{
				this.master = new LANRIVEX.Tables.Item(this.MasterItemId);
			}
			return this.master;
		}
	}

	public ItemInfo()
	{
		// Pre-filled with zeros so every socket index exists before any jewel is set; slot n from
		// the server maps to index n-1.
		this.JewelIds = new List<ulong>(new ulong[C.JEWEL_EQUIPMENT_SOCKET_MAX]);
		this.MasterJewelIds = new List<ushort>();
	}

	/// <summary>
	/// A new item starts at level 1 with skill 1 at level 1; Skill2Lv stays 0.
	/// </summary>
	public ItemInfo(uint masterItemId) : this()
	{
		this.MasterItemId = masterItemId;
		this.Level = 1;
		this.Skill1Lv = 1;
	}

	public ItemInfo(LANRIVEX.Api.Item item) : this()
	{
		this.Id = item.Id;
		this.MasterItemId = (uint)item.MasterItemId;
		this.Level = (byte)item.Level;
		this.Exp = (uint)item.Exp;
		this.Evolution = (byte)item.Evolution;
		// The server's single skill level goes to Skill1Lv; Skill2Lv is left at 0.
		this.Skill1Lv = (byte)item.SkillLevel;
		this.CreatedAt = item.CreatedAt;
		if (item.NormalSockets != null)
		{
			foreach (var socket in item.NormalSockets)
			{
				// Slots are numbered from 1.
				if (0 < socket.Slot && socket.Slot <= this.JewelIds.Count)
				{
					this.JewelIds[socket.Slot - 1] = socket.JewelId;
				}
			}
		}
		if (item.RandomSockets != null)
		{
			foreach (var socket in item.RandomSockets)
			{
				this.MasterJewelIds.Add((ushort)socket.MasterJewelId);
			}
		}
	}

	/// <summary>
	/// Copies both lists into new ones, so socket edits on the copy leave the source alone; the
	/// cached master is rebuilt on first use.
	/// </summary>
	public ItemInfo(ItemInfo info)
	{
		this.Id = info.Id;
		this.MasterItemId = info.MasterItemId;
		this.Level = info.Level;
		this.Exp = info.Exp;
		this.Evolution = info.Evolution;
		this.Skill1Lv = info.Skill1Lv;
		this.Skill2Lv = info.Skill2Lv;
		this.CreatedAt = info.CreatedAt;
		this.JewelIds = new List<ulong>(info.JewelIds);
		this.MasterJewelIds = new List<ushort>(info.MasterJewelIds);
	}

	/// <summary>
	/// 指定のジュエルを外す (ソケットは空きになる)
	/// </summary>
	public void UnequipJewel(ulong jewelId)
	{
		// Clears every socket holding this ID, not only the first.
		for (int i = 0; i < this.JewelIds.Count; i++)
		{
			if (this.JewelIds[i] == jewelId)
			{
				this.JewelIds[i] = 0;
			}
		}
	}

	/// <summary>
	/// サーバーの item と同じキーのJSONオブジェクト
	/// </summary>
	public Dictionary<string, object> ToJsonObject()
	{
		// Empty sockets are left out and slots are written 1-based, so a jewel at index 2 goes out
		// as slot 3; Skill2Lv and the random sockets are not written.
		var sockets = new List<object>();
		for (int i = 0; i < this.JewelIds.Count; i++)
		{
			if (this.JewelIds[i] != 0)
			{
				sockets.Add(new Dictionary<string, object>() { { "jewel_id", this.JewelIds[i] }, { "slot", i + 1 } });
			}
		}
		return new Dictionary<string, object>()
		{
			{ "id", this.Id },
			{ "master_item_id", this.MasterItemId },
			{ "level", this.Level },
			{ "exp", this.Exp },
			{ "skill_level", this.Skill1Lv },
			{ "evolution", this.Evolution },
			{ "normal_sockets", sockets },
			{ "created_at", this.CreatedAt },
		};
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(GetType().Name);
		stringBuilder.Append(",");
		stringBuilder.Append(this.Id);
		stringBuilder.Append(",");
		stringBuilder.Append(this.MasterItemId);
		stringBuilder.Append(",");
		stringBuilder.Append(this.Level);
		stringBuilder.Append(",");
		stringBuilder.Append(this.Evolution);
		return stringBuilder.ToString();
	}
}
