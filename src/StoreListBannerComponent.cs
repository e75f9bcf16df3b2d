/*
 * Renders one store listing banner from a StoreItemData: the icon, a package or single-item
 * section, an optional purchase limit block, sale end and resale times, the price with its
 * currency icon, hot and new markers, and a background chosen by store type. Named children are
 * bound in SetupByGameObjectData, and the limit block is built afterwards from the whole object
 * list. Setup reactivates the banner and refreshes each section, while Hide clears the data and
 * deactivates it, which is how StoreItemListComponent reuses banners. A tap hands the current data
 * to OnPushBanner.
 */
using System;
using UnityEngine;

public class StoreListBannerComponent : GameObjectListComponentBase
{
    private MultipleItemIconComponent itemIcon;
    private StoreListBannerComponent.UIPackage packageUI;
    private StoreListBannerComponent.UISingle singleUI;
    private StoreListBannerComponent.UILimited limitUI;
    private UILabel EndOfSaleTimeLabel;
    private UILabel PriceLabel;
    private UILabel SoldOutLabel;
    private UnityEngine.GameObject hotIcon;
    private UnityEngine.GameObject newIcon;
    private UISprite priceIconSprite;
    private UISprite bgSprite;
    private UIButton bannerButton;
    public Action<LANRIVEX.Task.StoreItemData> OnPushBanner;
    /// <summary>
    /// Data from the latest Setup, handed to OnPushBanner on tap.
    /// </summary>
    private LANRIVEX.Task.StoreItemData viewData;

    public static UnityEngine.GameObject LoadPrefab()
    {
        return UnityEngine.Resources.Load("UI/Common/Component/pre_Grp_store_banner") as UnityEngine.GameObject;
    }

