/*
 * Loads a CSV table from Data/Tables, lets each row type parse one line, and groups the parsed
 * rows by Key in file order. Each Load replaces what was held before, and a key with no rows gives
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マスターデータ(Data/Tables/配下のcsv)を読み込み、キーごとの一覧で保持する.
/// </summary>
public class MasterDataHolder<T> where T : IMasterData, new()
{
	private Dictionary<string, List<T>> m_dataDict = new Dictionary<string, List<T>>();

	public void Load(string fileName)
	{
		m_dataDict.Clear();
		TextAsset csv = DataloadManager.LoadAsTextAsset("Data/Tables/" + fileName, false);
		if (csv == null)
		{
			TriLogger.LogError("Text loading failure: " + fileName);
			return;
		}
		foreach (string line in csv.text.Split('\n'))
		{
			T data = new T();
			// Removing \r lets CRLF files parse; lines that Parse rejects are dropped.
			if (!data.Parse(line.Replace("\r", string.Empty)))
			{
				continue;
			}
			List<T> list;
			if (!m_dataDict.TryGetValue(data.Key, out list))
			{
				list = new List<T>();
				m_dataDict.Add(data.Key, list);
			}
			list.Add(data);
		}
	}

	public List<T> GetListByKey(string key)
	{
		List<T> list;
		if (m_dataDict.TryGetValue(key, out list))
		{
			return list;
		}
		return null;
	}
}
