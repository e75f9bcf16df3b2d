/*
 * Builds a three-level lookup of skill effect IDs, keyed by skill category, then item rarity, then
 * skill cost 0 to 6, from the skilleffect_player table, and fetches the entry for a skill item.
 * Each table row names a category and an effect type; its per-rarity, per-cost columns fill only
 * the launch, projectile or target field of the shared entries, so a category's three effect rows
 * together complete each entry. Get reads the global G.skillEffectPlayerHolder, which it expects
 * to hold a dictionary of that shape.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
    public class SkillEffectPlayer
    {
        /// <summary>
        /// Row values 0, 1 and 2 select which field a row writes; any other value writes no field,
        /// though the entries are still created.
        /// </summary>
        private enum eEFFECT_TYPE
        {
            LAUNCH,
            PROJECTILE,
            TARGET,
        }

        public ushort launch;
        public ushort projectile;
        public ushort target;

        public SkillEffectPlayer()
        { }

        public static Dictionary<byte, Dictionary<byte, Dictionary<byte, SkillEffectPlayer>>> LoadFromCsv()
        {
            string filePath = "Data/Tables/skilleffect_player";
            var loader = new TableCSVLoader();
            if (!loader.LoadTable(filePath))
            {
                // A failed table load yields null rather than an empty dictionary.
                return null;
            }

            // Maps rarity to column prefix; N and HN share the n columns and L and LL share the l
            // columns, so each pair gets separate entries holding the same IDs.
            var g_RARITY_TO_STRING_MAP = new Dictionary<byte, string>()
            {
                { Constants.ITEM_RARITY_N, "n" },
                { Constants.ITEM_RARITY_HN, "n" },
                { Constants.ITEM_RARITY_R, "r" },
                { Constants.ITEM_RARITY_SR, "sr" },
                { Constants.ITEM_RARITY_L, "l" },
                { Constants.ITEM_RARITY_LL, "l" },
            };

            var ret = new Dictionary<byte, Dictionary<byte, Dictionary<byte, SkillEffectPlayer>>>();
            while (!loader.IsDone())
            {
                byte category_id = loader.ToByte("");
                eEFFECT_TYPE effect_type = (eEFFECT_TYPE)loader.ToByte("category");
                Dictionary<byte, Dictionary<byte, SkillEffectPlayer>> rarity_dic = null;
                if (!ret.TryGetValue(category_id, out rarity_dic))
                {
                    ret.Add(category_id, new Dictionary<byte, Dictionary<byte, SkillEffectPlayer>>());
                    ret.TryGetValue(category_id, out rarity_dic);
                }

                foreach (var v in g_RARITY_TO_STRING_MAP)
                {
                    Dictionary<byte, SkillEffectPlayer> cost_dic = null;
                    if (!rarity_dic.TryGetValue(v.Key, out cost_dic))
                    {
                        rarity_dic.Add(v.Key, new Dictionary<byte, SkillEffectPlayer>());
                        rarity_dic.TryGetValue(v.Key, out cost_dic);
                    }

                    // Costs 0 through 6 inclusive, seven columns per rarity; for rarity R and cost
                    // 3 the column read is r3.
                    for (byte i = 0; i <= 6; ++i)
                    {
                        string effect_id = v.Value + i.ToString();
                        ushort id = loader.ToUShort(effect_id);

                        SkillEffectPlayer player_data;
                        // Entries are created on first sight and then reused, which lets a later
                        // row of another effect type for the same category fill a different field
                        // of the same object; a repeated effect type overwrites the earlier ID.
                        if (!cost_dic.TryGetValue(i, out player_data))
                        {
                            cost_dic.Add(i, new SkillEffectPlayer());
                            cost_dic.TryGetValue(i, out player_data);
                        }
                        switch (effect_type)
                        {
                            case eEFFECT_TYPE.LAUNCH:
                                player_data.launch = id;
                                break;
                            case eEFFECT_TYPE.PROJECTILE:
                                player_data.projectile = id;
                                break;
                            case eEFFECT_TYPE.TARGET:
                                player_data.target = id;
                                break;
                        }
                    }
                }

                loader.MoveNextLine();
            }

            return ret;
        }

        public static SkillEffectPlayer Get(Item item, byte skillCost)
        {
            // Non-skill items return null without logging, unlike the misses below.
            if (item.GetMainCategory() != 1)
            {
                return null;//スキルアイテムではないのでnullを返します
            }

            // Lookup order is category, rarity, cost; each level that misses logs an error naming
            // the failed key, then the method returns null.
            Dictionary<byte, Dictionary<byte, SkillEffectPlayer>> rarity_dic;
            if (G.skillEffectPlayerHolder.TryGetValue(item.subCategory, out rarity_dic))
            {
                Dictionary<byte, SkillEffectPlayer> cost_dic;
                if (rarity_dic.TryGetValue(item.rarity, out cost_dic))
                {
                    SkillEffectPlayer ret;
                    if (cost_dic.TryGetValue(skillCost, out ret))
                    {
                        return ret;
                    }
                    else
                    {
                        TriLogger.LogError("SkillEffectPlayer : cost not found : category(" + item.subCategory + ") rarity(" + item.rarity + ") cost(" + skillCost + ")");
                    }
                }
                else
                {
                    TriLogger.LogError("SkillEffectPlayer : rarity not found : category(" + item.subCategory + ") rarity(" + item.rarity + ") cost(" + skillCost + ")");
                }
            }
            else
            {
                TriLogger.LogError("SkillEffectPlayer : category not found : category(" + item.subCategory + ") rarity(" + item.rarity + ") cost(" + skillCost + ")");
            }
            return null;
        }

    }
}
