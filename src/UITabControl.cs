/// <summary>
///     タブの簡易的なグループ管理スクリプト
/// </summary>
public class UITabControl
{
    private class TabItem
    {
        /// <summary>
        /// Position in Tabs at the moment the tab was created.
        /// </summary>
        public int tabIndex;
        public UIButton button;
        public UIToggle toggle;

        public TabItem(int index, UnityEngine.GameObject tabObject, System.Action<TabItem> onTap)
        {
            this.tabIndex = index;
            this.button = tabObject.GetComponent<UIButton>();

            // 動的生成でタブのOnClickに他ButtonのOnClickもAddされるので専用のtoggleを準備
            this.toggle = tabObject.GetComponent<UIToggle>();
            // Group 0 leaves the toggles ungrouped. onPushTab enforces that only one tab is
            // active.
            this.toggle.group = 0;
            EventDelegate.Add(this.toggle.onChange, () => { onTap(this); });
        }
    }

    private System.Collections.Generic.List<TabItem> Tabs = new System.Collections.Generic.List<TabItem>();
    /// <summary>
    /// AddTab overwrites this callback each time, so the callback from the last AddTab serves every
    /// tab.
    /// </summary>
    private System.Action<int> OnSwitchTab = null;

    private int activeIndex = 0;

    public UITabControl()
    {
    }

    public void AddTab(UnityEngine.GameObject tabObject, System.Action<int> switchTab)
    {
        var tab = new TabItem(this.Tabs.Count, tabObject, this.onPushTab);
        this.OnSwitchTab = switchTab;

        this.Tabs.Add(tab);
    }

    /// <summary>
    /// Setting toggle values fires onChange into onPushTab. Because activeIndex is already index,
    /// the active tab returns at the first check and every tab set false returns at the second, so
    /// OnSwitchTab is not raised.
    /// </summary>
    public void SetDefaultTab(int index)
    {
        this.activeIndex = index;
        for (int i = 0; i < this.Tabs.Count; ++i)
        {
            bool isCurrentTab = (index == i);
            if (this.Tabs[i].toggle.value != isCurrentTab)
            {
                this.Tabs[i].toggle.value = isCurrentTab;
            }
        }
    }

    //-----------------OnClickコールバック関連------------
    void onPushTab(TabItem tab)
    {
        // A change on the active tab forces it back on rather than letting it switch off.
        if (this.activeIndex == tab.tabIndex)
        {
            if (!tab.toggle.value)
            {
                tab.toggle.value = true;
            }
            return;
        }

        // toggle.valueはTOGGLE_ACTIVATE=インナースコープを待たないので、直前のタブ選択のタップ状態がそのまま残る
        if (!tab.toggle.value && this.activeIndex != tab.tabIndex)
            return;

        // Turns every other tab off. Each of those changes re-enters here and returns at the
        // second check because its value is now false.
        int toIndex = tab.tabIndex;
        for (int i = 0; i < this.Tabs.Count; ++i)
        {
            if (toIndex == i) continue;
            this.Tabs[i].toggle.value = false; // close
        }
        this.activeIndex = toIndex;

        if (this.OnSwitchTab != null)
        {
            this.OnSwitchTab(this.activeIndex);
        }
    }

    public void SetEnable(int index, bool isEnabled)
    {
        // The index must be within Tabs, or the list indexer throws.
        this.Tabs[index].button.isEnabled = isEnabled;
    }

    //---------キャラ数依存--------------------
    public void SetDisable(int index)
    {
        this.Tabs[index].button.gameObject.SetActive(false);
    }
}
