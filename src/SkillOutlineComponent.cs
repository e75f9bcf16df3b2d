/*
 * Shows a skill row with name, short description, level and icons, and opens the skill detail
 * window for that skill when its button is clicked. Widgets come either from named children in
 * SetupByGameObjectData or directly from SelfSetupObjectData. That second path also sets an
 * element icon and drops the level label, which changes how SetSkill draws the level and icons.
 * SetSkill stores the skill and level that OnDetailButton passes on.
 */
using LANRIVEX.Tables;

public class SkillOutlineComponent : GameObjectListComponentBase
{
	private string SmallSkillIconNameFormat = "ico_skills_small_{0}_{1}";
	private string SmallSkillMarkIconNameFormat = "ico_skills_mark_{0}";
	private string SmallSkillElementIconNameFormat = "ico_skills_element_{0}";

	private UISprite markIcon;
	private UISprite elementIcon;
	public  UILabel  nameLabel;
	private UILabel  levelLabel;
	public  UILabel  detailLabel;
	private UIButton detailButton;

	private Skill currentSkill;
	private byte skillLevel;

	public void SetSkill(Skill skill, byte level)
	{
		// skill_id 0 hides the object and keeps the previously stored skill and level.
		bool flag = skill.skill_id != 0;
		base.gameObject.SetActive(flag);
		if (!flag)
		{
			return;
		}

		this.currentSkill = skill;
		this.skillLevel = level;

		this.nameLabel.text = skill.oneLineSkillName;
		this.detailLabel.text = skill.skill_simple_str_id;
		if (this.levelLabel != null)
		{
			this.levelLabel.text = level.ToString();
		}
		else if (1 < level)
		{
			// Without a level label the name gets the level minus one, e.g. level 3 appends "+2";
			// levels 0 and 1 append nothing.
			nameLabel.text += "+" + (level - 1);
		}

		// Without an element icon, one combined sprite encodes both attribute and category.
		if (this.elementIcon == null)
		{
			this.markIcon.spriteName = string.Format(this.SmallSkillIconNameFormat, (byte)skill.sub_attribute, (byte)skill.mark_category);
			return;
		}

		this.markIcon.spriteName = string.Format(this.SmallSkillMarkIconNameFormat, (byte)skill.mark_category);
		this.elementIcon.spriteName = string.Format(this.SmallSkillElementIconNameFormat, (byte)skill.sub_attribute);
	}

	public override void SetupByGameObjectList(Art_GameObjectList objList)
	{
		base.SetupByGameObjectList(objList);
	}

	public void OnDetailButton()
	{
		LANRIVEX.Task.CommonUITask.OpenSkillDetail(new LANRIVEX.Task.SkillDetailWindowData{ skill = this.currentSkill, level = this.skillLevel });
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
		case "icon1":   markIcon       = obj.obj.GetComponent<UISprite>(); break;
		case "name":    nameLabel      = obj.obj.GetComponent<UILabel>(); break;
		case "level":   levelLabel     = obj.obj.GetComponent<UILabel>(); break;
		case "detail":  detailLabel    = obj.obj.GetComponent<UILabel>(); break;
		case "button":  
			detailButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(detailButton.onClick, new EventDelegate.Callback(this.OnDetailButton));
			break;
		case "button_sprite": break;

		}
	}

	public void SelfSetupObjectData(UISprite skill, UISprite element, UILabel name, UILabel detail, UIButton button)
	{
		this.markIcon   = skill;
		this.elementIcon    = element;
		this.nameLabel  = name;
		this.levelLabel = null;
		this.detailLabel   = detail;
		// Only the first button passed gets the click handler, so repeated calls don't register it
		// twice.
		if (this.detailButton == null)
		{
			this.detailButton = button;
			EventDelegate.Add(this.detailButton.onClick, new EventDelegate.Callback(this.OnDetailButton));
		}
	}
}
