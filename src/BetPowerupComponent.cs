/*
 * Fills one bet power-up popup. SetupByGameObjectData collects an icon sprite, a text label and
 * open and close tweens from named children. SetPowerup then picks a sprite name and a power text
 * from the first effect of a skill. The sprite and the text are both chosen by the same effect
 * type, and for most types the text comes from the skill's level-up table at the bet count.
 * SetPowerup needs the "icon0" and "text0" children to have been registered first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;

/// <summary>
/// BetPowerupComponent (Controller)
/// </summary>
public class BetPowerupComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte
	{
		OPEN, CLOSE,
	}

	//サイン
	private UISprite effectSprite;
	private UILabel effectLabel;

	/// <summary>
	/// Filled from "tween0" and "tween1"; Dictionary.Add throws if the same name is handed in
	/// twice.
	/// </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)//ネストするオブジェクトの初期化はそれぞれの制御クラスで
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			//アイコン
			case "icon0":
				effectSprite = obj.obj.GetComponent<UISprite>();
				break;
			//テキスト
			case "text0":
				effectLabel = obj.obj.GetComponent<UILabel>();
				break;
			//トゥイーン
			case "tween0":
				Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
		}
	}

	//アニメーションリスト追加
	public void PlayTween(eAnimationType type, Action action = null)
	{
		// A tween that was never registered is skipped silently, and the callback is not invoked
		// either.
		if (!Tweens.ContainsKey(type)) return;

		Tweens[type].Play(action);
	}

	public void SetPowerup(Skill skill, byte betnum)
	{
		// Only effect_param[0] is read, so later effects of the skill don't change the popup.
		effectSprite.spriteName = GetEffectTypeToSprite(skill.effect_param[0].effect_type);
		effectLabel.text = GetEffectPower(skill, betnum);
	}

	private string GetEffectTypeToSprite(eEFFECTTYPE effecttype)
	{
		switch (effecttype)
		{
			case eEFFECTTYPE.DOT_OFF:
			case eEFFECTTYPE.ABNORMAL_OFF:
			case eEFFECTTYPE.STATUS_DEBUFF_OFF:
			case eEFFECTTYPE.ELEMENT_DEBUFF_OFF:
			case eEFFECTTYPE.ALL_DEBUFF_OFF:
			case eEFFECTTYPE.STATUS_BUFF_OFF:
			case eEFFECTTYPE.ELEMENT_BUFF_OFF:
			case eEFFECTTYPE.HOT_OFF:
				return "txt_betPowerUp_release";

			case eEFFECTTYPE.SHIELD_DOT:
			case eEFFECTTYPE.SHIELD_ABNORMAL:
				return "txt_betPowerUp_invalid";

			case eEFFECTTYPE.SLEEP_ON:
			case eEFFECTTYPE.TAUNT_ON:
			case eEFFECTTYPE.STUN_ON:
				return "txt_betPowerUp_hit";

			case eEFFECTTYPE.SHIELD_PERFECT:
			case eEFFECTTYPE.GUARD:
			case eEFFECTTYPE.RAIDGUARD:
				return "txt_betPowerUp_damageDown";
		}

		// ALL_BUFF_OFF shares the release sprite with the first group, and DIRECT_DAMAGE gets its
		// own damage-up sprite.
		switch (effecttype)
		{
			case eEFFECTTYPE.ALL_BUFF_OFF:
				return "txt_betPowerUp_release";
			case eEFFECTTYPE.DIRECT_DAMAGE:
				return "txt_betPowerUp_damageUp";
		}

		// Any type not listed in either switch falls back to the generic sprite.
		return "txt_betPowerUp_other";
	}

	private string GetEffectPower(Skill skill, byte betnum)
	{
		eEFFECTTYPE type = skill.effect_param[0].effect_type;
		switch (type)
		{
			case eEFFECTTYPE.DOT_OFF:
			case eEFFECTTYPE.ABNORMAL_OFF:
			case eEFFECTTYPE.STATUS_DEBUFF_OFF:
			case eEFFECTTYPE.ELEMENT_DEBUFF_OFF:
			case eEFFECTTYPE.ALL_DEBUFF_OFF:
			case eEFFECTTYPE.STATUS_BUFF_OFF:
			case eEFFECTTYPE.ELEMENT_BUFF_OFF:
			case eEFFECTTYPE.HOT_OFF:
				// Removal types show a fixed "1" rather than a percentage.
				return "1";
		}

		switch(type)
		{
			case eEFFECTTYPE.ALL_BUFF_OFF:
				return "1";
			case eEFFECTTYPE.DIRECT_DAMAGE:
				// Direct damage shows "10%" whatever betnum is.
				return "10%";
		}

		// Other types use the first parameter of the level-up entry at index betnum; for example,
		// a value of 15 there is shown as "15%".
		return string.Empty + skill.SkillLevelUpData()[betnum].ParameterUpDatas[0].value + "%";
	}
}
