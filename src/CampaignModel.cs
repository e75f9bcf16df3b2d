/*
 * Fetches the campaign list from the server, wraps each entry as CampaignInfo, and answers which
 * campaign applies to a category today. UpdateCampaignList both starts the request and fills
 * campaignIdGroup, the table from category to campaign type codes. GetCampaignInfoByCategory reads
 * that table together with the list the request callback stores, so it must run only after
 * UpdateCampaignList.
 */
using UnityEngine;
using LANRIVEX;
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Utils;

public class CampaignModel
{
	public enum eCampaignCategory
	{
		Gem = 0,
		ItemEnhance,
		ItemEvolve,
	}

	/// <summary>
	/// Category to campaign type codes; null until UpdateCampaignList runs, and rebuilt on every
	/// call.
	/// </summary>
	Dictionary<eCampaignCategory, List<byte>> campaignIdGroup;

	/// <summary>
	/// Replaced wholesale on each successful response; it starts empty, so lookups before the first
	/// response find nothing.
	/// </summary>
	List<CampaignInfo> campaignInfoList = new List<CampaignInfo>();

	public CampaignModel()
	{

	}

	/// <summary>
	/// キャンペーン情報リストの更新
	/// </summary>
	/// <param name="onComplete">完了時コールバック</param>
	public void UpdateCampaignList( Action<List<CampaignInfo>> onComplete )
	{
		Debug.LogWarning("-----UpdateCampaignList");
		ApiCampaignList apiCampaignList = new ApiCampaignList();
		// On success the stored list is replaced before onComplete receives it; on error only
		// GOTO_TITLE leads anywhere, other actions just log and onComplete is not called.
		apiCampaignList.Initialize(ApiErrorConfig.eSCREENID.TITLE_LOGIN,
				(apiData) => {
					ApiCampaignList response = apiData as ApiCampaignList;
					//--- Campaign情報の展開
					this.campaignInfoList = response.ApiResponse.Value.Campaigns.Select((item) => {
						return new CampaignInfo(item);
                    }).ToList();

					TriLogger.LogD("-----UpdateCampaignList Complete: " + response.ApiResponse.Value.Campaigns.Count);

					// 完了コールバック処理
					if (onComplete != null) {
						onComplete(this.campaignInfoList);
					}
				}
				, (data, selectedAction) => {
					TriLogger.LogD("-----UpdateCampaignList Error: " + selectedAction);
					if (selectedAction == ApiErrorConfig.eACTION.GOTO_TITLE) {
						LoadTaskManager.GotoTitle();
					}
				});

		WebRequestManager.WebRequest(apiCampaignList);

		this.campaignIdGroup = new Dictionary<eCampaignCategory, List<byte>>()
		{
			{ eCampaignCategory.Gem,
				new List<byte>()
				{
					Constants.CAMPAIGN_GEM_ENHANCEMENT_RATE_UP,
					Constants.CAMPAIGN_JEWEL_ENHANCING_CONSUMPTION_GOLD_DISCOUNT,
				}
			},
			{ eCampaignCategory.ItemEnhance,
				new List<byte>()
				{
					Constants.CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP,
					Constants.CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT,
				}
			},
			{ eCampaignCategory.ItemEvolve,
				new List<byte>()
				{
					Constants.CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT,
				}
			},
		};

	}

	/// <summary>
	/// 指定カテゴリのキャンペーン情報を取得
	/// </summary>
	/// <returns>The campaign info list.</returns>
	/// <param name="category">Category.</param>
	public CampaignInfo GetCampaignInfoByCategory( eCampaignCategory category )
	{
		if ( !campaignIdGroup.ContainsKey( category ) ) {
			return null;
		}
		var camaignGroup = campaignIdGroup[ category ];
		// For a non-empty group this reduces to keeping the campaigns where IsActiveToday is true.
		var campaignList = campaignInfoList.Where( (item) => { return camaignGroup.Any((type) => { return item.IsActiveToday(); }); } );

		// Returns the first active campaign whose Type is one of the category's codes, or null
		// when none match.
		return campaignList.FirstOrDefault( (item) => { return camaignGroup.Any((type) => { return item.Type == type; }); } );
	}

}
