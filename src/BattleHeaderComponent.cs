/*
 * Drives the battle screen header. SetupByGameObjectData sorts each named child object into
 * tweens, labels, the menu button, the PvE and PvP sub-panels, the blink nodes and the limit-turn
 * sprites, keyed by this class's enums. Callers then use the public methods to play tweens, switch
 * between the PvE and PvP panels, set turn text, set the blink level and set the limit-turn gauge.
 * PvE and PvP updates go straight to the sub-components that setup attaches to "list0" and
 * "list1". A click on the menu button runs PushMenu, which plays a sound and raises OnPushMenu
 * only when a handler is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleHeaderComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte
	{
		OPEN = 0,
		CLOSE,
		TURNCHANGE,
		LIMITTURN_OPEN,
		LIMITTURN_CLOSE,
	}
	public enum eLabel : byte
	{
		NOWTURN = 0,
		MAXTURN,
	}
	public enum eBlink : byte
	{
		NONE = 0,
		SMALL,
		STRONG,
	}
	public enum eHeaderType : byte
	{
		PVE = 0,
		PVP,
	}
	/// <summary>
	/// Raised by PushMenu on a menu click; while it is null a click does nothing, not even the
	/// sound.
	/// </summary>
	public Action OnPushMenu;
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
	private Dictionary<eHeaderType, GameObject> HeaderTypes = new Dictionary<eHeaderType, GameObject>();
	private Dictionary<eLabel, UILabel> Labels = new Dictionary<eLabel, UILabel>();
	private UIButton MenuButton;
	private BoxCollider MenuButtonCollider;
	private BattleHeaderPvEComponent PvEComponent;
	private BattleHeaderPvPComponent PvPComponent;

	private GameObject blinkSmall;
	private GameObject blinkStrong;
	private UISprite limitTurn;
	private UISprite limitTurnGauge;

	private void PushMenu()
	{
		// The sound is tied to having a handler, so an unhandled click stays silent.
		if (OnPushMenu != null)
		{
			// メニュー　決定
			G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
			OnPushMenu();
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	override protected void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		// Names that match no case are ignored; Dictionary.Add throws if the same tween, text or
		// list name is set up twice.
		switch (obj.name)
		{
			case "tween0":
				Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
			case "tween2":
                Tweens.Add(eAnimationType.TURNCHANGE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
			case "tween3":
                Tweens.Add(eAnimationType.LIMITTURN_OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
			case "tween4":
                Tweens.Add(eAnimationType.LIMITTURN_CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
			case "button0":
				MenuButton = obj.obj.GetComponent<UIButton>();
				MenuButtonCollider = obj.obj.GetComponent<BoxCollider>();
				// Wires the click to PushMenu, so SetMenuActive later only toggles the button
				// rather than rewiring it.
				EventDelegate.Add(MenuButton.onClick, new EventDelegate.Callback(PushMenu));
                break;
			case "text0":
				Labels.Add(eLabel.NOWTURN, obj.obj.GetComponent<UILabel>());
                break;
			case "text1":
				Labels.Add(eLabel.MAXTURN, obj.obj.GetComponent<UILabel>());
                break;
			case "list0":
				HeaderTypes.Add(eHeaderType.PVE, obj.obj);
				// The sub-component is added at setup time; UpdatePvELabel and the PvP wrappers
				// below call these fields directly, so they depend on "list0" and "list1" having
				// been seen.
				PvEComponent = obj.obj.AddComponent<BattleHeaderPvEComponent>();
				break;
            case "list1":
                HeaderTypes.Add(eHeaderType.PVP, obj.obj);
				PvPComponent = obj.obj.AddComponent<BattleHeaderPvPComponent>();
                break;
			case "node0":
				blinkSmall = obj.obj;
				break;
			case "node1":
				blinkStrong = obj.obj;
				break;
			case "icon0":
				limitTurn = obj.obj.GetComponent<UISprite>();
				break;
            case "icon1":
				limitTurnGauge = obj.obj.GetComponent<UISprite>();
                break;
		}
	}

	public void PlayTween(eAnimationType type, System.Action action = null)
	{
		// A missing tween is skipped silently, and the completion action is then never invoked.
		if (!Tweens.ContainsKey(type))
		{
			return;
		}
		Tweens[type].Play(action);
	}

	public void SetHeaderType(eHeaderType type)
	{
		// This checks only the requested key, but each case indexes both PVE and PVP, so both
		// "list0" and "list1" must be registered or the lookup throws.
		if (!HeaderTypes.ContainsKey(type))
		{
			return;
		}

		switch (type)
		{
			case eHeaderType.PVE:
				HeaderTypes[eHeaderType.PVE].SetActive(true);
				HeaderTypes[eHeaderType.PVP].SetActive(false);
				break;
            case eHeaderType.PVP:
                HeaderTypes[eHeaderType.PVE].SetActive(false);
                HeaderTypes[eHeaderType.PVP].SetActive(true);
                break;
		}
	}

	public void UpdateLabel(eLabel label, string value)
	{
		if (!Labels.ContainsKey(label))
		{
			return;
		}
		Labels[label].text = value;
	}

	public void SetMenuActive(bool flag)
	{
		// Turning off the collider as well as the UIButton also stops click events from reaching
		// the button, and SetState makes the drawn state match the flag.
		MenuButton.enabled = flag;
		MenuButtonCollider.enabled = flag;
		if (flag)
		{
			MenuButton.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			MenuButton.SetState(UIButtonColor.State.Disabled, true);
		}
	}

	public void SetLimitTurn(byte turn)
	{
		// Fill is 0.33 per turn used out of four: turn 3 gives 0.33, turn 2 gives 0.66, and turn 4
		// gives 0. Turn 1 is set to exactly 1 rather than 0.99, so the gauge shows as full.
		if(turn == 1)
		{
			limitTurnGauge.fillAmount = 1;
		}
		else
		{
			limitTurnGauge.fillAmount = 0.33f * (4 - turn);
		}
		// The turn number picks the sprite, so turn 2 shows "spr_timer_numRed_2".
		limitTurn.spriteName = "spr_timer_numRed_" + turn.ToString();
	}

	public void SetBlink(eBlink type)
	{
		// At most one blink node is active at a time; both nodes must have been registered.
		switch(type)
		{
			case eBlink.NONE:
				blinkSmall.SetActive(false);
				blinkStrong.SetActive(false);
				break;
			case eBlink.SMALL:
				blinkSmall.SetActive(true);
				blinkStrong.SetActive(false);
				break;
			case eBlink.STRONG:
				blinkSmall.SetActive(false);
				blinkStrong.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// PvEComponent is null until "list0" has been set up.
	/// </summary>
	public void UpdatePvELabel(BattleHeaderPvEComponent.eLabel label, string value)
	{
		PvEComponent.UpdateLabel(label, value);
	}

	public void UpdateTired(BattleHeaderPvPComponent.eTeamColor team, float ratio)
	{
		PvPComponent.UpdateTired(team, ratio);
	}

	public void UpdatePvPGauge(BattleHeaderPvPComponent.eTeamColor team, float ratio)
	{
		PvPComponent.UpdatePvPGauge(team, ratio);
	}

	public Transform GetTiredGauge(BattleHeaderPvPComponent.eTeamColor team)
	{
		return PvPComponent.GetTiredGauge(team);
	}
}
