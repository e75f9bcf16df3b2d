/*
 * Shows another player's profile in a popup with two tabs: a user tab with name, guild, power,
 * comment and action buttons, and a character tab with per-class power, equipment and parameters.
 * SetupByGameObjectData receives the named child objects, builds the tab helpers and wires the
 * buttons and tweens. InitializeAfterSetupGameObjectList then connects the helpers' callbacks, so
 * it relies on list0 and list1 having been handled first. Open fills both tabs from the profile,
 * generates player models that both tabs share along with the active class, and plays the open
 * tween. Close plays the close tween and destroys the models once it ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Units;



public class OtherCharacterProfileComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Keys into anim, filled by the tween0 and tween1 children. Open and Close index the
    /// dictionary directly, so both entries must have been registered or the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    enum eANIMATION
    {
        OPEN, CLOSE,
    }

    Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    class UINameAndGuild
    {
        UILabel characterName, level, guildName;
        UISprite guildIcon ;
        UISprite guildMemberIcon;
        UISprite friendIcon;


        /// <summary>
        /// Child names are positional: icon1 is the friend icon and icon2 the guild member icon,
        /// which is not the order the fields are declared in.
        /// </summary>
        public UINameAndGuild(Art_GameObjectList objList)
        {
            characterName = objList.FindByName("text0").GetComponent<UILabel>();
            level = objList.FindByName("text1").GetComponent<UILabel>();
            guildName = objList.FindByName("text2").GetComponent<UILabel>();

            guildIcon = objList.FindByName("icon0").GetComponent<UISprite>();
            friendIcon = objList.FindByName("icon1").GetComponent<UISprite>();
            guildMemberIcon = objList.FindByName("icon2").GetComponent<UISprite>();
        }

        public void Setup(UserProfile profile)
        {
            characterName.text = profile.Name;
            level.text = profile.Level.ToString();
            guildName.text = profile.GuildName;

            // The guild icon follows G.UserInfo.IsGuild, not anything in the profile. The member
            // icon is shown only when that flag is set and G.GuildModel.IsMember accepts the
            // profile's guild id, and it is hidden in both other branches.
            guildIcon.gameObject.SetActive(G.UserInfo.IsGuild);
            if (G.UserInfo.IsGuild)
            {
                if (G.GuildModel.IsMember(profile.GuildId))
                {
                    guildMemberIcon.gameObject.SetActive(true);
                }
                else
                {
                    guildMemberIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                guildMemberIcon.gameObject.SetActive(false);
            }

            friendIcon.gameObject.SetActive(G.FriendModel.IsFriend(profile.FriendCode));
        }
    }

    /// <summary>
    /// Whisper clicks go through onWhisperOpen and the block component is handed onBlock; both
    /// forward to the public actions that the outer component assigns after construction.
    /// </summary>
    class UIMenuButtons
    {
        UIButton whisperButton;

        public System.Action OnWhisperOpen;

        FriendOperationButtonComponent friendOperationButton;

        public System.Action OnFriendAdd;

        GuildOperationButtonComponent guildOperationButton;

        public System.Action OnGuildAdd;

        UserBlockButtonComponent userBlockButton;
        UIButton blockButton;

        public System.Action OnBlock;

        public UIMenuButtons(Art_GameObjectList objList)
        {
            whisperButton = objList.FindByName("button0").GetComponent<UIButton>();
            EventDelegate.Add(whisperButton.onClick, onWhisperOpen);

            var friendButtonRoot = objList.FindByName("button1");

            friendOperationButton = friendButtonRoot.AddComponent<FriendOperationButtonComponent>();
            friendOperationButton.Initialize(friendButtonRoot.FindChild("Spr_text").GetComponent<UISprite>());

            var guildButtonRoot = objList.FindByName("button2");
            var iconNode = objList.FindByName("node1");
            var rankNode = objList.FindByName("node2");

            guildOperationButton = guildButtonRoot.AddComponent<GuildOperationButtonComponent>();
            // The guild button component is given the icon and rank nodes found in the same list,
            // not children of the button itself.
            guildOperationButton.Initialize(iconNode, rankNode);

            blockButton = objList.FindByName("button3").GetComponent<UIButton>();
            var cautionNode = objList.FindByName("node0");

            userBlockButton = blockButton.gameObject.AddComponent<UserBlockButtonComponent>();
            // The block component receives its caption sprite, the caution node and onBlock as the
            // callback it runs when blocking is chosen.
            userBlockButton.Initialize(blockButton.gameObject.FindChild("Spr_text").GetComponent<UISprite>(), cautionNode, onBlock);
        }

        /// <summary>
        /// The null check keeps a click harmless if it arrives before
        /// InitializeAfterSetupGameObjectList has assigned OnWhisperOpen.
        /// </summary>
        void onWhisperOpen()
        {
            if (OnWhisperOpen != null)
            {
                OnWhisperOpen();
            }
        }

        void onFriendAdd()
        {
            if (OnFriendAdd != null)
            {
                OnFriendAdd();
            }
        }

        void onGuildAdd()
        {
            if (OnGuildAdd != null)
            {
                OnGuildAdd();
            }
        }

        void onBlock()
        {
            if (OnBlock != null)
            {
                OnBlock();
            }
        }

        /// <summary>
        /// Rebuilds every button's state from the profile. It is run again after a block completes,
        /// and it reads BlockingUsers.Value afresh each time, so the block button then reflects the
        /// updated list.
        /// </summary>
        public void Setup(UserProfile profile)
        {
            friendOperationButton.SetProfile(profile);
            userBlockButton.SetProfile(profile, G.BlockListModel.BlockingUsers.Value);
            guildOperationButton.SetProfile(profile);

            // Whisper is enabled while the chat task's chat button is not disabled; the cast assumes
            // SendMessage returns a boxed bool for this message.
            whisperButton.isEnabled = !(bool)G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.ChatTask.MessageID_IsChatDisable, null);
        }
    }

    /// <summary>
    /// Every sound in this popup plays at system priority; callers pass only the effect id.
    /// </summary>
    void PlaySE (ushort id)
    {
        G.audioManager.PlaySE (id, eSOUNDPRIORITY.SYSTEM_SE);
    }

    /// <summary>
    /// Any name not listed here is left to the base class alone. button0 is both a toggle and a
    /// button; the toggle is kept so Setup can force the user tab on. Dictionary.Add throws on a
    /// duplicate key, so tween0 and tween1 may each occur only once.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "list0":
                userTabItems = new UIUserInfo(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list1":
                characterTabItems = new UICharacterInfo(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list2":
                break;
            case "collision":
                colliderObject = obj.obj;
                break;
            case "button0":
                userTab = obj.obj.GetComponent<UIToggle>();
                EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, SwitchUserTab);
                break;
            case "button1":
                EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, SwitchCharacterTab);
                break;
            case "button2":
                EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, PushClose);
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    UIUserInfo userTabItems;

    UIToggle userTab;

    UICharacterInfo characterTabItems;

    UnityEngine.GameObject colliderObject;

    /// <summary>
    /// Kept from Open so the whisper and block handlers can act on the shown player after the tabs
    /// are filled.
    /// </summary>
    UserProfile currentUserProfile;

    /// <summary>
    /// Generated anew by each Setup and destroyed after the close tween; null once destroyed.
    /// </summary>
    List<PlayerModel> viewModels;

    /// <summary>
    /// Starts at the profile's leader class on each Setup and is updated by swipes in either tab,
    /// so switching tabs keeps the class the user last swiped to.
    /// </summary>
    LANRIVEX.Tables.eCLASS activeClass;

    /// <summary>
    /// Dereferences both tab helpers, so it must follow the handling of list0 and list1.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        userTabItems.menuButtons.OnWhisperOpen = OnWhisperOpen;
        userTabItems.menuButtons.OnFriendAdd = OnFriendAdd;
        userTabItems.menuButtons.OnGuildAdd = OnGuildAdd;
        userTabItems.menuButtons.OnBlock = OnBlock;

        userTabItems.OnChangeActiveClass = ChangeActiveClass;
        characterTabItems.OnChangeActiveClass = ChangeActiveClass;
    }

    /// <summary>
    /// The collider is enabled and the content filled before the open tween plays, so the popup is
    /// complete when it appears.
    /// </summary>
    public void Open(UserProfile userProfile)
    {
        colliderObject.SetActive(true);
        Setup(userProfile);
        anim[eANIMATION.OPEN].Play();
    }

    /// <summary>
    /// Each tab's Setup must precede its AttachViewModels, because the character tab reads the
    /// profile stored by its Setup. userTab.value is set explicitly because SwitchUserTab only
    /// toggles the tab roots, not the toggle.
    /// </summary>
    void Setup(UserProfile userProfile)
    {
        currentUserProfile = userProfile;
        activeClass = userProfile.LeaderClassCode;

        viewModels = userProfile.GeneratePlayerModels();
        
        userTabItems.Setup(userProfile);
        characterTabItems.Setup(userProfile);

        userTabItems.AttachViewModels(viewModels, activeClass);
        userTab.value = true;
        SwitchUserTab();
    }

    /// <summary>
    /// Adds the close sound. Close itself stays silent because it also runs after opening a
    /// whisper.
    /// </summary>
    void PushClose()
    {
        PlaySE(1001);
        Close();
    }

    /// <summary>
    /// The collider goes off at once, but the models are destroyed only when the close tween calls
    /// back, so they stay visible while it plays.
    /// </summary>
    void Close()
    {
        colliderObject.SetActive(false);
        anim[eANIMATION.CLOSE].Play(DestroyViewModels);
    }

    /// <summary>
    /// The null check and the reset to null make a second call do nothing.
    /// </summary>
    void DestroyViewModels()
    {
        if (viewModels != null)
        {
            foreach (var item in viewModels)
            {
                UnityEngine.Object.Destroy(item.UnitObject);
            }
            viewModels = null;
        }
    }

    /// <summary>
    /// Only records the class; a tab applies it when it is switched to and reattaches the models.
    /// </summary>
    void ChangeActiveClass(LANRIVEX.Tables.eCLASS activatedClass)
    {
        activeClass = activatedClass;
    }

    /// <summary>
    /// Reattaching with activeClass makes the swipe view start on the class last viewed. Example:
    /// the leader class is A, the user swipes to B in the character tab, then switches here, and
    /// this tab's view is set to B.
    /// </summary>
    void SwitchUserTab()
    {
        PlaySE(1002);
        userTabItems.SetActive(true);
        userTabItems.AttachViewModels(viewModels, activeClass);
        characterTabItems.SetActive(false);
    }

    /// <summary>
    /// Besides the models, the character tab's AttachViewModels also refreshes power, icons,
    /// equipment and parameters for activeClass.
    /// </summary>
    void SwitchCharacterTab()
    {
        PlaySE(1002);
        characterTabItems.SetActive(true);
        characterTabItems.AttachViewModels(viewModels, activeClass);
        userTabItems.SetActive(false);
    }

    void OnGuildOpen()
    {
    }

    /// <summary>
    /// Sends the stored profile to the chat task, then closes the popup without the close sound.
    /// </summary>
    void OnWhisperOpen()
    {
        PlaySE(1000);
        // フレンド情報と同じ情報で会話画面開く
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.ChatTask.MessageID_OpenWisperChat, currentUserProfile);
        Close();
    }

    void OnFriendAdd()
    {
    }

    void OnGuildAdd()
    {
    }

    /// <summary>
    /// Asks for confirmation in a modal dialog. OK blocks the user by friend code and refreshes the
    /// menu buttons when the block call reports back; the dialog is closed right away without
    /// waiting for that. Back only closes the dialog.
    /// </summary>
    void OnBlock()
    {
        PlaySE(1000);
        var modalData = new LANRIVEX.Task.CommonModalWindowData();

        var okButton =
            new LANRIVEX.Task.CommonModalWindowData.ButtonSetting(
                LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.ok,
                () =>
                {
                    G.BlockListModel.UserBlockUser(currentUserProfile.FriendCode,
                        () =>
                        {
                            userTabItems.menuButtons.Setup(currentUserProfile);
                        });
                    LANRIVEX.Task.CommonUITask.CloseModalDialog();
                });
        var noButton = new LANRIVEX.Task.CommonModalWindowData.ButtonSetting
            (LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.back,
            () =>
            {
                LANRIVEX.Task.CommonUITask.CloseModalDialog();
            });

        // The back button setting is passed first and OK second.
        modalData.SetButton(noButton, okButton);
        // Text and title come from the string parameter table by id.
        modalData.text = G.stringsParamHolder.Param<string>(393936, 1);
        modalData.title = G.stringsParamHolder.Param<string>(328399, 1);
        LANRIVEX.Task.CommonUITask.OpenModalDialog(modalData);
    }

    void OnShowEquipment()
    {
    }

    
    /// <summary>
    /// Builds the name, guild and menu helpers from child lists list0 and list1, and binds the
    /// swipe view in list2. Swipes are forwarded through OnChangeActiveClass.
    /// </summary>
    class UIUserInfo
    {
        UnityEngine.GameObject root;

        UILabel battlePower;

        public UINameAndGuild nameAndGuild { get; private set; }

        public UIMenuButtons menuButtons { get; private set; }

        ChangeSwipeCharacterView swipeView;

        public UILabel fukidasiLabel { get; private set; }

        public System.Action<LANRIVEX.Tables.eCLASS> OnChangeActiveClass;

        public UIUserInfo(Art_GameObjectList objList)
        {
            root = objList.gameObject;

            battlePower = objList.FindByName("text0").GetComponent<UILabel>();

            nameAndGuild = new UINameAndGuild(objList.FindByName("list0").GetComponent<Art_GameObjectList>());

            menuButtons = new UIMenuButtons(objList.FindByName("list1").GetComponent<Art_GameObjectList>());

            swipeView = objList.FindByName("list2").GetComponent<ChangeSwipeCharacterView>();

            fukidasiLabel = objList.FindByName("text1").GetComponent<UILabel>();

            swipeView.OnMove = onSwipe;
        }

        public void Setup(UserProfile profile)
        {
            // "#,0" groups thousands with no decimals, e.g. 1234567 becomes "1,234,567", using the
            // current culture's separator.
            battlePower.text = profile.TotalPower.ToString("#,0");

            nameAndGuild.Setup(profile);

            menuButtons.Setup(profile);

            fukidasiLabel.text = profile.Comment;
        }

        public void AttachViewModels(List<LANRIVEX.Units.PlayerModel> viewModels, LANRIVEX.Tables.eCLASS activeClass)
        {
            swipeView.SetPlayerModel(viewModels, activeClass);
        }

        public void SetActive(bool isActive)
        {
            root.SetActive(isActive);
        }

        /// <summary>
        /// Null check so a swipe before the outer component assigns the callback does nothing.
        /// </summary>
        void onSwipe(LANRIVEX.Tables.eCLASS activatedClass)
        {
            if (OnChangeActiveClass != null)
            {
                OnChangeActiveClass(activatedClass);
            }
        }
    }

    /// <summary>
    /// Shows the classes on either side of the active one. SetSideClassCode works out the left and
    /// right class codes from the equipment infos and hands them to the callback, which converts
    /// each to a sprite name.
    /// </summary>
    class UISwipeClassInfo
    {
        UISprite leftClass;
        UISprite rightClass;

        public UISwipeClassInfo(Art_GameObjectList objList)
        {
            leftClass = objList.FindByName("icon0").GetComponent<UISprite>();
            rightClass = objList.FindByName("icon1").GetComponent<UISprite>();
        }

        public void Update(List<CharacterInfoForEquipment> infos, LANRIVEX.Tables.eCLASS activeClass)
        {
            CharacterEquipTopComponent.SetSideClassCode(infos, activeClass,
                (left, right) =>
                {
                    leftClass.spriteName = CharacterSetEquipEditComponent.ClassCodeToSpriteName(left);
                    rightClass.spriteName = CharacterSetEquipEditComponent.ClassCodeToSpriteName(right);
                });
        }
    }

    /// <summary>
    /// Preview slots for three weapons, two armors and one accessory. Each slot instantiates its
    /// own icon from the shared prefab and pairs it with a lock marker.
    /// </summary>
    class UIEquipmentIcons
    {
        class PreviewItem
        {
            public ItemIconComponent ItemIcon;

            public UnityEngine.GameObject LockIcon;

            /// <summary>
            /// The layer is copied because reparenting a Unity object does not change its layer, so
            /// the clone matches the slot root it is placed under.
            /// </summary>
            public PreviewItem(UnityEngine.GameObject iconPrefab, UnityEngine.GameObject itemIconRoot, UnityEngine.GameObject lockIcon)
            {
                var item = UnityEngine.Object.Instantiate(iconPrefab);
                this.ItemIcon = item.AddComponent<ItemIconComponent>();
                this.LockIcon = lockIcon;
                item.transform.SetParentAndReset(itemIconRoot.transform); ;
                item.layer = itemIconRoot.layer;
            }

            /// <summary>
            /// With an item, the icon shows and the lock hides. Without one, the icon hides and the
            /// lock shows only if the slot is locked, so an empty unlocked slot shows neither.
            /// </summary>
            public void SetItemInfo(ItemInfo item, bool isSlotLock)
            {
                if (item != null)
                {
                    ItemIcon.gameObject.SetActive(true);

                    ItemIcon.Initialize(item.MasterItemId);

                    LockIcon.SetActive(false);
                }
                else
                {
                    ItemIcon.gameObject.SetActive(false);

                    LockIcon.SetActive(isSlotLock);
                }
            }
        }

        PreviewItem accessory;

        List<PreviewItem> weapons = new List<PreviewItem>();

        List<PreviewItem> armors = new List<PreviewItem>();

        public UIEquipmentIcons(Art_GameObjectList objList)
        {
            var iconPrefab = ItemIconComponent.ItemIconPrefab;

            weapons.Add(
                new PreviewItem(iconPrefab,
                    objList.FindByName("weapon0"), objList.FindByName("lock_we0")));
            weapons.Add(
                new PreviewItem(iconPrefab,
                    objList.FindByName("weapon1"), objList.FindByName("lock_we1")));
            weapons.Add(
                new PreviewItem(iconPrefab,
                    objList.FindByName("weapon2"), objList.FindByName("lock_we2")));

            armors.Add(
                new PreviewItem(iconPrefab,
                    objList.FindByName("armor0"), objList.FindByName("lock_ar0")));
            armors.Add(
                new PreviewItem(iconPrefab,
                    objList.FindByName("armor1"), objList.FindByName("lock_ar1")));

            accessory =
                new PreviewItem(iconPrefab,
                    objList.FindByName("accessory0"), objList.FindByName("lock_ac0"));
        }

        public void Setup(UserProfile profile, LANRIVEX.Tables.eCLASS activeClass)
        {
            var equipInfo = profile.GetClassEquip(activeClass);

            var weaponEquipIndex = new[]
            {
                CharacterInfoForEquipment.eEQUIPMENT.WEAPON1,
                CharacterInfoForEquipment.eEQUIPMENT.WEAPON2,
                CharacterInfoForEquipment.eEQUIPMENT.WEAPON3,
            };

            // The weapons list must match weaponEquipIndex in order and length. A weapon slot is
            // locked when its index is at or above WeaponSlotLimit: with a limit of 2, slots 0 and
            // 1 are open and slot 2 shows the lock if empty.
            for (int i = 0; i < weaponEquipIndex.Length;++i)
            {
                weapons[i].SetItemInfo(equipInfo.Equipment.GetItemInfo(weaponEquipIndex[i]), profile.WeaponSlotLimit <= i);
            }

            // Armor and accessory each have a single slot, locked when the matching limit is 0 or
            // below.
            armors[0].SetItemInfo(equipInfo.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.BODY), 0 >= profile.BodySlotLimit);
            armors[1].SetItemInfo(equipInfo.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.HEAD), 0 >= profile.HeadSlotLimit);
            accessory.SetItemInfo(equipInfo.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.ACCESSORY), 0 >= profile.AccessorySlotLimit);
        }
    }

    /// <summary>
    /// Holds the profile from Setup and redraws power, job icon, side classes, equipment and
    /// parameters whenever models are attached or the view is swiped.
    /// </summary>
    class UICharacterInfo
    {
        UnityEngine.GameObject root;

        UILabel battlePower;

        UISprite jobIconSprite;

        UnityEngine.GameObject leaderIcon;

        CharacterEquipSwitchableParameterComponent paramSwitchComponent;

        ChangeSwipeCharacterView swipeView;

        UISwipeClassInfo swipeClassInfo;

        UIEquipmentIcons equipmentIcons;

        UserProfile profile;

        public System.Action<LANRIVEX.Tables.eCLASS> OnChangeActiveClass;

        public UICharacterInfo(Art_GameObjectList objList)
        {
            root = objList.gameObject;
            battlePower = objList.FindByName("text0").GetComponent<UILabel>();

            jobIconSprite = objList.FindByName("icon0").GetComponent<UISprite>();
            leaderIcon = objList.FindByName("icon1");

            swipeView = objList.FindByName("list0").GetComponent<ChangeSwipeCharacterView>();

            swipeClassInfo = new UISwipeClassInfo(objList.FindByName("list1").GetComponent<Art_GameObjectList>());

            equipmentIcons = new UIEquipmentIcons(objList.FindByName("list2").GetComponent<Art_GameObjectList>());

            var paramObjList = objList.FindByName("list3").GetComponent<Art_GameObjectList>();

            // The parameter switcher is added to this tab's root and given the two parameter lists
            // in list3, plus the icon and button that switch between them.
            paramSwitchComponent = objList.gameObject.AddComponent<CharacterEquipSwitchableParameterComponent>();
            paramSwitchComponent.AttachArtGameObject(
                paramObjList.FindByName("list0").GetComponent<Art_GameObjectList>(),
                paramObjList.FindByName("list1").GetComponent<Art_GameObjectList>(),
                objList.FindByName("icon2").GetComponent<UISprite>(),
                objList.FindByName("button0").GetComponent<UIButton>()
                );

            swipeView.OnMove = onSwipe;
        }
        /// <summary>
        /// Only stores the profile; it must run before AttachViewModels or any swipe, since both
        /// read it.
        /// </summary>
        public void Setup(UserProfile _profile)
        {
            profile = _profile;
        }

        /// <summary>
        /// Passing true makes the parameter component do its full Setup rather than a switch.
        /// </summary>
        public void AttachViewModels(List<LANRIVEX.Units.PlayerModel> viewModels, LANRIVEX.Tables.eCLASS activeClass)
        {
            swipeView.SetPlayerModel(viewModels, activeClass);
            UpdateSwipeMenu(activeClass);

            SetupParamComponent(activeClass, true);
        }

        public void SetActive(bool isActive)
        {
            root.SetActive(isActive);
        }

        /// <summary>
        /// Labels and equipment refresh on every move, but parameters only once IsModelLinkEnd is
        /// set. The class is then reported to the outer component.
        /// </summary>
        void onSwipe(LANRIVEX.Tables.eCLASS activeClass)
        {
            UpdateSwipeMenu(activeClass);

            if (swipeView.IsModelLinkEnd)
            {
                SetupParamComponent(activeClass, false);
            }

            OnChangeActiveClass(activeClass);
        }

        void UpdateSwipeMenu(LANRIVEX.Tables.eCLASS activeClass)
        {
            battlePower.text = profile.GetClassBattlePower(activeClass).ToString();
            jobIconSprite.spriteName = CharacterSetEquipEditComponent.ClassCodeToSpriteName(activeClass);

            swipeClassInfo.Update(profile.equips, activeClass);
            equipmentIcons.Setup(profile, activeClass);

            leaderIcon.SetActive(profile.LeaderClassCode == activeClass);
        }

        /// <summary>
        /// The equipped status is the base status plus the equipment totals, while the jewel
        /// effects are kept separate. isFirstOpen selects between a full Setup and a
        /// SwitchParameter update.
        /// </summary>
        void SetupParamComponent(LANRIVEX.Tables.eCLASS activeClass, bool isFirstOpen)
        {
            var baseStatus = profile.GetCharacterBaseStatus(activeClass);
            var equipInfo = profile.GetClassEquip(activeClass);
            var equipStatus = baseStatus + equipInfo.Equipment.GetTotalStatus();
            var jewelStatus = equipInfo.Equipment.GetJewelEffectStatus();

            if (isFirstOpen)
            {
                paramSwitchComponent.Setup(equipStatus, jewelStatus);
            }
            else
            {
                paramSwitchComponent.SwitchParameter(equipStatus, jewelStatus);
            }
        }
    }
}
