/*
 * Runs a store item detail popup: a store banner instantiated from a prefab, a consume item count,
 * a price and a buy button whose icon, caption and enabled state depend on the store type.
 * SetupByGameObjectData must populate the fields before Setup, Open or Close is used. Setup
 * chooses between real-money purchase and exchange through StoreUIUtil.IsConsumeRealMoney and
 * applies that choice to every icon and the button. IsOpened reflects the collision object that
 * Open turns on and Close turns off.
 */
using System;
using UnityEngine;

public class StoreItemDetailComponent : GameObjectListComponentBase
{
    private StoreListBannerComponent banner;
    private UnityEngine.GameObject consumeItemRoot;
    private UILabel consumeItemCountLabel;
    private UISprite consumeItemIconSprite;
    private UILabel priceLabel;
    private UISprite priceIconSprite;
    private UISprite buyButtonIconSprite;
    private UISprite buyButtonTextSprite;
    private UIButton buyButton;
    private UnityEngine.GameObject bgCollision;

    public Action OnPushClose;
    public Action<LANRIVEX.Task.StoreItemData> OnPushBuy;

    private LANRIVEX.Task.StoreItemData data;
    /// <summary>
    /// Filled from "tween0" and "tween1"; a duplicate name makes Add throw, and a missing one makes
    /// Open or Close throw.
    /// </summary>
    private System.Collections.Generic.Dictionary<StoreItemDetailComponent.eANIMATION, Art_UIPlayTweens> anim = new System.Collections.Generic.Dictionary<StoreItemDetailComponent.eANIMATION, Art_UIPlayTweens>();

    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    private void PushClose()
    {
        if (OnPushClose != null)
        {
            OnPushClose();
        }
    }

    private void PushBuy()
    {
        if (OnPushBuy != null)
        {
            OnPushBuy(this.data);
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        if (obj.name == "text0")
        {
            UILabel component = obj.obj.GetComponent<UILabel>();
            // The text0 label gets its fixed table text once, here, and is not kept in a field.
            component.text = LANRIVEX.Tables.String.ConvertString(328292u);
        }
        else if (obj.name == "node1")
        {
            // Existing children of node1 are removed and a fresh banner is instantiated, parented
            // and reset under node1 in their place.
            obj.obj.DestroyAllChildren();
            UnityEngine.GameObject prefab = StoreListBannerComponent.LoadPrefab();
            UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(prefab);
            TransformExtensions.SetParentAndReset(gameObject.transform, obj.obj.transform);
            this.banner = gameObject.AddComponent<StoreListBannerComponent>();
        }
        else if (obj.name == "text1")
        {
            this.consumeItemCountLabel = obj.obj.GetComponent<UILabel>();
        }
        else if (obj.name == "text2")
        {
            this.priceLabel = obj.obj.GetComponent<UILabel>();
        }
        else if (obj.name == "icon0")
        {
            this.consumeItemIconSprite = obj.obj.GetComponent<UISprite>();
        }
        else if (obj.name == "icon1")
        {
            this.priceIconSprite = obj.obj.GetComponent<UISprite>();
        }
        else if (obj.name == "icon2")
        {
            this.buyButtonIconSprite = obj.obj.GetComponent<UISprite>();
        }
        else if (obj.name == "icon3")
        {
            this.buyButtonTextSprite = obj.obj.GetComponent<UISprite>();
        }
        else if (obj.name == "button0")
        {
            UIButton button = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(button.onClick, new EventDelegate.Callback(PushClose));
        }
        else if (obj.name == "button1")
        {
            this.buyButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(this.buyButton.onClick, new EventDelegate.Callback(this.PushBuy));
        }
        else if (obj.name == "node0")
        {
            this.consumeItemRoot = obj.obj;
        }
        else if (obj.name == "tween0")
        {
            this.anim.Add(StoreItemDetailComponent.eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
        }
        else if (obj.name == "tween1")
        {
            this.anim.Add(StoreItemDetailComponent.eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
        }
        else if (obj.name == "collision")
        {
            this.bgCollision = obj.obj;
        }
    }

    public void Setup(LANRIVEX.Task.eSTORE_TYPE type, LANRIVEX.Task.StoreItemData itemData)
    {
        this.data = itemData;
        this.banner.Setup(type, itemData);
        // When true, the consume item node is hidden, all three icons use the yen sprite and the
        // button caption is the buy sprite; otherwise the icon of the store's consume item and the
        // exchange caption are used.
        bool flag = LANRIVEX.Task.StoreUIUtil.IsConsumeRealMoney(type);
        this.consumeItemRoot.SetActive(!flag);
        string text = string.Empty;
        if (flag)
        {
            text = EtcItemData.UIIcon.ConsumeItemYenIconName();
        }
        else
        {
            text = EtcItemData.UIIcon.ConsumeItemIconName(LANRIVEX.Task.StoreUIUtil.GetConsumeItemId(type));
        }
        this.consumeItemIconSprite.spriteName = text;
        this.priceIconSprite.spriteName = text;
        this.buyButtonIconSprite.spriteName = text;
        // The count is written even while its node is hidden; neither it nor the price uses digit
        // grouping, so 1200 shows as 1200.
        this.consumeItemCountLabel.text = LANRIVEX.Task.StoreUIUtil.GetConsumeItemCount(type).ToString();
        this.priceLabel.text = this.data.Price.ToString();
        this.buyButtonTextSprite.spriteName = ((!flag) ? "txt_normal_exchange" : "txt_normal_buy");
        if (flag)
        {
            this.buyButton.isEnabled = true;
        }
        else
        {
            // An exchange is enabled only when the price does not exceed the count from
            // GetConsumeItemCount: price 500 with a count of 499 disables the button, and a count
            // of 500 enables it.
            this.buyButton.isEnabled = (this.data.Price <= LANRIVEX.Task.StoreUIUtil.GetConsumeItemCount(type));
        }
    }

    public void Open()
    {
        this.bgCollision.SetActive(true);
        this.anim[StoreItemDetailComponent.eANIMATION.OPEN].Play();
    }

    public void Close()
    {
        this.bgCollision.SetActive(false);
        this.anim[StoreItemDetailComponent.eANIMATION.CLOSE].Play();
    }

    public bool IsOpened
    {
        get
        {
            // activeInHierarchy is also false while any parent is inactive, so this can read false
            // even after Open.
            return this.bgCollision.activeInHierarchy;
        }
    }
}
