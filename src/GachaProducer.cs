/*
 * Runs the gacha draw presentation as a chain of callbacks. It plays the altar's ToReady
 * animation, then a tap-to-start screen, then a black wipe into a goddess sky movie chosen by
 * consumed currency and highest rarity. After that, one tap shows each received item on a result
 * panel, and finally the item list opens. Each stage sets onScreenTapAction and onPushSkipAction,
 * so the same tap and skip buttons act differently per stage and do nothing when cleared.
 * SetAltarAnimation and MakeUI must run before a draw starts, and IsPlaying stays true from
 * StartDirection until DirectionEnd.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using UnityEngine;

public class GachaProducer
{
	enum ConsumeItemType
	{
		Monolith = 0,
		Stone,
	}

	Transform worldTransform;
	GachaAltarComponent altarAnimation;
	GachaTapScreenComponent tapScreen;
	UInt16 pnl_SkipButton;
	WipeBlackComponent wipeComponent;
	UInt16 pnl_wipe;
	UInt16 pnl_CompositionResult;
	UICompositionResultController compositionResult;
	UInt16 pnl_uiMovieMessage;
	GachaCompositionItemInfoComponent resultInfo;

	UInt16 pnl_ItemList;
	GachaResultItemListComponent resultItemList;

	UIManager uiManager;

	ConsumeItemType consumeType;
	byte maxRarity;
	List<ItemInfo> receivedItems;
	GachaGoddessComponent goodlnessDirection;

	System.Action onScreenTapAction;
	System.Action onPushSkipAction;
	ushort seID;

	public GachaProducer()
	{
	}

	public bool IsPlaying { get; private set; }

	public void SetAltarAnimation(GachaAltarComponent altarAnimation)
	{
		this.altarAnimation = altarAnimation;
		
	}

    /// <summary>
    /// Monolith draws map N and HN to 02-1, R to 02-2, and SR and L to 02-3; stone draws map R, SR
    /// and L to 01-1, 01-2 and 01-3. Any other pairing returns null.
    /// </summary>
    GameObject LoadSkyAnimationObject(ConsumeItemType type, byte rarity)
    {
        if (type == ConsumeItemType.Monolith)
        {
            if (rarity == Constants.ITEM_RARITY_N)
            {
                return Resources.Load("UiMovie/UiMovie_Gacha_02/UiMovie_Gacha_02-1") as GameObject;
            }
            if (rarity == Constants.ITEM_RARITY_HN)
            {
                return Resources.Load("UiMovie/UiMovie_Gacha_02/UiMovie_Gacha_02-1") as GameObject;
            }

            if (rarity == Constants.ITEM_RARITY_R)
            {
                return Resources.Load("UiMovie/UiMovie_Gacha_02/UiMovie_Gacha_02-2") as GameObject;
            }
            else if (rarity == Constants.ITEM_RARITY_SR)
            {
                return Resources.Load("UiMovie/UiMovie_Gacha_02/UiMovie_Gacha_02-3") as GameObject;
            }
            else if (rarity == Constants.ITEM_RARITY_L)
            {
                return Resources.Load("UiMovie/UiMovie_Gacha_02/UiMovie_Gacha_02-3") as GameObject;
            }

        }
        else
        {
            if (rarity == Constants.ITEM_RARITY_R)
            {
                return Resources.Load("UiMovie/UiMovie_Gacha_01/UiMovie_Gacha_01-1") as GameObject;
            }
            else if (rarity == Constants.ITEM_RARITY_SR)
            {
                return Resources.Load("UiMovie/UiMovie_Gacha_01/UiMovie_Gacha_01-2") as GameObject;
            }
            else if (rarity == Constants.ITEM_RARITY_L)
            {
                return Resources.Load("UiMovie/UiMovie_Gacha_01/UiMovie_Gacha_01-3") as GameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Mirrors the movie choice with a sound effect and returns its id so a skip can stop it; 0
    /// means none was played, e.g. a stone draw whose best item is N.
    /// </summary>
    UInt16 PlayMovieSE(ConsumeItemType type, byte rarity)
    {
	    UInt16 seId = 0;
	    
        if (type == ConsumeItemType.Monolith)
        {
            if (rarity == Constants.ITEM_RARITY_N)
            {
	            seId = (UInt16)CommonSE.ID.PROD_UIMV_GACHA_MONOSTONE_HN;
            }
            if (rarity == Constants.ITEM_RARITY_HN)
            {
	            seId = (UInt16)CommonSE.ID.PROD_UIMV_GACHA_MONOSTONE_HN;
            }

            if (rarity == Constants.ITEM_RARITY_R)
            {
	            seId = (UInt16)CommonSE.ID.PROD_UIMV_GACHA_MONOSTONE_R;
            }
            else if (rarity == Constants.ITEM_RARITY_SR)
            {
	            seId = (UInt16)CommonSE.ID.PROD_UIMV_GACHA_MONOSTONE_SR;
            }
            else if (rarity == Constants.ITEM_RARITY_L)
            {
	            seId = (UInt16)CommonSE.ID.PROD_UIMV_GACHA_MONOSTONE_SR;
            }

        }
        else
        {
            if (rarity == Constants.ITEM_RARITY_R)
            {
	            seId = (UInt16)CommonSE.ID.PROD_UIMV_GACHA_R;
            }
            else if (rarity == Constants.ITEM_RARITY_SR)
            {
	            seId = (UInt16)CommonSE.ID.PROD_UIMV_GACHA_SR;
            }
            else if (rarity == Constants.ITEM_RARITY_L)
            {
	            seId = (UInt16)CommonSE.ID.PROD_UIMV_GACHA_SSR;
            }
        }

        if (seId != 0)
        {
        	G.audioManager.PlaySE(seId, eSOUNDPRIORITY.SYSTEM_SE);
        }
        
        return seId;
    }

    GachaGoddessComponent InstantiateSkyAnimation(ConsumeItemType type, byte rarity)
    {
        GameObject holdOriginalObject = LoadSkyAnimationObject(type, rarity);

        if (holdOriginalObject != null)
        {
            GameObject holdSourceObject = GameObject.Instantiate<GameObject>(holdOriginalObject);
            holdSourceObject.transform.SetParentAndReset(worldTransform);
            // The goddess component is added at run time to the instantiated movie, which is
            // parented under the world transform stored by MakeUI.
            return holdSourceObject.AddComponent<GachaGoddessComponent>();
        }
        
        return null;
    }

    public void Initialize()
	{
	}

	public void OnRelease()
	{
		// Removes panels made in MakeUI; the null check covers a release before MakeUI ran.
		if (uiManager != null)
		{
			uiManager.remove(pnl_SkipButton);
			uiManager.remove(pnl_wipe);
			uiManager.remove(pnl_CompositionResult);
			uiManager.remove(pnl_uiMovieMessage);
		}
		
		tapScreen = null;
		wipeComponent = null;
		compositionResult = null;
		resultInfo = null;

		// A release in mid-draw can leave the sky movie alive, so it is destroyed here.
		if (goodlnessDirection != null)
		{
			GameObject.Destroy(goodlnessDirection.gameObject);
			goodlnessDirection = null;
		}
	}
	
	public void MakeUI(UIManager manager, Transform worldTransform)
	{
		uiManager = manager;
		this.worldTransform = worldTransform;

		pnl_SkipButton = uiManager.addPanel(GachaTapScreenComponent.PrefabPathForGachaMovie);
		pnl_wipe =  uiManager.addPanel("UI/Common/Component/pre_Pnl_uiMovieWipe");
		tapScreen = uiManager.getTransform(pnl_SkipButton).gameObject.AddComponent<GachaTapScreenComponent>();
		// Both buttons forward to whatever action the current stage stored rather than to a fixed
		// handler.
		EventDelegate.Add(tapScreen.ScreenButton.onClick, OnTapToScreen);
		EventDelegate.Add(tapScreen.SkipButton.onClick, OnSkipDirection);

        wipeComponent = uiManager.getTransform(pnl_wipe).gameObject.AddComponent<WipeBlackComponent>();
		
		CreateResultPanel();

		pnl_ItemList = uiManager.addPanel("UI/Common/Component/pre_Pnl_GachsResult");
		resultItemList = uiManager.getTransform(pnl_ItemList).gameObject.AddComponent<GachaResultItemListComponent>();

		// Panels start hidden; each stage turns on the ones it needs.
		tapScreen.gameObject.SetActive(false);
        wipeComponent.gameObject.SetActive(false);
		compositionResult.gameObject.SetActive(false);
		resultInfo.gameObject.SetActive(false);
	}

	void CreateResultPanel()
	{
		pnl_CompositionResult = uiManager.addPanel("UI/Common/Component/pre_Pnl_compositionResult");
		compositionResult = uiManager.getTransform(pnl_CompositionResult).gameObject.AddComponent<UICompositionResultController>();

		pnl_uiMovieMessage =  uiManager.addPanel("UI/Common/Component/pre_Pnl_uiMovieMessage");
		resultInfo = uiManager.getTransform(pnl_uiMovieMessage).gameObject.AddComponent<GachaCompositionItemInfoComponent>();
	}

	void OnSkipDirection()
	{
		if (onPushSkipAction != null)
		{
			onPushSkipAction();
		}
	}

	void OnTapToScreen()
	{
		if(onScreenTapAction != null)
		{
			onScreenTapAction();
		}
	}

	public void StartMonolithDirection(List<ItemInfo> receivedItems)
	{
		StartDirection(ConsumeItemType.Monolith, receivedItems);
	}

	public void StartStoneDirection(List<ItemInfo> receivedItems)
	{
		StartDirection(ConsumeItemType.Stone, receivedItems);
	}

	void StartDirection(ConsumeItemType type, List<ItemInfo> receivedItems)
	{
		// Switches to the draw movie BGM; DirectionEnd switches back to the gacha BGM.
		G.audioManager.PlayBGM((ushort)BGM.ID.BGM_GACHAMOVIE_LOOP_01, 1.0f);
		IsPlaying = true;
		
		Initialize(type, receivedItems);
	}

	void Initialize(ConsumeItemType type, List<ItemInfo> receivedItems)
	{
		consumeType = type;
		this.receivedItems = receivedItems;
		// Finds the highest display rarity among the received items, starting at N. For example,
		// R, SR, R gives SR, and an empty list leaves N. This value picks the sky movie and its
		// sound.
		maxRarity = Constants.ITEM_RARITY_N;

		foreach(ItemInfo item in receivedItems)
		{
			if (maxRarity < item.Master.DisplayRarity)
			{
				maxRarity = item.Master.DisplayRarity;
			}
		}

		altarAnimation.PlayAnimation(GachaAltarComponent.eANIMATION.ToReady, ShowTapToStart);
	}

	void ShowTapToStart()
	{
		tapScreen.gameObject.SetActive(true);
		tapScreen.Open();
		tapScreen.SetGachaStartMode();
		// The next tap starts the wipe.
		onScreenTapAction = WipeOut;
	}

	void WipeOut()
	{

		// Cleared first so further taps during the wipe do nothing.
		onScreenTapAction = null;
		tapScreen.SetGoddnessDirectionMode();

		altarAnimation.PlayAnimation(GachaAltarComponent.eANIMATION.ToGoddess);

		wipeComponent.gameObject.SetActive(true);
		wipeComponent.PlayWipe(ActionGoodness);
	}

	void ActionGoodness()
	{
		// While the goddess animation plays, a tap skips straight to the items.
		onScreenTapAction = SkipGoddessAction;
		// The altar is hidden while the sky movie plays and shown again in PopItem.
		altarAnimation.gameObject.SetActive(false);
		goodlnessDirection = InstantiateSkyAnimation(consumeType, maxRarity);
        seID = PlayMovieSE(consumeType, maxRarity);
        // The animation gets the item count and calls PopItem when finished, the same step a tap
        // reaches through SkipGoddessAction.
        goodlnessDirection.PlayGoddessAnimation(receivedItems.Count, PopItem);
    }

	void SkipGoddessAction()
	{
		// Stops the movie sound stored by ActionGoodness before leaving the animation early.
		G.audioManager.StopSE(seID);
		PopItem();
    }

	void PopItem()
	{
		GameObject.Destroy(goodlnessDirection.gameObject);
		goodlnessDirection = null;

		// Rewinds the per-item cursor so every received item is shown in order.
		showItemIndex = 0;
		
		altarAnimation.gameObject.SetActive(true);
		// Taps are off until the ToGotItem animation ends and PopItemDirection takes over.
		onScreenTapAction = null;

		G.audioManager.PlaySE((ushort)CommonSE.ID.SYS_RESULT_PANEL_DISPLAY, eSOUNDPRIORITY.JINGLE_SE);
		altarAnimation.PlayAnimation(GachaAltarComponent.eANIMATION.ToGotItem, PopItemDirection);
	}

	/// <summary>
	/// Index of the next item PopItemDirection will show; reset by PopItem.
	/// </summary>
	byte showItemIndex = 0;

	void PopItemDirection()
	{
		// Each tap calls this method again to show the next item. With 3 items, the first call and
		// two taps show items 0, 1 and 2, and the third tap moves on to the item list.
		onScreenTapAction = PopItemDirection;

		if (showItemIndex < receivedItems.Count)
		{
			// The skip button jumps from any item to the list.
			onPushSkipAction = PopItemDirectionToShowItemList;
			tapScreen.SetItemViewMode();

			resultInfo.gameObject.SetActive(true);
			compositionResult.gameObject.SetActive(true);

			G.audioManager.PlaySE((ushort)CommonSE.ID.SYS_GACHA_CHECK_ITEM, eSOUNDPRIORITY.JINGLE_SE);
			compositionResult.Show(receivedItems[showItemIndex], true);
			resultInfo.Open(receivedItems[showItemIndex].Master.name_str_id);
			showItemIndex += 1;
		}
		else
		{
			PopItemDirectionToShowItemList();
		}
	}

	void PopItemDirectionToShowItemList()
	{
		resultInfo.Close();
		compositionResult.gameObject.SetActive(false);
		// Both actions are cleared before the ToStandby animation so taps and skips during it do
		// nothing.
		onScreenTapAction = null;
		onPushSkipAction = null;
		tapScreen.gameObject.SetActive(false);

		altarAnimation.PlayAnimation(GachaAltarComponent.eANIMATION.ToStandby, ShowItemlist);
	}

	void ShowItemlist()
	{
		tapScreen.gameObject.SetActive(false);
		// DirectionEnd is handed to the list as the callback that finishes the draw.
		resultItemList.Open(receivedItems, DirectionEnd);
	}

	void DirectionEnd()
	{
		tapScreen.gameObject.SetActive(false);
		wipeComponent.gameObject.SetActive(false);
		compositionResult.gameObject.SetActive(false);
		resultInfo.gameObject.SetActive(false);
		// Clearing IsPlaying marks the presentation as over for callers that poll it.
		IsPlaying = false;
		G.audioManager.PlayBGM((ushort)BGM.ID.BGM_GACHA, 1.0f);
	}
}
