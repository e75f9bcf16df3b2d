/*
 * Drives a tap-to-skip overlay. Setup binds a button and two tweens by child name, and each tap is
 * forwarded to whatever OnTap handler the owner assigned. Open and Close play the matching tween.
 */
using System.Collections.Generic;

public class BattleResultTapToSkipComponent : GameObjectListComponentBase
{
	private enum eANIMATION
	{
		OPEN,
		CLOSE,
	}
	
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	private UIButton	tapButton;
	
	/// <summary>
	/// The getter is private, so outside code can only assign the handler.
	/// </summary>
	public System.Action OnTap {private get;set;}
	private void onTap()
	{
		// Taps that arrive before OnTap is assigned do nothing.
		if( OnTap != null ) OnTap();
	}

#region overrides for Abstracts
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData (obj);
		switch( obj.name )
		{
		case "button0":
			tapButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add( tapButton.onClick, onTap );
			break;
		case "tween0":
			anim.Add ( eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>() );
			break;
		case "tween1":
			anim.Add ( eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>() );
			break;
		}
	}
#endregion

	public void Open()
	{
		anim[eANIMATION.OPEN].Play();
	}

	public void Close()
	{
		anim[eANIMATION.CLOSE].Play();
	}
}
