/*
 * Drives one skill command button. SetupByGameObjectData binds named child tweens, sprites,
 * labels, nodes and the button into dictionaries. SetSkillParam fills the icon, element, name and
 * cost from a PlayerSkill. ChangeButtonState maps a CommandButton state to sprites, label colours,
 * node visibility and activation. A click forwards LocalNpcID and Position to PushAction. The
 * Update helpers tolerate missing entries, but the button field must be bound before
 * SetButtonEnable or ChangeButtonState run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Controller;

public class SkillButtonComponent : GameObjectListComponentBase
{

	public enum eAnimationType : byte
	{
		TOSS,
		BIRTH,
		SUGGEST,
		ACTIVE,
		DEACTIVE
	}

	public enum eSprite : byte
	{
		SKILL_ELEMENT,
		SKILL_ICON,
		SKILL_NAME
	}

	public enum eLabel : byte
	{
		SKILL_NAME,
		SKILL_COST
	}

	public enum eNode : byte
	{
		SELECT,
		DETAIL,
		SUGGEST
	}

	private UIButton button;

	/// <summary>
	/// Only read here, and passed unchanged to PushAction on each click together with Position.
	/// </summary>
	public byte LocalNpcID;
	public Damage.eSKILL_POSITION Position;
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
	private Dictionary<eSprite, UISprite> Sprites = new Dictionary<eSprite, UISprite>();
	private Dictionary<eLabel, UILabel> Labels = new Dictionary<eLabel, UILabel>();
	private Dictionary<eNode, GameObject> Nodes = new Dictionary<eNode, GameObject>();
	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// When this is null, a click does nothing.
	/// </summary>
	public Action<byte, Damage.eSKILL_POSITION> PushAction { get; set; }
	public Transform Parent { get { return transform.parent; } }
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "tween0":
				Tweens.Add(eAnimationType.TOSS, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				Tweens.Add(eAnimationType.BIRTH, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween2":
				Tweens.Add(eAnimationType.SUGGEST, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween3":
				Tweens.Add(eAnimationType.ACTIVE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween4":
				Tweens.Add(eAnimationType.DEACTIVE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "icon0":
				Sprites.Add(eSprite.SKILL_ELEMENT, obj.obj.GetComponent<UISprite>());
				break;
			case "icon1":
				Sprites.Add(eSprite.SKILL_ICON, obj.obj.GetComponent<UISprite>());
				break;
			case "icon2":
				Sprites.Add(eSprite.SKILL_NAME, obj.obj.GetComponent<UISprite>());
				break;
			case "text0":
				Labels.Add(eLabel.SKILL_NAME, obj.obj.GetComponent<UILabel>());
				break;
			case "text1":
				Labels.Add(eLabel.SKILL_COST, obj.obj.GetComponent<UILabel>());
				break;
			case "button0":
				button = obj.obj.GetComponent<UIButton>();
				// Registers OnPushButton on the button's onClick list as soon as the button is
				// bound.
				EventDelegate.Add(button.onClick, OnPushButton);
				break;
			case "node0":
				Nodes.Add(eNode.SELECT, obj.obj);
				break;
			case "node1":
				Nodes.Add(eNode.DETAIL, obj.obj);
				break;
			case "node2":
				Nodes.Add(eNode.SUGGEST, obj.obj);
				break;
		}
	}

	public void PlayTween(eAnimationType type, Action action = null)
	{
		// Unbound animation types are ignored, and the action is then never invoked.
		if (!Tweens.ContainsKey(type)) { return; }
		Tweens[type].Play(action);
	}
	private void UpdateSprite(eSprite sprite, string value)
	{
		// These helpers silently skip sprites, labels and nodes that setup did not bind, so
		// callers need no checks.
		if (!Sprites.ContainsKey(sprite)) { return; }
		Sprites[sprite].spriteName = value;
	}
	private void UpdateLabel(eLabel label, string value)
	{
		if (!Labels.ContainsKey(label)) { return; }
		Labels[label].text = value;
	}
	private void UpdateLabelColor(eLabel label, Color color)
	{
		if (!Labels.ContainsKey(label)) { return; }
		Labels[label].color = color;
	}

	private void UpdateNode(eNode node, bool flag)
	{
		if (!Nodes.ContainsKey(node)) { return; }
		Nodes[node].SetActive(flag);
	}


	public void OnPushButton()
	{
		if (PushAction != null)
		{
			PushAction(LocalNpcID, Position);
		}
	}

	private void SetBirthState()
	{
		// Resets to the unselected look, hides the selection and detail nodes, blocks input and
		// plays DEACTIVE. Both BIRTH and DEAL_SHOW use this.
		UpdateSprite(eSprite.SKILL_NAME, "bg_skillName_normal");
		UpdateLabelColor(eLabel.SKILL_NAME, Color.black);
		UpdateNode(eNode.SELECT, false);
		UpdateNode(eNode.DETAIL, false);
		SetButtonEnable(false);
		PlayTween(eAnimationType.DEACTIVE);
	}

	public void SetButtonEnable(bool flag)
	{
		// Both the collider and the UIButton are toggled, so the button neither receives hits nor
		// reacts. A BoxCollider must be on the button object.
		button.GetComponent<BoxCollider>().enabled = flag;
		button.GetComponent<UIButton>().enabled = flag;
	}

	public void ChangeButtonState(CommandButton.eBUTTONSTATE state)
	{
		// Reset the visual state first so a previous Disabled state does not carry into the new
		// one. No case re-enables input, so SetButtonEnable(true) must be called separately.
		button.SetState(UIButtonColor.State.Normal, true);
		switch (state)
		{
			case CommandButton.eBUTTONSTATE.NORMAL:
				UpdateSprite(eSprite.SKILL_NAME, "bg_skillName_normal");
				UpdateLabelColor(eLabel.SKILL_NAME, Color.black);
				UpdateNode(eNode.SELECT, false);
				break;
			case CommandButton.eBUTTONSTATE.DISABLE:
				UpdateSprite(eSprite.SKILL_NAME, "bg_skillName_normal");
				UpdateLabelColor(eLabel.SKILL_NAME, Color.black);
				UpdateNode(eNode.SELECT, false);
				SetButtonEnable(false);
				button.SetState(UIButtonColor.State.Disabled, true);
				break;
			case CommandButton.eBUTTONSTATE.SELECT:
				UpdateSprite(eSprite.SKILL_NAME, "bg_skillName_select");
				UpdateLabelColor(eLabel.SKILL_NAME, Color.white);
				UpdateNode(eNode.SELECT, true);
				break;
			case CommandButton.eBUTTONSTATE.BIRTH:
				SetBirthState();
				break;
			case CommandButton.eBUTTONSTATE.TOSS:
				UpdateSprite(eSprite.SKILL_NAME, "bg_skillName_select");
				UpdateLabelColor(eLabel.SKILL_NAME, Color.white);
				UpdateNode(eNode.SELECT, false);
				UpdateNode(eNode.DETAIL, false);
				break;
			case CommandButton.eBUTTONSTATE.HIDE:
				// HIDE and DEAL_HIDE both deactivate the whole button object.
				gameObject.SetActive(false);
				break;
			case CommandButton.eBUTTONSTATE.DEAL_HIDE:
				gameObject.SetActive(false);
				break;
			case CommandButton.eBUTTONSTATE.DEAL_SHOW:
				// Plays a system sound effect, activates the object, then returns it to the birth
				// state.
				G.audioManager.PlaySE(2005, eSOUNDPRIORITY.SYSTEM_SE);
				gameObject.SetActive(true);
				SetBirthState();
				break;
		}
	}

	public void SetSkillParam(PlayerSkill skill)
	{
		// Sprite names are built from the enum's byte value; a mark_category of 3 gives
		// "ico_skills_mark_3".
		UpdateSprite(eSprite.SKILL_ICON, "ico_skills_mark_" + (byte)skill.skillParam.mark_category);
		UpdateSprite(eSprite.SKILL_ELEMENT, "ico_skills_element_" + (byte)skill.skillParam.sub_attribute);
		// The value of skill_name_str_id is used directly as the label text.
		UpdateLabel(eLabel.SKILL_NAME, skill.skillParam.skill_name_str_id);
		UpdateLabel(eLabel.SKILL_COST, skill.skillParam.skill_cost.ToString());
	}

	public GameObject GetNode(eNode node)
	{
		// Returns null for a node that setup did not bind.
		if (!Nodes.ContainsKey(node)) { return null; }
		return Nodes[node];

	}

	public void SetSkillDetailEnable(bool flag)
	{
		// Toggles only the DETAIL node, and does nothing if it is unbound.
		UpdateNode(eNode.DETAIL, flag);
	}

}
