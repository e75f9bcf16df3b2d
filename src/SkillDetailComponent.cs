/*
 * Fills a skill detail panel. SetupByGameObjectData receives the panel's named child objects and
 * caches the matching sprite or label. SetSkillUI then writes a skill's attribute and category
 * sprites, name, description, item level and cost into them, or clears them through EmptyUI when
 * the item info is null.
 */
using UnityEngine;


using LANRIVEX.Tables;


public class SkillDetailComponent : GameObjectListComponentBase
{
	private UISprite elementIcon;

	private UISprite skillMarkIcon;
	
	private UILabel nameLabel;
	
	private UISprite skillLevelMarkIcon;

	private UILabel skillLevel;

	private UILabel skillDescription;

	private UILabel skillCost;

	protected override void SetupByGameObjectData (GameObjectData obj) {
		base.SetupByGameObjectData(obj);
		
		// Unlisted names are ignored, so a widget whose child is missing stays null.
		switch (obj.name)
		{
		case "icon0":     elementIcon = obj.obj.GetComponent<UISprite>(); break;
		case "icon1":     skillMarkIcon = obj.obj.GetComponent<UISprite>(); break;
		case "icon2":     skillLevelMarkIcon = obj.obj.GetComponent<UISprite>(); break;
		case "text0":     nameLabel = obj.obj.GetComponent<UILabel>(); break;
		case "text1":     skillLevel = obj.obj.GetComponent<UILabel>(); break;
		case "text2":     skillDescription = obj.obj.GetComponent<UILabel>(); break;
		case "text3":     skillCost = obj.obj.GetComponent<UILabel>(); break;
		default:          break;
		}
	}

	/// <summary>
	/// Only itemInfo is null-checked; skill and every widget except the level mark are used
	/// directly, so all named children must be set up first.
	/// </summary>
	public void SetSkillUI(LANRIVEX.Tables.Skill skill, ItemInfo itemInfo)
	{
		if (itemInfo == null)
		{
			this.EmptyUI();
			return;
		}
		
		elementIcon.spriteName = string.Format("ico_skills_element_{0}", (byte)skill.sub_attribute); // 属性アイコン
		skillMarkIcon.spriteName = string.Format("ico_skills_mark_{0}", (byte)skill.mark_category);  // スキル種別アイコン
		nameLabel.text = skill.oneLineSkillName;                         // 名前
		skillDescription.text = skill.skill_simple_str_id;               // このスキルとは？
		skillLevel.text = itemInfo.Skill1Lv.ToString();                            // スキルレベル
		// Category byte 0 leaves the cost empty.
		skillCost.text = ((byte)skill.mark_category != 0) ? skill.skill_cost.ToString() : string.Empty; // コスト
		
		if (skillLevelMarkIcon != null)
		{
			skillLevelMarkIcon.enabled = true;
		}
	}
	
	public void EmptyUI()
	{
		// Each widget is null-checked so clearing works before setup; the level mark is hidden
		// rather than blanked.
		if (this.elementIcon != null)
		{
			this.elementIcon.spriteName = string.Empty;
		}
		if (this.skillMarkIcon != null)
		{
			this.skillMarkIcon.spriteName = string.Empty;
		}
		if (this.nameLabel != null)
		{
			this.nameLabel.text = string.Empty;
		}
		if (this.skillDescription != null)
		{
			this.skillDescription.text = string.Empty;
		}
		if (this.skillLevel != null)
		{
			this.skillLevel.text = string.Empty;
		}
		if (this.skillLevelMarkIcon != null)
		{
			this.skillLevelMarkIcon.enabled = false;
		}
		if (this.skillCost != null)
		{
			this.skillCost.text = string.Empty;
		}
	}
}
