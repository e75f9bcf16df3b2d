/*
 * Skill helpers: one builds a small icon name from attribute and mark category, the other fetches
 * level-up rows by growth parameter id.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;

public static class SkillExtensions
{
    public static string GetSmallIconName(this LANRIVEX.Tables.Skill skill)
    {
        string skillSmallIconNameFormat = "ico_skills_small_{0}_{1}";
        // Values 2 and 5 give ico_skills_small_2_5.
        return string.Format(skillSmallIconNameFormat, (byte)skill.sub_attribute, (byte)skill.mark_category);
    }

    public static List<SkillLevelUpData> SkillLevelUpData(this LANRIVEX.Tables.Skill skill)
    {
        return G.SkillLevelUpDataHolder.GetListByKey(skill.growparam_id.ToString());
    }
}
