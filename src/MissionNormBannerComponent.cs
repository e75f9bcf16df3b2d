/*
 * Shows one norm banner with a reward icon, a title, a progress count and a crown whose sprite
 * marks whether the mission is done. Named children are bound in SetupByGameObjectData, and
 * InitializeAfterSetupGameObjectList then supplies a progress root if none was bound. Open takes
 * either a live ActiveMasterMission or a bare mission table row; the table form always shows the
 * mission as not yet done. PlayClearAnimation turns the crown on when its tween ends.
 */
using System;
using UnityEngine;
using LANRIVEX;

public class MissionNormBannerComponent : GameObjectListComponentBase
{
    private MultipleItemIconComponent itemIconComponent = null;
    private UILabel titleLabel = null;
    private UILabel progressLabel = null;
    private GameObject progressRoot = null;
	private UISprite crownSprite = null;
	private Art_UIPlayTweens instantclearAnim = null;
	private Art_UIPlayTweens clearAnim = null;

    protected override void SetupByGameObjectData(GameObjectData obj) {
        switch ( obj.name ){
        case "node0":
            AttachItemIcon(obj.obj);
            break;
        case "node1":
            progressRoot = obj.obj;
            break;
        case "Lbl_name":
            titleLabel = obj.obj.GetComponent<UILabel>();
            break;
        case "Lbl_count":
            progressLabel = obj.obj.GetComponent<UILabel>();
            break;
        case "icon0":
            crownSprite = obj.obj.GetComponent<UISprite>();
            break;
        case "tween1":
            instantclearAnim = obj.obj.GetComponent<Art_UIPlayTweens>();
            break;
        case "tween2":
            clearAnim = obj.obj.GetComponent<Art_UIPlayTweens>();
            break;
        }
    }
    protected override void InitializeAfterSetupGameObjectList()
    {
        // Without a node1 child, the progress label's parent serves as the row that is shown or
        // hidden.
        if (progressRoot == null) {
            progressRoot = progressLabel.transform.parent.gameObject;
        }
    }

    private void AttachItemIcon(GameObject iconRootTr)
	{
        itemIconComponent = iconRootTr.AddComponent<MultipleItemIconComponent>();
    }

    public void Open(LANRIVEX.Api.ActiveMasterMission data)
    {
        gameObject.SetActive(true);
        UpdateItemIcon(data.Master);
        titleLabel.text = data.Master.title;
        progressRoot.SetActive(data.Master.IsProgressShow());
        if (data.Master.IsProgressShow()) {
            progressLabel.text = string.Format("{0}/{1}", data.Progress.Current, data.Progress.Target);
        }

        // REWORD_RECEIVED lights the crown and INPROGRESS dims it; any other status, such as
        // CLEARED, leaves the crown sprite as it was.
        if (data.Status == LANRIVEX.Api.ActiveMasterMission.eSTATUS.REWORD_RECEIVED) {
            SetCleard();
        } else if (data.Status == LANRIVEX.Api.ActiveMasterMission.eSTATUS.INPROGRESS) {
            SetInprogress();
        }
    }

    public void Open(LANRIVEX.Tables.Mission data)
    {
        gameObject.SetActive(true);
        UpdateItemIcon( data );
        titleLabel.text = data.title;
        progressRoot.SetActive(data.IsProgressShow());
        if (data.IsProgressShow()) {
            // The count starts at zero against reward_amount: an amount of 5 shows 0/5.
            progressLabel.text = string.Format("0/{0}", data.reward_amount);
        }
        SetInprogress();
	}

    /// <summary>
    /// 体裁のみ
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }
	
	public void SetCleard()
	{
		// The instant-clear tween is optional; without tween1, only the crown changes.
		if( instantclearAnim != null )
		{
			instantclearAnim.Play();
		}
		ActiveCrown( true );
	}
	
	void SetInprogress()
	{
		ActiveCrown( false );
	}
	
	void ActiveCrown( bool isActive )
	{
		if( isActive )
		{
			crownSprite.spriteName = "ico_normaCrown_on";
		}
		else
		{
			crownSprite.spriteName = "ico_normaCrown_off";
		}
	}
	
	public void PlayClearAnimation()
	{
		// The crown turns on only in the tween's completion callback, after the clear animation
		// finishes.
		clearAnim.Play( new System.Action( ()=>{
			ActiveCrown( true );
		} ) );
	}

    private void UpdateItemIcon(LANRIVEX.Tables.Mission data)
    {
		// A reward_item_id of 0 means no reward icon, so the icon is cleared. Equipment is shown
		// as a single item, and anything else as a stack of reward_amount.
		if( data.reward_item_id != 0 )
		{
			bool isItem = ( data.reward_type == LANRIVEX.Tables.Mission.eREWARD_TYPE.EQUIPMENT );
			
			if( isItem )
			{
				itemIconComponent.Setup( new ItemInfo( data.reward_item_id ) );
			}
			else
			{
				itemIconComponent.Setup( new StackedItemInfo( data.reward_item_id, data.reward_amount ) );
			}
		}
		else
		{
			itemIconComponent.Clear();
		}
    }
}
