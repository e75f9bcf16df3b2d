/*
 * Turns four NGUI tab toggles into a class filter event. Start finds the toggles by fixed child
 * paths. On each change it plays a push sound and forwards the toggle state together with the
 * class that tab stands for. SerectTab drops changes that turn a toggle off, so subscribers to
 * OnSelectedTab hear only the newly selected class.
 */
using System;
using UnityEngine;
using LANRIVEX.Tables;

public class EnhanceSelectItemListSortTabComponent : MonoBehaviour
{
    private Action<eCLASS> OnSelectedTabAction;

    /// <summary>
    /// Subscribers receive the class of the selected tab; the first tab reports eCLASS.NONE.
    /// </summary>
    public event Action<eCLASS> OnSelectedTab
    {
        add { this.OnSelectedTabAction += value; }
        remove { this.OnSelectedTabAction -= value; }
    }

    void Awake()
    {
    }

    void Start()
    {
        var self = this.gameObject;
        EventDelegate.Add(self.FindChild("Grp_Bottom_Anim/Grp_tabs/Grp_tab0").GetComponent<UIToggle>().onChange, () =>
        {
			// The sound is skipped when the toggle is inactive or disabled, so those changes stay
			// silent but still reach SerectTab.
			if(UIToggle.current.isActiveAndEnabled){
				SoundTriggerComponent.PlaySound( SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE );
			}
            this.SerectTab(UIToggle.current.value, eCLASS.NONE);
        });
        EventDelegate.Add(self.FindChild("Grp_Bottom_Anim/Grp_tabs/Grp_tab1").GetComponent<UIToggle>().onChange, () =>
        {
			if(UIToggle.current.isActiveAndEnabled){
				SoundTriggerComponent.PlaySound( SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE );
			}
            this.SerectTab(UIToggle.current.value, eCLASS.KNIGHT);
        });
        EventDelegate.Add(self.FindChild("Grp_Bottom_Anim/Grp_tabs/Grp_tab2").GetComponent<UIToggle>().onChange, () =>
        {
			if(UIToggle.current.isActiveAndEnabled){
				SoundTriggerComponent.PlaySound( SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE );
			}
            this.SerectTab(UIToggle.current.value, eCLASS.HEALER);
        });
        EventDelegate.Add(self.FindChild("Grp_Bottom_Anim/Grp_tabs/Grp_tab3").GetComponent<UIToggle>().onChange, () =>
        {
			if(UIToggle.current.isActiveAndEnabled){
				SoundTriggerComponent.PlaySound( SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE );
			}
            this.SerectTab(UIToggle.current.value, eCLASS.HUNTER);
        });
    }
    
    void SerectTab(bool isSelect, eCLASS type)
    {
        // A change to false is a deselection; only the toggle turned on raises the event, so each
        // switch reports one class.
        if (isSelect == false)
        {
            return;
        }
        if (this.OnSelectedTabAction != null)
        {
            this.OnSelectedTabAction(type);
        }
    }
}
