/*
 * Builds and drives the preset chat panel: SetupByGameObjectData binds named child objects, then
 * InitializeAfterSetupGameObjectList loads the three preset tables, wraps the four "list" pages,
 * fills them with BATTLE phrase buttons and wires the four page tab buttons to the scroll view.
 * Preset rows live in m_PresetDatas, keyed by preset type, and ChangeSerifButton turns one type's
 * rows into button prefabs spread over the pages. Tab, channel, player-select, free-word and
 * open-button events are forwarded outward through the public Action fields, each invoked only
 * when set. The other public methods show or hide the panel root and pass state on to the chat
 * tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;

public class PresetChatComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Page layout used by ChangeSerifButton: text buttons fill pages 0 to PRESET_TEXTPAGE_MAX-1 at
    /// six per page, and icon buttons start at page PRESET_ICONPAGE_MAX and run up to page
    /// PRESET_PAGEOBJECT_MAX-1 at four per page.
    /// </summary>
    private const int PRESET_ICONPAGE_MAX = 2;
    private const int PRESET_ICONBUTTON_MAX = 4;
    private const int PRESET_TEXTPAGE_MAX = 2;
    private const int PRESET_TEXTBUTTON_MAX = 6;
    /// <summary>
    /// Number of "listN" page objects, and of page tab buttons "button1" to "button4", set up at
    /// initialisation.
    /// </summary>
    private const int PRESET_PAGEOBJECT_MAX = 4;

    /// <summary>
    /// Maximum number of characters the free-word input accepts.
    /// </summary>
    private const int FreeWordCharacterLimit = 20;

    /// <summary>
    /// Parallel lists indexed by page number: m_ScrollPages holds the added page components, and
    /// m_ScrollPageObjects holds the child lists used to find each page's "nodeN" slots.
    /// </summary>
    private List<PresetChatPageComponent> m_ScrollPages = new List<PresetChatPageComponent>();
    private List<Art_GameObjectList> m_ScrollPageObjects = new List<Art_GameObjectList>();

    private GameObject uiRoot = null;
    /// <summary>
    /// Preset rows per type; LoadPresetChatMessage creates or clears one list for each entry of
    /// presetTableNames before loading.
    /// </summary>
    Dictionary<ePRESETTYPE, List<PresetChatData>> m_PresetDatas = new Dictionary<ePRESETTYPE, List<PresetChatData>>();
    /// <summary>
    /// One table file per preset type, loaded from Data/Tables by LoadCSV.
    /// </summary>
    private static readonly Dictionary<ePRESETTYPE, string> presetTableNames = new Dictionary<ePRESETTYPE, string>()
    {
        { ePRESETTYPE.LOBBY, "presetchat_home_jp"},
        { ePRESETTYPE.BATTLE, "presetchat_pve_jp" },
        { ePRESETTYPE.PVP, "presetchat_pvp_jp" }
    };

    ChatTabComponent chatTab = null;
    PresetChatScrollViewComponent scrollViewComponent = null;

    protected UISprite freeWordBGSprite = null;
    private List<UISprite> m_MenuTabBGSprites = new List<UISprite>();

    private UIToggle chatToggle = null;
    private UIButton chatButton = null;

    public System.Action OnInputFreeWord = null;
    public System.Action<uint> OnSubmitChannelChange = null;
    public System.Action<eCHAT_MESSAGE_TYPE> OnPushTab = null;
    public System.Action OnPushPresetOpen = null;

    public System.Action OnPushPlayerSelect = null;

    protected void OnSubmitFreeWord()
    {
        if (OnInputFreeWord != null) {
            OnInputFreeWord();
        }
    }

    protected void SubmitChannelChange(uint number)
    {
        if (OnSubmitChannelChange != null) {
            OnSubmitChannelChange(number);
        }
    }

    private void PushPresetOpen()
    {
        if (OnPushPresetOpen != null)
        {
            OnPushPresetOpen();
        }
    }

    private void PushPlayerSelect()
    {
        if (OnPushPlayerSelect != null)
        {
            OnPushPlayerSelect();
        }
    }

    /// <summary>
    /// Both prefabs are loaded from Resources on first access and cached in these fields.
    /// </summary>
    GameObject serifIconPrefab = null;
    GameObject serifTextPrefab = null;
    GameObject serifIcon
    {
        get
        {
            if (serifIconPrefab == null) {
                serifIconPrefab = (GameObject)Resources.Load("UI/Chat/Component/pre_Grp_serifButton-icon");
            }
            return serifIconPrefab;
        }
    }

    GameObject serifText
    {
        get
        {
            if (serifTextPrefab == null) {
                serifTextPrefab = (GameObject)Resources.Load("UI/Chat/Component/pre_Grp_serifButton-text");
            }
            return serifTextPrefab;
        }
    }

    /// <summary>
    /// Binds UI parts by child name: "button0" is the free-word input and "button5" the preset-open
    /// button, while "button1" to "button4" are left for the page tabs wired in
    /// InitializeAfterSetupGameObjectList.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "node0":
                uiRoot = obj.obj;
                break;
            case "node1":
                // Tab switches go through PushTab, so the background sprites change before
                // OnPushTab is raised.
                chatTab = ChatTabComponent.MakeTabObject(obj.obj.transform);
                chatTab.OnSwitchTab = PushTab;
                chatTab.OnSubmitChannelChange = SubmitChannelChange;
                chatTab.OnPushPlayerSelect = PushPlayerSelect;
                break;
            case "node2":
                // The scroll view component has to exist before InitializeAfterSetupGameObjectList
                // gives it its pages and toggles.
                scrollViewComponent = obj.obj.AddComponent<PresetChatScrollViewComponent>();
                UIScrollView scrollView = obj.obj.GetComponent<UIScrollView>();
                scrollView.momentumAmount = 100f;
                scrollView.scrollWheelFactor = 5f;
                break;
            case "button0":
                SetupFreeWordInput(obj.obj.GetComponent<UIInput>());
                break;
            case "icon0":
                freeWordBGSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "button5":
                chatToggle = obj.obj.GetComponent<UIToggle>();
                chatButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(chatButton.onClick, PushPresetOpen);
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // The data has to be loaded before ChangeSerifButton below reads m_PresetDatas.
        LoadPresetChatMessage();

        m_ScrollPages.Clear();
        // Each page object "list0" to "list3" gets a PresetChatPageComponent whose PageIndex
        // equals n; the scroll view finds pages by this index, not by their position in the list.
        for (int n = 0; n < PRESET_PAGEOBJECT_MAX; ++n)
        {
            var gameObject = CurrentGameObjectList.FindByName("list" + n);
            m_ScrollPageObjects.Add(gameObject.GetComponent<Art_GameObjectList>());

            var page = gameObject.AddComponent<PresetChatPageComponent>();
            page.PageIndex = n;

            m_ScrollPages.Add(page);
        }

        {
            // Runs only after both page lists are filled, because ChangeSerifButton indexes
            // m_ScrollPageObjects by page and calls Initialize on every m_ScrollPages entry. The
            // panel starts with the BATTLE phrases.
            ChangeSerifButton(ePRESETTYPE.BATTLE);
        }

        scrollViewComponent.Pages = m_ScrollPages;

        // Tab button n+1 selects page n; for example, "button3" shows page 2.
        for (int n = 0; n < PRESET_PAGEOBJECT_MAX; ++n)
        {
            var gameObject = CurrentGameObjectList.FindByName("button" + (n + 1));
            scrollViewComponent.SetToggle(n, gameObject.GetComponent<UIToggle>());
            // Copies n so that each click handler keeps its own page number rather than the shared
            // loop variable.
            var page = n;
            var button = gameObject.GetComponent<UIButton>();
            EventDelegate.Add(button.onClick,
                    () =>
                    {
                        scrollViewComponent.SetPage(page);
                    });
            var toggle = gameObject.GetComponent<UIToggle>();
            // Collects the active sprite of each tab toggle so that PushTab can recolour them all
            // together.
            m_MenuTabBGSprites.Add(toggle.activeSprite.gameObject.GetComponent<UISprite>());
        }
        scrollViewComponent.SetPage(0);

        chatToggle.Set(false);
    }
    private void LoadCSV(ePRESETTYPE type, string dataPath)
    {
        // Reads one table as text and splits it on newlines; if the table is missing, nothing is
        // added.
        var presetTable = DataloadManager.LoadAsTextAsset("Data/Tables/" + dataPath, false);
        if (presetTable != null)
        {
            var lines = presetTable.text.Split('\n');
            foreach(var preLine in lines)
            {
                // Strips carriage returns, tabs and every space, including spaces inside the
                // phrase, before parsing; lines left empty are skipped.
                var line = preLine.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty).Replace(" ", string.Empty);
                if( line == string.Empty)
                {
                    continue;
                }
                // Rows that ConvertCSV rejects (null) are dropped. Accepted rows are filed under
                // the type the row reports in m_ChatType, which need not be the table's type, so
                // that list must already exist.
                var data = PresetChatData.ConvertCSV(type, line);
                if (data == null)
                {
                    continue;
                }
                m_PresetDatas[data.m_ChatType].Add(data);
            }
        }
    }

    /// <summary>
    /// Can be called again without duplicating rows, but the page buttons keep their old phrases
    /// until ChangeSerifButton runs.
    /// </summary>
    public void LoadPresetChatMessage()
    {
        foreach (var table in presetTableNames)
        {
            // 既に格納されている場合は削除して入れなおす
            if (m_PresetDatas.ContainsKey(table.Key))
            {
                m_PresetDatas[table.Key].Clear();
            }
            else
            {
                m_PresetDatas.Add(table.Key, new List<PresetChatData>());
            }

            LoadCSV(table.Key, table.Value);
        }
    }

    // チャットボタンの表示切り替え
    public void SetActiveButton(bool isActive)
    {
        chatButton.gameObject.SetActive(isActive);
        UpdateButtonStatus();
    }
    // チャットボタンがアクティブかどうか
    public bool IsActiveChatButton()
    {
        return chatButton.gameObject.activeSelf;
    }
    // プリセットチャット開く
    public void Open(eCHAT_MESSAGE_TYPE activeType)
    {
        SwitchTab(activeType);
        SetActiveUI(true);
    }

    public bool IsOpend{
        get{
            // Uses activeInHierarchy, so an inactive parent makes this false even when uiRoot
            // itself is active.
            return uiRoot.activeInHierarchy;
        }
    }

    // プリセットチャット閉じる
    public void Close()
    {
        SetActiveUI(false);
    }

    // 再検索用のClose
    public void PresetClose()
    {
        SetActiveUI(false);
        // Unlike Close, this also unchecks the preset-open toggle.
        chatToggle.Set(false);
    }

    // 通常のチャットモードへ移行
    public void SwitchTab(eCHAT_MESSAGE_TYPE type)
    {
        chatTab.SetDefaultTab(type);
    }

    // タブのチャットのNEW表示切り替え
    public void SetAlert(eCHAT_MESSAGE_TYPE type, bool isEnable)
    {
        chatTab.EnableTabAlert(type, isEnable);
    }

    // 所属チャンネルの更新
    public void SetChannel(uint number)
    {
        chatTab.SetChannelNumber(number);
    }

    // プレイヤー選択の結果を反映する
    public void SetWhisperTarget(string targetName)
    {
        chatTab.SetWhisperTarget(targetName);
    }

    // UI表示切り替え
    private void SetActiveUI(bool isActive)
    {
        uiRoot.SetActive(isActive);
        UpdateButtonStatus();
    }

    // ボタンの状態を更新
    private void UpdateButtonStatus()
    {
        // Forces the open button back to Normal at once (second argument true), so it does not
        // keep a pressed or hover tint after the panel changes.
        chatButton.SetState(UIButtonColor.State.Normal, true);
    }

    // スラッシュ定型文の差し替え
    public void ChangeSerifButton(ePRESETTYPE type)
    {
        // Maps a page object index to the buttons placed on it; a page without an entry gets an
        // empty list in the last loop.
        var serifObjects = new Dictionary<int, List<SerifData>>();
        // スラッシュ定型文の差し替え
        {
            // Icons begin at page 2 and text at page 0, so with the current constants the two
            // kinds never share a page. Example: 8 text rows and 5 icon rows put text rows 0-5 on
            // page 0 and rows 6-7 on page 1, icons 0-3 on page 2 and the fifth icon on page 3.
            int iconPage = PRESET_ICONPAGE_MAX;
            int iconIndex = 0;
            int textPage = 0;
            int textIndex = 0;

            foreach (var data in m_PresetDatas[type])
            {
                if (data.m_Icons.Count > 0)
                {
                    // アイコンあり
                    if (iconIndex >= PRESET_ICONBUTTON_MAX && iconPage >= PRESET_PAGEOBJECT_MAX - 1)
                    {
                        continue;
                    }
                    // When a page's slots run out, placement moves to the next page and starts
                    // again at slot 0.
                    if (iconIndex >= PRESET_ICONBUTTON_MAX)
                    {
                        ++iconPage;
                        iconIndex = 0;
                    }
                    if (serifObjects.ContainsKey(iconPage) == false)
                    {
                        serifObjects.Add(iconPage, new List<SerifData>());
                    }

                    // Each "nodeN" slot is emptied before the new button prefab is added, so a
                    // slot holds one button.
                    var obj = m_ScrollPageObjects[iconPage].FindByName("node" + iconIndex);
                    obj.DestroyAllChildren();
                    var icon = NGUITools.AddChild(obj, serifIcon);
                    serifObjects[iconPage].Add(new SerifData(icon, data));
                    ++iconIndex;
                }
                else
                {
                    // アイコンなし
                    if (textIndex >= PRESET_TEXTBUTTON_MAX && textPage >= PRESET_TEXTPAGE_MAX - 1)
                    {
                        continue;
                    }
                    if (textIndex >= PRESET_TEXTBUTTON_MAX)
                    {
                        ++textPage;
                        textIndex = 0;
                    }
                    if (serifObjects.ContainsKey(textPage) == false)
                    {
                        serifObjects.Add(textPage, new List<SerifData>());
                    }

                    var obj = m_ScrollPageObjects[textPage].FindByName("node" + textIndex);
                    obj.DestroyAllChildren();
                    var message = NGUITools.AddChild(obj, serifText);
                    serifObjects[textPage].Add(new SerifData(message, data));
                    ++textIndex;
                }
            }
        }


        // Every page is reinitialised, and a page with no rows for this type gets an empty list,
        // so each page's components match the new buttons.
        int page = 0;
        foreach (var comp in m_ScrollPages)
        {
            comp.Initialize(serifObjects.ContainsKey(page) ? serifObjects[page] : new List<SerifData>());
            page++;
        }
    }

    protected void SetupFreeWordInput(UIInput input)
    {
        // The input is limited to one line and FreeWordCharacterLimit characters, and submitting
        // it raises OnInputFreeWord.
        input.onReturnKey = UIInput.OnReturnKey.Default;
        input.label.maxLineCount = 1;
        input.characterLimit = FreeWordCharacterLimit;
        EventDelegate.Add(input.onSubmit, OnSubmitFreeWord);
    }

    protected void PushTab(eCHAT_MESSAGE_TYPE activeType)
    {
        // Sprite names come from ChatUIUtils for the chosen tab, and all four page tab backgrounds
        // share one name.
        freeWordBGSprite.spriteName = ChatUIUtils.GetFreeWordBGSpriteName(activeType);
        var bgSpriteName = ChatUIUtils.GetPresetTabBGSpriteName(activeType);
        foreach (var bg in m_MenuTabBGSprites)
        {
            bg.spriteName = bgSpriteName;
        }
        if( OnPushTab != null){
            OnPushTab(activeType);
        }
    }
}
