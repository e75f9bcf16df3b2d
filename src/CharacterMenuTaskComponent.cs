/*
 * Drives the character menu screen: it collects tweens, buttons, the campaign balloon, a lock
 * overlay and a wait-collision blocker from the layout list, wires the equipment and jewel buttons
 * in Awake, and shows total battle power and the selected job. Initialize records the current
 * class and subscribes to the shared character equipment stream; each update refreshes the cached
 * character models, recomputes the total power and reruns OnChangeCharacter for the current class.
 * Character changes, from the swipe view or from that stream, update the job view and post a
 * message to CharacterMenuTask, as do the scene buttons and the recommended-equipment dialog.
 */
using UnityEngine;
using System;
using UniRx;

public class CharacterMenuTaskComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Keys for the tweens registered from tween0..tween2; PlayAnimation looks them up by these
    /// values.
    /// </summary>
    public enum eAnimationType
    {
        Open,
        Close,
        Powerup,
    }

    [SerializeField]
    private UIButton goEquipButton;
    [SerializeField]
    private UIButton goJewelButton;

    [SerializeField]
    private UILabel totalBattlePower;

    [SerializeField]
    private CharacterJobInfomationView jobInfomationView;

    [SerializeField]
    private CharacterMenuController characterMenuController;
    [SerializeField]
    private ChangeSwipeCharacterView swipeComponent;

    /// <summary>
    /// Set from the unlock0 object; shown while the basic feature buttons are disabled.
    /// </summary>
    private GameObject lockObjectNode;


    /// <summary>
    /// Filled with Add, so a repeated tween name in the layout throws, and PlayAnimation throws for
    /// a type that was never registered.
    /// </summary>
    System.Collections.Generic.Dictionary<eAnimationType, Art_UIPlayTweens> animations = new System.Collections.Generic.Dictionary<eAnimationType, Art_UIPlayTweens>();
    [SerializeField]
    public UIButton reccomendEquipButton;
    [SerializeField]
    public CharacterMenuCampaignComponent CampaigBaloonComponent;
    /// <summary>
    /// Class whose data is shown; replaced on each character change and reused whenever equipment
    /// data updates.
    /// </summary>
    LANRIVEX.Tables.eCLASS currentClasscode;
    private GameObject waitCollision;
    protected override void Awake()
    {
        base.Awake();
        // InitializeChangeSceneButtons and UpdateCampaignText dereference goEquipButton,
        // goJewelButton and CampaigBaloonComponent, so those must be assigned by the time
        // base.Awake returns.
        InitializeChangeSceneButtons();
        UpdateCampaignText();
        // Swiping to another character takes the same path as an equipment data update.
        swipeComponent.OnMove = OnChangeCharacter;
    }

    public void Initialize(LANRIVEX.Tables.eCLASS classcode)
    {
        currentClasscode = classcode;
        // AddTo ties the subscription to this component, so it is disposed when the component's
        // GameObject is destroyed.
        G.rpCharactersEquipmentInfo
            .Subscribe(characters =>
            {
                G.cachedObjectManager.RefreshMyCharacterModels(); // 装備の情報が更新されたのでキャッシュも更新
                UpdateTotalPower(characters);
                OnChangeCharacter(this.currentClasscode);
            })
            .AddTo(this);

        // Refreshed here as well, so MyCharacters is current before the swipe view receives its
        // models.
        G.cachedObjectManager.RefreshMyCharacterModels();

        swipeComponent.SetPlayerModel(G.cachedObjectManager.MyCharacters, this.currentClasscode);
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "tween0":
                animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween2":
                animations.Add(eAnimationType.Powerup, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "text0":
                // Serialized references take priority; the layout object is used only when the
                // field was left empty.
                if (totalBattlePower == null)
                {
                    totalBattlePower = obj.obj.GetComponent<UILabel>();
                }
                break;
            case "node0":
                CampaigBaloonComponent = obj.obj.GetComponent<CharacterMenuCampaignComponent>();
                break;
            case "button0":
                reccomendEquipButton = obj.obj.GetComponent<UIButton>();
                // The recommended-equipment button gets its click handler and push sound here
                // rather than in Awake.
                EventDelegate.Add(reccomendEquipButton.onClick, OnRecommendEquip);
                SoundTriggerComponent.AddSoundComponent(reccomendEquipButton.gameObject, SoundTriggerComponent.eSoundType.SE_PUSH);
                break;
            case "button1":
                // As with text0, a serialized button wins; the OK sound goes on whichever button
                // ends up assigned.
                if (goEquipButton == null)
                {
                    goEquipButton = obj.obj.GetComponent<UIButton>();
                }
                SoundTriggerComponent.AddSoundComponent(goEquipButton.gameObject, SoundTriggerComponent.eSoundType.SE_OK);
                break;
            case "button2":
                if (goJewelButton == null)
                {
                    goJewelButton = obj.obj.GetComponent<UIButton>();
                }
                SoundTriggerComponent.AddSoundComponent(goJewelButton.gameObject, SoundTriggerComponent.eSoundType.SE_OK);
                break;
            case "unlock0":
                lockObjectNode = obj.obj;
                break;
            case "collision1":
                waitCollision = obj.obj;
                break;
            default:
                break;
        }
    }

    public void SetWaitCollision(bool flag)
    {
        // waitCollision has no serialized fallback, so the layout must contain collision1 before
        // this is called.
        waitCollision.SetActive(flag);
    }

    void InitializeChangeSceneButtons()
    {
        EventDelegate.Add(goEquipButton.onClick, OnEquipSceneButton);
        EventDelegate.Add(goJewelButton.onClick, OnJewelSceneButton);
    }

    void OnEquipSceneButton()
    {
        // Navigation is left to CharacterMenuTask, which receives message 10005 with no payload;
        // the jewel button does the same with 10004.
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterMenuTask, 10005);
    }
    void OnJewelSceneButton()
    {
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterMenuTask, 10004);
    }

    /// <summary>
    /// 演出を再生する
    /// </summary>
    /// <param name="type"></param>
    public void PlayAnimation(eAnimationType type)
    {
        animations[type].Play();
    }

    /// <summary>
    /// 戦闘力更新
    /// </summary>
    public void UpdateTotalPower(System.Collections.Generic.List<CharacterInfoForEquipment> equips)
    {
        // The local total shadows the label field, so the label is reached through this.
        long totalBattlePower = UserInfo.CalculateTotalBattlePower(equips);
        this.totalBattlePower.text = totalBattlePower.ToString();
    }

    public void OnChangeCharacter(LANRIVEX.Tables.eCLASS type)
    {
        currentClasscode = type;
        // The second argument tells the view whether this class is the user's leader job.
        jobInfomationView.SetData(type,G.UserInfo.leaderJobCode == type);

        // The class is boxed as the payload of message 10012.
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterMenuTask, 10012, (object)type);
    }

    private void OnRecommendEquip()
    {
        LANRIVEX.Task.CommonBackOkWindowData data = new LANRIVEX.Task.CommonBackOkWindowData();
        data.text = G.stringsParamHolder.Param<string>(393336, 1);
        // OK posts message 10011 before closing the dialog; Back only closes it.
        data.onOk = () =>
        {
            G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterMenuTask, 10011);
            LANRIVEX.Task.CommonUITask.CloseModalDialog();
        };
        data.onBack = () =>
        {
            LANRIVEX.Task.CommonUITask.CloseModalDialog();
        };

        LANRIVEX.Task.CommonUITask.OpenModalDialog(data);
    }

    /// <summary>
    /// 進化/装備ボタン群の切り替え
    /// </summary>
    /// <param name="isEnable"></param>
    public void SetBasicFeatureButtonsEnable(bool isEnable)
    {
        goEquipButton.enabled = isEnable;
        // Both the UIButton and its Collider are switched, so a disabled button also has no
        // collider to be hit.
        goEquipButton.GetComponent<Collider>().enabled = isEnable;
        goJewelButton.enabled = isEnable;
        goJewelButton.GetComponent<Collider>().enabled = isEnable;
        characterMenuController.SetMenuButtonsEnable(isEnable);
        // The lock overlay is the inverse: visible exactly while the buttons are disabled.
        lockObjectNode.SetActive(!isEnable);
    }

    public void UpdateCampaignText()
    {
        // Each category without a campaign gives an empty string; the texts are passed in the
        // order Gem, ItemEnhance, ItemEvolve, followed by an empty fourth message.
        var campaigEquip = G.CampaignModel.GetCampaignInfoByCategory(CampaignModel.eCampaignCategory.Gem);
        var campaigEvolve = G.CampaignModel.GetCampaignInfoByCategory(CampaignModel.eCampaignCategory.ItemEnhance);
        var campaigEnhance = G.CampaignModel.GetCampaignInfoByCategory(CampaignModel.eCampaignCategory.ItemEvolve);

        var campaignEquipText = campaigEquip == null ? string.Empty : campaigEquip.GetCampaignText();
        var campaignEvolveText = campaigEvolve == null ? string.Empty : campaigEvolve.GetCampaignText();
        var campaignEnhanceText = campaigEnhance == null ? string.Empty : campaigEnhance.GetCampaignText();

        CampaigBaloonComponent.SetAppealMessage(campaignEquipText, campaignEvolveText, campaignEnhanceText, string.Empty);
    }
}
