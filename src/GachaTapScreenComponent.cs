/*
 * Adds three display modes to the skip panel. Each keeps the full-screen tap button visible and
 * chooses whether the tap-to-skip sprite and the skip button show.
 */
using UnityEngine;
using LANRIVEX.Task;

public class GachaTapScreenComponent : CommonSkipButtonPanelComponent {
	#region public variable
	public static string PrefabPathForGachaMovie { get { return "UI/Common/Component/pre_Pnl_uiMovieStart"; } }
	#endregion

	#region protected override variable method
	protected override void SetupByGameObjectData(GameObjectData obj) {
		base.SetupByGameObjectData(obj);

		switch(obj.name) {
		case "label0":
			// The inherited tapToSkipLabel field is filled from label0 here, so the mode methods
			// need that child to exist.
			tapToSkipLabel = obj.obj.GetComponent<UISprite>();
			break;
		}
	}
	#endregion

	public void SetGachaStartMode() {
		ScreenButton.gameObject.SetActive(true);
		tapToSkipLabel.gameObject.SetActive(true);
		SkipButton.gameObject.SetActive(false);
	}

	public void SetGoddnessDirectionMode() {
		ScreenButton.gameObject.SetActive(true);
		tapToSkipLabel.gameObject.SetActive(false);
		SkipButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// This is the one mode that shows the skip button, and it hides the tap prompt.
	/// </summary>
	public void SetItemViewMode() {
		ScreenButton.gameObject.SetActive(true);
		tapToSkipLabel.gameObject.SetActive(false);
		SkipButton.gameObject.SetActive(true);
	}

}
