/*
 * Drives a limited-store top panel: named child objects are bound to fields and button callbacks,
 * and a banner, a price and a grid of package item rows are then filled from one StoreItemData.
 * SetupByGameObjectData must have bound the named children before Setup, Open or Close runs, since
 * those use the captured fields and tween entries directly. Button presses go through private Push
 * methods to the public Action fields, and the buy action passes along the data most recently
 * given to Setup. Item rows are kept in a list and reused across Setup calls, so the grid only
 * grows.
 */
using System;
using System.Collections.Generic;

public class LimitedStoreTopComponent : GameObjectListComponentBase
{
    private enum eANIMATION : byte
    {
        OPEN = 0,
        CLOSE = 1,
    }

    /// <summary>
    /// Wraps the labels, balloon and textures of the "list0" sub-list; it stays null until that
    /// child is bound, so Setup would throw before then.
    /// </summary>
    private LimitedStoreTopComponent.UILimitedTopBanner topBanner;
    private UILabel priceLabel;
    private UIGrid listGrid;
    private UnityEngine.GameObject bgCollision;

    public Action OnPushCheckStackRecept;
    public Action OnPushCheckAge;
    public Action OnPushHowToTrade;
    public Action<LANRIVEX.Task.StoreItemData> OnPushBuy;
    public Action OnPushClose;

    private LANRIVEX.Task.StoreItemData data;
    /// <summary>
    /// Open and close tweens keyed by kind, filled from "tween0" and "tween1"; Add throws if the
    /// same name arrives twice, and Open or Close throws KeyNotFoundException if its tween was
    /// never registered.
    /// </summary>
    private System.Collections.Generic.Dictionary<LimitedStoreTopComponent.eANIMATION, Art_UIPlayTweens> anim = new System.Collections.Generic.Dictionary<LimitedStoreTopComponent.eANIMATION, Art_UIPlayTweens>();
    /// <summary>
    /// Rows created so far; the list never shrinks, and rows beyond the current package count are
    /// cleared rather than destroyed.
    /// </summary>
    private System.Collections.Generic.List<LimitedStoreItemComponent> items = new System.Collections.Generic.List<LimitedStoreItemComponent>();

    private void PushCheckStackRecept()
    {
        if (OnPushCheckStackRecept != null)
        {
            OnPushCheckStackRecept();
        }
    }

    private void PushCheckAge()
    {
        if (OnPushCheckAge != null)
        {
            OnPushCheckAge();
        }
    }

    private void PushHowToTrade()
    {
        if (OnPushHowToTrade != null)
        {
            OnPushHowToTrade();
        }
    }

    /// <summary>
    /// Sends the data stored by the last Setup call; before any Setup it sends null.
    /// </summary>
    private void pushBuy()
    {
        if (OnPushBuy != null)
        {
            OnPushBuy(this.data);
        }
    }

    private void pushClose()
    {
        if (OnPushClose != null)
        {
            OnPushClose();
        }
    }

