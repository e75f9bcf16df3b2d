/*
 * Sends three character menu buttons to the character menu task as message codes 10001 (enhance),
 * 10002 (evolve) and 10003 (sell). Setup fills any button not assigned in the inspector and
 * attaches an OK sound to each. Start adds the click handlers, so the buttons must be set by then.
 * SetMenuButtonsEnable switches each button and its collider together.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class CharacterMenuController : GameObjectListComponentBase
{
    [SerializeField] private UIButton goEnhanceButton;
    [SerializeField] private UIButton goEvolveButton;
    [SerializeField] private UIButton goSellButton;

    protected override void SetupByGameObjectData( GameObjectData obj )
    {
        base.SetupByGameObjectData( obj );
        switch ( obj.name ) {
            // Mapping follows child names: button0 is evolve and button1 is enhance, which differs
            // from the field order.
            case "button0":
                if ( this.goEvolveButton == null ) this.goEvolveButton = obj.obj.GetComponent<UIButton>();
                SoundTriggerComponent.AddSoundComponent( goEvolveButton.gameObject, SoundTriggerComponent.eSoundType.SE_OK );
                break;
            case "button1": 
                if ( this.goEnhanceButton == null ) this.goEnhanceButton = obj.obj.GetComponent<UIButton>();
                SoundTriggerComponent.AddSoundComponent( goEnhanceButton.gameObject, SoundTriggerComponent.eSoundType.SE_OK );
                break;
            case "button2": 
                if ( this.goSellButton == null ) this.goSellButton = obj.obj.GetComponent<UIButton>();
                SoundTriggerComponent.AddSoundComponent( goSellButton.gameObject, SoundTriggerComponent.eSoundType.SE_OK );
                break;
        }
    }

	void Start()
 	{
		// A null button here throws, so each of the three must come from the inspector or from
		// setup before Start.
		EventDelegate.Add( goEnhanceButton.onClick, OnEnhanceSceneButton );
		EventDelegate.Add( goEvolveButton.onClick, OnEvolveSceneButton );
		EventDelegate.Add( goSellButton.onClick, OnSellSceneButton );
	}

	void OnEnhanceSceneButton()
	{
        G.taskScheduler.PostMessage( TaskType.CharacterMenuTask, 10001 );
	}

	void OnEvolveSceneButton()
	{
        G.taskScheduler.PostMessage( TaskType.CharacterMenuTask, 10002 );
	}
	
	void OnSellSceneButton()
	{
        G.taskScheduler.PostMessage( TaskType.CharacterMenuTask, 10003 );
	}
	
    public void SetCampign( bool isCampaignEnhance, bool isCampaignEvolve, bool isCampaignSell )
    {
        //ボタンコンポーネントが無くなったのでキャンペーン表示も行わない
    }
    
	public void SetMenuButtonsEnable( bool isEnable)
	{
		goEnhanceButton.enabled = isEnable;
		// GetComponent returns null for a button without a collider, so each button needs one.
		goEnhanceButton.GetComponent<Collider>().enabled = isEnable;

		goEvolveButton.enabled = isEnable;
		goEvolveButton.GetComponent<Collider>().enabled = isEnable;

		goSellButton.enabled = isEnable;
		goSellButton.GetComponent<Collider>().enabled = isEnable;
	}
}
