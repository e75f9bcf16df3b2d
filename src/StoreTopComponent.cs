/*
 * Runs the store's top screen: tabs with alert icons, a held-currency display, two item grids and
 * three info buttons, all reported to the caller through public actions. Named children are bound
 * entry by entry. Once the whole list is processed, InitializeAfterSetupGameObjectList builds the
 * tab control from 'list0' and wires the buttons in 'list1'. SwitchList then selects a tab,
 * refreshes the currency display and fills whichever grid the store type uses. Both grids report
 * banner taps through the same PushBanner.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreTopComponent : GameObjectListComponentBase 
{
	enum eANIMATION : byte
	{
		OPEN,
		CLOSE,
	}

    /// <summary>
    /// Maps store types to tabs by their position in StoreUIUtil.StoreTabItems, so tab i and alert
    /// icon i both belong to the i-th listed type.
    /// </summary>
    class UITabAndAlertControl
    {
		UITabControl tab = new UITabControl();

		List<GameObject> alert = new List<GameObject>();

		public UITabAndAlertControl(Art_GameObjectList tabRoot, System.Action<LANRIVEX.Task.eSTORE_TYPE> onPushTab)
		{
			int i = 0;

			for(i = 0; i < LANRIVEX.Task.StoreUIUtil.StoreTabItems.Count; i++)
			{
				// The lambda receives the tab index and turns it back into the store type before
				// calling onPushTab.
				tab.AddTab(tabRoot.FindByName("button"+i) , (int index)=>{onPushTab(LANRIVEX.Task.StoreUIUtil.StoreTabItems[index]);});
				alert.Add(tabRoot.FindByName("icon"+i));
			}
		}
		
		public void SetAlert(LANRIVEX.Task.eSTORE_TYPE type, bool isActive)
		{
			int index = LANRIVEX.Task.StoreUIUtil.StoreTabItems.FindIndex((LANRIVEX.Task.eSTORE_TYPE item)=>{return item == type;});

			// A type that has no tab gives -1 and is ignored here and in the other two methods.
			if(0 > index)
				return;

			alert[index].SetActive(isActive);
		}
		
		public void SwtichTab(LANRIVEX.Task.eSTORE_TYPE type)
		{
			int index = LANRIVEX.Task.StoreUIUtil.StoreTabItems.FindIndex((LANRIVEX.Task.eSTORE_TYPE item)=>{return item == type;});

			if(0 > index)
				return;

			tab.SetDefaultTab(index);
			// Switching to a tab also clears its alert icon.
			alert[index].SetActive(false);
		}

		public void LookTab(LANRIVEX.Task.eSTORE_TYPE type, bool isLock)
		{
			int index = LANRIVEX.Task.StoreUIUtil.StoreTabItems.FindIndex((LANRIVEX.Task.eSTORE_TYPE item)=>{return item == type;});
			
			if(0 > index)
				return;
			
			// isLock is inverted, so a locked tab is disabled.
			tab.SetEnable(index, !isLock);
		}
	}

	UITabAndAlertControl tab;
	UILabel consumeItemCountLabel;
	UISprite consumeItemIconSprite;

	GameObject consumeItemRoot;

	UIScrollView scrollView;

	GameObject stoneItemRoot;
	StoreItemListComponent moneyItemListGrid;

	GameObject otherItemRoot;
	StoreItemListComponent otherItemListGrid;

	Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	GameObject bgCollision;

	public System.Action<LANRIVEX.Task.eSTORE_TYPE>	OnPushTab;
	public System.Action OnPushCheckStackRecept;
	public System.Action OnPushCheckAge;
	public System.Action OnPushHowToTrade;
	public System.Action<LANRIVEX.Task.StoreItemData>	OnPushBanner;
	public System.Action	OnPushClose;

	void PushTab(LANRIVEX.Task.eSTORE_TYPE type)
	{
		if(OnPushTab != null)
		{
			OnPushTab(type);
		}
	}

	void PushCheckStackRecept()
	{
		if(OnPushCheckStackRecept != null)
		{
			OnPushCheckStackRecept();
		}
	}

	void PushCheckAge()
	{
		if(OnPushCheckAge != null)
		{
			OnPushCheckAge();
		}
	}

	void PushHowToTrade()
	{
		if(OnPushHowToTrade != null)
		{
			OnPushHowToTrade();
		}
	}

	void PushBanner(LANRIVEX.Task.StoreItemData data)
	{
		if(OnPushBanner != null)
		{
			OnPushBanner(data);
		}
	}

	void pushClose()
	{
		if(OnPushClose != null)
			OnPushClose();
	}

	#region Setup
	protected override void SetupByGameObjectData(GameObjectData obj)
    {
		switch(obj.name){
		case "text0":
			UILabel titleLabel = obj.obj.GetComponent<UILabel>();
			titleLabel.text = LANRIVEX.Tables.String.ConvertString( 328288 );
			break;
		case "text1":
			consumeItemCountLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "icon0":
			consumeItemIconSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "button0":
			UIButton closeButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(closeButton.onClick, this.pushClose);
			break;
		case "scrollview":
			scrollView = obj.obj.GetComponent<UIScrollView>();
			break;
		case "grid0":
			moneyItemListGrid = obj.obj.AddComponent<StoreItemListComponent>();
			// Existing children are cleared before the grid is used.
			moneyItemListGrid.gameObject.DestroyAllChildren();

			moneyItemListGrid.OnPushBanner = this.PushBanner;
			break;
		case "grid1":
			otherItemListGrid = obj.obj.AddComponent<StoreItemListComponent>();
			otherItemListGrid.gameObject.DestroyAllChildren();

			otherItemListGrid.OnPushBanner = this.PushBanner;
			break;
		case "node0":
			stoneItemRoot = obj.obj;
			break;
		case "node1":
			otherItemRoot = obj.obj;
			break;
		case "node2":
			consumeItemRoot = obj.obj;
			break;
		case "tween1":
			anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween0":
			anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "collision":
			bgCollision = obj.obj;
			break;
		}
    }

	protected override void InitializeAfterSetupGameObjectList ()
	{
		// Runs after all entries are bound. If 'list0' is absent, tab stays null, and the methods
		// that use tab check for that.
		GameObject tabTop = CurrentGameObjectList.FindByName("list0");

		if(tabTop != null){
			Art_GameObjectList tabRoot = tabTop.GetComponent<Art_GameObjectList> ();

			tab = new UITabAndAlertControl (tabRoot, this.PushTab);
		}

		GameObject buttonTop = CurrentGameObjectList.FindByName("list1");

		if(buttonTop != null)
		{
			Art_GameObjectList buttonRoot = buttonTop.GetComponent<Art_GameObjectList> ();

			// Inside 'list1', button0 to button2 must exist, because these lookups are used
			// directly.
			EventDelegate.Add(buttonRoot.FindByName("button0").GetComponent<UIButton>().onClick, PushCheckStackRecept);
			EventDelegate.Add(buttonRoot.FindByName("button1").GetComponent<UIButton>().onClick, PushCheckAge);
			EventDelegate.Add(buttonRoot.FindByName("button2").GetComponent<UIButton>().onClick, PushHowToTrade);
		}
	}
	#endregion

    #region Extensions
	public void IntializeTab(LANRIVEX.Task.eSTORE_TYPE type, bool isLock, bool isAlert)
	{
		if(tab != null){
			tab.LookTab(type, isLock);
			tab.SetAlert(type, isAlert);
		}
	}

	public void SwitchList(LANRIVEX.Task.eSTORE_TYPE type, List<LANRIVEX.Task.StoreItemData> items)
	{
		if(tab != null)
			tab.SwtichTab(type);

		// The currency root is shown only for stores that do not spend real money, and only in
		// that case is its icon updated.
		consumeItemRoot.SetActive(!LANRIVEX.Task.StoreUIUtil.IsConsumeRealMoney(type));

		if(!LANRIVEX.Task.StoreUIUtil.IsConsumeRealMoney(type))
		{
			uint consumeItemId = LANRIVEX.Task.StoreUIUtil.GetConsumeItemId(type);
			consumeItemIconSprite.spriteName = EtcItemData.UIIcon.ConsumeItemIconName(consumeItemId);
		}

		// The count label is set for every type, even when its root is hidden.
		consumeItemCountLabel.text = LANRIVEX.Task.StoreUIUtil.GetConsumeItemCount(type).ToString("#,0");

		// Only the chosen root is made active, and only its grid is refilled.
		bool isStoneItem = LANRIVEX.Task.StoreUIUtil.UseTradeInformation(type);

		stoneItemRoot.SetActive(isStoneItem);
		otherItemRoot.SetActive(!isStoneItem);

		if(isStoneItem)
		{
			moneyItemListGrid.SetStoreItems(type, items);
		}else{
			otherItemListGrid.SetStoreItems(type, items);
		}

		// Each switch resets the vertical scroll value, so the new list does not keep the previous
		// tab's offset.
		scrollView.verticalScrollBar.value = 0;
    }

	public void Open()
	{
		bgCollision.SetActive(true);
		anim[eANIMATION.OPEN].Play();
	}

	public void Close(System.Action onTweenEnd)
	{
		bgCollision.SetActive(false);
		// The collision turns off at once, while onTweenEnd is handed to the close tween's Play.
		anim[eANIMATION.CLOSE].Play(onTweenEnd);
	}
	#endregion
}
