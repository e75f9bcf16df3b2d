/*
 * Picks which skill button an enemy NPC uses. Select drops buttons whose skill cost exceeds the
 * current cost of the player at m_myLane. CalcScore then checks every NpcAi rule, built in the
 * constructor from the global holder's id list, against the args and adds up their scores. Decide
 * walks the resulting priority list in order and returns the first button that fits a priority, or
 * null if none does. RegisterEnemyMarkCategoryPriority must have stored an entry for
 * args.TargetLocalNpcId before an Attack priority is reached, because Decide reads it with the
 * dictionary indexer, which throws KeyNotFoundException on a missing key.
 */
using System.Collections.Generic;
using Damage;
using LANRIVEX.Tables;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// スキル選択処理
    /// 
    /// ※敵npcの出すスキルを抽選。
    /// 選出条件の処理。
    /// 条件にあう、使用スキルがあるか判定。
    /// スキルコスト足りない時は選択不可。
    /// 使用スキルがある場合、抽選結果を返す。
    /// なければnullを返す。
    /// 
    /// 抽選結果の優先能力とscoreから使用するスキルを判断。
    /// 使用するスキルを抽選結果に渡す。
    /// 
    /// 
    /// </summary>
    public class CommandSelector
    {
        /// <summary>
        /// Mark-category order for each target local NPC id, read only by the Attack branch of
        /// Decide.
        /// </summary>
        private Dictionary<byte, LinkedList<eMARKCATEGORY>> enemyMarkCategoryPriorities = new Dictionary<byte, LinkedList<eMARKCATEGORY>>();

        /// <summary>
        /// One rule per id in the holder's id list, filled once by the constructor; CalcScore
        /// checks every entry on each call.
        /// </summary>
        private List<NpcAi> npcAis = new List<NpcAi>();

        public CommandSelector()
        {
            // The rules are read from the global holder only here, so this instance never sees ids
            // added to the holder later.
            foreach (var id in G.npcAiParamHolder.idList)
            {
                npcAis.Add(new NpcAi(G.npcAiParamHolder, id));
            }
        }

        public void RegisterEnemyMarkCategoryPriority(byte localNpcId, LinkedList<eMARKCATEGORY> markCategoryPriorities)
        {
            // The indexer replaces an earlier list for the same id instead of throwing. The list
            // is stored as given, and Decide copies it before reordering, so the stored order is
            // left unchanged.
            enemyMarkCategoryPriorities[localNpcId] = markCategoryPriorities;
        }

        /// <summary>
        /// Returns null when the list is empty or no button is affordable; otherwise returns
        /// Decide's result, which can itself be null.
        /// </summary>
        public CommandButton Select(CommandSelectorArgs args, List<CommandButton> commandButtons)
        {
            //コストでオーバーしてないかチェック
            if (commandButtons.Count == 0)
            {
                return null;
            }

            var validCommandButtons = new List<CommandButton>();
            // A skill whose cost equals NowCost is kept: with NowCost 3, a cost-3 skill stays and
            // a cost-4 skill is skipped.
            foreach (var commandButton in commandButtons)
            {
                //オーバーしたら選択しない
                if (commandButton.SetSkill.skillParam.skill_cost > G.g_stageTask.m_players[G.g_stageTask.m_myLane].NowCost)
                {
                    continue;
                }
                validCommandButtons.Add(commandButton);
            }

            if (validCommandButtons.Count <= 0)
            {
                return null;
            }

            // Only the score's Priorities list is used to make the choice.
            var score = CalcScore(args);
            return Decide(args, validCommandButtons, score.Priorities);
        }

        /// <summary>
        /// Reports whether the rule's condition holds, and sets num to how many times its score
        /// should be added. num is 1 for every pattern except CharacterHpRatio.
        /// </summary>
        bool IsSatisfy(NpcAi npcAi, CommandSelectorArgs args, ref int num)
        {
            num = 1;
            switch (npcAi.Pattern)
            {
                case eNpcAiPattern.None:
                    return false;
                case eNpcAiPattern.Base:
                    return true;
                case eNpcAiPattern.TargetCounterRegion:
                    return args.IsTargetCounterRegion;
                case eNpcAiPattern.TargetDifferentUser:
                    return args.IsTargetDifferentOtherUser;
                case eNpcAiPattern.LimitTurn:
                    // The bound is inclusive: with Parameter 3, a RemainTurn of 3 passes.
                    return args.RemainTurn <= npcAi.Parameter;
                case eNpcAiPattern.CharacterHpRatio:
                    {
                        // Counts each ally whose HP ratio is at or below Parameter percent. With
                        // Parameter 50 and ratios 0.3, 0.5 and 0.8, num becomes 2.
                        num = 0;
                        foreach (var hp in args.HpRatios.Values)
                        {
                            if (hp <= npcAi.Parameter / 100.0)
                            {
                                ++num;
                            }
                        }
                        return num > 0;
                    }
                case eNpcAiPattern.Tiredness:
                    return args.Tiredness >= npcAi.Parameter;
                case eNpcAiPattern.BossHpRatio:
                    // Parameter is read as a percentage, so 25 means the boss ratio must be at or
                    // below 0.25.
                    return args.BossHpRatio <= npcAi.Parameter / 100.0;
                case eNpcAiPattern.ChargeAttackTurn:
                    return args.IsChargeAttackTurn;
                case eNpcAiPattern.Tier:
                    // Passes for TierId 20 through 29 inclusive, and ignores Parameter.
                    return 20 <= args.TierId && args.TierId <= 29;
                case eNpcAiPattern.Faint:
                    return args.IsFaint;
                case eNpcAiPattern.EffectType:
                    // Compares Parameter with the byte value of the previous NPC skill's effect
                    // type.
                    return npcAi.Parameter == (byte)args.BeforeNpcSkillEffectType;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Adds each satisfied rule's Score num times, so a CharacterHpRatio rule that matches two
        /// allies counts twice.
        /// </summary>
        NpcAiScore CalcScore(CommandSelectorArgs args)
        {
            var score = new NpcAiScore();
            foreach (var npcAi in npcAis)
            {
                int num = 0;
                if (IsSatisfy(npcAi, args, ref num))
                {
                    for (int i = 0; i < num; ++i)
                    {
                        score.Add(npcAi.Score);
                    }
                }
            }
            return score;
        }

        /// <summary>
        /// A special category matches only its base setting: a SLASH_SPECIAL skill matches SLASH,
        /// and not SLASH_SPECIAL. Every other category needs an exact match.
        /// </summary>
        bool IsSameMarkCategory(eMARKCATEGORY skill, eMARKCATEGORY setting)
        {
            switch (skill)
            {
                case eMARKCATEGORY.SLASH_SPECIAL: return (eMARKCATEGORY.SLASH == setting);
                case eMARKCATEGORY.SPEAR_SPECIAL: return (eMARKCATEGORY.SPEAR == setting);
                case eMARKCATEGORY.SMASH_SPECIAL: return (eMARKCATEGORY.SMASH == setting);
                default: return (skill == setting);
            }
        }

        /// <summary>
        /// Tries the priorities in order. Each branch either returns a button or breaks out to the
        /// next priority; null comes back only when every priority fails.
        /// </summary>
        CommandButton Decide(CommandSelectorArgs args, List<CommandButton> commandButtons, List<eNpcAiPriority> priorities)
        {

            foreach (var priority in priorities)
            {
                switch (priority)
                {
                    case eNpcAiPriority.Attack:
                        {
                            // Copied so that moving a category to the front does not change the
                            // registered order.
                            var localMarkCategoryPriorities = new LinkedList<eMARKCATEGORY>(enemyMarkCategoryPriorities[args.TargetLocalNpcId]);
                            // Remove followed by AddFirst moves the previous skill's category to
                            // the front, or inserts it if it was absent. For example, SPEAR,
                            // SLASH, SMASH with a previous SLASH becomes SLASH, SPEAR, SMASH.
                            if (args.BeforeNpcSkillMarkCategory != eMARKCATEGORY.NONE)
                            {
                                localMarkCategoryPriorities.Remove(args.BeforeNpcSkillMarkCategory);
                                localMarkCategoryPriorities.AddFirst(args.BeforeNpcSkillMarkCategory);
                            }
                            // Declared outside the category loop. Because the loop returns as soon
                            // as this list is non-empty, it only ever holds buttons from the first
                            // category that matches.
                            var attacks = new List<CommandButton>();

                            foreach (var markCategory in localMarkCategoryPriorities)
                            {
                                foreach (var commandButton in commandButtons)
                                {
                                    var setSkill = commandButton.SetSkill;
                                    // Only the first effect entry is checked, so a button whose
                                    // first effect is not DIRECT_DAMAGE never counts as an attack.
                                    if (setSkill.skillParam.effect_param[0].effect_type != eEFFECTTYPE.DIRECT_DAMAGE)
                                    {
                                        continue;
                                    }

                                    if (!IsSameMarkCategory(commandButton.SetSkill.skillParam.mark_category, markCategory))
                                    {
                                        continue;
                                    }
                                    attacks.Add(commandButton);
                                }
                                if (attacks.Count <= 0)
                                {
                                    continue;
                                }

                                // Against a fainted target the costliest attack wins. The
                                // comparison is strict, so on a tie the earliest button in list
                                // order is kept.
                                if (args.IsFaint)
                                {
                                    CommandButton maxCommandButton = null;
                                    foreach (var attack in attacks)
                                    {
                                        if (maxCommandButton == null)
                                        {
                                            maxCommandButton = attack;
                                        }
                                        var maxSetSkill = maxCommandButton.SetSkill;
                                        if (maxSetSkill.skillParam.skill_cost < attack.SetSkill.skillParam.skill_cost)
                                        {
                                            maxCommandButton = attack;
                                        }
                                    }
                                    return maxCommandButton;
                                }

                                // The upper bound of Next is exclusive, so passing the count lets
                                // every attack be chosen; with 1 attack the call is Next(0, 1)
                                // and returns 0.
                                var attackIndex = G.g_stageTask.m_CurrentTurnInfo.m_Random.Next(0, attacks.Count);
                                return attacks[attackIndex];
                            }

                            // Reached when no category produced an attack, so Decide moves on to
                            // the next priority.
                            break;
                        }
                    case eNpcAiPriority.Heal:
                        {
                            foreach (var commandButton in commandButtons)
                            {
                                var setSkill = commandButton.SetSkill;
                                // Returns the first button, in list order, whose first effect is
                                // DIRECT_HEAL.
                                if (setSkill.skillParam.effect_param[0].effect_type == eEFFECTTYPE.DIRECT_HEAL)
                                {
                                    return commandButton;
                                }
                            }
                            break;
                        }
                    case eNpcAiPriority.Block:
                        {
                            eEFFECTTYPE effectType;
                            // NextDouble returns a value in [0, 1), so RAIDGUARD is chosen about
                            // 80% of the time. Each roll takes a value from the turn's shared
                            // random source.
                            if (G.g_stageTask.m_CurrentTurnInfo.m_Random.NextDouble() <= 0.8)
                            {
                                effectType = eEFFECTTYPE.RAIDGUARD;
                            } else
                            {
                                effectType = eEFFECTTYPE.DEF_UP;
                            }

                            // If the previous NPC skill was RAIDGUARD, DEF_UP is forced whatever
                            // the roll. If no button has the chosen type, this priority fails; it
                            // does not fall back to the other type.
                            if(args.BeforeNpcSkillEffectType == eEFFECTTYPE.RAIDGUARD)
                            {
                                effectType = eEFFECTTYPE.DEF_UP;
                            }

                            foreach (var commandButton in commandButtons)
                            {
                                var setSkill = commandButton.SetSkill;
                                if (setSkill.skillParam.effect_param[0].effect_type == effectType)
                                {
                                    return commandButton;
                                }
                            }
                            break;
                        }
                    case eNpcAiPriority.Assist:
                        {
                            // Same 80/20 roll, between ATK_UP and DEF_UP, again with no fallback
                            // to the other type.
                            var effectType = (G.g_stageTask.m_CurrentTurnInfo.m_Random.NextDouble() <= 0.8) ? eEFFECTTYPE.ATK_UP : eEFFECTTYPE.DEF_UP;
                            foreach (var commandButton in commandButtons)
                            {
                                var setSkill = commandButton.SetSkill;
                                if (setSkill.skillParam.effect_param[0].effect_type == effectType)
                                {
                                    return commandButton;
                                }
                            }
                            break;
                        }
                    case eNpcAiPriority.Rebirth:
                        {
                            foreach (var commandButton in commandButtons)
                            {
                                // Returns the first button whose first effect is REBIRTH.
                                if (commandButton.SetSkill.skillParam.effect_param[0].effect_type == eEFFECTTYPE.REBIRTH)
                                {
                                    return commandButton;
                                }
                            }
                            break;
                        }
                }
            }

            // Also reached when the priorities list is empty.
            return null;
        }
    }
}
