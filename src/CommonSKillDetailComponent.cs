/*
 * Drives a skill detail popup. SetupByGameObjectData takes the close button, the open and close
 * tweens, a collider node and a backscreen from named child objects, and Awake hides the
 * backscreen and builds two NGUI color-tag formats. Open fills the name, cost, description and six
 * icon sprites from a skill record, lists the per-level bonuses, then shows the backscreen and
 * plays the open tween. Close hides the backscreen and plays the close tween. Awake, Open and
 * Close use the node, backscreen and tweens with no null checks, so setup must have assigned them
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CommonSKillDetailComponent : GameObjectListComponentBase
{
    public enum eAnimationType
    {
        Open,
        Close,
    }
    /// <summary>
    /// Filled by SetupByGameObjectData. Add throws if the same tween name is set up twice, and
    /// PlayAnimation throws KeyNotFoundException for a type that was never added.
    /// </summary>
    private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    private GameObject colliderNode = null;
    private UISprite backscreen = null;
    /// <summary>
    /// Each format is a color code, then the text, then NGUI's [-] tag that ends the color, so
    /// every line of the level list carries its own color.
    /// </summary>
    private string defaultColorTagFormat = null;
    private string darkColorTagFormat = null;
    private Dictionary<int, UILabel> levelDetailLabels = new Dictionary<int, UILabel>();
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "Btn_close":
                EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, Close);
                break;

            case "tween open":
                animations.Add(eAnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "tween close":
                animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "node0":
                colliderNode = obj.obj;
                colliderNode.GetComponent<UIWidget>().depth = 0;
                break;

            case "icon6":
                backscreen = obj.GetComponent<UISprite>();
                // Black at half alpha.
                backscreen.color = new Color(0f, 0f, 0f, 0.5f);
                backscreen.depth = 0;
                break;
        }
    }
    protected override void Awake()
    {
        base.Awake();
        Art_GameObjectList list = GetComponent<Art_GameObjectList>();

        // The popup starts hidden. If colliderNode or backscreen was not assigned by setup, this
        // throws NullReferenceException.
        SetEnableBackscreen(false);

        ColorData normalColorData = G.ArtParams.FindOtherColorData("SKILLDETAIL_NORMAL");
        ColorData unLearnedSKillColorData = G.ArtParams.FindOtherColorData("SKILLDETAIL_NOTOPEN");

        defaultColorTagFormat = normalColorData.ToNGUILabelColorCode + "{0}" + "[-]";
        darkColorTagFormat = unLearnedSKillColorData.ToNGUILabelColorCode + "{0}" + "[-]";
    }
    public void Open(LANRIVEX.Tables.Skill master, byte level)
    {
        var list = GetComponent<Art_GameObjectList>();

        string skillName = master.oneLineSkillName;
        // Above level 1, the name goes through format entry 105563 with level minus one, so level
        // 3 passes 2. Levels 0 and 1 keep the plain one-line name.
        if (level > 1)
        {
            skillName = LANRIVEX.Tables.String.Format(105563, master.oneLineSkillName, level - 1);
        }

        list.FindByName("skill name").GetComponent<UILabel>().text = skillName;
        list.FindByName("skill level").GetComponent<UILabel>().text = master.skill_cost.ToString();
        list.FindByName("skill detail").GetComponent<UILabel>().text = master.skill_desc_str_id;

        list.FindByName("icon0").GetComponent<UISprite>().spriteName = string.Format("ico_skills_element_{0}", (byte)master.sub_attribute);
        list.FindByName("icon1").GetComponent<UISprite>().spriteName = string.Format("ico_skills_mark_{0}", (byte)master.mark_category);
        list.FindByName("icon2").GetComponent<UISprite>().spriteName = string.Format("ico_small_element_{0}", (byte)master.sub_attribute);
        list.FindByName("icon3").GetComponent<UISprite>().spriteName = SpriteNameFormat.GetSmallElementTextSpriteName(master.sub_attribute);
        list.FindByName("icon4").GetComponent<UISprite>().spriteName = SpriteNameFormat.GetSmallSkillMarkSpriteName(master.mark_category);
        list.FindByName("icon5").GetComponent<UISprite>().spriteName = SpriteNameFormat.GetTribeSpriteName(master.species);

        // Bonus rows are looked up with the skill's growparam_id as a string key.
        var data = G.SkillLevelUpDataHolder.GetListByKey(master.growparam_id.ToString());
        SetLevelUpDetail(data, level);

        SetEnableBackscreen(true);
        PlayAnimation(eAnimationType.Open);
    }
    private void SetLevelUpDetail(List<SkillLevelUpData> data, int currentLevel)
    {
        UILabel lvLabel = CurrentGameObjectList.FindByName("level detail lv").GetComponent<UILabel>();
        UILabel detailLabel = CurrentGameObjectList.FindByName("level detail text").GetComponent<UILabel>();

        string lvFormat = "+{0}\n";

        lvLabel.text = string.Empty;
        detailLabel.text = string.Empty;

        // Only levels 1 to 9 are scanned, levels with no entry are skipped, and levels of 10 or
        // more never appear. With currentLevel 3, levels 1–3 use the normal color and 4–9 the dark
        // one, and level 1 is labeled +0.
        for (int i = 1; i < 10; ++i)
        {
            var dt = data.FirstOrDefault(item =>
            {
                return item.Level == i;
            });

            if (dt == null) { continue; }

            string format = i > currentLevel ? darkColorTagFormat : defaultColorTagFormat;
            string levelBonusText = dt.Discription;
            // Both labels get one line for each level found, so their rows stay aligned. The
            // newline sits inside the color tag.
            lvLabel.text += string.Format(format, string.Format(lvFormat, i - 1));
            detailLabel.text += string.Format(format, levelBonusText + "\n");
        }
    }
    public void PlayAnimation(eAnimationType type)
    {
        animations[type].Play();
    }
    public void Close()
    {
        SetEnableBackscreen(false);
        PlayAnimation(eAnimationType.Close);
    }
    private void SetEnableBackscreen(bool isEnable)
    {
        colliderNode.SetActive(isEnable);
        backscreen.gameObject.SetActive(isEnable);
    }
}
