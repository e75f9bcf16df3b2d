/*
 * Selects enemy targets for a player caster's skill. Keys 1, 9, 10 and 14 are set to true up
 * front, and TargetType 3 adds the caster's lane under key 8. The subtype then adds at most one
 * more key before UnitParameterManager.SelectEnemies is called with targetLocalNpcId and MaxHit.
 * TargetTypes other than 3 and 4, and subtypes other than 0, 5 and 9, return a new empty list.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class TargetSelectorForPlayerToBoss
    {
        private UnitParameterManager unitManager;
        private UnitParameter caster;
        private SkillParameter skillParameter;
        private byte targetLocalNpcId;

        public TargetSelectorForPlayerToBoss(UnitParameterManager unitManager, UnitParameter caster, SkillParameter skillParameter, byte targetLocalNpcId)
        {
            this.unitManager = unitManager;
            this.caster = caster;
            this.skillParameter = skillParameter;
            this.targetLocalNpcId = targetLocalNpcId;
        }

        public IList<UnitParameter> Select()
        {
            IDictionary<byte, object> conditions = new Dictionary<byte, object>();
            conditions[1] = true;
            conditions[9] = true;
            conditions[10] = true;
            conditions[14] = true;

            switch (skillParameter.TargetType)
            {
                case 3:
                    // Only TargetType 3 performs this cast. A non-null caster that is not a
                    // PlayerUnitParameter throws InvalidCastException here.
                    conditions[8] = ((PlayerUnitParameter)caster).Lane;
                    break;
                case 4:
                    break;
                default:
                    return new List<UnitParameter>();
            }

            switch (skillParameter.TargetSubType)
            {
                case 0:
                    return unitManager.SelectEnemies(
                        targetLocalNpcId, skillParameter.MaxHit, conditions);
                case 5:
                    conditions[3] = true;
                    return unitManager.SelectEnemies(
                        targetLocalNpcId, skillParameter.MaxHit, conditions);
                case 9:
                    conditions[12] = true;
                    return unitManager.SelectEnemies(
                        targetLocalNpcId, skillParameter.MaxHit, conditions);
                default:
                    return new List<UnitParameter>();
            }
        }
    }
}
