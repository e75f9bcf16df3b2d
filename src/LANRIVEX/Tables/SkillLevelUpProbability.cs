/*
 * Reads the skilllvup_probability table into lists of level-up conditions and weights, grouped by
 * the row's first column, with each row appended as one entry in file order.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
    public class SkillLevelUpProbability
    {
        public int PremiseBaseItemRarity;
        public int PremiseMaterialItemRarity;
        public int PremiseBaseItemSkillLevel;

        public int SkillLevelUpWeight;

        /// <summary>
        /// Reads from the loader's current line, so it must run before MoveNextLine; its first read
        /// uses the same ToByte argument as the grouping key in LoadFromCsv, so
        /// PremiseBaseItemRarity matches the key its entry is stored under.
        /// </summary>
        public SkillLevelUpProbability(TableCSVLoader loader)
        {
            PremiseBaseItemRarity = loader.ToByte("");
            PremiseMaterialItemRarity = loader.ToByte("Material_rarity");
            PremiseBaseItemSkillLevel = loader.ToByte("Skill_level");
            SkillLevelUpWeight = loader.ToInt("Weight");
        }

        public static Dictionary<byte, List<SkillLevelUpProbability>> LoadFromCsv()
        {
            var loader = new TableCSVLoader();
            string filePath = "Data/Tables/skilllvup_probability";
            loader.LoadTable(filePath);

            char[] comm = { ',' };
            var result = new Dictionary<byte, List<SkillLevelUpProbability>>(loader.Count);
            while (!loader.IsDone())
            {
                byte premise_skill_id = loader.ToByte("");

                List<SkillLevelUpProbability> tmpdata = null;
                if (!result.TryGetValue(premise_skill_id, out tmpdata))
                {
                    result.Add(premise_skill_id, new List<SkillLevelUpProbability>());
                    result.TryGetValue(premise_skill_id, out tmpdata);
                }

                tmpdata.Add(new SkillLevelUpProbability(loader));
                loader.MoveNextLine();
            }

            return result;
        }
    }
}
