/*
 * Shows a skill's small icon, name and level in three widgets taken from the inspector or from
 * named children, and gives the path of the prefab that holds it.
 */
using UnityEngine;

using LANRIVEX.Tables;


/// <summary>
/// スキルのアイコン、名前、スキルレベルをシンプルに表示するコンポーネント
/// </summary>
public class SkillSimpleOutlineComponent : GameObjectListComponentBase
{
	[SerializeField] private UISprite spriteIcon;
	[SerializeField] private UILabel  labelName;
	[SerializeField] private UILabel  labelLevel;

	public static string PrefabPath { get { return "UI/Common/Component/pre_Grp_SkillOutline"; } }
	/// <summary>
	/// Loads on every access; the as-cast yields null if the asset isn't a GameObject.
	/// </summary>
	public static GameObject PrefabObject { get { return Resources.Load(SkillSimpleOutlineComponent.PrefabPath) as GameObject; } }

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
		case "skill_icon":  this.spriteIcon = obj.obj.GetComponent<UISprite>(); break;
		case "skill_name":  this.labelName  = obj.obj.GetComponent<UILabel>();  break;
		case "skill_level": this.labelLevel = obj.obj.GetComponent<UILabel>(); break;
		}
	}

	public void SetData(Skill skill, byte level)
	{
		// The widgets are filled even when skill_id is 0 and the object is hidden.
		base.gameObject.SetActive(skill.skill_id != 0);
		this.spriteIcon.spriteName = skill.GetSmallIconName();
		this.labelLevel.text = level.ToString();
		this.labelName.text = skill.oneLineSkillName;
	}
}
