/*
 * Shows the names of stages newly opened by a battle and reports completion when its button is
 * pressed. SetupByGameObjectData binds named child objects to the open and close tweens, the close
 * button and the name label. Open writes one formatted name per line into the label and plays the
 * open tween. The base class reads CloseAnimation, and pressing the button sets IsDone.
 */
using System.Collections.Generic;
using System.Text;
using LANRIVEX.Tables;

public class BattleResultStageOpenComponent : BattleResultProgressComponent
{
	private enum eANIMATION
	{
		OPEN,
		CLOSE,
	}
	
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	
	private UILabel	stageNameLabel;
#region overrides for Abstracts
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		switch( obj.name )
		{
		case "tween0":
			// Dictionary.Add throws if a key is added twice, so each tween name may appear only
			// once in the object list.
			anim.Add ( eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>() );
			break;
		case "tween1":
			anim.Add ( eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>() );
			break;
		case "button0":
		{
			UIButton button = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add( button.onClick, onClose );
		}
			break;
		case "label0":
			stageNameLabel = obj.obj.GetComponent<UILabel>();
			break;
		}
	}
#endregion

	public override void Open( LANRIVEX.Controller.UIBattleResultData resultData )
	{
		var isFirst			= false;
		var sb				= new StringBuilder();
		foreach( var stage in resultData.Result.m_newOpenData.m_newOpenStages )
		{
			// isFirst turns on during the first pass, so line breaks go only between names: three
			// stages give name, break, name, break, name, with no trailing break.
			if( !isFirst )isFirst = true; else sb.AppendLine();
			sb.Append( GetStageString( stage ) );
		}
		stageNameLabel.text	= sb.ToString();
		
		// Requires a "tween0" child; the indexer throws if the open tween was never bound.
		anim[eANIMATION.OPEN].Play();
	}
	
	private string GetStageString( StageData stage )
	{
		return LANRIVEX.Tables.String.Format(
			328686u,
			stage.name
		);
	}
	
	protected override Art_UIPlayTweens CloseAnimation
	{
		get
		{
			return anim[eANIMATION.CLOSE];		
		}
	}
		
	private void onClose()
	{
		IsDone = true;
	}
}
