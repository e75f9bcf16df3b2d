/*
 * Selects player targets for a player-cast skill. Key 1 starts true, TargetType 1 adds the
 * caster's lane under key 4, TargetType 2 adds nothing, and any other TargetType returns a new
 * empty list before the subtype is looked at. The subtype then adds or overrides one key, and
 * UnitParameterManager.SelectPlayers is called with MaxHit.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class TargetSelectorForPlayerToPlayer
    {
        private UnitParameterManager unitManager;
        private UnitParameter caster;
        private SkillParameter skillParameter;

        public TargetSelectorForPlayerToPlayer(UnitParameterManager unitManager, UnitParameter caster, SkillParameter skillParameter)
        {
            this.unitManager = unitManager;
            this.caster = caster;
            this.skillParameter = skillParameter;
        }

        public IList<UnitParameter> Select()
        {
            IDictionary<byte, object> conditions = new Dictionary<byte, object>();
            conditions[1] = true;

            switch (skillParameter.TargetType)
            {
                case 1:
                    // A non-null caster that is not a PlayerUnitParameter makes this cast throw
                    // InvalidCastException.
                    conditions[4] = ((PlayerUnitParameter)caster).Lane;
                    break;
                case 2:
                    break;
                default:
                    return new List<UnitParameter>();
            }

            switch (skillParameter.TargetSubType)
            {
                case 0:
                    return unitManager.SelectPlayers(
                        0, skillParameter.MaxHit, conditions);
                case 1:
                    // Subtype 1 is the only case that passes the caster's LocalNpcId as the first
                    // argument, and it adds no condition key.
                    return unitManager.SelectPlayers(
                        caster.LocalNpcId, skillParameter.MaxHit, conditions);
                case 2:
                    // Subtypes 2, 3 and 4 store 1, 2 and 3 under key 5 as boxed bytes.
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
                case 6:
                    // This overwrites the initial key 1 value, so subtype 6 runs with key 1 false.
                    conditions[1] = false;
                    return unitManager.SelectPlayers(
                        0, skillParameter.MaxHit, conditions);
                case 9:
                    conditions[12] = false;
                    return unitManager.SelectPlayers(
                        0, skillParameter.MaxHit, conditions);
                default:
                    return new List<UnitParameter>();
            }
        }
    }
}
