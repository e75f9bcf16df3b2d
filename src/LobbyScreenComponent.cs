/*
 * Drives the lobby menu: the quest, mission, board, message and store buttons, the event banner,
 * and the open, close and standby tweens. Named children are bound in two passes:
 * SetupByGameObjectData picks up the quest list and the tweens, and
 * InitializeAfterSetupGameObjectList builds the other buttons from the current object list. Click
 * handlers are set through write-only properties that forward to the buttons, so those properties
 * work only after setup. Open and Close keep IsOpened in step with the tweens and tell the
 * header/footer task to lock or unlock the footer buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Lobby画面のMenuUI管理する
public class LobbyScreenComponent : GameObjectListComponentBase
{
    private enum eANIMATION : byte
    {
        OPEN = 0,
        CLOSE,
        INITIALIZE
    }

    public UIQuestButton QuestButton { get; private set; }
    public UIMissionButton MissionButton { get; private set; }
    public UIMenuButton BoardButton { get; private set; }
    public UIMenuButton MessageButton { get; private set; }
    public UIMenuButton StoreButton { get; private set; }
    public UIMenuButton LimitedStoreButton { get; private set; }
    public UIEventBanner EventBanner { get; private set; }

    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    /// <summary>
    /// Names not listed here are ignored, and each tween name may appear only once, because
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "list0":
                QuestButton = new UIQuestButton(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween2":
                anim.Add(eANIMATION.INITIALIZE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    /// <summary>
    /// The node names are alert icons and the button names are their buttons; each pair must exist
    /// in the list or the UIMenuButton constructor throws.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        var objList = CurrentGameObjectList;
        MissionButton =         new UIMissionButton(objList,        "node1", "button1");
        BoardButton =           new UIMenuButton(objList,           "node2", "button2");
        MessageButton =         new UIMenuButton(objList,           "node5", "button5");
        StoreButton =           new UIMenuButton(objList,           "node6", "button6");
        LimitedStoreButton =    new UIMenuButton(objList,           "node3", "button3");
        EventBanner =           new UIEventBanner(objList);
    }

    /// <summary>
    /// Setting one of these before setup has created the button throws, because the button is still
    /// null.
    /// </summary>
    public Action OnOpenQuest       { set { QuestButton.SetOnClick(value); } }
    public Action OnOpenBoard       { set { BoardButton.SetOnClick(value); } }
    public Action OnOpenMission     { set { MissionButton.SetOnClick(value); } }
    public Action OnOpenMessage     { set { MessageButton.SetOnClick(value); } }
    public Action OnOpenStore       { set { StoreButton.SetOnClick(value); } }
    public Action OnOpenlimitedStore{ set { LimitedStoreButton.SetOnClick(value); } }

    public bool IsOpened { get; private set; }

    public void Open(Action onTweenEnd = null)
    {
        // An Open on a menu that is already open skips the tween and footer message and runs the
        // callback at once.
        if (IsOpened)
        {
            if (onTweenEnd != null)
            {
                onTweenEnd();
            }
        }
        else
        {
            // IsOpened is set before the tween starts, so a second Open during the open tween only
            // runs its callback.
            IsOpened = true;
            G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_LockFooterButton, LANRIVEX.Task.HeaderFooterTask.FooterButtonType.LobbyTop);
            anim[eANIMATION.OPEN].Play(onTweenEnd);
        }
    }

    public void Close(Action onTweenEnd = null)
    {
        if (!IsOpened)
        {
            if (onTweenEnd != null)
            {
                onTweenEnd();
            }
        }
        else
        {
            G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_UnlockFooterButtonAll, null);
            // IsOpened clears only when the close tween ends; until then Open treats the menu as
            // open and only runs its callback.
            anim[eANIMATION.CLOSE].Play(() =>
            {
                IsOpened = false;
                if (onTweenEnd != null)
                {
                    onTweenEnd();
                }
            });
        }
    }

    public void StandbyPosition(Action onTweenEnd = null)
    {
        // Moves the menu to its start pose and marks it closed without posting any footer message.
        anim[eANIMATION.INITIALIZE].Play(() => 
        { 
            IsOpened = false; 
            if (onTweenEnd != null) 
            { 
                onTweenEnd(); 
            } 
        });
    }

    /// <summary>
    /// メニューボタンクラス.
    /// </summary>
    public class UIMenuButton
    {
        private GameObject buttonRoot;
        private GameObject alertIcon;
        private UIButton button;
        public Action OnClick;

        public UIMenuButton(Art_GameObjectList objList, string alertName, string buttonName)
        {
            alertIcon = objList.FindByName(alertName);
            button = objList.FindByName(buttonName).GetComponent<UIButton>();
            buttonRoot = button.gameObject;
            // The lambda calls click at tap time, so a handler set later through SetOnClick still
            // takes effect.
            EventDelegate.Add(button.onClick, () => { click(); });
        }

        public void SetActive(bool isActive)
        {
            buttonRoot.SetActive(isActive);
        }

        public void SetAlertActive(bool isActive)
        {
            if (alertIcon != null)
            {
                alertIcon.SetActive(isActive);
            }
        }

        public void SetOnClick(Action click)
        {
            OnClick = click;
        }

        private void click()
        {
            // With no handler set, a tap plays no sound and does nothing.
            if (OnClick != null)
            {
                G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
                OnClick();
            }
        }
    }

    /// <summary>
    /// クエストメニューボタンクラス.
    /// </summary>
    public class UIQuestButton
    {
        private GameObject root;
        private UIMenuButton button;
        private GameObject appealRoot;
        private UILabel appealLable;

        public UIQuestButton(Art_GameObjectList objList)
        {
            root = objList.gameObject;
            button = new UIMenuButton(objList, "node0", "button0");
            appealRoot = objList.FindByName("node1");
            appealLable = objList.FindByName("text1").GetComponent<UILabel>();

            appealLable.text = G.stringsParamHolder.Param<string>(3932171u, 1);
        }

        public void SetActive(bool isActive)
        {
            root.SetActive(isActive);
        }

        public void SetAlertActive(bool isActive)
        {
            button.SetAlertActive(isActive);
        }

        public void SetAppealActive(bool isActive)
        {
            appealRoot.SetActive(isActive);
        }

        public void SetOnClick(Action onClick)
        {
                button.SetOnClick(onClick);
        }
    }

    /// <summary>
    /// アリーナメニューボタンクラス.
    /// </summary>
    public class UIArenaButton
    {
        private GameObject root;
        private UIMenuButton button;
        private GameObject appealRoot;
        private UILabel appealLable;
        private UILabel appealTimeLable;

        public UIArenaButton(Art_GameObjectList objList)
        {
            root = objList.gameObject;
            button = new UIMenuButton(objList, "node0", "button0");
            appealRoot = objList.FindByName("node1");
            appealLable = objList.FindByName("text1").GetComponent<UILabel>();
            appealTimeLable = objList.FindByName("text2").GetComponent<UILabel>();

            appealLable.text = G.stringsParamHolder.Param<string>(3932172u, 1);
        }

        public void SetActive(bool isActive)
        {
            root.SetActive(isActive);
        }

        public void SetAlertActive(bool isActive)
        {
            button.SetAlertActive(isActive);
        }

        public void SetAppealActive(bool isActive, DateTime endTime)
        {
            appealRoot.SetActive(isActive);
            if (isActive == true)
            {
                // Month, day, hour and minute are padded to two digits, giving a "year-month-day
                // hour:minute" label.
                appealTimeLable.text = string.Format("{0}-{1:d2}-{2:d2} {3:d2}:{4:d2}", endTime.Year, endTime.Month, endTime.Day, endTime.Hour, endTime.Minute);
            }
        }

        public void SetOnClick(Action onClick)
        {
            button.SetOnClick(onClick);
        }
    }  

    /// <summary>
    /// イベント告知バナークラス.
    /// </summary>
    public class UIEventBanner
    {
        private GameObject root;
        private GameObject lockIcon;

        public Action PushBanner;
        private UIButton bannerButton;
        private BoxCollider bannerCollider;

        private UITexture texture1;

        public UIEventBanner(Art_GameObjectList objList)
        {
            lockIcon = objList.FindByName("unlock0");
            // The root is the lock icon object itself, so SetActive on the banner shows or hides
            // only that object.
            root = lockIcon;
            bannerButton = objList.FindByName("button4").GetComponent<UIButton>();
            bannerCollider = objList.FindByName("button4").GetComponent<BoxCollider>();
            EventDelegate.Add(bannerButton.onClick, OnPushBanner);
            texture1 = objList.FindByName("icon1").GetComponent<UITexture>();
        }

        public void SetActive(bool isActive)
        {
            root.SetActive(isActive);
        }

        public void SetFeatureActive(bool isActive)
        {
            // A disabled feature shows the lock icon and turns off both the button and its
            // collider, so the banner cannot be tapped.
            lockIcon.SetActive(isActive == false);
            bannerButton.enabled = isActive;
            bannerCollider.enabled = isActive;
        }

        private void OnPushBanner()
        {
            if (PushBanner != null)
            {
                PushBanner();
            }
        }

        public void SetTexture1( Texture texture )
        {
            this.texture1.mainTexture = texture;
        }
    }

    public class UIMissionButton : UIMenuButton
    {
        private UISprite iconSprite;

        public UIMissionButton(Art_GameObjectList objList, string alertName, string buttonName) : base(objList, alertName, buttonName)
        {
            iconSprite = objList.FindByName("icon0").GetComponent<UISprite>();

            // The icon sprite is chosen once, at construction; a later change to the restriction
            // flag does not update it.
            if (G.RestrictionFeature.IsUnlockCassNavigation == true)
            {
                iconSprite.spriteName = "spr_missionButtonIcon_1";
            }
            else
            {
                iconSprite.spriteName = "spr_missionButtonIcon_0";
            }
        }
    }
}
