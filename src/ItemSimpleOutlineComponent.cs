/*
 * Binds the child objects of a compact item panel and fills its icon, name, attack, defence and
 * first skill from an ItemInfo plus an ItemBattleStatus. SetupByGameObjectData runs once per named
 * child and stores the label and component references, so it must finish before any SetData call.
 * SetData overloads chain from (info, status) to the full (info, name, offense, defence, skill1,
 * onTap) form, which writes every widget. Start hooks the panel's own UIButton so a tap forwards
 * currentItemInfo to the handler from the last SetData.
 */
using System;

using UnityEngine;
using UniRx;
using LANRIVEX;
using LANRIVEX.Tables;
using Object = UnityEngine.Object;

/// <summary>
/// 武器や防具の詳細表示。ステータスが2つしかないので、PBLE3パターン流用。
/// </summary>
public class ItemSimpleOutlineComponent : GameObjectListComponentBase, IItemInfomation
{
	#region SerializeField

	// アイテムインフォボタン
	UIButton itemButton;

	// アイコン
	ItemIconComponent itemIcon;

	// アイテム名
	UILabel itemName;

	// 適正レベル
	UILabel itemProperLevel;

	// 攻撃力
	UILabel offenseCurrent;
		
	// 防御力
	UILabel defenceCurrent;

	// スキル
	private SkillSimpleOutlineComponent skill1Component;

	/// <summary>
	/// Replaced on every SetData call; the two-argument SetData passes null, which removes any
	/// handler set earlier.
	/// </summary>
	System.Action<ItemInfo> OnTapOutlineButtonDelegate;

	#endregion

	public ItemInfo currentItemInfo { get; private set; }

	#region implemented abstract members of GameObjectListComponentBase

	protected override void GameObjectListInitialize()
	{
		base.GameObjectListInitialize();

	}

	private void Start()
	{
		// Expects a UIButton on this same GameObject; without one, Start throws before the click
		// is hooked.
		itemButton = GetComponent<UIButton>();

		EventDelegate.Add(itemButton.onClick, OnTapOutlineButton);
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		// 名前から判別
		switch (obj.name)
		{
			// Instantiates the prefab that the node's Art_PrefabFactoryInfo loads as a child of
			// that node, then attaches ItemIconComponent to the new instance.
			case "item_icon":
				GameObject itemIconObj = NGUITools.AddChild(obj.obj, obj.obj.GetComponent<Art_PrefabFactoryInfo>().LoadPrefab());
				itemIcon = itemIconObj.AddComponent<ItemIconComponent>();
				break;
			case "item_name":
				this.itemName = obj.obj.GetComponent<UILabel>();
				break;
			case "proper_level":
				this.itemProperLevel = obj.obj.GetComponent<UILabel>();
				break;
			case "offense_current":
				this.offenseCurrent = obj.obj.GetComponent<UILabel>();
				break;
			case "defense_current":
				this.defenceCurrent = obj.obj.GetComponent<UILabel>();
				break;
			case "skill_objectList1":
				skill1Component = obj.obj.AddComponent<SkillSimpleOutlineComponent>();
				break;
			// Recognised but bound to nothing, so only the first skill slot is ever shown.
			case "skill_objectList2":
				break;
			default :
				break;
		}
	}

	#endregion

	/// <summary>
	/// アイテムインフォをセット
	/// </summary>
	/// <param name="info">ItemInfo.</param>
	/// <param name="status">恒常的なパラメータ</param>
	public void SetData(ItemInfo info, ItemBattleStatus status)
	{
		SetData(info, status, null);
	}

	public void SetData(ItemInfo info, ItemBattleStatus status, System.Action<ItemInfo> onTap)
	{
		currentItemInfo = info;

		// With no item, the panel is filled with empty text, "0" and skill id 0, and the item icon
		// is initialised with null.
		if (currentItemInfo == null)
		{
			SetData(null, string.Empty, string.Empty, "0", 0, onTap);
		}
		else
		{
			var item = info.Master;

			SetData(info, item.name_str_id, status.atk.ToString(), status.def.ToString(), item.skill1, onTap);
		}
	}

	public void SetData(ItemInfo info, string name, string offense, string defence, ushort skill1, System.Action<ItemInfo> onTap)
	{
		itemIcon.Initialize(info);

		this.itemName.text = name;

		offenseCurrent.text = offense;
		defenceCurrent.text = defence;

		// Skill level falls back to 0 when info is null, matching the skill id 0 passed for that
		// case.
		skill1Component.SetData(new Skill(skill1), info != null ? info.Skill1Lv : (byte)0);

		OnTapOutlineButtonDelegate = onTap;
	}

	void OnTapOutlineButton()
	{
		if (OnTapOutlineButtonDelegate != null)
		{
			OnTapOutlineButtonDelegate(currentItemInfo);
		}
	}
}
