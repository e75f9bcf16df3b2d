/*
 * Shows clip panel 4_03_04 with the background and a top-positioned message, using the UI members
 * of Tutorial4_03State. The clip's tween callbacks move currentState from In to Wait. After the
 * clip button, the close tween's callback moves it from Out to End and cleans up the UI. Pressing
 * the button marks AUTO_EQUIP visited and sends HeaderFooterTask its go-to-quest message.
 */
using UnityEngine;

internal class Tutorial4_03GoHomeState : Tutorial4_03State
{
	public Tutorial4_03GoHomeState (UIManager uimanager) 
		: base(uimanager)
	{
		InitializeClip("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_03_04");
		clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);
		bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN);

		messageComponent.SetMessagePos( TutorialMessageComponent.eMessagePos.TOP );
		messageComponent.SetMessage( 524302, true);
	}

	public override IPhaseBaseState GetNextState ()
	{
		// No state follows this one.
		return null;
	}
	
	protected override void OnPlayTweenFinished ()
	{
		switch (currentState) {
		case eState.In: currentState = eState.Wait; break;
		case eState.Out: uiManager.cleanUp(); currentState = eState.End; break;
		}
	}

	protected override void OnClipPushButton()
	{
		// Out is set before the clip's CLOSE tween starts, so that tween's callback takes the
		// cleanup branch. Presses outside Wait are ignored, and no path returns to Wait, so the
		// flag and message are sent once.
		if (currentState == eState.Wait) {
			currentState = eState.Out;
			G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.AUTO_EQUIP);
			G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_GoToQuest, null);
			clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
			// Only the clip tween carries a callback, so cleanup waits on the clip close alone and
			// not on these two tweens.
			bgComponent.PlayTween(TutorialBgComponent.eAnimationType.CLOSE);
			messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE);
		}
	}
}
