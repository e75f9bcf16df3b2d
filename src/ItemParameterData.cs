/// <summary>
/// Holds one row of per-level growth ratios for a parameter-up group, identified by ParameterUpId
/// and Level. It has one ratio each for HP, attack, defense, accuracy, evasion, critical,
/// technique, technique accuracy and five elements. Parse builds a row from one CSV line, and the
/// constructor only copies its arguments. Setters are private, so values cannot change after
/// construction.
/// </summary>
public class ItemParameterData
{
	/// <summary>
	/// Names the CSV column positions: each member's value is the index of its column in Parse, and
	/// MAX equals 15, the column count Parse requires.
	/// </summary>
	public enum eParamKey : byte
	{
		ParameterUpId,
		Level,
		HpGrowRatio,
		AtkGrowRatio,
		DefGrowRatio,
		AccuracyGrowRatio,
		EvasionGrowRatio,
		CriticalGrowRatio,
		TechniqueGrowRatio,
		TechniqueAccuracyGrowRatio,
		ElementFireGrowRatio,
		ElementWaterGrowRatio,
		ElementTreeGrowRatio,
		ElementLightGrowRatio,
		ElementDarknessGrowRatio,
		MAX
	}

	public byte ParameterUpId
	{
		get;
		private set;
	}

	public byte Level
	{
		get;
		private set;
	}

	public uint HpGrowRatio
	{
		get;
		private set;
	}

	public uint AtkGrowRatio
	{
		get;
		private set;
	}

	public uint DefGrowRatio
	{
		get;
		private set;
	}

	public uint AccuraciGrowRatio
	{
		get;
		private set;
	}

	public uint EvasionGrowRatio
	{
		get;
		private set;
	}

	public uint CriticalGrowRatio
	{
		get;
		private set;
	}

	public uint TechniqueGrowRatio
	{
		get;
		private set;
	}

	public uint TechniqueAccuracyGrowRatio
	{
		get;
		private set;
	}

	public uint ElementalFireGrowRatio
	{
		get;
		private set;
	}

	public uint ElementalWaterGrowRatio
	{
		get;
		private set;
	}

	public uint ElementalTreeGrowRatio
	{
		get;
		private set;
	}

	public uint ElementalLightGrowRatio
	{
		get;
		private set;
	}

	public uint ElementalDarknessGrowRatio
	{
		get;
		private set;
	}

	public ItemParameterData(byte parameterUpId, byte level, uint hpRatio, uint atkRatio, uint defRatio, uint accRatio, uint evaRatio, uint criRatio, uint techRatio, uint techAccRatio, uint elemFireRatio, uint elemWaterRatio, uint elemTreeRatio, uint elemLightRatio, uint elemDarknessRatio)
	{
		this.ParameterUpId = parameterUpId;
		this.Level = level;
		this.HpGrowRatio = hpRatio;
		this.AtkGrowRatio = atkRatio;
		this.DefGrowRatio = defRatio;
		this.AccuraciGrowRatio = accRatio;
		this.EvasionGrowRatio = evaRatio;
		this.CriticalGrowRatio = criRatio;
		this.TechniqueGrowRatio = techRatio;
		this.TechniqueAccuracyGrowRatio = techAccRatio;
		this.ElementalFireGrowRatio = elemFireRatio;
		this.ElementalWaterGrowRatio = elemWaterRatio;
		this.ElementalTreeGrowRatio = elemTreeRatio;
		this.ElementalLightGrowRatio = elemLightRatio;
		this.ElementalDarknessGrowRatio = elemDarknessRatio;
	}

	public static ItemParameterData Parse(string line)
	{
		string[] array = line.ParseCSV();
		// Returns null instead of throwing when the line does not split into exactly 15 fields, so
		// the loader skips rows that are too short or too long. A field that is not a number still
		// makes byte.Parse or uint.Parse throw, and the first two fields must fit in 0 to 255.
		if (array.Length != 15)
		{
			return null;
		}
		return new ItemParameterData(byte.Parse(array[0]), byte.Parse(array[1]), uint.Parse(array[2]), uint.Parse(array[3]), uint.Parse(array[4]), uint.Parse(array[5]), uint.Parse(array[6]), uint.Parse(array[7]), uint.Parse(array[8]), uint.Parse(array[9]), uint.Parse(array[10]), uint.Parse(array[11]), uint.Parse(array[12]), uint.Parse(array[13]), uint.Parse(array[14]));
	}
}
