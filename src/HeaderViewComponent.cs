/*
 * Drives the top header bar: player name, level, stone and gold, stamina with a countdown to the
 * next point, and experience with gauges. SetupByGameObjectData binds the named child widgets.
 * Start then subscribes the labels and gauges to reactive values on G.UserInfo, ties each
 * subscription to this component's lifetime through AddTo, and starts a one-second timer that
 * counts stamina recovery locally. Refresh supplies the interval and next grant time that the
 * timer reads, and applies the menu unlock state.
 */
using System;
using UnityEngine;
using UniRx;
using LANRIVEX.Task;
using LANRIVEX.Api;
using LANRIVEX.Tables;

public class HeaderViewComponent : GameObjectListComponentBase
{
    private UILabel nameLabel;
    private UILabel levelLabel;
    public UILabel stoneLabel;
    public UILabel goldLabel;
    public UILabel staminaLabel;
    public UILabel staminaTimeLabel;
    private UISprite staminaGauge;
    public UILabel expLabel;
    private UISprite expGauge;
    public UIButton menuButton;
    public OptionTopComponent optionMenuComponent;
    public UIButton returnButton;
    GameObject lockObjectNode;

    /// <summary>
    /// Unix time, in seconds, at which the next stamina point is granted; Refresh sets it one recovery
    /// time after the user's last stamina update.
    /// </summary>
    uint nextUpdateTime = 0;
    /// <summary>
    /// Seconds between stamina points; Refresh replaces this default with the configured recovery
    /// time.
    /// </summary>
    uint staminaUpdateTime = 180;

    /// <summary>
    /// One task instance is reused: OnMenuButton adds it to the scheduler and
    /// ResetOptionMenuSettings releases it.
    /// </summary>
    OptionTask optionTask = new OptionTask();
    LANRIVEX.Api.ApiInventoryMessages api = null;

