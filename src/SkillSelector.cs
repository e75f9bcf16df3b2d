/*
 * Picks a player skill at random, weighted by each skill's weight from the Skill table. The
 * constructor wraps each PlayerSkill with its Skill data and sorts the list by weight. Next draws
 * a number below the total weight and walks the cumulative weights to find the entry it falls in.
 */
using System.Collections.Generic;
using System;
using LANRIVEX.Controller;
using LANRIVEX.Tables;

public class SkillSelector
{
    List<PlayerSkill> skills;
    static readonly System.Random sharedRandom = new System.Random();

    public SkillSelector(List<PlayerSkill> skills)
    {
        this.skills = skills;
        Initialize();
    }

    public PlayerSkill Next()
    {
        var rnd = sharedRandom;
        // Next(TotalWeight) returns a value in [0, TotalWeight). With weights 1 and 3, a value of
        // 0 selects the first skill and values 1 to 3 select the second.
        var value = (UInt16)rnd.Next(TotalWeight);
        UInt16 weight = 0;

        foreach (var item in PlayerSkillAndSkillParams)
        {
            weight += item.SkillParam.weight;
            if (value < weight) return item.PlayerSkill;
        }
        // Reached when the total weight is 0, so the lowest-weight entry is returned. An empty
        // list makes this throw.
        return PlayerSkillAndSkillParams[0].PlayerSkill;
    }

    void Initialize()
    {
        PlayerSkillAndSkillParams = new List<PlayerSkillAndSkillParam>();
        foreach (var item in skills)
        {
            PlayerSkillAndSkillParams.Add(new PlayerSkillAndSkillParam(item, new Skill(item.m_skillid)));
        }
        // Sorting is ascending by weight. Order changes which entry covers which range but not the
        // probabilities.
        PlayerSkillAndSkillParams.Sort();
    }

    public List<PlayerSkillAndSkillParam> PlayerSkillAndSkillParams;
    /// <summary>
    /// Recomputed on every access. The weights must total at most 65535 to fit in UInt16.
    /// </summary>
    UInt16 TotalWeight
    {
        get
        {
            UInt16 sum = 0;
            foreach (var item in PlayerSkillAndSkillParams)
            {
                sum += item.SkillParam.weight;
            }
            return sum;
        }
    }

    /// <summary>
    /// Pairs a skill with its table parameters. It is ordered by weight alone.
    /// </summary>
    public class PlayerSkillAndSkillParam : IComparable<PlayerSkillAndSkillParam>
    {
        public PlayerSkillAndSkillParam(PlayerSkill playerSkill, Skill skillParam)
        {
            PlayerSkill = playerSkill;
            SkillParam = skillParam;
        }

        public PlayerSkill PlayerSkill { get; private set; }
        public Skill SkillParam { get; private set; }

        public int CompareTo(PlayerSkillAndSkillParam obj)
        {
            return SkillParam.weight.CompareTo(obj.SkillParam.weight);
        }
    }
}
