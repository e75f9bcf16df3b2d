/*
 * Drives the footer bar. SetupByGameObjectData maps named child objects to five navigation
 * buttons, two lock overlays, an alert badge and an effect node, and wires each button's click to
 * a method that posts a navigation message to HeaderFooterTask through the task scheduler. Both
 * enabling calls, SetEnableAll and SetEnableOtherButtonsThisType, set button states and then end
 * in UpdateFeatureLock, which lays the fellowship and arena unlock flags over them.
 * currentLockType remembers the last excluded button so SetEnableOtherButtonCurrentType can apply
 * it again.
 */
using UnityEngine;
using LANRIVEX.Task;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class FooterViewComponent : GameObjectListComponentBase {
	/// <summary>
	/// Each key is added once; a second child with the same button name makes Dictionary.Add throw.
	/// </summary>
	Dictionary<HeaderFooterTask.FooterButtonType, UIButton> footerButtons = new Dictionary<HeaderFooterTask.FooterButtonType, UIButton>();
	GameObject fellowLockObject;
	GameObject arenaLockObject;
	HeaderFooterTask.FooterButtonType currentLockType;

	CommonAlertIconComponent fellowAlertBadge;

	GameObject arebaActiveEffect;

	protected override void Awake() {
		base.Awake();

		// UpdateFeatureLock, reached from here, indexes the FellowTop and ArenaTop entries
		// directly. Both buttons and both lock objects must already be registered through
		// SetupByGameObjectData, or the lookup throws.
		SetEnableOtherButtonsThisType(currentLockType);
		// The badge shows the number of entries in the approval list, e.g. a list of 3 shows 3.
		// AddTo ties the subscription to this component so it is disposed when the object is
		// destroyed.
		G.FriendModel.ApprovalFriends.Subscribe(list => {
			fellowAlertBadge.SetCount(list.Count);
		}).AddTo(this);
	}

	protected override void SetupByGameObjectData(GameObjectData obj) {
		base.SetupByGameObjectData(obj);
		switch(obj.name) {
			case "lobby_button" :
				footerButtons.Add(HeaderFooterTask.FooterButtonType.LobbyTop, obj.obj.GetComponent<UIButton>());
				EventDelegate.Add(
					obj.obj.GetComponent<UIButton>().onClick,
					ChangeQuest
				);
				break;
			case "arena_button" :
				footerButtons.Add(HeaderFooterTask.FooterButtonType.ArenaTop, obj.obj.GetComponent<UIButton>());
				EventDelegate.Add(
					obj.obj.GetComponent<UIButton>().onClick,
					ChangeArena
				);
				break;
			case "gacha_button" :
				footerButtons.Add(HeaderFooterTask.FooterButtonType.GachaTop, obj.obj.GetComponent<UIButton>());
				EventDelegate.Add(
					obj.obj.GetComponent<UIButton>().onClick,
					ChangeGacha
				);
				break;
			case "character_button" :
			    footerButtons.Add(HeaderFooterTask.FooterButtonType.CharacterTop, obj.obj.GetComponent<UIButton>());
				EventDelegate.Add(
					obj.obj.GetComponent<UIButton>().onClick,
					ChangeCharacter
				);
				break;
			case "fellow_button":
				footerButtons.Add(HeaderFooterTask.FooterButtonType.FellowTop, obj.obj.GetComponent<UIButton>());
				EventDelegate.Add(
					obj.obj.GetComponent<UIButton>().onClick,
					ChangeFellow
				);
				break;
			case "unlock0":
				fellowLockObject = obj.obj;
				break;
			case "unlock1":
				arenaLockObject = obj.obj;
				break;
			case "icon3":
				// The badge label is looked up by name inside this child's own object list, so
				// that list must contain text0.
				var component = obj.GetComponent<Art_GameObjectList>();
				fellowAlertBadge = CommonAlertIconComponent.AddComponent(
                    obj.obj,
                    obj.GetComponent<UISprite>(),
                    component.FindByName("text0").GetComponent<UILabel>()
                );
				break;
			case "node0":
				arebaActiveEffect = obj.obj;
				break;
			default:
				break;
		}
	}

	public void Refresh() {
		UpdateFeatureLock();
	}

	public void Hide(bool isHide) {
		this.gameObject.SetActive(!isHide);
	}

	public void SetEnableAll(bool enable) {
		footerButtons.Values.ToList().ForEach(item => {
			item.isEnabled = enable;
		});
		// The unlock check runs after every button is set, so SetEnableAll(true) still leaves
		// locked features disabled.
		UpdateFeatureLock();
	}

	/// <summary>
	/// Disables only the button of the given type and enables the rest, e.g. passing GachaTop greys
	/// out the gacha button alone.
	/// </summary>
	public void SetEnableOtherButtonsThisType(HeaderFooterTask.FooterButtonType type) {
		currentLockType = type;
		foreach (var button in footerButtons) {
			button.Value.isEnabled = button.Key != type;
		}
		UpdateFeatureLock();
	}

	/// <summary>
	/// Buttons are only ever turned off here, never on. If fellowship is locked, an enabled
	/// FellowTop button becomes disabled, but an already disabled one stays disabled even after the
	/// feature unlocks. The lock overlays always follow the flags.
	/// </summary>
	void UpdateFeatureLock() {
		fellowLockObject.SetActive(!G.RestrictionFeature.IsUnlockFellowshipFeature);
		if (footerButtons[HeaderFooterTask.FooterButtonType.FellowTop].isEnabled) {
			footerButtons[HeaderFooterTask.FooterButtonType.FellowTop].isEnabled = G.RestrictionFeature.IsUnlockFellowshipFeature;
		}
		arenaLockObject.SetActive(!G.RestrictionFeature.IsUnlockArenaFeature);
		if (footerButtons[HeaderFooterTask.FooterButtonType.ArenaTop].isEnabled) {
			footerButtons[HeaderFooterTask.FooterButtonType.ArenaTop].isEnabled = G.RestrictionFeature.IsUnlockArenaFeature;
		}
	}

	/// <summary>
	/// Applies again the type last passed to SetEnableOtherButtonsThisType, e.g. after
	/// SetEnableAll(false) has greyed out every button.
	/// </summary>
	public void SetEnableOtherButtonCurrentType() {
		SetEnableOtherButtonsThisType(currentLockType);
	}

	public void SetArenaActive(bool isActive) {
		arebaActiveEffect.SetActive(isActive);
	}

	/// <summary>
	/// Each Change method only posts a message ID to HeaderFooterTask and returns; nothing in this
	/// component switches screens itself.
	/// </summary>
	public void ChangeGacha() {
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToGachaTop);
	}

	public void ChangeCharacter() {
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToAreaCharacter);
	}

	public void ChangeQuest() {
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToQuest);
	}

	public void ChangeArena() {
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToArenaTop);
	}

	public void ChangeFellow() {
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToCompanyTop);
	}
}
