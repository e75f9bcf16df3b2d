/*
 * Runs a modal web page panel. Setup collects the title label, a WebViewController added to the
 * web view object, the open and close tweens, a background collider and the OK button with its
 * sprite. Open sets the title and button sprite, stores an optional close callback, enables the
 * background collider and plays the open tween, and passes the URL to the web view in the tween's
 * callback. Close, called from code or the OK button, closes the web view and plays the close
 * tween. When that tween calls back, the collider is disabled and the stored callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;

public class CommonWebViewComponent : GameObjectListComponentBase
{
    public enum eAnimationType
    {
        Open,
        Close,
    }
    public Dictionary<eAnimationType, Art_UIPlayTweens> m_animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    WebViewController webViewArea = null;
    BoxCollider modalBgCollision = null;
    public UILabel titleLabel = null;
    UISprite okButtonSprite = null;
    UIButton okButton = null;

    Action onClosedEnd = null;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "text0":
                titleLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "webview":
                webViewArea = obj.obj.AddComponent<WebViewController>();
                break;
            case "tween0":
                m_animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                m_animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "collision":
                modalBgCollision = obj.obj.GetComponent<BoxCollider>();
                break;
            case "icon0":
                okButtonSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "button0":
                okButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(okButton.onClick, new EventDelegate.Callback(PushClose));
                break;
        }
    }
    /// <summary>
    /// Uses the caller's title with the button sprite for eWEBVIEW_MODE.None, which is
    /// "txt_normal_ok", and no close callback.
    /// </summary>
    public void Open(string title, string url)
    {
        Open(title, url, GetSpriteName(eWEBVIEW_MODE.None), null);
    }
    public void Open(eWEBVIEW_MODE mode, string url, System.Action onClosedEnd)
    {
        Open(GetTitleText(mode), url, GetSpriteName(mode), onClosedEnd);
    }
    void Open(string title, string url, string buttonTextSpriteName, System.Action onClosedEnd)
    {
        titleLabel.text = title;
        okButtonSprite.spriteName = buttonTextSpriteName;
        this.onClosedEnd = onClosedEnd;

        m_animations[eAnimationType.Open].Play(() =>
        {
            webViewArea.Open(url);
        });
        NGUITools.SetActive(modalBgCollision.gameObject, true);
        // IsOpen is set right away, not when the tween ends, so CommonUIComponent rejects a second
        // open even while the open animation is playing.
        IsOpen = true;
    }
    public bool IsOpen { get; private set; }

    /// <summary>
    /// Modes with no case here, such as None, get an empty title.
    /// </summary>
    string GetTitleText(eWEBVIEW_MODE currentMenuState)
    {
        switch (currentMenuState)
        {
            case eWEBVIEW_MODE.Infomation:
                return G.stringsParamHolder.Param<string>(334681, 1);
            case eWEBVIEW_MODE.Inquiry:
                return G.stringsParamHolder.Param<string>(334683, 1);
            case eWEBVIEW_MODE.Help:
                return G.stringsParamHolder.Param<string>(334682, 1);
            case eWEBVIEW_MODE.ServiceAgreement:
                return G.stringsParamHolder.Param<string>(327781, 1);
            case eWEBVIEW_MODE.Legalissue:
                return G.stringsParamHolder.Param<string>(328298, 1);
        }
        return string.Empty;
    }
    string GetSpriteName(eWEBVIEW_MODE targetWebPage)
    {
        // Inquiry and ServiceAgreement show the back text sprite, and every other mode shows the
        // OK one.
        switch (targetWebPage)
        {
            case eWEBVIEW_MODE.Inquiry:
            case eWEBVIEW_MODE.ServiceAgreement:
                return "txt_normal_back";
            default:
                return "txt_normal_ok";
        }
    }
    void PushClose()
    {
        G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
        Close();
    }
    public void Close()
    {
        // The web view is closed before the close tween starts, so the page is already gone while
        // the panel animates out. IsOpen drops to false at the same moment.
        webViewArea.Close();

        m_animations[eAnimationType.Close].Play(() =>
        {
            OnCloseAnimationFinished();
        });
        IsOpen = false;
    }

    void OnCloseAnimationFinished()
    {
        NGUITools.SetActive(modalBgCollision.gameObject, false);
        // The callback is cleared before it runs so it fires only once per open.
        if (onClosedEnd != null)
        {
            Action callback = onClosedEnd;
            onClosedEnd = null;
            callback();
        }
    }
}
