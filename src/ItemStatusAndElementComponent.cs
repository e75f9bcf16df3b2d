/*
 * Fills a grid of item status and element rows, one child object list per Item.eStatus value.
 * SetupByGameObjectData maps each named child to its status in statusObjects, and SetParams then
 * writes the "current" label and a coloured "diff" label on that row. SetItemInfo(info) shows
 * plain current-level values with every diff hidden, while the three-argument form shows the after
 * values and the after minus before difference for each row.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;
using Ns = ItemInfoExtentions;

public class ItemStatusAndElementComponent : ItemInfoComponent
{
	/// <summary>
	/// NGUI colour tags placed in front of the diff text; SetParams closes them with "[-]".
	/// </summary>
	private const string positiveColor = "[393992]";
	private const string negativeColor = "[a22f2f]";

	/// <summary>
	/// Keyed by (byte)Item.eStatus; SetParams reads it with the indexer, so every status it writes
	/// must have been registered here first, or a KeyNotFoundException is thrown.
	/// </summary>
	private Dictionary<byte, GameObject> statusObjects = new Dictionary<byte, GameObject>();


	#region implemented abstract members of ItemInfoComponent

	public override void SetItemInfo(ItemInfo info)
	{
		// base情報
		var baseItem = ItemInfoExtentions.CurrentLevelStatus(info, false);
		SetCurrentStatus(baseItem);
	}

	public override void SetItemInfo(ItemInfo info, ItemBattleStatus before, ItemBattleStatus after)
	{
		base.SetItemInfo(info, before, after);
		// Arguments are swapped on purpose: the displayed values come from after, and each diff is
		// after minus before.
		SetStatusWithDiff(info, after, before);
	}

	#endregion

	#region current status

	private void SetCurrentStatus(ItemBattleStatus status)
	{
		SetParams(Item.eStatus.HP, status.hp.ToString());
		SetParams(Item.eStatus.Attack, status.atk.ToString());
		SetParams(Item.eStatus.Defense, status.def.ToString());
		SetParams(Item.eStatus.Accuracy, status.accuracy.ToString());
		SetParams(Item.eStatus.Evasion, status.evasion.ToString());
		SetParams(Item.eStatus.Technique, status.technique.ToString());
		SetParams(Item.eStatus.Critical, status.critical.ToString());

		SetParams(Item.eStatus.Fire, status.element_fire.ToString());
		SetParams(Item.eStatus.Water, status.element_water.ToString());
		SetParams(Item.eStatus.Tree, status.element_tree.ToString());
		SetParams(Item.eStatus.Light, status.element_light.ToString());
		SetParams(Item.eStatus.Dark, status.element_dark.ToString());
	}

	#endregion

	#region compare status

	private void SetStatusWithDiff(ItemInfo info, ItemBattleStatus status, ItemBattleStatus diffSource)
	{
		// HP, attack and defence differences are cast to int before they widen to long, while the
		// other rows pass the subtraction result as it is.
		SetParams(Item.eStatus.HP		, status.hp.ToString()		, (int)(status.hp - diffSource.hp));
		SetParams(Item.eStatus.Attack	, status.atk.ToString()		, (int)(status.atk - diffSource.atk));
		SetParams(Item.eStatus.Defense	, status.def.ToString()		, (int)(status.def - diffSource.def));
		SetParams(Item.eStatus.Accuracy	, status.accuracy.ToString(), (status.accuracy - diffSource.accuracy));
		SetParams(Item.eStatus.Evasion	, status.evasion.ToString()	, (status.evasion - diffSource.evasion));
		SetParams(Item.eStatus.Technique	, status.technique.ToString()	, (status.technique - diffSource.technique));
		SetParams(Item.eStatus.Critical	, status.critical.ToString()	, (status.critical - diffSource.critical));

		SetParams(Item.eStatus.Fire		, status.element_fire.ToString()	, (status.element_fire - diffSource.element_fire));
		SetParams(Item.eStatus.Water	, status.element_water.ToString()	, (status.element_water - diffSource.element_water));
		SetParams(Item.eStatus.Tree		, status.element_tree.ToString()	, (status.element_tree - diffSource.element_tree));
		SetParams(Item.eStatus.Light	, status.element_light.ToString()	, (status.element_light - diffSource.element_light));
		SetParams(Item.eStatus.Dark		, status.element_dark.ToString()	, (status.element_dark - diffSource.element_dark));
	}

	private void SetParams(Item.eStatus type, string text)
	{
		SetParams(type, text, 0);
	}

	/// <summary>
	/// 与えられたパラメータを反映（現在の値、差分を一緒にセット）
	/// </summary>
	private void SetParams(Item.eStatus type, string text, long diff)
	{
		// Throws if the status row was never registered. A row whose object is registered but now
		// destroyed passes the null check and returns without changes.
		var target = statusObjects[(byte)type];
		if (target == null) { return; }
		
		var parts = target.GetComponent<Art_GameObjectList>();
		if (parts == null) return;

		parts.FindByName("current").GetComponent<UILabel>().text = text;

		// The diff label is hidden at 0; its text is still rewritten below.
		parts.FindByName("diff").GetComponent<UILabel>().enabled = diff == 0 ? false : true;
		// Example: diff 12 gives the positive tag + "(+12)[-]", diff -3 gives the negative tag +
		// "(-3)[-]", and diff 0 gives "(0)" in the positive tag while the label is disabled.
		parts.FindByName("diff").GetComponent<UILabel>().text	 = string.Format((diff < 0 ? negativeColor : positiveColor) + "{0}[-]", "(" + (diff <= 0 ? string.Empty : "+" ) + diff.ToString() + ")");
		parts.FindByName("diff").GetComponent<UILabel>().color = Color.white;
	}

	#endregion

	#region implemented abstract members of GameObjectListComponentBase

	/// <summary>
	/// Each name maps to one status; a second child with the same name makes Dictionary.Add throw.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			case "HP_objectList":
				statusObjects.Add((byte)Item.eStatus.HP, obj.obj);
				break;
			case "attack_objectList":
				statusObjects.Add((byte)Item.eStatus.Attack, obj.obj);
				break;
			case "defense_objectList":
				statusObjects.Add((byte)Item.eStatus.Defense, obj.obj);
				break;
			case "accuracy_objectList":
				statusObjects.Add((byte)Item.eStatus.Accuracy, obj.obj);
				break;
			case "evasion_objectList":
				statusObjects.Add((byte)Item.eStatus.Evasion, obj.obj);
				break;
			case "technique_objectList":
				statusObjects.Add((byte)Item.eStatus.Technique, obj.obj);
				break;
			case "critical_objectList":
				statusObjects.Add((byte)Item.eStatus.Critical, obj.obj);
				break;
			case "fire_objectList":
				statusObjects.Add((byte)Item.eStatus.Fire, obj.obj);
				break;
			case "water_objectList":
				statusObjects.Add((byte)Item.eStatus.Water, obj.obj);
				break;
			case "tree_objectList":
				statusObjects.Add((byte)Item.eStatus.Tree, obj.obj);
				break;
			case "light_objectList":
				statusObjects.Add((byte)Item.eStatus.Light, obj.obj);
				break;
			case "dark_objectList":
				statusObjects.Add((byte)Item.eStatus.Dark, obj.obj);
				break;
			default:
				break;
		}
		
	}

	#endregion
}
