/*
 * Builds one Regex per banned word from master parameter data and uses them to test or mask text.
 * Initialize must run before Contains or Convert, since the dictionary starts empty and both find
 * no match until then.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// マスターで登録されている禁止単語を管理するクラス
/// </summary>
public class DirtyWordManager
{
	/// <summary>
	/// Maps each compiled pattern to the word it came from; that word's length sets the mask length
	/// in Convert.
	/// </summary>
	private Dictionary<Regex, string> regexs;

	public DirtyWordManager()
	{
		regexs = new Dictionary<Regex, string>();
	}

	// メモ == マスターのデータを正規表現と紐づけてDictionaryに登録していく ===
	public void Initialize(ParamHolder<uint> paramHolder)
	{
		RegexpGenerator generator = new RegexpGenerator();
		foreach (uint id in paramHolder.idList)
		{
			// Column 1 of each id is taken as the banned word and turned into a pattern by
			// RegexpGenerator.
			string dirty = paramHolder.Param<string>(id, 1);
			regexs[new Regex(generator.Get(dirty))] = dirty;
		}
	}

	// メモ == 指定文字列に禁止単語が含まれているかどうか =========================
	public bool Contains(string value)
	{
		foreach (Regex regex in regexs.Keys)
		{
			if (regex.IsMatch(value))
			{
				return true;
			}
		}

		return false;
	}

	// メモ == 指定文字列の禁止単語を伏せ字に変換 ==================================
	public string Convert(string value)
	{
		foreach (KeyValuePair<Regex, string> pair in regexs)
		{
			if (!pair.Key.IsMatch(value))
			{
				continue;
			}

			// Each match's text is replaced everywhere in value with twice as many asterisks as
			// the source word has characters, whatever the match length; e.g. a three-letter word
			// gives "******". Later patterns then run against the already-masked string.
			MatchCollection matches = pair.Key.Matches(value);
			for (int i = 0; i < matches.Count; i++)
			{
				string asterisk = string.Empty;
				asterisk += new string('*', pair.Value.Length * 2);
				value = value.Replace(matches[i].Value , asterisk);
			}
		}

		return value;
	}

	private string Asterisk(int length)
	{
		string asterisk = string.Empty;
		for (int i = 0; i < length; i++)
		{
			asterisk += "**";
		}

		return asterisk;
	}
}
