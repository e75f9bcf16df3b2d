/*
 * Shows a damage number of up to seven digits plus optional critical, weak, resist, overkill and
 * invalid markers. SetupByGameObjectData binds named child objects into fields and dictionaries.
 * SetDamageScore fills the digit labels through the DamageScoreDigits slot table. The Set* marker
 * methods reveal their node, add element and mark icons, and play a tween. PlayTween runs the OPEN
 * tween, waits, then runs CLOSE and calls back. Setup must have bound the objects before the
 * public methods run, since most of them index Tweens or use node fields directly.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;

public class DamageScoreComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte
	{
		OPEN,
		CLOSE,
		CRITICAL,
		WEAK,
		RESIST,
		OVERKILL
	}

	private enum eSCORE_DIGIT : byte
	{
		SCORE_0,
		SCORE_1,
		SCORE_2,
		SCORE_3,
		SCORE_4,
		SCORE_5,
		SCORE_6,
	}

	/// <summary>
	/// Must match the number of eSCORE_DIGIT slots and the longest list in DamageScoreDigits,
	/// because SetDamageScore clamps the printed value to this many characters.
	/// </summary>
	private const int DAMAGE_SCORE_DIGITS_MAX = 7;

	/// <summary>
	/// Filled from tween0 to tween5. Dictionary.Add throws if the same name is bound twice, and the
	/// Set* methods index this dictionary directly, so a missing entry throws there.
	/// </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	private GameObject criticalNode;
	private GameObject weakNode;
	private GameObject resistNode;
	private GameObject overkillNode;

	private UISprite copyIcon;
	private UISprite resistIcon;
	private UISprite invalidIcon;

	private UIGrid scoreGrid;
	private UIGrid iconGrid;

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Each case binds one object by its name, and names not listed are ignored. Marker nodes and
	/// the resist and invalid icons start hidden so only the Set* calls reveal them. icon2 stays
	/// visible because it is the first icon AddIcon writes into.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "grid":
				scoreGrid = obj.obj.GetComponent<UIGrid>();
				break;
			case "list0":
				InitializeScore(eSCORE_DIGIT.SCORE_0, obj.obj.GetComponent<Art_GameObjectList>());
				break;
			case "list1":
				InitializeScore(eSCORE_DIGIT.SCORE_1, obj.obj.GetComponent<Art_GameObjectList>());
				break;
			case "list2":
				InitializeScore(eSCORE_DIGIT.SCORE_2, obj.obj.GetComponent<Art_GameObjectList>());
				break;
			case "list3":
				InitializeScore(eSCORE_DIGIT.SCORE_3, obj.obj.GetComponent<Art_GameObjectList>());
				break;
			case "list4":
				InitializeScore(eSCORE_DIGIT.SCORE_4, obj.obj.GetComponent<Art_GameObjectList>());
				break;
			case "list5":
				InitializeScore(eSCORE_DIGIT.SCORE_5, obj.obj.GetComponent<Art_GameObjectList>());
				break;
			case "list6":
				InitializeScore(eSCORE_DIGIT.SCORE_6, obj.obj.GetComponent<Art_GameObjectList>());
				break;
			case "tween0":
				Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween2":
				Tweens.Add(eAnimationType.CRITICAL, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween3":
				Tweens.Add(eAnimationType.WEAK, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween4":
				Tweens.Add(eAnimationType.RESIST, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween5":
				Tweens.Add(eAnimationType.OVERKILL, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "node0":
				criticalNode = obj.obj;
				criticalNode.SetActive(false);
				break;
			case "node1":
				weakNode = obj.obj;
				weakNode.SetActive(false);
				break;
			case "node2":
				resistNode = obj.obj;
				resistNode.SetActive(false);
				break;
			case "node3":
				overkillNode = obj.obj;
				overkillNode.SetActive(false);
				break;
			case "icon0":
				resistIcon = obj.obj.GetComponent<UISprite>();
				resistIcon.gameObject.SetActive(false);
				break;
			case "icon1":
				invalidIcon = obj.obj.GetComponent<UISprite>();
				invalidIcon.gameObject.SetActive(false);
				break;
			case "icon2":
				copyIcon = obj.obj.GetComponent<UISprite>();
				break;
			case "grid2":
				iconGrid = obj.obj.GetComponent<UIGrid>();
				break;
		}
	}
	/// <summary>
	/// Indexed by digit count: entry n lists the slot for each character, most significant first.
	/// For "472" (3 digits) '4' goes to SCORE_1, '7' to SCORE_0 and '2' to SCORE_2, so each extra
	/// digit takes the next slot on alternating sides of SCORE_0. Entry 0 is never reached because
	/// a uint always prints at least one character.
	/// </summary>
	private List<List<eSCORE_DIGIT>> DamageScoreDigits = new List<List<eSCORE_DIGIT>>()
	{
		new List<eSCORE_DIGIT>(),
		new List<eSCORE_DIGIT>() { eSCORE_DIGIT.SCORE_0 },
		new List<eSCORE_DIGIT>() { eSCORE_DIGIT.SCORE_1, eSCORE_DIGIT.SCORE_0 },
		new List<eSCORE_DIGIT>() { eSCORE_DIGIT.SCORE_1, eSCORE_DIGIT.SCORE_0, eSCORE_DIGIT.SCORE_2 },
		new List<eSCORE_DIGIT>() { eSCORE_DIGIT.SCORE_3, eSCORE_DIGIT.SCORE_1, eSCORE_DIGIT.SCORE_0, eSCORE_DIGIT.SCORE_2 },
		new List<eSCORE_DIGIT>() { eSCORE_DIGIT.SCORE_3, eSCORE_DIGIT.SCORE_1, eSCORE_DIGIT.SCORE_0, eSCORE_DIGIT.SCORE_2, eSCORE_DIGIT.SCORE_4 },
		new List<eSCORE_DIGIT>() { eSCORE_DIGIT.SCORE_5, eSCORE_DIGIT.SCORE_3, eSCORE_DIGIT.SCORE_1, eSCORE_DIGIT.SCORE_0, eSCORE_DIGIT.SCORE_2, eSCORE_DIGIT.SCORE_4 },
		new List<eSCORE_DIGIT>() { eSCORE_DIGIT.SCORE_5, eSCORE_DIGIT.SCORE_3, eSCORE_DIGIT.SCORE_1, eSCORE_DIGIT.SCORE_0, eSCORE_DIGIT.SCORE_2, eSCORE_DIGIT.SCORE_4, eSCORE_DIGIT.SCORE_6 },
	};
	/// <summary>
	/// Holds only slots whose list object had a text0 label; SetDamageScore skips slots that are
	/// absent.
	/// </summary>
	private Dictionary<eSCORE_DIGIT, UILabel> Scores = new Dictionary<eSCORE_DIGIT, UILabel>();

	/// <summary>
	/// Counts icons placed so far across all marker calls; nothing here resets it.
	/// </summary>
	private int num;
	private void AddIcon(string sprite)
	{
		UISprite icon = null;
		// The first icon reuses copyIcon itself, and later ones are clones parented under
		// iconGrid. For example, SetWeak with both an element and a mark writes the element into
		// copyIcon (num 0) and the mark into a new clone (num 1).
		if (num > 0)
		{
			GameObject clone = (GameObject)Instantiate(copyIcon.gameObject);
			clone.transform.SetParentAndReset(iconGrid.transform);
			icon = clone.GetComponent<UISprite>();
		}
		else
		{
			icon = copyIcon.GetComponent<UISprite>();
		}
		icon.spriteName = sprite;
		num++;
	}

	private void AddElementIcon(eSUBATTRIBUTE element)
	{
		// NONE adds no icon and does not advance num.
		if (element == eSUBATTRIBUTE.NONE) { return; }
		AddIcon("ico_small_element_" + (byte)element);
	}
	private void AddMarkIcon(eMARKCATEGORY mark)
	{
		if (mark == eMARKCATEGORY.NONE) { return; }
		AddIcon("ico_skills_small_0_" + (byte)mark);
	}

	public void SetWeak(eSUBATTRIBUTE element, eMARKCATEGORY mark, float delay)
	{
		weakNode.SetActive(true);
		AddElementIcon(element);
		AddMarkIcon(mark);
		// Reposition after adding so that clones created by AddIcon are laid out in the grid.
		iconGrid.Reposition();
		SetTweenDelayPlay(Tweens[eAnimationType.WEAK], delay);
	}

	public void SetResist(eSUBATTRIBUTE element, eMARKCATEGORY mark, float delay)
	{
		resistNode.SetActive(true);
		// Unlike SetWeak, the resist icon is shown as well as the node.
		resistIcon.gameObject.SetActive(true);
		AddElementIcon(element);
		AddMarkIcon(mark);
		iconGrid.Reposition();
		SetTweenDelayPlay(Tweens[eAnimationType.RESIST], delay);
	}
	public void SetCritical(float delay)
	{
		criticalNode.SetActive(true);
		SetTweenDelayPlay(Tweens[eAnimationType.CRITICAL], delay);
	}
	public void SetOverKill(float delay)
	{
		overkillNode.SetActive(true);
		SetTweenDelayPlay(Tweens[eAnimationType.OVERKILL], delay);
	}

	public void SetInvalid(eMARKCATEGORY mark, float delay)
	{
		invalidIcon.gameObject.SetActive(true);
		AddMarkIcon(mark);
		// Shares the RESIST tween entry rather than one of its own, and does not reposition
		// iconGrid after adding the mark icon.
		SetTweenDelayPlay(Tweens[eAnimationType.RESIST], delay);
	}

	/// <summary>
	/// Sum of the widths of the labels shown by the last SetDamageScore call; zero before any call.
	/// </summary>
	public int GetScoreWidth { get; private set; }

	/// <summary>
	/// A uint has at most 10 digits, but the table only covers 0 to 7. Damage of 10,000,000 or more
	/// is shown as the largest value that fits in the digit slots.
	/// </summary>
	public void SetDamageScore(uint damage)
	{
		// Hide every slot first so digits left from a longer previous value do not stay visible.
		foreach (var score in Scores.Values) { score.gameObject.SetActive(false); }
		GetScoreWidth = 0;

		var value = damage.ToString();
		// Example: 12345678 prints as 8 characters and is replaced by "9999999".
		if (value.Length > DAMAGE_SCORE_DIGITS_MAX) { value = new string('9', DAMAGE_SCORE_DIGITS_MAX); }
		var cnt = value.Length;
		for (int i = 0; i < cnt; i++)
		{
			// cnt is 1 to 7 here, so DamageScoreDigits[cnt] has exactly cnt entries and i stays in
			// range.
			if (!Scores.ContainsKey(DamageScoreDigits[cnt][i])) { continue; }

			Scores[DamageScoreDigits[cnt][i]].gameObject.SetActive(true);
			Scores[DamageScoreDigits[cnt][i]].text = value.ElementAt(i).ToString();
			// Only labels that are shown add to the width; skipped slots add nothing.
			GetScoreWidth += Scores[DamageScoreDigits[cnt][i]].width;
		}
	}

	public void PlayTween(float wait, Action complete = null, float delay = 0f)
	{
		if (!Tweens.ContainsKey(eAnimationType.OPEN)) { return; }
		// The delay is written into each child UITweener of the OPEN target whose tweenGroup
		// matches. With a delay of zero or less, any delay written by an earlier call stays in
		// place.
		if (delay > 0f)
		{
			var tweens = Tweens[eAnimationType.OPEN].targetObject.GetComponentsInChildren<UITweener>();
			foreach (var tween in tweens)
			{
				if (tween.tweenGroup != Tweens[eAnimationType.OPEN].twTargetID) { continue; }
				tween.delay = delay;
			}
		}
		Tweens[eAnimationType.OPEN].Play(() =>
		{
			// Waits wait + delay seconds before the close step; wait 1 and delay 0.5 give 1.5
			// seconds.
			StartCoroutine(WaitAction(wait + delay, complete));
		});
	}

	private IEnumerator WaitAction(float wait, Action complete)
	{
		yield return new WaitForSeconds(wait);
		// Without a CLOSE tween the complete callback is never invoked.
		if (!Tweens.ContainsKey(eAnimationType.CLOSE)) { yield break; }
		Tweens[eAnimationType.CLOSE].Play(complete);
	}

	private void SetTweenDelayPlay(Art_UIPlayTweens uitween , float delay)
	{
		// Same delay-writing rule as PlayTween, but the given tween plays with no completion
		// callback.
		if (delay > 0f)
		{
			var tweens = uitween.targetObject.GetComponentsInChildren<UITweener>();
			foreach (var tween in tweens)
			{
				if (tween.tweenGroup != uitween.twTargetID) { continue; }
				tween.delay = delay;
			}
		}
		uitween.Play();
	}

	private void InitializeScore(eSCORE_DIGIT score, Art_GameObjectList objlist)
	{
		// Each digit list must contain a child named text0, and its label becomes that slot.
		var label = objlist.FindByName("text0").GetComponent<UILabel>();
		if (label == null) { return; }
		Scores.Add(score, label);
	}
}
