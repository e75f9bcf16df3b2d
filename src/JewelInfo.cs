/*
 * Represents a jewel instance built from a server record or from explicit values, with a lazily
 * cached master table row. Equality and hashing depend only on Id and the master's socket, so two
 * instances with the same Id and socket compare equal whatever their Level or Sub. The tier table
 * sets the level thresholds that GetJewelTier uses.
 */
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class JewelInfo : IEquatable<JewelInfo>
{
	public enum JewelTierType
	{
		Tier1,
		Tier2,
		Tier3,
		Tier4,
		Tier5
	}

	private LANRIVEX.Tables.Jewel master;

	public ulong Id
	{
		get;
		protected set;
	}

	public ushort MasterJewelId
	{
		get;
		protected set;
	}

	public byte Level
	{
		get;
		protected set;
	}

	/// <summary>
	/// Rank is another name for Level; setting it changes Level.
	/// </summary>
	public byte Rank
	{
		get
		{
			return this.Level;
		}
		set
		{
			this.Level = value;
		}
	}

	public byte Sub
	{
		get;
		protected set;
	}

	public long CreatedAt
	{
		get;
		protected set;
	}

	public LANRIVEX.Tables.Jewel Master
	{
		get
		{
			// Built from MasterJewelId on first access and reused afterwards, so it keeps the row
			// for whatever id was set at that moment.
			if (this.master == null)
			{
				this.master = new LANRIVEX.Tables.Jewel((uint)this.MasterJewelId);
			}
			return this.master;
		}
		private set
		{
			this.master = value;
		}
	}

	public bool IsEquip
	{
		get
		{
			return G.ItemInventory.ContainsEquipJewels(this);
		}
	}

	/// <summary>
	/// Lower bound of each tier: a jewel is in the highest tier whose value is strictly below its
	/// Level, so levels 1 to 3 are Tier1 and levels 4 to 6 are Tier2.
	/// </summary>
	public static Dictionary<JewelInfo.JewelTierType, byte> JewelTierList = new Dictionary<JewelInfo.JewelTierType, byte>
	{
		{
			JewelInfo.JewelTierType.Tier1,
			0
		},
		{
			JewelInfo.JewelTierType.Tier2,
			3
		},
		{
			JewelInfo.JewelTierType.Tier3,
			6
		},
		{
			JewelInfo.JewelTierType.Tier4,
			9
		},
		{
			JewelInfo.JewelTierType.Tier5,
			12
		}
	};

	public JewelInfo()
	{
	}

	public JewelInfo(LANRIVEX.Api.Jewel jewel)
	{
		this.Id = jewel.Id;
		this.MasterJewelId = (ushort)jewel.MasterJewelId;
		this.Level = (byte)jewel.Level;
		this.Sub = (byte)jewel.Sub;
		this.CreatedAt = jewel.CreatedAt;
	}

	/// <summary>
	/// Leaves CreatedAt at zero.
	/// </summary>
	public JewelInfo(ulong id, ushort masterJewelId, byte level, byte sub)
	{
		this.Id = id;
		this.MasterJewelId = masterJewelId;
		this.Level = level;
		this.Sub = sub;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(base.GetType().Name);
		stringBuilder.Append(",");
		stringBuilder.Append(this.Id);
		stringBuilder.Append(",");
		stringBuilder.Append(this.MasterJewelId);
		stringBuilder.Append(",");
		stringBuilder.Append(this.Level);
		stringBuilder.Append(",");
		stringBuilder.Append(this.Sub);
		stringBuilder.Append(",");
		stringBuilder.Append(this.CreatedAt);
		return stringBuilder.ToString();
	}

	public override int GetHashCode()
	{
		// Reads Master, so hashing may build the table row; the XOR is truncated to int.
		return (int)(this.Id ^ (ulong)this.Master.socket);
	}

	public bool Equals(JewelInfo other)
	{
		return !(other == null) && (other.Id == this.Id && other.Master.socket == this.Master.socket);
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		JewelInfo jewelInfo = obj as JewelInfo;
		return !(jewelInfo == null) && this.Equals(jewelInfo);
	}

	public static bool operator ==(JewelInfo person1, JewelInfo person2)
	{
		// Casting to object avoids calling this operator recursively. With a null on either side,
		// object.Equals returns true only when both are null.
		return ((object)person1 != null && (object)person2 != null) ? person1.Equals(person2) : object.Equals(person1, person2);
	}

	public static bool operator !=(JewelInfo person1, JewelInfo person2)
	{
		return (!(person1 == null) && !(person2 == null)) ? (!person1.Equals(person2)) : (!object.Equals(person1, person2));
	}
}
