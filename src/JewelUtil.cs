/*
 * Central jewel helper. Initialize creates the enhance and inventory models and loads combo
 * effects from the gemseteffect CSV, and it must run before the models or combo lookups are used.
 * Fixed tables map a jewel type code to a bonus category, a combo category and a flat or percent
 * value type, each resolved by a linear scan. Combo lookups and status bonuses then read the
 * loaded effects and the flat and percent bonus logic.
 */
using LANRIVEX;
using LANRIVEX.Tables;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JewelUtil
{
	public enum ComboBonusCategory
	{
		None = -1,
		HP,
		Attack,
		Defense,
		Accuracy,
		Evasion,
		Critical,
		Technique,
		Fire,
		Water,
		Tree,
		Light,
		Dark
	}

	public enum BonusValueType
	{
		Flat,
		Per
	}

	/// <summary>
	/// Numbering matches ComboBonusCategory up to Technique and then diverges, because only this
	/// enum has TechniqueAccuracy. Fire is 8 here and 7 there, so convert between the two enums by
	/// name, not by casting.
	/// </summary>
	public enum BonusCategory
	{
		None = -1,
		HP,
		Attack,
		Defense,
		Accuracy,
		Evasion,
		Critical,
		Technique,
		TechniqueAccuracy,
		Fire,
		Water,
		Tree,
		Light,
		Dark
	}

	public JewelEnhanceModel EnhanceModel;

	public JewelInventoryModel InventoryModel;

	/// <summary>
	/// Each category lists two type codes, and every code from 1 to 26 appears exactly once, so
	/// MatchBonusCategory has only one possible answer per code.
	/// </summary>
	public Dictionary<JewelUtil.BonusCategory, List<byte>> JewelBonusMatchList = new Dictionary<JewelUtil.BonusCategory, List<byte>>
	{
		{
			JewelUtil.BonusCategory.HP,
			new List<byte>
			{
				2,
				1
			}
		},
		{
			JewelUtil.BonusCategory.Attack,
			new List<byte>
			{
				4,
				3
			}
		},
		{
			JewelUtil.BonusCategory.Defense,
			new List<byte>
			{
				6,
				5
			}
		},
		{
			JewelUtil.BonusCategory.Accuracy,
			new List<byte>
			{
				8,
				7
			}
		},
		{
			JewelUtil.BonusCategory.Evasion,
			new List<byte>
			{
				10,
				9
			}
		},
		{
			JewelUtil.BonusCategory.Critical,
			new List<byte>
			{
				24,
				11
			}
		},
		{
			JewelUtil.BonusCategory.Technique,
			new List<byte>
			{
				25,
				12
			}
		},
		{
			JewelUtil.BonusCategory.TechniqueAccuracy,
			new List<byte>
			{
				26,
				13
			}
		},
		{
			JewelUtil.BonusCategory.Fire,
			new List<byte>
			{
				15,
				14
			}
		},
		{
			JewelUtil.BonusCategory.Water,
			new List<byte>
			{
				17,
				16
			}
		},
		{
			JewelUtil.BonusCategory.Tree,
			new List<byte>
			{
				19,
				18
			}
		},
		{
			JewelUtil.BonusCategory.Light,
			new List<byte>
			{
				21,
				20
			}
		},
		{
			JewelUtil.BonusCategory.Dark,
			new List<byte>
			{
				23,
				22
			}
		}
	};

	/// <summary>
	/// Holds the same codes as the bonus table minus TechniqueAccuracy, so codes 13 and 26 resolve
	/// to None here.
	/// </summary>
	public Dictionary<JewelUtil.ComboBonusCategory, List<byte>> JewelComboBonusMatchList = new Dictionary<JewelUtil.ComboBonusCategory, List<byte>>
	{
		{
			JewelUtil.ComboBonusCategory.HP,
			new List<byte>
			{
				2,
				1
			}
		},
		{
			JewelUtil.ComboBonusCategory.Attack,
			new List<byte>
			{
				4,
				3
			}
		},
		{
			JewelUtil.ComboBonusCategory.Defense,
			new List<byte>
			{
				6,
				5
			}
		},
		{
			JewelUtil.ComboBonusCategory.Accuracy,
			new List<byte>
			{
				8,
				7
			}
		},
		{
			JewelUtil.ComboBonusCategory.Evasion,
			new List<byte>
			{
				10,
				9
			}
		},
		{
			JewelUtil.ComboBonusCategory.Critical,
			new List<byte>
			{
				24,
				11
			}
		},
		{
			JewelUtil.ComboBonusCategory.Technique,
			new List<byte>
			{
				25,
				12
			}
		},
		{
			JewelUtil.ComboBonusCategory.Fire,
			new List<byte>
			{
				15,
				14
			}
		},
		{
			JewelUtil.ComboBonusCategory.Water,
			new List<byte>
			{
				17,
				16
			}
		},
		{
			JewelUtil.ComboBonusCategory.Tree,
			new List<byte>
			{
				19,
				18
			}
		},
		{
			JewelUtil.ComboBonusCategory.Light,
			new List<byte>
			{
				21,
				20
			}
		},
		{
			JewelUtil.ComboBonusCategory.Dark,
			new List<byte>
			{
				23,
				22
			}
		}
	};

	/// <summary>
	/// Codes in neither list, such as 12, 13 and 26, fall back to Flat in MatchJewelValueType.
	/// </summary>
	public Dictionary<JewelUtil.BonusValueType, List<byte>> JewelBonusValueTypeMatchList = new Dictionary<JewelUtil.BonusValueType, List<byte>>
	{
		{
			JewelUtil.BonusValueType.Per,
			new List<byte>
			{
				2,
				4,
				6,
				8,
				10,
				24,
				25,
				15,
				17,
				19,
				21,
				23
			}
		},
		{
			JewelUtil.BonusValueType.Flat,
			new List<byte>
			{
				1,
				3,
				5,
				7,
				9,
				11,
				14,
				16,
				18,
				20,
				22
			}
		}
	};

	/// <summary>
	/// Keyed by the CSV row id; GetComboEffectData compares that key, not the parsed series column,
	/// with the requested series.
	/// </summary>
	public Dictionary<ushort, JewelComboEffectData> JewelComboEffects = new Dictionary<ushort, JewelComboEffectData>();

	public ParamHolder<ushort> jewelComboEffectParamHolder;

	/// <summary>
	/// Checked in this order by GetJewelBonusLogicByType, so Flat wins if both accept an effect
	/// type.
	/// </summary>
	private List<IJewelBonus> JewelBonumLogic = new List<IJewelBonus>
	{
		new JewelBonusParamFlat(),
		new JewelBonusParamPer()
	};

	public void Initialize()
	{
		this.EnhanceModel = new JewelEnhanceModel();
		this.InventoryModel = new JewelInventoryModel();
		// Clearing first lets Initialize run again without Dictionary.Add throwing on ids already
		// present; the param holder is kept and reloaded.
		this.JewelComboEffects.Clear();
		if (this.jewelComboEffectParamHolder == null)
		{
			this.jewelComboEffectParamHolder = new ParamHolder<ushort>();
		}
		this.jewelComboEffectParamHolder.LoadFromCSV("gemseteffect");
		foreach (ushort current in this.jewelComboEffectParamHolder.idList)
		{
			JewelComboEffectData jewelComboEffectData = new JewelComboEffectData();
			int num = 0;
			// Columns per row: 0 is series, 1 is needCount, 2 is effectType, and 3 to 7 are five
			// effect powers added in column order.
			jewelComboEffectData.series = this.jewelComboEffectParamHolder.Param<byte>(current, num);
			num++;
			jewelComboEffectData.needCount = this.jewelComboEffectParamHolder.Param<ushort>(current, num);
			num++;
			jewelComboEffectData.effectType = this.jewelComboEffectParamHolder.Param<ushort>(current, num);
			num++;
			jewelComboEffectData.effectPower.Add((int)this.jewelComboEffectParamHolder.Param<ushort>(current, num));
			num++;
			jewelComboEffectData.effectPower.Add((int)this.jewelComboEffectParamHolder.Param<ushort>(current, num));
			num++;
			jewelComboEffectData.effectPower.Add((int)this.jewelComboEffectParamHolder.Param<ushort>(current, num));
			num++;
			jewelComboEffectData.effectPower.Add((int)this.jewelComboEffectParamHolder.Param<ushort>(current, num));
			num++;
			jewelComboEffectData.effectPower.Add((int)this.jewelComboEffectParamHolder.Param<ushort>(current, num));
			// Add throws ArgumentException if idList repeats an id.
			this.JewelComboEffects.Add(current, jewelComboEffectData);
		}
	}

	/// <summary>
	/// Returns the first category whose code list contains the type, and None for a type in no
	/// list; for example, 15 gives Fire and 0 gives None.
	/// </summary>
	public JewelUtil.ComboBonusCategory MatchComboBonusCategory(byte jewelType)
	{
		foreach (KeyValuePair<JewelUtil.ComboBonusCategory, List<byte>> current in this.JewelComboBonusMatchList)
		{
			if (current.Value.Any((byte type) => type == jewelType))
			{
				return current.Key;
			}
		}
		return JewelUtil.ComboBonusCategory.None;
	}

	public JewelUtil.BonusCategory MatchBonusCategory(byte jewelType)
	{
		foreach (KeyValuePair<JewelUtil.BonusCategory, List<byte>> current in this.JewelBonusMatchList)
		{
			if (current.Value.Any((byte type) => type == jewelType))
			{
				return current.Key;
			}
		}
		return JewelUtil.BonusCategory.None;
	}

	public JewelUtil.BonusValueType MatchJewelValueType(byte jewelType)
	{
		foreach (KeyValuePair<JewelUtil.BonusValueType, List<byte>> current in this.JewelBonusValueTypeMatchList)
		{
			if (current.Value.Any((byte type) => type == jewelType))
			{
				return current.Key;
			}
		}
		return JewelUtil.BonusValueType.Flat;
	}

	public JewelInfo GetRamdomJewelInfo(ushort jewelMasterId)
	{
		if (jewelMasterId == 0)
		{
			return null;
		}
		// Builds Id 0, level 15, Sub 0, and level 15 makes CanLevelUp false for it; master id 0
		// returns null instead.
		return new JewelInfo(0uL, jewelMasterId, 15, 0);
	}

	public string GetJewelTitleSpriteName(JewelInfo jewel)
	{
		// Level 7 gives tier 2 and the name txt_gemTitle_2.
		return string.Format("txt_gemTitle_{0}", jewel.GetJewelTier());
	}

	public JewelComboEffectData GetComboEffectData(LANRIVEX.Tables.Jewel master)
	{
		// When no key matches, FirstOrDefault yields a default pair whose Value is null, so the
		// method returns null.
		KeyValuePair<ushort, JewelComboEffectData> keyValuePair = this.JewelComboEffects.FirstOrDefault((KeyValuePair<ushort, JewelComboEffectData> item) => item.Key == master.series);
		return (keyValuePair.Value != null) ? keyValuePair.Value : null;
	}

	public JewelComboEffectData GetComboEffectData(byte series)
	{
		KeyValuePair<ushort, JewelComboEffectData> keyValuePair = this.JewelComboEffects.FirstOrDefault((KeyValuePair<ushort, JewelComboEffectData> item) => item.Key == (ushort)series);
		return (keyValuePair.Value != null) ? keyValuePair.Value : null;
	}

	public List<JewelComboEffectInfo> GetComboEffects(List<JewelInfo> data)
	{
		// Null or empty input returns a new empty list without checking any combo.
		if (data == null || data.Count == 0)
		{
			return new List<JewelComboEffectInfo>();
		}
		List<JewelComboEffectInfo> list = new List<JewelComboEffectInfo>();
		// Matches from every loaded combo effect are concatenated in dictionary enumeration order.
		foreach (KeyValuePair<ushort, JewelComboEffectData> current in this.JewelComboEffects)
		{
			List<JewelComboEffectInfo> matches = current.Value.CheckComboMatch(data);
			if (matches.Count > 0)
			{
				list.AddRange(matches);
			}
		}
		return list;
	}

	private IJewelBonus GetJewelBonusLogicByType(byte effectType)
	{
		// Null when neither logic accepts the effect type.
		return this.JewelBonumLogic.FirstOrDefault((IJewelBonus item) => item.Check(effectType));
	}

	public ItemBattleStatus CalcEffectBonusStatusDiff(ItemBattleStatus status, byte effectType, ushort power)
	{
		if (effectType == 0)
		{
			// Effect type 0 short-circuits to ItemBattleStatus.zero without consulting any bonus
			// logic.
			return ItemBattleStatus.zero;
		}
		IJewelBonus jewelBonusLogicByType = this.GetJewelBonusLogicByType(effectType);
		// Returns the result of CalcBonus minus the input status, not the boosted status itself.
		return jewelBonusLogicByType.CalcBonus(status, effectType, power) - status;
	}
}