    private void PushBanner()
    {
        if (OnPushBanner != null)
        {
            OnPushBanner(viewData);
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
		if (obj.name == "list0")
        {
            this.packageUI = new StoreListBannerComponent.UIPackage(obj.obj.GetComponent<Art_GameObjectList>());
        }
        else if (obj.name == "list1")
        {
            // The single-item section's bonus node, node2, is looked up in the banner's whole
            // object list rather than inside list1.
            this.singleUI = new StoreListBannerComponent.UISingle(obj.obj.GetComponent<Art_GameObjectList>(), base.CurrentGameObjectList.FindByName("node2"));
        }
        else if (obj.name == "node0")
        {
            this.itemIcon = obj.obj.AddComponent<MultipleItemIconComponent>();
        }
        else if (obj.name == "text2")
        {
            this.EndOfSaleTimeLabel = obj.obj.GetComponent<UILabel>();
        }
        else if (obj.name == "text3")
        {
            this.PriceLabel = obj.obj.GetComponent<UILabel>();
        }
        else if (obj.name == "text4")
        {
            this.SoldOutLabel = obj.obj.GetComponent<UILabel>();
        }
        else if (obj.name == "icon0")
        {
            this.hotIcon = obj.obj;
        }
        else if (obj.name == "icon1")
        {
            this.newIcon = obj.obj;
        }
        else if (obj.name == "icon2")
        {
            this.priceIconSprite = obj.obj.GetComponent<UISprite>();
        }
        else if (obj.name == "icon3")
        {
            this.bgSprite = obj.obj.GetComponent<UISprite>();
        }
        else if (obj.name == "button0")
        {
            this.bannerButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(this.bannerButton.onClick, new EventDelegate.Callback(PushBanner));
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // The limit block takes node1, text0 and text1 by name from the full object list rather
        // than through the per-name dispatch.
        this.limitUI = new StoreListBannerComponent.UILimited(base.CurrentGameObjectList);
    }

    public void Setup(LANRIVEX.Task.eSTORE_TYPE type, LANRIVEX.Task.StoreItemData data)
    {
        // Reactivates a banner that Hide turned off, so reused banners reappear.
        base.gameObject.SetActive(true);
        this.viewData = data;
        this.itemIcon.Clear();
        // A single item shows the first non-null of Item, Stack and Jewel, and the icon stays
        // cleared if none is set; a package shows the master product's icon code and background.
        if (!this.viewData.IsPackage)
        {
            LANRIVEX.Task.StoreItemData.PackageItem singleItem = this.viewData.SingleItem;
            if (singleItem.Item != null)
            {
                this.itemIcon.Setup(singleItem.Item);
            }
            else if (singleItem.Stack != null)
            {
                this.itemIcon.Setup(singleItem.Stack);
            }
            else if (singleItem.Jewel != null)
            {
                this.itemIcon.Setup(singleItem.Jewel);
            }
        }
        else
        {
            this.itemIcon.SetupPackage(this.viewData.MasterProductItem.IconCode, (byte)this.viewData.MasterProductItem.IconBackground);
        }
        this.packageUI.SetActive(this.viewData.IsPackage);
        this.singleUI.SetActive(!this.viewData.IsPackage);
        if (this.viewData.IsPackage)
        {
            this.packageUI.Setup(this.viewData);
        }
        else
        {
            this.singleUI.Setup(this.viewData);
        }
        // The limit block is filled only when it is shown.
        this.limitUI.SetActive(this.viewData.BuyLimitType != Constants.STORE_LIMIT_TYPE_UNLIMITED);
        if (this.viewData.BuyLimitType != Constants.STORE_LIMIT_TYPE_UNLIMITED)
        {
            this.limitUI.Setup(this.viewData);
        }
        this.EndOfSaleTimeLabel.gameObject.SetActive(this.viewData.EndOfSaleTime != null);
        if (this.viewData.EndOfSaleTime != null)
        {
            // The table string receives the date as yyyy/MM/dd and the time as HH:mm; "/" and ":"
            // in these patterns become the current culture's separators.
            this.EndOfSaleTimeLabel.text = string.Format(LANRIVEX.Tables.String.ConvertString(393841u), this.viewData.EndOfSaleTime.Value.ToString("yyyy/MM/dd"), this.viewData.EndOfSaleTime.Value.ToString("HH:mm"));
        }
        this.PriceLabel.text = this.viewData.Price.ToString("#,0");
        // A sold-out item keeps its banner visible but not pressable.
        this.bannerButton.isEnabled = !data.IsSoldOut;
        this.SoldOutLabel.gameObject.SetActive(this.viewData.IsResaleInformation);
        // ResaleTime.Value is read whenever IsResaleInformation is true, so a null ResaleTime in
        // that case throws InvalidOperationException.
        if (this.viewData.IsResaleInformation)
        {
            this.SoldOutLabel.text = string.Format(LANRIVEX.Tables.String.ConvertString(393836u), this.viewData.ResaleTime.Value.ToString("yyyy/MM/dd"), this.viewData.ResaleTime.Value.ToString("HH:mm"));
        }
        this.hotIcon.SetActive(this.viewData.IsHot);
        this.newIcon.SetActive(this.viewData.IsNew);
        // The price icon follows the store type: real money shows the yen sprite, otherwise the
        // icon of the item's ConsumeItemId.
        if (LANRIVEX.Task.StoreUIUtil.IsConsumeRealMoney(type))
        {
            this.priceIconSprite.spriteName = EtcItemData.UIIcon.ConsumeItemYenIconName();
        }
        else
        {
            this.priceIconSprite.spriteName = EtcItemData.UIIcon.ConsumeItemIconName(this.viewData.ConsumeItemId);
        }
        this.bgSprite.spriteName = this.BannarBGSpriteName(type);
    }

    /// <summary>
    /// Maps five store types to background sprites; any other type gets an empty sprite name.
    /// </summary>
    private string BannarBGSpriteName(LANRIVEX.Task.eSTORE_TYPE type)
    {
        if (type == LANRIVEX.Task.eSTORE_TYPE.BARGAIN)
        {
            return "bg_storeBana_package";
        }
        if (type == LANRIVEX.Task.eSTORE_TYPE.STONE)
        {
            return "bg_storeBana_angelStone";
        }
        if (type == LANRIVEX.Task.eSTORE_TYPE.ACCESSORY_AND_MATERIAL)
        {
            return "bg_storeBana_accessory";
        }
        if (type == LANRIVEX.Task.eSTORE_TYPE.GUILD)
        {
            return "bg_storeBana_guild";
        }
        if (type == LANRIVEX.Task.eSTORE_TYPE.ARENA)
        {
            return "bg_storeBana_arena";
        }
        return string.Empty;
    }

    public void Hide()
    {
        // Clearing viewData means a tap arriving after Hide carries null rather than stale data.
        this.viewData = null;
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Package section: its root is the list0 object itself, and only the name is filled.
    /// </summary>
    private class UIPackage
    {
        public UnityEngine.GameObject Root;
        public UILabel NameLabel;
        public UIPackage(Art_GameObjectList objList)
        {
            this.Root = objList.gameObject;
            this.NameLabel = objList.FindByName("text0").GetComponent<UILabel>();
        }

        public void SetActive(bool isActive)
        {
            this.Root.SetActive(isActive);
        }

        public void Setup(LANRIVEX.Task.StoreItemData viewData)
        {
            this.NameLabel.text = viewData.Name;
        }
    }

    private class UISingle
    {
        public UnityEngine.GameObject Root;
        public UILabel NameLabel;
        public UILabel BasicCountLabel;
        public UILabel BonusCountLabel;
        public UnityEngine.GameObject BonusRoot;
        /// <summary>
        /// bonusRoot comes from outside this sub-list and is passed in by the owning banner.
        /// </summary>
        public UISingle(Art_GameObjectList objList, UnityEngine.GameObject bonusRoot)
        {
            this.Root = objList.gameObject;
            this.NameLabel = objList.FindByName("text0").GetComponent<UILabel>();
            this.BasicCountLabel = objList.FindByName("text1").GetComponent<UILabel>();
            this.BonusCountLabel = objList.FindByName("text2").GetComponent<UILabel>();
            this.BonusRoot = bonusRoot;
        }

        public void SetActive(bool isActive)
        {
            this.Root.SetActive(isActive);
        }

        public void Setup(LANRIVEX.Task.StoreItemData viewData)
        {
            this.NameLabel.text = viewData.Name;
            this.BasicCountLabel.text = LANRIVEX.Tables.String.Format(393844u, new object[]
            {
                viewData.SingleItem.BasicCount.ToString("#,0")
            });
            // The bonus label is rewritten only for a non-zero bonus; with zero it keeps its
            // earlier text behind the hidden node.
            this.BonusRoot.SetActive(viewData.SingleItem.BonusCount != 0u);
            if (viewData.SingleItem.BonusCount != 0u)
            {
                this.BonusCountLabel.text = LANRIVEX.Tables.String.Format(393843u, new object[]
                {
                    viewData.SingleItem.BonusCount.ToString("#,0")
                });
            }
        }
    }

    /// <summary>
    /// Purchase limit block: one label with the limit rule and number, and one with the remaining
    /// count.
    /// </summary>
    private class UILimited
    {
        public UnityEngine.GameObject Root;
        public UILabel MaxCountLabel;
        public UILabel RestCountLabel;

        public UILimited(Art_GameObjectList objList)
		{
			this.Root = objList.FindByName("node1");
			this.MaxCountLabel = objList.FindByName("text1").GetComponent<UILabel>();
			this.RestCountLabel = objList.FindByName("text0").GetComponent<UILabel>();
		}

		public void SetActive(bool isActive)
		{
			this.Root.SetActive(isActive);
		}

		internal void Setup(LANRIVEX.Task.StoreItemData viewData)
		{
			// Daily, weekly, monthly and total limits each use their own format string around
			// BuyLimit with digit grouping; any other type leaves the max label empty.
			if (viewData.BuyLimitType == Constants.STORE_LIMIT_TYPE_DAILY)
			{
				this.MaxCountLabel.text = LANRIVEX.Tables.String.Format(393837u, new object[]
				{
					viewData.BuyLimit.ToString("#,0")
				});
			}
			else if (viewData.BuyLimitType == Constants.STORE_LIMIT_TYPE_WEEKLY)
			{
				this.MaxCountLabel.text = LANRIVEX.Tables.String.Format(393838u, new object[]
				{
					viewData.BuyLimit.ToString("#,0")
				});
			}
			else if (viewData.BuyLimitType == Constants.STORE_LIMIT_TYPE_MONTHLY)
			{
				this.MaxCountLabel.text = LANRIVEX.Tables.String.Format(393839u, new object[]
				{
					viewData.BuyLimit.ToString("#,0")
				});
			}
			else if (viewData.BuyLimitType == Constants.STORE_LIMIT_TYPE_TOTAL)
			{
				this.MaxCountLabel.text = LANRIVEX.Tables.String.Format(393840u, new object[]
				{
					viewData.BuyLimit.ToString("#,0")
				});
			}
			else
			{
				this.MaxCountLabel.text = string.Empty;
			}
			// The remaining count is written for every limit type, so 1500 shows as 1,500 under a
			// comma-separator culture.
			this.RestCountLabel.text = viewData.RestCount.ToString("#,0");
		}
    }
}
