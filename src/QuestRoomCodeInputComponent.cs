/*
 * Runs a five-digit room code popup: a five-character input, a message label, an OK button, and
 * open and close tweens with a blocking collision object. Both the return key and OK left-pad the
 * value with zeros, and OK then passes the padded string to OnOk. Setup resets the field to five
 * zeros and must follow the child pass that caches the widgets.
 */
using System.Text;
using System;
using System.Collections.Generic;

public class QuestRoomCodeInputComponent : GameObjectListComponentBase
{
    private enum eANIMATION
    {
        OPEN, CLOSE,
    }
    
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    /// <summary>
    /// Used both as the input's character limit and as the target length for zero-padding.
    /// </summary>
    private const int RoomCodeDigitMax = 5;
    private UILabel messageLabel;
    private UIInput codeInput;
    private UnityEngine.GameObject collision;
    public Action<string> OnOk;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch(obj.name) {
            case "text0" :
                this.messageLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "input0" :
                this.codeInput = obj.obj.GetComponent<UIInput>();
                this.codeInput.characterLimit = RoomCodeDigitMax;
                this.codeInput.onReturnKey = UIInput.OnReturnKey.Default;
                // Keeps the entered code on a single line.
                this.codeInput.label.maxLineCount = 1;

                // Submitting with the return key only pads the value. Only the OK button reports
                // the code through OnOk.
                EventDelegate.Add(this.codeInput.onSubmit, this.onSubmit);
                break;
            case "button0" :
                UIButton okButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(okButton.onClick, this.ClickOk);
                break;
            case "tween0" :
                this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1" :
                this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "collision":
                this.collision = obj.obj;
                break;
            default:
                break;
        }
    }

    public void Setup()
    {
        this.messageLabel.text = G.stringsParamHolder.Param<string>(86553);

        // Placeholder and value both start as five zeros, so pressing OK without typing returns
        // "00000".
        this.codeInput.defaultText = "00000";
        this.codeInput.value = "00000";
    }

    public void Open()
    {
        this.collision.SetActive(true);
        this.anim[eANIMATION.OPEN].Play();
    }

    public void Close(Action onTweenEnd)
    {
        // The collision is hidden before the close tween, so input is no longer blocked while it
        // plays.
        this.collision.SetActive(false);
        this.anim[eANIMATION.CLOSE].Play(onTweenEnd);
    }

    private void ClickOk()
    {
        // Padding runs first so OnOk always receives a full-length value.
        this.onSubmit();
        if(this.OnOk != null){
            this.OnOk(this.codeInput.value);
        }
    }

    private void onSubmit()
    {
        // Inputs shorter than the full length are padded with leading zeros, for example "7"
        // becomes "00007" and "123" becomes "00123".
        if(codeInput.value.Length < RoomCodeDigitMax){
            StringBuilder code = new StringBuilder();
            // The loop bound is read from the unchanged value, which is written only after the
            // loop. An empty value gets five zeros, and a five-character value skips this block.
            for(int i=0; i<RoomCodeDigitMax - codeInput.value.Length; i++){
                code.Append("0");
            }
            code.Append(codeInput.value);
            codeInput.value = code.ToString();
        }
    }
}
