/*
 * Runs the character equipment top screen. It binds named art objects to tab content, tab toggles,
 * class swipe icons, a power label and appear tweens, then adds a
 * CharacterEquipSwitchableParameterComponent for the stat panels. Tab clicks, set edits and class
 * swipes pass through private handlers that then raise the public OnSwitchTab, OnEditEquipSet and
 * OnClassChange actions. A class update looks up the class's entry in G.charactersEquipmentInfo
 * and refreshes the class icons, the total power label, the main, sub and gem tab icons and the
 * stat panels. SetupActiveClass is the first-time path that opens the panels directly, while
 * SwitchActiveClass animates them and does nothing while the screen is closed.
 */
using LANRIVEX.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterEquipTopComponent : GameObjectListComponentBase
{
    public enum eTAB
    {
        MAIN = 0,
        SUB,
        SET,
        GEM,
    }
    private CharacterEquipSetEquipTabComponent Tab_SetEquip;               // 세트장비 탭
    private CharacterMainEquipTabComponent     Tab_MainEquip;               // 메인장비 탭
    private CharacterSubEquipTabComponent      Tab_SubEquip;                // 서브장비 탭
    private CharacterEquipJewelTabComponent    Tab_Jewel;                   // 젬 탭

    private CharacterEquipSwitchableParameterComponent paramSwitchComponent;

    /// <summary>
    /// Each of these actions is optional and is checked for null before it is raised.
    /// </summary>
    public Action<CharacterEquipTopComponent.eTAB> OnSwitchTab;
    public Action<CharacterEquipSetController.EditEquipmentSet> OnEditEquipSet;
    public Action<eCLASS> OnClassChange;

    /// <summary>
    /// Each case wires one child by its art name. list8, icon0 and button0 are not handled here;
    /// they are looked up later in InitializeAfterSetupGameObjectList. The tween cases use
    /// Dictionary.Add, so a repeated tween0 or tween1 would throw.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch(obj.name)
        {
            case "list0":
                SetTabCallbacks(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list1":
                SetTabContent(eTAB.MAIN, obj.obj);
                break;
            case "list2":
                SetTabContent(eTAB.SUB, obj.obj);
                break;
            case "list3":
                SetTabContent(eTAB.SET, obj.obj);
                break;
            case "list4":
                SetTabContent(eTAB.GEM, obj.obj);
                break;
            case "list5":
                SetActiveClassMenu(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list6":
                SetSwipeMenu(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list7":
                this.MakeMyCharacterModels(obj.obj);
                break;
            case "text0":
                this.currentCharacterTotalPowerLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "tween0":
                this.appearAction.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                this.appearAction.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    /// <summary>
    /// Adds the parameter panel component at runtime and hands it the basic and element art lists
    /// from list8 plus the screen's icon0 and button0. This must happen before SetupActiveClass or
    /// SwitchActiveClass, which call into it.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        var obj = CurrentGameObjectList;
        var equipParamObj = obj.FindByName("list8").GetComponent<Art_GameObjectList>();

        this.paramSwitchComponent = base.gameObject.AddComponent<CharacterEquipSwitchableParameterComponent>();
        this.paramSwitchComponent.AttachArtGameObject(
            basicParamObject: equipParamObj.FindByName("list0").GetComponent<Art_GameObjectList>(),
            elementParamObject: equipParamObj.FindByName("list1").GetComponent<Art_GameObjectList>(),
            icon: obj.FindByName("icon0").GetComponent<UISprite>(),
            button: obj.FindByName("button0").GetComponent<UIButton>()
            );
    }

    /// <summary>
    /// Shows the TotalBattlePower of the class entry's GetTotalStatus plus the given status. The
    /// label is left untouched when no label was bound or no entry matches the class code.
    /// </summary>
    public void UpdateCurrentTotalPower(ItemBattleStatus characterStatus, eCLASS currentClass)
    {
        CharacterInfoForEquipment currentCharacter = G.charactersEquipmentInfo.FirstOrDefault(character => character.ClassCode == (byte)currentClass);
        if(this.currentCharacterTotalPowerLabel == null || currentCharacter == null )
        {
            return;
        }
        this.currentCharacterTotalPowerLabel.text = (currentCharacter.GetTotalStatus() + characterStatus).TotalBattlePower.ToString();
    }

    private void onEditEquipSet(CharacterEquipSetController.EditEquipmentSet editItem)
    {
        if(OnEditEquipSet != null)
        {
            OnEditEquipSet.Invoke(editItem);
        }
    }

    private void onClassChange(eCLASS activeClassCode)
    {
        if(OnClassChange != null)
        {
            OnClassChange.Invoke(activeClassCode);
        }
    }
    
    /// <summary>
    /// One per tab: Toggle comes from SetTabCallbacks and menuObject from SetTabContent, and
    /// OnClick passes the fixed tab id to the shared handler.
    /// </summary>
    private class TabItem
    {
        private eTAB TabId;
        public Action<eTAB> onClick;
        public UIToggle Toggle;
        public GameObject menuObject;

        public TabItem(eTAB tab, Action<eTAB> onClick)
        {
            this.TabId = tab;
            this.onClick = onClick;
        }

        public void OnClick()
        {
            this.onClick(this.TabId);
        }
    }

    private ChangeSwipeCharacterView swipeCharacterControl;
    private UISprite leftClass;
    private UISprite rightClass;
    private UISprite centerClass;
    private UILabel currentCharacterTotalPowerLabel = null;
    private readonly Dictionary<eTAB, TabItem> tabItems = new Dictionary<eTAB, TabItem>();

    /// <summary>
    /// Fills tabItems with one entry per eTAB value up front, so every lookup by tab succeeds.
    /// Toggle and menuObject stay null until the art list is bound.
    /// </summary>
    public CharacterEquipTopComponent()
    {
        foreach (eTAB type in Enum.GetValues(typeof(eTAB)))
        {
            tabItems.Add(type, new TabItem(type, onSwitchTab));
        }
    }

    /// <summary>
    /// Every tab's menuObject must be set by this point, which means all four of list1 to list4
    /// must have been bound. Each entry is switched here, and only the chosen tab's content stays
    /// active.
    /// </summary>
    private void onSwitchTab(eTAB switchTab)
    {
        foreach (var item in tabItems)
        {
            item.Value.menuObject.SetActive(item.Key == switchTab);
        }
        if (OnSwitchTab != null)
        {
            OnSwitchTab(switchTab);
        }
    }

    private void MakeMyCharacterModels(GameObject swipeObject)
    {
        this.swipeCharacterControl = swipeObject.GetComponent<ChangeSwipeCharacterView>();
        // A swipe raises onClassChange, which only forwards the class to OnClassChange; this
        // callback does not itself update the screen.
        this.swipeCharacterControl.OnMove = onClassChange;
    }

    private void SetSwipeMenu(Art_GameObjectList artObjects)
    {
        this.leftClass = artObjects.FindByName("icon0").GetComponent<UISprite>();
        this.rightClass = artObjects.FindByName("icon1").GetComponent<UISprite>();
    }

    private void SetActiveClassMenu(Art_GameObjectList artObjects)
    {
        this.centerClass = artObjects.FindByName("icon0").GetComponent<UISprite>();
    }

    public void OnUpdateEquipmentSetList(ItemBattleStatus characterStatus, List<CharacterEquipSetController.EditEquipmentSet> activeJobSetList)
    {
        this.Tab_SetEquip.Setup(characterStatus, activeJobSetList);
    }

    /// <summary>
    /// Content is switched before the toggle is set, so tab visibility does not depend on the
    /// toggle raising any event.
    /// </summary>
    public void InitializeTab(eTAB tab)
    {
        this.SwitchTab(tab);
        this.tabItems[tab].Toggle.Set(true, true);
    }

    public void SetupActiveClass(eCLASS activeClass)
    {
        OnUpdateActiveClass(activeClass, true);
    }

    /// <summary>
    /// Ignored until Open has set IsOpen. SetupActiveClass has no such check.
    /// </summary>
    public void SwitchActiveClass(eCLASS activeClass)
    {
        if (!this.IsOpen)
            return;

        OnUpdateActiveClass(activeClass, false);
    }

    /// <summary>
    /// activeCharacter is dereferenced without a null check, so the class must be present in
    /// G.charactersEquipmentInfo. characterStatus is the user's status plus the equipment total,
    /// and jewelStatus holds only the jewel effects, which the panels show as the "(+n)" part.
    /// </summary>
    private void OnUpdateActiveClass(eCLASS activeClass, bool isSetup)
    {
        ItemBattleStatus userStatus = G.UserInfo.CharacterBattleStatus(activeClass);
        CharacterInfoForEquipment activeCharacter = G.charactersEquipmentInfo.Find(chara => chara.ClassCode == (byte)activeClass);

        UpdateSwipeMenu(activeClass);
        UpdateCurrentTotalPower(userStatus, activeClass);

        ItemBattleStatus characterStatus = userStatus + activeCharacter.Equipment.GetTotalStatus();
        ItemBattleStatus jewelStatus = activeCharacter.Equipment.GetJewelEffectStatus();

        // This uses the same class code as activeCharacter, so the Find returns that same first
        // matching entry.
        CharacterInfoForEquipment equipment = G.charactersEquipmentInfo.Find(Item => Item.ClassCode == activeCharacter.ClassCode);
        OnUpdateCurrentEquipment(equipment);

        if (isSetup)
        {
            this.paramSwitchComponent.Setup(characterStatus, jewelStatus);
        }
        else
        {
            this.paramSwitchComponent.SwitchParameter(characterStatus, jewelStatus);
        }
    }

    /// <summary>
    /// The center icon shows the active class, and the side icons get its wrapped neighbours in
    /// G.charactersEquipmentInfo order.
    /// </summary>
    public void UpdateSwipeMenu(eCLASS activeClass)
    {
        centerClass.spriteName = CharacterSetEquipEditComponent.ClassCodeToSpriteName(activeClass);
        SetSideClassCode(G.charactersEquipmentInfo, activeClass, (left, right) => 
        {
            leftClass.spriteName = CharacterSetEquipEditComponent.ClassCodeToSpriteName(left);
            rightClass.spriteName = CharacterSetEquipEditComponent.ClassCodeToSpriteName(right);
        });
    }

    /// <summary>
    /// Neighbours wrap around the list. Example: with 3 entries and the active one at index 0,
    /// right is 1 and left is 2. The callback receives the left class first and the right second.
    /// </summary>
    public static void SetSideClassCode(List<CharacterInfoForEquipment> infos, eCLASS activeClass, System.Action<eCLASS, eCLASS> setSideClassCode)
    {
        // With a single entry both indexes are 0, so the active class is passed as its own left
        // and right neighbour. The active class must be in the list, because FindIndex yields -1
        // when it is not.
        var lastIndex = infos.Count - 1;
        var activeIndex = infos.FindIndex(item => item.ClassCode == (byte)activeClass);
        var rightIndex = activeIndex == lastIndex ? 0 : activeIndex + 1;
        var leftIndex = activeIndex == 0 ? lastIndex : activeIndex - 1;

        setSideClassCode((eCLASS)infos[(int)leftIndex].ClassCode, (eCLASS)infos[(int)rightIndex].ClassCode);
    }

    public void SwitchTab(eTAB currentTab)
    {
        onSwitchTab(currentTab);
    }

    public bool IsOpen { get; private set; }

    private enum eANIMATION
    {
        OPEN,
        CLOSE
    }

    private readonly System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens> appearAction = new System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens>();

    /// <summary>
    /// IsOpen is set before the tween starts, so SwitchActiveClass is accepted as soon as Open is
    /// called. tween0 and tween1 must have been bound, or these lookups throw.
    /// </summary>
    public void Open()
    {
        this.IsOpen = true;
        this.appearAction[eANIMATION.OPEN].Play();
    }

    public void Close()
    {
        this.IsOpen = false;
        this.appearAction[eANIMATION.CLOSE].Play();
    }

    public void SetMyCharacterModels(List<LANRIVEX.Units.PlayerModel> myCharacterModels, eCLASS centerClass)
    {
        this.swipeCharacterControl.SetPlayerModel(myCharacterModels, centerClass);
    }

    /// <summary>
    /// Each tab's toggle object is found by its enum name in lower case; for example, eTAB.MAIN
    /// looks for "main". That object must carry both a UIToggle and a UIButton.
    /// </summary>
    private void SetTabCallbacks(Art_GameObjectList objList)
    {
        foreach (eTAB type in Enum.GetValues(typeof(eTAB)))
        {
            GameObject toggleObject = objList.FindByName(type.ToString().ToLower());
            tabItems[type].Toggle = toggleObject.GetComponent<UIToggle>();
            UIButton button = toggleObject.GetComponent<UIButton>();
            SoundTriggerComponent.AddSoundComponent(button.gameObject, SoundTriggerComponent.eSoundType.SE_PUSH);
            EventDelegate.Add(button.onClick, tabItems[type].OnClick);
        }
    }

    /// <summary>
    /// Only the SET tab forwards events upward: its edit callback goes through onEditEquipSet to
    /// OnEditEquipSet.
    /// </summary>
    private void SetTabContent(eTAB tab, GameObject tabContent)
    {
        tabItems[tab].menuObject = tabContent;
        switch (tab)
        {
            case eTAB.SET:
                this.Tab_SetEquip = tabContent.AddComponent<CharacterEquipSetEquipTabComponent>();
                this.Tab_SetEquip.OnEditEquipSet = onEditEquipSet;
                break;
            case eTAB.MAIN:
                this.Tab_MainEquip = tabContent.AddComponent<CharacterMainEquipTabComponent>();
                break;
            case eTAB.SUB:
                this.Tab_SubEquip = tabContent.AddComponent<CharacterSubEquipTabComponent>();
                break;
            case eTAB.GEM:
                this.Tab_Jewel = tabContent.AddComponent<CharacterEquipJewelTabComponent>();
                break;
        }
    }

    /// <summary>
    /// Needs the main, sub and gem tab components. The set tab is filled separately through
    /// OnUpdateEquipmentSetList.
    /// </summary>
    public void OnUpdateCurrentEquipment(CharacterInfoForEquipment equipment)
    {
        
        this.Tab_MainEquip.SetIcons(equipment);
        this.Tab_SubEquip.SetIcons(equipment);
        this.Tab_Jewel.SetIcons(equipment);
    }
}
