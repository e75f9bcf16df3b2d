/*
 * Fills a quest reward dialog with a jewel summary and two rows of item icons, and plays its open
 * and close tweens. SetupByGameObjectData runs once per named child: it caches widgets, binds the
 * close button and sets the fixed header texts. Setup relies on those cached references, so it
 * must run after that pass. SetupGem builds the jewel label from the first jewel's series plus the
 * sockets of all jewels. The nested RewardItems fills a fixed number of icon slots.
 */
using System;
using System.Text;
using LANRIVEX.Tables;
using LANRIVEX;
using System.Collections.Generic;
using UnityEngine;

public class QuestRewardDialogComponent : GameObjectListComponentBase
{
    private enum eANIMATION : byte { OPEN, CLOSE }
    
    private UILabel gemNameLabel;
    private UISprite gemIconSprite;
    private RewardItems clearItemIcons;
    private RewardItems dropItemIcons;
    /// <summary>
    /// Keyed from "tween0" and "tween1". Dictionary.Add throws if a name repeats, and Open or Close
    /// throw KeyNotFoundException if a tween was never registered.
    /// </summary>
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    private Collider uiCollider;
    /// <summary>
    /// Indexed by the first jewel's series value, so a series outside 0 to 11 throws
    /// IndexOutOfRangeException in SetupGem.
    /// </summary>
    private static readonly uint[] jewelNameIds = new uint[]
        {
            2621461u,2621462u,2621463u,2621464u,2621465u,2621466u,2621467u,2621468u,2621469u,2621470u,2621471u,2621472u
        };
    /// <summary>
    /// One entry per socket number 1 to 6, read at socket minus one in SetupGem's output loop.
    /// </summary>
    private static readonly uint[] jewelSlotIds = new uint[]
        {
            2621481u,2621482u,2621483u,2621484u,2621485u,2621486u
        };
    private static readonly uint jewelCommaId = 2621487u;
    /// <summary>
    /// Raised by the "button0" click. The dialog does not close itself; the subscriber decides what
    /// happens.
    /// </summary>
    public Action OnClose;
    
