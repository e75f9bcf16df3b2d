/*
 * Counts a skill name label up one level per tween run, from a starting level to the after item's
 * Skill1Lv, then calls the completion callback once; Skip jumps to the final name and fires that
 * callback early.
 */
using UnityEngine;
using System;
using LANRIVEX.Tables;

public class EnhanceSkillLevelupAnimation : MonoBehaviour {

	UILabel skillnameLabel;
	Art_UIPlayTweens levelUpAnimation;
	Art_UIPlayTweens stopAnimation;
	Action OnComplete;
	int beforeLevel = 0;
	ItemInfo afterItemInfo;
	Skill skillMaster;

	public void Initialize (
		UILabel levelLabel,
		Art_UIPlayTweens animation,
		Art_UIPlayTweens stopAnim)
	{
		skillnameLabel = levelLabel;
		levelUpAnimation = animation;
		stopAnimation = stopAnim;
	}

	public void Play(int before, ItemInfo after, Action onComplete)
	{
		beforeLevel = before;
		afterItemInfo = after;
		OnComplete = onComplete;
		skillMaster = new Skill (afterItemInfo.Master.skill1);
		LevelUp ();
	}

	/// <summary>
	/// Re-entered as each tween's completion callback; e.g. going from 1 to 3 shows "+ 1", then "+
	/// 2", then completes. After Skip, OnComplete is null, so a late tween end does nothing.
	/// </summary>
	void LevelUp()
	{
		if (beforeLevel < afterItemInfo.Skill1Lv) {
			PlayAnimation (++beforeLevel);
		} else if (OnComplete != null) {
			OnComplete ();
		}
	}

	void PlayAnimation(int level)
	{
		UpdateSkillName (level);
		levelUpAnimation.Play (LevelUp);
	}

	void UpdateSkillName(int currentLevel)
	{
		skillnameLabel.text = skillMaster.oneLineSkillName + (currentLevel <= 1 ? string.Empty : " + " + (currentLevel - 1));
	}

	public void Skip()
	{
		beforeLevel = afterItemInfo.Skill1Lv;
		UpdateSkillName (afterItemInfo.Skill1Lv);
		Action callback = OnComplete;
		OnComplete = null;
		if (callback != null) {
			callback ();
		}
	}

	public void Close()
	{
		stopAnimation.Play ();
	}

}
