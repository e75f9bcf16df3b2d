/*
 * Gives one entry point for shared popups. SetupByGameObjectData adds a new component to each
 * known child object by name and keeps a reference to it, and each public Open or Close method
 * forwards to the matching component. Two separate CommonModalWindowComponent instances serve the
 * common and system modals, and two CommonWebViewComponent instances serve the normal and
 * full-size web views. A field stays null until its child object has gone through setup, so
 * calling the matching method before then throws.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Tables;
public class CommonUIComponent : GameObjectListComponentBase
{
    private CommonItemDetailComponent itemDetail = null;

    CommonModalWindowComponent modalWindow = null;
    CommonModalWindowComponent systemWindow = null;
    CommonModalStoneComponent stoneWindow = null;
    CommonSKillDetailComponent skillDetail = null;
    CommonItemSocketDetailPanelComponent jewelSocketDetail = null;

    private CommonWebViewComponent normalWebView = null;
    private CommonWebViewComponent fullWebView = null;
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "common_text modal":
                modalWindow = obj.obj.AddComponent<CommonModalWindowComponent>();
                break;
            case "system_modal":
                systemWindow = obj.obj.AddComponent<CommonModalWindowComponent>();
                break;
            case "dia_modal":
                stoneWindow = obj.obj.AddComponent<CommonModalStoneComponent>();
                break;
            case "skill_detail_modal":
                skillDetail = obj.obj.AddComponent<CommonSKillDetailComponent>();
                break;
            case "item_detail":
                itemDetail = obj.obj.AddComponent<CommonItemDetailComponent>();
                break;
            case "gem_detail_simple":
                jewelSocketDetail = obj.obj.AddComponent<CommonItemSocketDetailPanelComponent>();
                break;
            case "webviewNormal modal":
                normalWebView = obj.obj.AddComponent<CommonWebViewComponent>();
                break;
            case "webviewFull modal":
                fullWebView = obj.obj.AddComponent<CommonWebViewComponent>();
                break;
        }
    }
    public void OpenItemDetail(ItemInfo info)
    {
        // The item data is set first, then the open tween plays. CloseItemDetail only plays the
        // close tween and does not clear the data.
        itemDetail.SetData(info);
        itemDetail.PlayAnimation(CommonItemDetailComponent.eAnimationType.Open);
    }
    public void CloseItemDetail()
    {
        itemDetail.PlayAnimation(CommonItemDetailComponent.eAnimationType.Close);
    }
    public void OpenCommonModalWindow(CommonModalWindowData data)
    {
        modalWindow.Open(data);
    }
    public void CloseCommonModalWindow(System.Action onTweenEnd)
    {
        modalWindow.Close(onTweenEnd);
    }
    public void OpenSystemModalWindow(CommonModalWindowData data)
    {
        systemWindow.Open(data);
    }
    public void CloseSystemModalWindow(System.Action onTweenEnd)
    {
        systemWindow.Close(onTweenEnd);
    }

    /// <summary>
    /// Both web view entry points use this. If that view still reports IsOpen, the request is
    /// dropped and logged with its URL, so the earlier onClosedEnd callback is kept. IsOpen turns
    /// false as soon as Close starts, so a new open can begin while the close tween is still
    /// running.
    /// </summary>
    private void OpenWebView(CommonWebViewComponent webview, eWEBVIEW_MODE mode, string url, System.Action onClosedEnd)
    {
        if (!webview.IsOpen)
        {
            webview.Open(mode, url, onClosedEnd);
        }
        else
        {
            TriLogger.LogError("webview duplicate open request : " + url);
        }
    }

    public void OpenNormalWebView(eWEBVIEW_MODE mode, string url, System.Action onClosedEnd)
    {
        OpenWebView(normalWebView, mode, url, onClosedEnd);
    }

    public void CloseNormalWebView()
    {
        normalWebView.Close();
    }

    public void OpenFullSizeWebView(eWEBVIEW_MODE mode, string url, System.Action onClosedEnd)
    {
        OpenWebView(fullWebView, mode, url, onClosedEnd);
    }

    public void CloseFullSizeWebView()
    {
        fullWebView.Close();
    }

    public void OpenSkillDetail(LANRIVEX.Tables.Skill master, byte level)
    {
        skillDetail.Open(master, level);
    }
    public void CloseSkillDetail()
    {
        skillDetail.Close();
    }

    public void OpenJewelSocketDetail(ItemInfo info)
    {
        // Item info must be set before Open is called.
        jewelSocketDetail.SetItemInfo(info);
        jewelSocketDetail.Open();
    }
    public void CloseJewelSocketDetail()
    {
        jewelSocketDetail.Close();
    }

    public void OpenCommonModalStoneWindow(CommonModalWindowData data)
    {
        stoneWindow.Open(data);
    }

    public void CloseCommonModalStoneWindow()
    {
        // Passes null as the close callback. The other modal close methods take their callback
        // from the caller.
        stoneWindow.Close(null);
    }
}
