/*
 * Loads the parameter-up CSV into lists of growth rows grouped by ParameterUpId and answers
 * lookups by group and level. LoadData must run before any lookup; until then every group reads as
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ItemParameterDataHolder
{
	private Dictionary<byte, List<ItemParameterData>> itemParameterData = new Dictionary<byte, List<ItemParameterData>>();

	public void LoadData()
	{
		List<ItemParameterData> list = new List<ItemParameterData>();
		List<string> lines = ResourcesUtil.LoadCSVLines("parameterupdata");
		List<string>.Enumerator enumerator = lines.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				string current = enumerator.Current;
				if (!string.IsNullOrEmpty(current))
				{
					ItemParameterData itemParameterData = ItemParameterData.Parse(current);
					if (itemParameterData != null)
					{
						list.Add(itemParameterData);
					}
				}
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		IEnumerable<byte> source = from item in list
		select item.ParameterUpId;
		foreach (byte id in source)
		{
			// Assigning by indexer replaces an existing group, but the dictionary is never
			// cleared, so a second LoadData keeps groups that are absent from the new file.
			List<ItemParameterData> idData = list.Where((ItemParameterData item) => item.ParameterUpId == id).ToList<ItemParameterData>();
			if (idData != null && idData.Count<ItemParameterData>() > 0)
			{
				this.itemParameterData[id] = idData;
			}
		}
	}

	public List<ItemParameterData> GetItemParameterDataListByParameterUpId(byte id)
	{
		if (!this.itemParameterData.ContainsKey(id))
		{
			TriLogger.LogError("this parameterUpId is missing!! : " + id);
			// A missing group is logged and answered with a new empty list, so callers can iterate
			// without a null check.
			return new List<ItemParameterData>();
		}
		return this.itemParameterData[id];
	}

	public ItemParameterData GetItemParameterData(byte itemLevel, byte parameterUpId)
	{
		// Yields null when the group is missing or has no row with this level.
		return this.GetItemParameterDataListByParameterUpId(parameterUpId).FirstOrDefault((ItemParameterData item) => item.Level == itemLevel);
	}

	public ItemParameterData GetItemParameterData(ItemInfo info)
	{
		LANRIVEX.Tables.Item item = new LANRIVEX.Tables.Item((uint)info.MasterItemId);
		return this.GetItemParameterData(info.Level, item.parameter_up_id);
	}
}
