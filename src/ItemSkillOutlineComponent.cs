/*
 * Shows the first skill of an item by binding a SkillOutlineComponent to the "skill1_objectList"
 * child and passing it the item's master skill id and level.
 */
using UnityEngine;
using UniRx;
using LANRIVEX;
using LANRIVEX.Tables;

public class ItemSkillOutlineComponent : ItemInfoComponent
{
	#region SerializeField

	// アイテムの持つスキル
	private SkillOutlineComponent skillOutline1;

	#endregion

	#region implemented abstract members of ItemInfoComponent

	/// <summary>
	/// Needs a non-null info whose Master is set; there is no null check, and skillOutline1 must
	/// already be bound by SetupByGameObjectData.
	/// </summary>
	public override void SetItemInfo(ItemInfo info)
	{
		var skill1 = new Skill(info.Master.skill1);
		skillOutline1.SetSkill(skill1, info.Skill1Lv);
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		var root = obj.obj.GetComponent<Art_GameObjectList>();

		switch (obj.name)
		{
			case "skill1_objectList":
				skillOutline1 = root.gameObject.AddComponent<SkillOutlineComponent>();
				break;
		}
	}

	#endregion
}