    public UISprite newIcon;
    private UILabel newIconLabel;
    Color staminaDefaultColor;
    /// <summary>
    /// Hex colour strings built in Start for NGUI inline colour tags, used when stamina exceeds its
    /// maximum.
    /// </summary>
    string staminaOverLabelColorFormat;
    string staminaDefaultLabelColorFormat;
    public void Hide(bool isHide)
    {
        this.gameObject.SetActive(!isHide);
    }
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "name":
                nameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "stamina_gauge":
                staminaGauge = obj.obj.GetComponent<UISprite>();
                break;
            case "text1":
                levelLabel = obj.obj.GetComponent<UILabel>();
                // The level label follows rpLevel from the moment it is bound, without waiting for
                // Start.
                G.UserInfo.rpLevel.Subscribe(level => { levelLabel.text = level.ToString(); }).AddTo(this);
                break;
            case "text3":
                staminaLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text4":
                staminaTimeLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text2":
                expLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "node2":
                expGauge = obj.obj.GetComponent<UISprite>();
                break;
            case "stone":
                stoneLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "gold":
                goldLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "menu_btn":
                menuButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(menuButton.onClick, OnMenuButton);
                break;
            case "button1":
                returnButton = obj.obj.GetComponent<UIButton>();
                break;
            case "node4":
                newIcon = obj.obj.GetComponent<UISprite>();
                NGUITools.SetActive(newIcon.gameObject, false);
                break;
            case "text5":
                newIconLabel = obj.obj.GetComponent<UILabel>();
                newIconLabel.text = "!";
                break;
            case "unlock0":
                lockObjectNode = obj.obj;
                break;
        }
    }

    void Start()
    {
        // Requires a scene object named ArtParams that carries Art_GParams; colours missing from
        // its list fall back to white.
        var artParam = GameObject.Find("ArtParams").GetComponent<Art_GParams>();
        this.staminaDefaultColor = GetArtParamOtherColor(artParam, "SUTAMINA_DEFAULT");
        this.staminaOverLabelColorFormat = ColorToLabelColorFormat(GetArtParamOtherColor(artParam, "SUTAMINA_ALERT"));
        this.staminaDefaultLabelColorFormat = ColorToLabelColorFormat(this.staminaDefaultColor);
        G.UserInfo.rpStamina.Subscribe(stamina =>
        {
            UpdateStaminaText(stamina, G.UserInfo.maxStamina);
            // A zero maximum yields an empty gauge instead of dividing by zero; e.g. 30 of 120
            // stamina gives 0.25.
            staminaGauge.fillAmount = G.UserInfo.maxStamina != 0 ? (float)G.UserInfo.stamina / G.UserInfo.maxStamina : 0f;
        }).AddTo(this);
        G.UserInfo.rpMaxStamina.Subscribe(max =>
        {
            UpdateStaminaText(G.UserInfo.stamina, max);
            staminaGauge.fillAmount = G.UserInfo.maxStamina != 0 ? (float)G.UserInfo.stamina / G.UserInfo.maxStamina : 0f;
        }).AddTo(this);
        G.UserInfo.rpStone.Select(stone => stone.GetTotalStone().ToString()).Subscribe(stone =>
        {
            stoneLabel.text = stone;
        }).AddTo(this);
        G.UserInfo.rpGold.Select(x => x.ToString()).Subscribe(x =>
        {
            goldLabel.text = x;
        }).AddTo(this);
        G.UserInfo.rpCurrentExp.Subscribe(_ =>
        {
            expLabel.text = G.UserInfo.exp + "/" + G.UserInfo.nextExp;
            // Same zero guard as the stamina gauge, with the experience needed for the next level
            // as the divisor.
            expGauge.fillAmount = G.UserInfo.nextExp != 0 ? (float)G.UserInfo.exp / G.UserInfo.nextExp : 0f;
        }).AddTo(this);
        G.UserInfo.rpNextExp.Subscribe(_ =>
        {
            expLabel.text = G.UserInfo.exp + "/" + G.UserInfo.nextExp;
            expGauge.fillAmount = G.UserInfo.nextExp != 0 ? (float)G.UserInfo.exp / G.UserInfo.nextExp : 0f;
        }).AddTo(this);

        // Every second, while stamina is below maximum, compares the next grant time with now.
        // Within one second it adds a stamina point and moves the grant time forward one interval;
        // otherwise it shows the time left. At or above maximum the countdown is cleared.
        Observable.Interval(TimeSpan.FromSeconds(1.0f)).Subscribe(_ =>
        {
            var userInfo = G.UserInfo;
            if (userInfo.stamina < userInfo.maxStamina)
            {
                var sub = nextUpdateTime.UnixTimeToDateTime() - System.DateTime.Now;
                if (sub.TotalSeconds <= 1.0f)
                {
                    G.UserInfo.stamina += 1;
                    // Advancing from the previous grant time rather than from now keeps the
                    // schedule fixed; e.g. with 180 s and a grant due at T, the next is due at
                    // T+180.
                    nextUpdateTime = nextUpdateTime.UnixTimeToDateTime().AddSeconds(staminaUpdateTime).GetUnixTimeTotalSeconds();
                    staminaTimeLabel.text = "0:00";
                }
                else
                {
                    // The remaining span becomes a DateTime only so it can be formatted; 95
                    // seconds left shows as 1:35.
                    System.DateTime dateTime = new System.DateTime(sub.Ticks);
                    staminaTimeLabel.text = dateTime.ToString("m:ss");
                }
                staminaLabel.UpdateNGUIText();
            }
            else
            {
                staminaTimeLabel.text = string.Empty;
                staminaLabel.UpdateNGUIText();
            }
        }).AddTo(this);
    }
    /// <summary>
    /// メッセージ取得 メール未読判定が目的
    /// </summary>
    public void GetNewMessageAlert()
    {
        var apiInventoryMessages = new ApiInventoryMessages();
        apiInventoryMessages.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiGetMessagesComplete, null);
        WebRequestManager.WebRequest(apiInventoryMessages);
    }

    /// <summary>
    /// Completion callback of the request built in GetNewMessageAlert; it keeps the response in api
    /// and logs the message count.
    /// </summary>
    void ApiGetMessagesComplete(LANRIVEX.Api.ApiBase data)
    {
        api = (LANRIVEX.Api.ApiInventoryMessages)data;
        TriLogger.Log(api.ApiResponse.Value.Messages.Count);
    }

    public void Refresh()
    {        
        // The interval is read first because the next grant time is derived from it; e.g. a last
        // update of 1000 and an interval of 180 give 1180.
        staminaUpdateTime = G.configParamHolder.Param<uint>(ConfigParamHolder.eParmeterIndex.STAMINA_RECOVERY_TIME);
        nextUpdateTime = G.UserInfo.staminaLastUpdateTime + staminaUpdateTime;
        // While the header menu feature is locked, the lock overlay shows and the menu button's
        // collider is off, so the button cannot be tapped.
        lockObjectNode.SetActive(!G.RestrictionFeature.IsUnlockHeaderMenuFeature);
        menuButton.GetComponent<Collider>().enabled = G.RestrictionFeature.IsUnlockHeaderMenuFeature;
    }

    public void SetUserName(string name)
    {
        nameLabel.text = name;
    }
    /// <summary>
    /// 設定メニューを開く
    /// </summary>
    public void OnMenuButton()
    {
        // If the option task is already scheduled it is only told to open its top menu. Otherwise
        // the open message is sent first and the task is then added to the scheduler.
        if (G.taskScheduler.IsTask(TaskType.OptionTask))
        {
            G.audioManager.PlaySE(1001);
            G.taskScheduler.PostMessage(TaskType.OptionTask, OptionTask.MessageID_OpenTopMenu, null);
        }
        else
        {
            G.taskScheduler.SendMessage(TaskType.OptionTask, OptionTask.MessageID_OpenTopMenu, true);
            G.audioManager.PlaySE(1000);
            G.taskScheduler.AddTask(optionTask, 50);
        }
    }

    public void ResetOptionMenuSettings()
    {
        if (G.taskScheduler.IsTask(TaskType.OptionTask))
        {
            // The task is released only when it is scheduled; the close message is sent either
            // way.
            G.taskScheduler.ReleaseTask(optionTask);
        }
        G.taskScheduler.SendMessage(TaskType.OptionTask, OptionTask.MessageID_CloseTopMenu, false);
    }
    /// <summary>
    /// ArtParamのOtherColorリストからnameで指定した色を取得する
    /// </summary>
    /// <param name="artparams"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    private Color GetArtParamOtherColor(Art_GParams artparams, string name)
    {
        for (var i = 0; i < artparams.OtherColor.Length; i++)
        {
            if (artparams.OtherColor[i].name == name)
            {
                return artparams.OtherColor[i].color;
            }
        }
        return Color.white;
    }
    private string ColorToLabelColorFormat(Color color)
    {
        // Scales each 0–1 channel to a byte and writes six hex digits, dropping alpha; e.g. (1,
        // 0.5, 0) gives ff7f00, since 127.5 truncates to 127.
        var r = (byte)((color.r) * 255);
        var g = (byte)((color.g) * 255);
        var b = (byte)((color.b) * 255);
        return string.Format("{0:x2}{1:x2}{2:x2}", r, g, b);
    }
    private void UpdateStaminaText(ushort now, ushort max)
    {
        // Above maximum, the label's own colour is white so the inline tags show unchanged. The
        // current value takes the alert colour, and the slash and maximum take the default colour;
        // e.g. 130 over 120.
        if (now > max)
        {
            this.staminaLabel.color = Color.white;
            this.staminaLabel.text = string.Format("[{0}]{2}[-][{1}]/{3}[-]", this.staminaOverLabelColorFormat, this.staminaDefaultLabelColorFormat, now, max);
        }
        else
        {
            staminaLabel.color = staminaDefaultColor;
            staminaLabel.text = now + "/" + max;
        }
        staminaLabel.UpdateNGUIText();
    }

    public void SetNoticeIcon(bool isActive)
    {       
        NGUITools.SetActive(this.newIcon.gameObject, isActive);
    }
}
