/*
 * Drives a modal dialog with a title, a message and a row of one, two or three buttons, built from
 * named child objects that the base list component passes in one by one. SetupByGameObjectData
 * caches the labels, the background collider and the open and close tweens, and
 * InitializeAfterSetupGameObjectList then builds all three button groups. Open fills the texts and
 * hands one settings list to every group, so only the group whose button count matches stays
 * visible. A tapped button plays its sound, then runs its action or, without one, plays the close
 * tween and hides the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonModalWindowComponent : GameObjectListComponentBase
{
    protected UILabel titleLabel;
    protected UILabel messageLabel;
    protected BoxCollider backCollision;

    /// <summary>
    /// Replaced by the result of MakeButtons once the object list is set up; until then it is
    /// empty, so Open does no button setup.
    /// </summary>
    protected Dictionary<eBUTTONTYPE, ButtonContents> buttonContents = new Dictionary<eBUTTONTYPE, ButtonContents>();
    /// <summary>
    /// Filled only from the tween0 and tween1 children; Dictionary.Add throws if either name
    /// arrives twice.
    /// </summary>
    protected Dictionary<eModalAnimationType, Art_UIPlayTweens> playTweens = new Dictionary<eModalAnimationType, Art_UIPlayTweens>();

    protected enum eBUTTONTYPE : byte
    {
        SINGLE = 1,
        DOUBLE = 2,
        TRIPLE = 3,
    }

    public enum eModalAnimationType : byte
    {
        Open = 1,
        Close = 2,
    }

    /// <summary>
    /// The window starts hidden and is shown only through Open.
    /// </summary>
    protected void Start()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called once per named child; names not matched here are ignored.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "text0":
                titleLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                messageLabel = obj.obj.GetComponent<UILabel>();
                break;

            case "node0":
                backCollision = obj.obj.GetComponent<BoxCollider>();
                break;

            case "tween0":
                playTweens.Add(eModalAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                playTweens.Add(eModalAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            default:
                break;

        }
    }

    /// <summary>
    /// Each group root holds as many buttons as its count, so a settings list of length n can only
    /// be shown by the group with n buttons.
    /// </summary>
    protected virtual Dictionary<eBUTTONTYPE, ButtonContents> MakeButtons()
    {
        var objectList = CurrentGameObjectList;
        Dictionary<eBUTTONTYPE, ButtonContents> contents = new Dictionary<eBUTTONTYPE, ButtonContents>();

        contents.Add(eBUTTONTYPE.SINGLE, AttachButtonContents(objectList.FindByName("list0"), 1, OnTapButton));
        contents.Add(eBUTTONTYPE.DOUBLE, AttachButtonContents(objectList.FindByName("list1"), 2, OnTapButton));
        contents.Add(eBUTTONTYPE.TRIPLE, AttachButtonContents(objectList.FindByName("list2"), 3, OnTapButton));

        return contents;
    }

    /// <summary>
    /// Child names are indexed from zero, so buttonCount 2 looks up button0, icon0, text0, then
    /// button1, icon1, text1 inside the root's own object list.
    /// </summary>
    protected ButtonContents AttachButtonContents(GameObject root, int buttonCount, System.Action<ButtonContent> onTapButton)
    {
        Art_GameObjectList artList = root.GetComponent<Art_GameObjectList>();

        List<ButtonContent> buttons = new List<ButtonContent>();
        for (int i = 0; i < buttonCount; i++)
        {
            buttons.Add(new ButtonContent(artList.FindByName("button" + i), artList.FindByName("icon" + i), artList.FindByName("text" + i), onTapButton));
        }

        return new ButtonContents(root, buttons);
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        buttonContents = MakeButtons();
    }


    /// <summary>
    /// Expects setup to have run, since the labels, collider and open tween are used without null
    /// checks.
    /// </summary>
    public virtual void Open(LANRIVEX.Task.CommonModalWindowData data)
    {
        this.gameObject.SetActive(true);

        titleLabel.text = data.title;
        // The color code is put in front of the message so the text is drawn in that color.
        messageLabel.text = G.ArtParams.FindOtherColorData("DIALOG_DEFALUT").ToNGUILabelColorCode + data.text;

        backCollision.gameObject.SetActive(true);

        // For example, with two settings only the DOUBLE group matches and is shown, while the
        // SINGLE and TRIPLE groups are hidden and left unchanged.
        foreach (var item in buttonContents) { item.Value.Setup(data.ButtonSettings); }

        Play(eModalAnimationType.Open);
    }

    /// <summary>
    /// The background collider is turned off before the tween starts, while the window stays active
    /// until the tween ends; the callback runs after it is hidden.
    /// </summary>
    public void Close(System.Action onTweenEnd)
    {
        backCollision.gameObject.SetActive(false);

        Play(eModalAnimationType.Close, () =>
        {
            this.gameObject.SetActive(false);

            if (onTweenEnd != null)
            {
                onTweenEnd();
            }
        });
    }

    /// <summary>
    /// Hides at once, without playing the close tween.
    /// </summary>
    public void DeactivateModalWindow()
    {
        backCollision.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Throws KeyNotFoundException if no tween was registered for that type.
    /// </summary>
    public void Play(eModalAnimationType type, System.Action onComplete)
    {
        playTweens[type].Play(onComplete);
    }

    public void Play(eModalAnimationType type)
    {
        Play(type, null);
    }

    /// <summary>
    /// A button with no action falls back to closing: the close tween plays, then the window and
    /// its background collider are turned off.
    /// </summary>
    private void OnTapButton(ButtonContent content)
    {
        G.audioManager.PlaySE(content.seId, eSOUNDPRIORITY.SYSTEM_SE);
        if (content.buttonClick != null) content.buttonClick();
        else Play(eModalAnimationType.Close, DeactivateModalWindow);
    }


    /// <summary>
    /// Links one UI button to its label, sound and per-open action; the click handler is added
    /// once, and only the caption, sound and action change on each Setup.
    /// </summary>
    protected class ButtonContent
    {
        public UIButton button;
        public UILabel label;

        public System.Action<ButtonContent> bridgeAction;
        public System.Action buttonClick;

        public ushort seId;

        public ButtonContent(GameObject _button, GameObject _captionSprite, GameObject _captionLabel, System.Action<ButtonContent> _bridgeAction)
        {
            this.button = _button.GetComponent<UIButton>();
            this.label = _captionLabel.GetComponent<UILabel>();

            this.bridgeAction = _bridgeAction;

            // The icon may be missing; when present it is always hidden.
            if (_captionSprite != null) _captionSprite.SetActive(false);

            // Clicks are forwarded with this instance so the owner can read its seId and
            // buttonClick.
            EventDelegate.Add(this.button.onClick, onClick);
        }

        private void onClick()
        {
            bridgeAction(this);
        }


        /// <summary>
        /// A null action makes the tap fall back to the window's own close behavior.
        /// </summary>
        public void Setup(LANRIVEX.Task.CommonModalWindowData.ButtonSetting setting)
        {
            SetCaption(setting.caption);
            buttonClick = setting.action;
        }

        private void SetCaption(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION caption)
        {
            // 見た目
            label.text = GetCaptionLabel(caption);
            // SE
            seId = GetCaptionSE(caption);
        }

        /// <summary>
        /// Looks up caption text through the string table; a caption not listed here yields an
        /// empty label.
        /// </summary>
        private string GetCaptionLabel(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION caption)
        {
            switch (caption)
            {
                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.back: return LANRIVEX.Tables.String.ConvertString(720899u);
                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.close: return LANRIVEX.Tables.String.ConvertString(720900u);
                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.shop: return LANRIVEX.Tables.String.ConvertString(720901u);

                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.open_infopage: return LANRIVEX.Tables.String.ConvertString(720906u);

                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.newPlay: return LANRIVEX.Tables.String.ConvertString(720903u);
                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.normal_dataTransfer: return LANRIVEX.Tables.String.ConvertString(720909u);

                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.title: return LANRIVEX.Tables.String.ConvertString(720904u);

                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.retry: return LANRIVEX.Tables.String.ConvertString(720905u);
                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.enhance: return LANRIVEX.Tables.String.ConvertString(720907u);
                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.sale: return LANRIVEX.Tables.String.ConvertString(720911u);
                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.jewel: return LANRIVEX.Tables.String.ConvertString(720910u);
                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.equip: return LANRIVEX.Tables.String.ConvertString(720908u);

                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.ok: return LANRIVEX.Tables.String.ConvertString(720914u);

                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.serviceMessage: return LANRIVEX.Tables.String.ConvertString(327986u);

                case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.inventoryReleased: return LANRIVEX.Tables.String.ConvertString(720902u);
            }

            return string.Empty;
        }

        /// <summary>
        /// ok and back each get their own sound id, and every other caption shares 1002.
        /// </summary>
        private ushort GetCaptionSE(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION caption)
        {
            if (caption == LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.ok) return 1000;
            if (caption == LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.back) return 1001;

            return 1002;
        }

        /// <summary>
        /// Adds a handler beside the forwarding one, so both run on a click.
        /// </summary>
        public void LinkClick(EventDelegate.Callback onClick)
        {
            EventDelegate.Add(this.button.onClick, onClick);
        }

    }

    protected class ButtonContents
    {
        private GameObject root;
        private List<ButtonContent> buttonContents = new List<ButtonContent>();


        public ButtonContents(GameObject _root, List<ButtonContent> _contents)
        {
            root = _root;
            buttonContents = _contents;
        }


        /// <summary>
        /// Shows the group only when the settings count equals its button count; on a mismatch it
        /// is hidden and its buttons keep their earlier captions and actions.
        /// </summary>
        public void Setup(List<LANRIVEX.Task.CommonModalWindowData.ButtonSetting> settings)
        {
            root.SetActive(buttonContents.Count == settings.Count);

            if (buttonContents.Count == settings.Count)
            {
                for (int i = 0; i < buttonContents.Count; i++)
                {
                    buttonContents[i].Setup(settings[i]);
                }
            }
        }
    }
}
