/*
 * Picks enemy targets for a player caster's skill by filling a byte-keyed condition dictionary and
 * calling UnitParameterManager.SelectEnemies with targetLocalNpcId and MaxHit. Key 14 is set on
 * every call. TargetTypes 3 and 4 each accept subtypes 0 and 5, which set key 1 to true and key 9
 * to false, and subtype 5 also adds key 3. TargetType 3 additionally puts the caster's lane under
 * key 8. Any other combination returns a new empty list.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class TargetSelectorForPlayerToLesser
    {
        private UnitParameterManager unitManager;
        private UnitParameter caster;
        private SkillParameter skillParameter;
        private byte targetLocalNpcId;

        public TargetSelectorForPlayerToLesser(UnitParameterManager unitManager, UnitParameter caster, SkillParameter skillParameter, byte targetLocalNpcId)
        {
            this.unitManager = unitManager;
            this.caster = caster;
            this.skillParameter = skillParameter;
            this.targetLocalNpcId = targetLocalNpcId;
        }

        public IList<UnitParameter> Select()
        {
            IDictionary<byte, object> conditions = new Dictionary<byte, object>();
            conditions[14] = true;

            byte targetType = skillParameter.TargetType;
            switch (targetType)
            {
                case 3:
                    switch (skillParameter.TargetSubType)
                    {
                        case 0:
                            // The cast to PlayerUnitParameter sits inside the subtype cases. An
                            // unsupported subtype under TargetType 3 therefore returns empty
                            // without touching the caster, while a non-player caster throws
                            // InvalidCastException here.
                            conditions[8] = ((PlayerUnitParameter)caster).Lane;
                            conditions[1] = true;
                            conditions[9] = false;
                            return unitManager.SelectEnemies(
                                targetLocalNpcId, skillParameter.MaxHit, conditions);
                        case 5:
                            conditions[8] = ((PlayerUnitParameter)caster).Lane;
                            conditions[1] = true;
                            conditions[9] = false;
                            conditions[3] = true;
                            return unitManager.SelectEnemies(
                                targetLocalNpcId, skillParameter.MaxHit, conditions);
                    }
                    break;
                case 4:
                    switch (skillParameter.TargetSubType)
                    {
                        case 0:
                            conditions[1] = true;
                            // These are the same conditions as the TargetType 3 branch, minus the
                            // lane key 8.
                            conditions[9] = false;
                            return unitManager.SelectEnemies(
                                targetLocalNpcId, skillParameter.MaxHit, conditions);
                        case 5:
                            conditions[1] = true;
                            conditions[9] = false;
                            conditions[3] = true;
                            return unitManager.SelectEnemies(
                                targetLocalNpcId, skillParameter.MaxHit, conditions);
                    }
                    break;
            }
            return new List<UnitParameter>();
        }
    }
}