    /// <summary>
    /// Sends each named child of the object list to its role; names that match no branch are
    /// ignored.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
		if (obj.name == "list0")
        {
            this.topBanner = new LimitedStoreTopComponent.UILimitedTopBanner(obj.obj.GetComponent<Art_GameObjectList>());
        }
        else if (obj.name == "list1")
        {
            this.SetTradeButtons(obj.obj.GetComponent<Art_GameObjectList>());
        }
        else if (obj.name == "text0")
        {
            this.priceLabel = obj.obj.GetComponent<UILabel>();
        }
        else if (obj.name == "button0")
        {
            UIButton button = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(button.onClick, new EventDelegate.Callback(pushClose));
        }
        else if (obj.name == "button1")
        {
            UIButton component = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(component.onClick, new EventDelegate.Callback(pushBuy));
        }
        else if (obj.name == "grid")
        {
            this.listGrid = obj.obj.GetComponent<UIGrid>();
            // Removes whatever children the grid already has, so it holds only rows created by
            // SetPackageItems.
            this.listGrid.gameObject.DestroyAllChildren();
        }
        else if (obj.name == "tween1")
        {
            this.anim.Add(LimitedStoreTopComponent.eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
        }
        else if (obj.name == "tween0")
        {
            this.anim.Add(LimitedStoreTopComponent.eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
        }
        else if (obj.name == "collision")
        {
            this.bgCollision = obj.obj;
        }
    }

    /// <summary>
    /// Binds the three buttons of the "list1" sub-list to the stack receipt, age check and
    /// how-to-trade callbacks.
    /// </summary>
    private void SetTradeButtons(Art_GameObjectList objList)
    {
        UIButton component = objList.FindByName("button0").GetComponent<UIButton>();
        EventDelegate.Add(component.onClick, new EventDelegate.Callback(this.PushCheckStackRecept));
        UIButton component2 = objList.FindByName("button1").GetComponent<UIButton>();
        EventDelegate.Add(component2.onClick, new EventDelegate.Callback(this.PushCheckAge));
        UIButton component3 = objList.FindByName("button2").GetComponent<UIButton>();
        EventDelegate.Add(component3.onClick, new EventDelegate.Callback(this.PushHowToTrade));
    }

    public void Setup(LANRIVEX.Task.StoreItemData itemData)
    {
        this.data = itemData;
        this.topBanner.Setup(this.data);
        // "#,0" groups thousands and drops decimals, so 12345 shows as 12,345 under a
        // comma-separator culture.
        this.priceLabel.text = itemData.Price.ToString("#,0");
        this.SetPackageItems(itemData.PackageItems);
    }

    /// <summary>
    /// Grows the row list to at least the package count, then fills rows by index. Example: 3 rows
    /// and 5 package items create 2 rows and set up all 5; 5 rows and 2 items set up rows 0 and 1
    /// and clear rows 2 to 4.
    /// </summary>
    private void SetPackageItems(System.Collections.Generic.List<LANRIVEX.Task.StoreItemData.PackageItem> packageItems)
    {
        // The prefab is loaded on every call, even when no new rows are needed.
        UnityEngine.GameObject limitedStoreItemPrefab = LimitedStoreItemComponent.LoadPrefab();
        if (this.items.Count < packageItems.Count)
        {
            int num = packageItems.Count - this.items.Count;
            for (int i = 0; i < num; i++)
            {
                UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(limitedStoreItemPrefab);
                // New rows are parented under the grid so the Reposition at the end lays them out.
                TransformExtensions.SetParentAndReset(gameObject.transform, this.listGrid.transform);
                this.items.Add(gameObject.AddComponent<LimitedStoreItemComponent>());
            }
        }
        // After the growth step the larger count is always items.Count, so every row is either
        // filled or cleared.
        for (int j = UnityEngine.Mathf.Max(packageItems.Count, this.items.Count), k = 0; k < j; k++)
        {
            if (k < packageItems.Count)
            {
                this.items[k].Setup(packageItems[k]);
            }
            else
            {
                this.items[k].Clear();
            }
        }
        this.listGrid.Reposition();
    }

    public void Open()
    {
        this.bgCollision.SetActive(true);
        this.anim[LimitedStoreTopComponent.eANIMATION.OPEN].Play();
    }

    /// <summary>
    /// The collision object goes off at once, while OnTweenEnd is handed to the close tween's Play
    /// rather than invoked here.
    /// </summary>
    public void Close(Action OnTweenEnd)
    {
        this.bgCollision.SetActive(false);
        this.anim[LimitedStoreTopComponent.eANIMATION.CLOSE].Play(OnTweenEnd);
    }

    /// <summary>
    /// Holds the widgets of the "list0" sub-list: resale time text, a balloon shown near resale,
    /// the package explanation and one texture shared by two UITexture widgets.
    /// </summary>
    private class UILimitedTopBanner
    {
        public UILabel limitLabel;
        public UILabel infoLabel;
        public UnityEngine.GameObject balloonRoot;
        public UITexture boardTexture;
        public UITexture backTexture;
        public UILimitedTopBanner(Art_GameObjectList objList)
        {
            this.limitLabel = objList.FindByName("text0").GetComponent<UILabel>();
            this.infoLabel = objList.FindByName("text1").GetComponent<UILabel>();
            this.balloonRoot = objList.FindByName("node0");
            this.boardTexture = objList.FindByName("icon0").GetComponent<UITexture>();
            this.backTexture = objList.FindByName("icon1").GetComponent<UITexture>();
        }

        public void Setup(LANRIVEX.Task.StoreItemData data)
        {
            if (data.ResaleTime != null)
            {
                this.limitLabel.text = data.ResaleTime.Value.ToString(LANRIVEX.Tables.String.ConvertString(393845u));
                // The balloon shows when less than one day remains before ResaleTime by the game
                // clock; 20 hours ahead gives TotalDays of about 0.83, so it shows, and a time
                // already past gives a negative value, which also shows.
                this.balloonRoot.SetActive((data.ResaleTime.Value - G.gameDateTime.Now).TotalDays < 1.0);
            }
            else
            {
                // Without a resale time both the label and the balloon are reset, so nothing from
                // a previous Setup remains.
                this.limitLabel.text = string.Empty;
                this.balloonRoot.SetActive(false);
            }
            this.infoLabel.text = data.PackageExplanation;
            // The same texture is set on both the board and the back widget.
            UnityEngine.Texture limitedStoreTexture = LANRIVEX.Task.StoreUIUtil.GetLimitedStoreTexture(data);
            this.boardTexture.mainTexture = limitedStoreTexture;
            this.backTexture.mainTexture = limitedStoreTexture;
        }
    }
}
