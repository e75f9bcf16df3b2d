using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ジュエル種別ごとの効果量一覧 (jeweltype: type,option,rarity,power,evolve)
/// </summary>
public class JewelTypeListHolder
{
	private List<JewelTypeInfo> m_list = new List<JewelTypeInfo>();

	public static JewelTypeListHolder LoadFromCsv()
	{
		var holder = new JewelTypeListHolder();
		TextAsset csv = DataloadManager.LoadAsTextAsset("Data/Tables/jeweltype", false);
		if (csv == null)
		{
			TriLogger.LogError("Text loading failure: jeweltype");
			return holder;
		}
		foreach (string line in csv.text.Split('\n'))
		{
			string row = line.Replace("\r", string.Empty);
			if (row == string.Empty || row.StartsWith("//"))
			{
				continue;
			}
			holder.m_list.Add(new JewelTypeInfo(row));
		}
		return holder;
	}

	/// <summary>
	/// The main option is looked up by the master's type, the sub option by the jewel's Sub, both at
	/// the master's rarity. Null when there is no row.
	/// </summary>
	public JewelTypeInfo GetJewelTypeInfo(JewelInfo info, bool isMain)
	{
		ushort jewelType = isMain ? info.Master.type : info.Sub;
		ushort option = (ushort)(isMain ? JewelTypeInfo.eOptionType.Main : JewelTypeInfo.eOptionType.Sub);
		return m_list.FirstOrDefault(item => item.JewelType == jewelType && item.OptionType == option && item.Rarity == info.Master.rarity);
	}
}
