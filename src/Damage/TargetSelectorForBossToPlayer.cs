/*
 * Picks player targets for an enemy caster's skill. Select fills a byte-keyed condition dictionary
 * from the skill's TargetType and TargetSubType, then passes it with MaxHit to
 * UnitParameterManager.SelectPlayers, with 0 as the first argument. Each call builds a fresh
 * dictionary, so calls share no condition state. An unsupported TargetSubType yields a new empty
 * list, while an unknown TargetType still reaches the subtype switch with only key 1 set.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class TargetSelectorForBossToPlayer
    {
        private UnitParameterManager unitManager;
        private EnemyUnitParameter caster;
        private SkillParameter skillParameter;
        private byte lane;

        public TargetSelectorForBossToPlayer(UnitParameterManager unitManager, UnitParameter caster, SkillParameter skillParameter, byte lane)
        {
            this.unitManager = unitManager;
            // A non-null caster that is not an EnemyUnitParameter throws InvalidCastException
            // here, at construction rather than in Select.
            this.caster = (EnemyUnitParameter)caster;
            this.skillParameter = skillParameter;
            this.lane = lane;
        }

        public IList<UnitParameter> Select()
        {
            IDictionary<byte, object> conditions = new Dictionary<byte, object>();
            conditions[1] = true;

            switch (skillParameter.TargetType)
            {
                case 3:
                    conditions[4] = lane;
                    conditions[11] = caster.Taunted(lane);
                    break;
                case 4:
                    // The literal 4 is passed to Taunted, not the stored lane.
                    conditions[11] = caster.Taunted(4);
                    break;
            }

            switch (skillParameter.TargetSubType)
            {
                case 0:
                    return unitManager.SelectPlayers(
                        0, skillParameter.MaxHit, conditions);
                case 2:
                    // Subtypes 2, 3 and 4 map to key 5 values 1, 2 and 3. The byte cast keeps the
                    // boxed value a byte rather than an int.
                    conditions[5] = (byte)1;
                    return unitManager.SelectPlayers(
                        0, skillParameter.MaxHit, conditions);
                case 3:
                    conditions[5] = (byte)2;
                    return unitManager.SelectPlayers(
                        0, skillParameter.MaxHit, conditions);
                case 4:
                    conditions[5] = (byte)3;
                    return unitManager.SelectPlayers(
                        0, skillParameter.MaxHit, conditions);
                case 5:
                    conditions[3] = true;
                    return unitManager.SelectPlayers(
                        0, skillParameter.MaxHit, conditions);
                case 9:
                    conditions[12] = true;
                    return unitManager.SelectPlayers(
                        0, skillParameter.MaxHit, conditions);
                default:
                    return new List<UnitParameter>();
            }
        }
    }
}
