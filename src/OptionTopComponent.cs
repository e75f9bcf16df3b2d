/*
 * Drives the options top menu: it animates in on Start, routes each menu button to a message for
 * the option task, and animates out again. currentMenuState records which sub-menu a tap opened,
 * and CloseAll uses it to post the matching close message before closing the top menu itself.
 * isAnimated is set while the open or close tween plays, and the tap handlers that check it ignore
 * input during that time. The close tween's completion clears the flag, hides the modal collider
 * and notifies the header/footer task. GetUserInfoQueryParams is a separate static helper that
 * builds user and device query parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OptionTopComponent : GameObjectListComponentBase
{
	public enum eAnimationType
	{
		Open,
		Close
	}

	public enum eCurrentMenuState
	{
		Close,
		Top,
		PresetChat,
		Profile,
		AccountRelation,
		Sound,
		Infomation,
		Inquiry,
		Help,
		ServiceAgreement
	}

	private BoxCollider modalBgCollision;

	/// <summary>
	/// Each tap handler sets this before posting its message; Open sets it to Top and Close sets it
	/// to Close. Only Profile, Sound, Infomation, Inquiry and Help change what CloseAll posts.
	/// </summary>
	public OptionTopComponent.eCurrentMenuState currentMenuState;

	/// <summary>
	/// True from the start of Open or Close until that tween's completion callback. CloseAll and
	/// the tap handlers return at once while it is set, but Close itself does not check it.
	/// </summary>
	public bool isAnimated;

	private Dictionary<OptionTopComponent.eAnimationType, Art_UIPlayTweens> m_animations = new Dictionary<OptionTopComponent.eAnimationType, Art_UIPlayTweens>();

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		string name;
		if ((name = obj.name) != null)
		{
			switch (name)
			{
			case "tween0":
				this.m_animations.Add(OptionTopComponent.eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				this.m_animations.Add(OptionTopComponent.eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "collision":
				this.modalBgCollision = obj.obj.GetComponent<BoxCollider>();
				break;
			}
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		base.InitializeAfterSetupGameObjectList();
		Art_GameObjectList cur = this.CurrentGameObjectList;
		cur.FindByName("pnl_webview_frame").GetComponent<UIButton>().isEnabled = false;
		EventDelegate.Add(cur.FindByName("pnl_webview_frame").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.OnTapPresetChatButton));
		// button0 calls Close directly, without the isAnimated check and without the sub-menu
		// messages that CloseAll posts. button8 goes through CloseAll instead.
		EventDelegate.Add(cur.FindByName("button0").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.Close));
		EventDelegate.Add(cur.FindByName("button1").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.OnTapProfileButton));
		EventDelegate.Add(cur.FindByName("button2").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.OnTapAccountRelationButton));
		EventDelegate.Add(cur.FindByName("button3").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.OnTapSoundButton));
		EventDelegate.Add(cur.FindByName("button4").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.OnTapInfoButton));
		EventDelegate.Add(cur.FindByName("button5").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.OnTapInquiryButton));
		EventDelegate.Add(cur.FindByName("button6").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.OnTapHelpButton));
		EventDelegate.Add(cur.FindByName("button8").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.CloseAll));
	}

	/// <summary>
	/// Builds a query-string fragment that starts with '&amp;', so it can be appended directly
	/// after an existing parameter. Every value goes through Uri.EscapeDataString; for example, a
	/// uid of "ab c" becomes "userid=ab%20c".
	/// </summary>
	public static string GetUserInfoQueryParams()
	{
		string text = string.Empty;
		string uid = string.Empty;
		string version = string.Empty;
		uid = Registry.GetConfirmationCode_();
		version = VersionLabel.version;
		text += "&";
		text += "userid=";
		text += global::System.Uri.EscapeDataString(uid);
		text += "&username=";
		// When G.UserInfo is null, the username key is still written with an empty value, so the
		// parameter order stays fixed: &userid=...&username=&appversion=...
		if (G.UserInfo != null)
		{
			text += global::System.Uri.EscapeDataString(G.UserInfo.rpUserName.ToString());
		}
		text += "&appversion=";
		text += global::System.Uri.EscapeDataString(version);
		text += "&osversion=";
		text += global::System.Uri.EscapeDataString(UnityEngine.SystemInfo.operatingSystem);
		text += "&devicename=";
		return text + global::System.Uri.EscapeDataString(UnityEngine.SystemInfo.deviceModel);
	}

	private void Start()
	{
		// Opening depends on the collider and the Open tween having been stored during setup;
		// otherwise the calls inside Open throw.
		this.Open();
	}

	public void Open()
	{
		// The flag is set before the tween plays so that taps during the open animation are
		// ignored. The completion delegate clears it.
		this.isAnimated = true;
		this.currentMenuState = OptionTopComponent.eCurrentMenuState.Top;
		NGUITools.SetActive(this.modalBgCollision.gameObject, true);
		this.PlayAnimation(OptionTopComponent.eAnimationType.Open, delegate
		{
			this.isAnimated = false;
		});
	}

	public void Close()
	{
		G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
		this.isAnimated = true;
		this.currentMenuState = OptionTopComponent.eCurrentMenuState.Close;
		// The collider is not touched here; OnCloseAnimationFinished hides it once the tween ends.
		this.PlayAnimation(OptionTopComponent.eAnimationType.Close, new Action(this.OnCloseAnimationFinished));
	}

	private void CloseAll()
	{
		if (this.isAnimated)
		{
			return;
		}
		// Example: after the Sound button, the state is Sound, so 10022 is posted (the same
		// message the sound panel's close button posts) and then the top menu closes. For
		// PresetChat or AccountRelation, no sub-menu message is posted and only Close runs.
		switch (this.currentMenuState)
		{
		case OptionTopComponent.eCurrentMenuState.Profile:
			G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, 10021, null);
			break;
		case OptionTopComponent.eCurrentMenuState.Sound:
			G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, 10022, null);
			break;
		case OptionTopComponent.eCurrentMenuState.Infomation:
		case OptionTopComponent.eCurrentMenuState.Inquiry:
		case OptionTopComponent.eCurrentMenuState.Help:
			// Infomation, Inquiry and Help are all opened through OpenWebView, so they share one
			// close message.
			G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, 10024, null);
			break;
		}
		this.Close();
	}

	private void OnCloseAnimationFinished()
	{
		// Taps are accepted again from this point. The collider is then hidden and the
		// header/footer task is notified.
		this.isAnimated = false;
		NGUITools.SetActive(this.modalBgCollision.gameObject, false);
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, 20004, null);
	}

	private void OnTapPresetChatButton()
	{
		if (this.isAnimated)
		{
			return;
		}
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		// The state is recorded before posting so that CloseAll later knows which sub-menu to
		// close.
		this.currentMenuState = OptionTopComponent.eCurrentMenuState.PresetChat;
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, 10002, null);
	}

	private void OnTapProfileButton()
	{
		if (this.isAnimated)
		{
			return;
		}
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		this.currentMenuState = OptionTopComponent.eCurrentMenuState.Profile;
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, 10003, null);
	}

	private void OnTapAccountRelationButton()
	{
		if (this.isAnimated)
		{
			return;
		}
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		this.currentMenuState = OptionTopComponent.eCurrentMenuState.AccountRelation;
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, 10004, null);
	}

	private void OnTapSoundButton()
	{
		if (this.isAnimated)
		{
			return;
		}
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		this.currentMenuState = OptionTopComponent.eCurrentMenuState.Sound;
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, 10005, null);
	}

	private void OnTapInfoButton()
	{
		if (this.isAnimated)
		{
			return;
		}
		// No sound is played here because OpenWebView plays it for all three web-view entries.
		this.currentMenuState = OptionTopComponent.eCurrentMenuState.Infomation;
		this.OpenWebView();
	}

	private void OnTapInquiryButton()
	{
		if (this.isAnimated)
		{
			return;
		}
		this.currentMenuState = OptionTopComponent.eCurrentMenuState.Inquiry;
		this.OpenWebView();
	}

	private void OnTapHelpButton()
	{
		if (this.isAnimated)
		{
			return;
		}
		this.currentMenuState = OptionTopComponent.eCurrentMenuState.Help;
		this.OpenWebView();
	}

	private void OpenWebView()
	{
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		// Infomation, Inquiry and Help post this same message; only currentMenuState tells them
		// apart.
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, 10006, null);
	}

	public void PlayAnimation(OptionTopComponent.eAnimationType type)
	{
		// Throws KeyNotFoundException if the matching tween child was never registered during
		// setup.
		this.m_animations[type].Play();
	}

	public void PlayAnimation(OptionTopComponent.eAnimationType type, Action onComplete)
	{
		this.m_animations[type].Play(onComplete);
	}
}
