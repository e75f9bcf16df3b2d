/*
 * Runs a two-button warning dialog. Awake finds the message label and the decide and return
 * buttons by child path and wires their clicks to OnOkButton and OnNoButton. Initialize clears the
 * message and stores the two callbacks, and SetDialog sets the text. A click with no stored
 * callback does nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// Item enhance warning dialog core.
/// </summary>
public class ItemEnhanceWarningDialogComponent : MonoBehaviour
{
    private UILabel label;
    private UIButton btnOK;
    private UIButton btnNO;
    private Action onOkButton;
    private Action onNoButton;
    
    private void Awake()
    {
        label = gameObject.FindChild("Grp_Bottom_Anim/Spr_Sale_Dialog/Lbl_WarningMessage").GetComponent<UILabel>();
        btnOK = gameObject.FindChild("Grp_Bottom_Anim/Spr_Sale_Dialog/Btn_Decide").GetComponent<UIButton>();
        btnNO = gameObject.FindChild("Grp_Bottom_Anim/Spr_Sale_Dialog/Btn_Return").GetComponent<UIButton>();
        EventDelegate.Add(this.btnOK.onClick, new EventDelegate.Callback(this.OnOkButton));
        EventDelegate.Add(this.btnNO.onClick, new EventDelegate.Callback(this.OnNoButton));
    }

    public void Initialize(Action onOk, Action onNo)
    {
        // Initialize must run after Awake, because it writes to the label that Awake looks up.
        this.label.text = string.Empty;
        this.onOkButton = onOk;
        this.onNoButton = onNo;
    }

    public void SetDialog(string text)
    {
        this.label.text = text;
    }

    public void OnOkButton()
    {
        if (null != this.onOkButton)
        {
            this.onOkButton();
        }
    }

    public void OnNoButton()
    {
        if (null != this.onNoButton)
        {
            this.onNoButton();
        }
    }

}