    private void tapToClose()
    {
        if(OnClose != null) {
            OnClose();
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch(obj.name) {
            case "text0":
                gemNameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "icon0":
                gemIconSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "tween0":
                this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "list0":
                // Five clear-reward slots and ten drop slots, found as children named "icon0"
                // upward in each list.
                this.clearItemIcons = new RewardItems(obj.obj.GetComponent<Art_GameObjectList>(), 5);
                break;
            case "list1":
                this.dropItemIcons = new RewardItems(obj.obj.GetComponent<Art_GameObjectList>(), 10);
                break;
            case "button0":
                UIButton clickBtn = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(clickBtn.onClick, new EventDelegate.Callback(this.tapToClose));
                break;
            case "collision":
                this.uiCollider = obj.obj.GetComponent<Collider>();
                break;
            case "text1":
                UILabel reward = obj.obj.GetComponent<UILabel>();
                reward.text = LANRIVEX.Tables.String.ConvertString(332783u);
                break;
            case "text2":
                UILabel gem = obj.obj.GetComponent<UILabel>();
                gem.text = LANRIVEX.Tables.String.ConvertString(398320u);
                break;
            case "text3":
                UILabel clear = obj.obj.GetComponent<UILabel>();
                clear.text = LANRIVEX.Tables.String.ConvertString(398321u);
                break;
            case "text4":
                UILabel drop = obj.obj.GetComponent<UILabel>();
                drop.text = LANRIVEX.Tables.String.ConvertString(398322u);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// All three lists must be non-null, and the child pass must already have filled every field.
    /// </summary>
    public void Setup(List<JewelDrop> gems, List<uint> clearItems, List<uint> dropItems)
    {
        this.SetupGem(gems);
        this.clearItemIcons.Setup(clearItems);
        this.dropItemIcons.Setup(dropItems);
    }

    private void SetupGem(List<JewelDrop> jewels)
    {
        // With no jewels, the icon is hidden and a dash is shown in place of a name.
        if(jewels.Count == 0){
            this.gemIconSprite.enabled = false;
            this.gemNameLabel.text = "-";
            return;
        }

        // One flag per socket 1 to 6, so the same socket on several jewels is listed only once.
        bool[] isOpenedSocket = new bool[]{false,false,false,false,false,false};
        // Icon
        this.gemIconSprite.enabled = true;
        // The icon and series name come only from jewels[0]; later jewels add only their sockets.
        this.gemIconSprite.spriteName = "spr_gem_smallIcon_" + jewels[0].Master.series;

        // Name        
        StringBuilder jewelNameText = new StringBuilder();
        // Series
        jewelNameText.Append(G.stringsParamHolder.Param<string>(jewelNameIds[(int)jewels[0].Master.series]));
        
        for(int j=0; j < jewels.Count; j++){
            // Sockets are 1-based in master data. Values outside 1 to 6 are logged and skipped
            // rather than thrown.
            int socket = jewels[j].Master.socket -1;
            if(socket < 0 || 5 < socket){
                TriLogger.LogError("gem socket ragne error : range 1 - 6 : num(" + jewels[j].Master.socket + ")");
                continue;
            }
            if(isOpenedSocket[socket]){
                continue;
            }
            isOpenedSocket[socket] = true;
        }
        // Set after the first socket text so that a separator comes before every later one. For
        // example, sockets 5 and 2 give series, then slot[1], comma, slot[4], always in ascending
        // socket order whatever the input order.
        bool isFirstSocketString = false;
        // Socket
        for(int i=0; i< isOpenedSocket.Length; i++){
            if(isOpenedSocket[i]){
                if(isFirstSocketString){
                    jewelNameText.Append(G.stringsParamHolder.Param<string>(jewelCommaId));
                }
                jewelNameText.Append(G.stringsParamHolder.Param<string>(jewelSlotIds[i]));
                isFirstSocketString = true;
            }
        }

        this.gemNameLabel.text = jewelNameText.ToString();
    }

    public void Open(Action onTweenEnd)
    {
        // The collider is enabled before the open tween so taps are caught during the animation.
        // Close disables it first, so input passes through while the close tween plays.
        this.uiCollider.gameObject.SetActive(true);
        this.anim[eANIMATION.OPEN].Play(onTweenEnd);
    }

    public void Close(Action onTweenEnd)
    {
        this.uiCollider.gameObject.SetActive(false);
        this.anim[eANIMATION.CLOSE].Play(onTweenEnd);
    }

    //--------------------------------------------------------------------------------
    // RewardItems
    //--------------------------------------------------------------------------------
    private class RewardItems
    {
        /// <summary>
        /// One icon component per slot, in slot order, created once at construction.
        /// </summary>
        private List<MultipleItemIconComponent> iconUIs = new List<MultipleItemIconComponent>();

        public RewardItems(Art_GameObjectList objList, int slotCount)
        {
            for(int i=0;i<slotCount;i++){
                GameObject slot = objList.FindByName("icon"+i);
                // Each slot gets a new MultipleItemIconComponent added at runtime, so building
                // RewardItems twice on the same list would stack components.
                iconUIs.Add(slot.AddComponent<MultipleItemIconComponent>());
            }
        }

        /// <summary>
        /// Slots beyond items.Count are cleared and items beyond the slot count are ignored. For
        /// example, 3 items in 5 slots set slots 0 to 2 and clear slots 3 and 4.
        /// </summary>
        public void Setup(List<uint> items)
        {
            for(int i = 0; i < this.iconUIs.Count; i++) {
                if(i < items.Count){
                    if(items[i].IsStackedItem()){
                        // Stacked item ids are wrapped in StackedItemInfo with a second argument
                        // of 0; all other ids use a plain ItemInfo.
                        this.iconUIs[i].Setup(new StackedItemInfo(items[i],0));
                    }
                    else {
                        this.iconUIs[i].Setup(new ItemInfo(items[i]));
                    }
                }
                else {
                    this.iconUIs[i].Clear();
                }
            }
        }
    }
}
