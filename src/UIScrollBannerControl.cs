/// <summary>
/// バナー管理コントロール壁
/// </summary>
public class UIScrollBannerControl
{
    private UIGrid bannerRootGrid = null;

    private UIScrollView bannerScrollView = null;

    public UIScrollBannerControl(UnityEngine.GameObject grid, UnityEngine.GameObject scroll)
    {
        // The grid is emptied at construction, so only banners added by refresh callbacks live
        // under it.
        grid.DestroyAllChildren();
        this.bannerRootGrid = grid.GetComponent<UIGrid>();
        this.bannerScrollView = scroll.GetComponent<UIScrollView>();
    }

    public System.Collections.IEnumerator UpdateBanner(
        System.Action<UnityEngine.Transform> bannerRefresh,
        int activeItemIndex)
    {
        // Waits one end of frame, lets the caller fill the grid, then sets the scrollbar. For
        // example, with cell height 100, index 3 and panel height 400, the offset of 300 does not
        // exceed 400, so the bar goes to 0.
        yield return new UnityEngine.WaitForEndOfFrame();

        bannerRefresh(this.bannerRootGrid.transform);

        // 初期化位置調整
        if (this.bannerScrollView.panel.height < this.bannerRootGrid.cellHeight * activeItemIndex)
        {
            this.bannerScrollView.verticalScrollBar.value =
                (this.bannerRootGrid.cellHeight * activeItemIndex) / this.bannerScrollView.panel.height;
        }
        else
        {
            this.bannerScrollView.verticalScrollBar.value = 0;
        }
        this.bannerScrollView.UpdatePosition();

        // NGUI本家のReposition()で指定したコールバックが帰ってこないので、
        // activeにして、位置調整をかける
        this.bannerRootGrid.enabled = true;
        // The grid is repositioned one frame after it is enabled.
        yield return new UnityEngine.WaitForEndOfFrame();
        this.bannerRootGrid.Reposition();
    }
}
