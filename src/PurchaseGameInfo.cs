/*
 * Holds the game_info key-value pairs sent with a purchase. They are built from a product's
 * version and name, or parsed back from returned JSON, and ToJson serializes them again.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using LANRIVEX;
using LANRIVEX.Api;

/// <summary>
/// ゲーム内GameInfo宣言補助クラス
/// </summary>
public class PurchaseGameInfo
{
	private Dictionary<string, object> m_gameInfoValues = new Dictionary<string, object>();
	
	/// <summary>
	/// 購入時のGameInfo作成
	/// </summary>
	public PurchaseGameInfo(Product product)
	{
		m_gameInfoValues.Add("product_version", product.ProductVersion);
		m_gameInfoValues.Add("product_name",    product.Name);
	}
	
	/// <summary>
	/// 返却されたGameInfoからのインスタンス化
	/// </summary>
	public PurchaseGameInfo(string gameInfo)
	{
		try
		{
			m_gameInfoValues = (Dictionary<string, object>)Json.Deserialize(gameInfo);
		}
		catch (Exception e)
		{
			// When parsing throws, the field keeps the empty dictionary from its initializer, so
			// GetProductName falls back to its string-table text.
			TriLogger.LogE("game_info json parse error: " + e);
		}
	}
	
	/// <summary>
	/// サーバーに送信するためにJSON化する
	/// </summary>
	public string ToJson()
	{
		return Json.Serialize(m_gameInfoValues);
	}
	
	public string GetProductName()
	{
		if (!m_gameInfoValues.ContainsKey("product_name"))
		{
			TriLogger.LogW("game_info has no product_name");
			return LANRIVEX.Tables.String.ConvertString(393819u);
		}
		return (string)m_gameInfoValues["product_name"];
	}
}
