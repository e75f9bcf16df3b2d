/*
 * Extension methods on a uint item ID: one tells whether the ID is in the stackable-item table,
 * the others build an icon resource path from the bytes parsed out of the ID.
 */
using System;

/// <summary>
/// アイテムIDの拡張
/// </summary>
public static class ItemExtensions
{
	/// <summary>
	/// スタック型(消費)アイテムか: etcitemdataに載っているID
	/// </summary>
	public static bool IsStackedItem(this uint itemId)
	{
		return G.etcItemDataParamHolder != null && G.etcItemDataParamHolder.ContainsKey(itemId);
	}

	/// <summary>
	/// アイテムアイコンのテクスチャパス(IDの種別・番号・色から)
	/// </summary>
	public static string GetItemTexturePath(this uint itemId)
	{
		byte[] parts = NyIDParser.PcNpcBytesFromID(itemId);
		// Each part is zero-padded, so bytes 1, 5 and 12 give "ItemIcons/01/ic_01_005_012".
		return GetItemTexturePath(parts[0].ToString("D2"), parts[1].ToString("D3"), parts[2].ToString("D3"));
	}

	[Obsolete("アイコン名からはIDを使う")]
	public static string GetItemTexturePath(string type, string number, string color)
	{
		return "ItemIcons/" + type + "/ic_" + type + "_" + number + "_" + color;
	}
}
