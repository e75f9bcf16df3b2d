/*
 * Picks enemy-side targets for a lesser caster's skill. It builds a byte-keyed condition
 * dictionary and hands it, with MaxHit, to UnitParameterManager.SelectEnemies. Key 13 is set on
 * every call. TargetType 1 also adds the stored lane under key 8, while TargetType 2 leaves the
 * lane out, and both then branch on the same three subtypes. Any other TargetType or subtype falls
 * through to a new empty list.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class TargetSelectorForLesserToLesser
    {
        private UnitParameterManager unitManager;
        private UnitParameter caster;
        private SkillParameter skillParameter;
        private byte lane;

        public TargetSelectorForLesserToLesser(UnitParameterManager unitManager, UnitParameter caster, SkillParameter skillParameter, byte lane)
        {
            this.unitManager = unitManager;
            this.caster = caster;
            this.skillParameter = skillParameter;
            this.lane = lane;
        }

        public IList<UnitParameter> Select()
        {
            IDictionary<byte, object> conditions = new Dictionary<byte, object>();
            conditions[13] = true;

            byte targetType = skillParameter.TargetType;
            switch (targetType)
            {
                case 1:
                    // Only TargetType 1 adds a lane, and that lane comes from the constructor
                    // argument, not from the caster.
                    conditions[8] = lane;
                    switch (skillParameter.TargetSubType)
                    {
                        case 6:
                            // Subtype 6 is the only branch that sets key 1 to false, and it does
                            // not set key 10.
                            conditions[1] = false;
                            return unitManager.SelectEnemies(
                                0, skillParameter.MaxHit, conditions);
                        case 1:
                            conditions[1] = true;
                            // Subtypes 1 and 8 build identical conditions. They differ only in the
                            // first SelectEnemies argument: the caster's LocalNpcId here, versus 0
                            // for subtype 8.
                            conditions[10] = true;
                            return unitManager.SelectEnemies(
                                caster.LocalNpcId, skillParameter.MaxHit, conditions);
                        case 8:
                            conditions[1] = true;
                            conditions[10] = true;
                            return unitManager.SelectEnemies(
                                0, skillParameter.MaxHit, conditions);
                    }
                    // A subtype other than 6, 1 or 8 breaks out to the empty-list return below.
                    break;
                case 2:
                    switch (skillParameter.TargetSubType)
                    {
                        case 6:
                            conditions[1] = false;
                            return unitManager.SelectEnemies(
                                0, skillParameter.MaxHit, conditions);
                        case 1:
                            conditions[1] = true;
                            conditions[10] = true;
                            return unitManager.SelectEnemies(
                                caster.LocalNpcId, skillParameter.MaxHit, conditions);
                        case 8:
                            conditions[1] = true;
                            conditions[10] = true;
                            return unitManager.SelectEnemies(
                                0, skillParameter.MaxHit, conditions);
                    }
                    break;
            }
            return new List<UnitParameter>();
        }
    }
}
