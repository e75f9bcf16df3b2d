/*
 * Draws the screen shown while bundles are fetched: a progress bar with a percentage label, a
 * sprite naming the current stage, and a tips panel. SetupByGameObjectData builds the progress bar
 * on node0 and caches the other parts. Initialize hides the tips, and the caller then drives
 * UpdateProgress, UpdateProgressMessage and the tips methods as the download goes on.
 */
using UnityEngine;

/// <summary>
/// bundle取得する際の画面を描画するコンポーネント
/// </summary>
public class StartupBundleComponent : GameObjectListComponentBase
{
    public enum eDOWNLOAD_PROGRESS : byte
    {
        CHECKING,
        DOWNLOADING,
        COMPLETE
    }
    private UIProgressBar progressBar;   // プログレスバー
    private GameObject tipsRoot;             // tips表示用ルート
    private UILabel tips;                // チップス
    private UILabel percent;             // パーセント表示用ラベル
    private UISprite progressMessage;    // 処理ステート表示

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name) 
        {
            #region スイッチケース文
            case "node0":
                {
                    // The progress bar is added at runtime and uses the node's own widget as its
                    // fill; a background widget is attached only when a child named
                    // gage_downloadAll_bg exists.
                    progressBar = obj.obj.AddComponent<UIProgressBar>();
                    progressBar.fillDirection = UIProgressBar.FillDirection.LeftToRight;
                    progressBar.foregroundWidget = obj.obj.GetComponent<UIWidget>();
                    if (GameObjectExtensions.FindChild(obj.obj, "gage_downloadAll_bg") != null)
                    {
                        progressBar.backgroundWidget = GameObjectExtensions.FindChild(obj.obj, "gage_downloadAll_bg").GetComponent<UIWidget>();
                    }
                    break;
                }
            case "node1":
                {
                    tipsRoot = obj.obj;
                    break;
                }
            case "text0":
                {
                    tips = obj.obj.GetComponent<UILabel>();
                    break;
                }
            case "text1":
                {
                    percent = obj.obj.GetComponent<UILabel>();
                    break;
                }
            case "icon0":
                {
                    progressMessage = obj.obj.GetComponent<UISprite>();
                    break; 
                }
            #endregion
        }
    }

    /* 初期化 */
    public void Initialize()
    {
        //Tipsは最初は隠しておく
        HideTips();
    }

    /* 進捗更新 */
    public void UpdateProgress(int nowCount, int progressMax)
    {
        // Both counts are converted to float before dividing so the ratio is not truncated by
        // integer division.
        progressBar.value = (float)nowCount / (float)progressMax;
        // The percentage rounds up: 1 of 3 gives 0.333, then 33.3, shown as 34%.
        percent.text = Mathf.CeilToInt(progressBar.value * 100) + "%";
    }

    public void ShowTips()
    {
        // The tips root and the label are always toggled together.
        tipsRoot.SetActive(true);
        tips.enabled = true;
    }

    public void HideTips()
    {
        tipsRoot.SetActive(false);
        tips.enabled = false;
    }

    public void UpdateTips(string newTips)
    {
        tips.text = newTips;
    }

    public void UpdateProgressMessage(eDOWNLOAD_PROGRESS progress)
    {
        switch (progress)
        {
            case eDOWNLOAD_PROGRESS.CHECKING:
                progressMessage.spriteName = "txt_assetHint2";
                break;
            case eDOWNLOAD_PROGRESS.DOWNLOADING:
                progressMessage.spriteName = "txt_assetHint1";
                break;
            case eDOWNLOAD_PROGRESS.COMPLETE:
                progressMessage.spriteName = "txt_assetHint3";
                break;
            // Any other value leaves the current sprite unchanged.
            default:break;
        }
    }

}
