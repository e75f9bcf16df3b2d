/*
 * Selects player targets for a player caster's skill through UnitParameterManager.SelectPlayers,
 * always passing 0 as the first argument and MaxHit as the count. The dictionary starts empty, and
 * every key is written inside the chosen case. Each supported case stores the caster's LocalNpcId
 * under key 7, false under key 6 and true under key 1; TargetType 1 also stores the caster's lane
 * under key 4. Subtypes 0, 2, 3, 4 and 5 are accepted under TargetTypes 1 and 2, and any other
 * TargetType or subtype returns a new empty list.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class TargetSelectorForPlayerToPlayerGuard
    {
        private UnitParameterManager unitManager;
        private UnitParameter caster;
        private SkillParameter skillParameter;

        public TargetSelectorForPlayerToPlayerGuard(UnitParameterManager unitManager, UnitParameter caster, SkillParameter skillParameter)
        {
            this.unitManager = unitManager;
            this.caster = caster;
            this.skillParameter = skillParameter;
        }

        public IList<UnitParameter> Select()
        {
            IDictionary<byte, object> conditions = new Dictionary<byte, object>();

            byte targetType = skillParameter.TargetType;
            switch (targetType)
            {
                case 1:
                    switch (skillParameter.TargetSubType)
                    {
                        case 0:
                            // The caster's id goes into the conditions under key 7, rather than
                            // into the first SelectPlayers argument, which stays 0.
                            conditions[7] = caster.LocalNpcId;
                            conditions[6] = false;
                            // The cast to PlayerUnitParameter throws InvalidCastException for a
                            // non-null caster of another type. It runs only after a supported
                            // subtype has matched.
                            conditions[4] = ((PlayerUnitParameter)caster).Lane;
                            conditions[1] = true;
                            return unitManager.SelectPlayers(
                                0, skillParameter.MaxHit, conditions);
                        case 2:
                            conditions[7] = caster.LocalNpcId;
                            conditions[6] = false;
                            conditions[4] = ((PlayerUnitParameter)caster).Lane;
                            conditions[1] = true;
                            // Subtypes 2, 3 and 4 add key 5 with byte values 1, 2 and 3. The byte
                            // cast keeps the boxed type byte, not int.
                            conditions[5] = (byte)1;
                            return unitManager.SelectPlayers(
                                0, skillParameter.MaxHit, conditions);
                        case 3:
                            conditions[7] = caster.LocalNpcId;
                            conditions[6] = false;
                            conditions[4] = ((PlayerUnitParameter)caster).Lane;
                            conditions[1] = true;
                            conditions[5] = (byte)2;
                            return unitManager.SelectPlayers(
                                0, skillParameter.MaxHit, conditions);
                        case 4:
                            conditions[7] = caster.LocalNpcId;
                            conditions[6] = false;
                            conditions[4] = ((PlayerUnitParameter)caster).Lane;
                            conditions[1] = true;
                            conditions[5] = (byte)3;
                            return unitManager.SelectPlayers(
                                0, skillParameter.MaxHit, conditions);
                        case 5:
                            conditions[7] = caster.LocalNpcId;
                            conditions[6] = false;
                            conditions[4] = ((PlayerUnitParameter)caster).Lane;
                            conditions[1] = true;
                            // Subtype 5 adds key 3 as true instead of key 5.
                            conditions[3] = true;
                            return unitManager.SelectPlayers(
                                0, skillParameter.MaxHit, conditions);
                    }
                    // Subtypes 1, 6, 9 and any others are not handled here and fall through to the
                    // empty list.
                    break;
                case 2:
                    switch (skillParameter.TargetSubType)
                    {
                        case 0:
                            // TargetType 2 repeats the TargetType 1 cases without the lane key 4,
                            // so this branch never casts to PlayerUnitParameter.
                            conditions[7] = caster.LocalNpcId;
                            conditions[6] = false;
                            conditions[1] = true;
                            return unitManager.SelectPlayers(
                                0, skillParameter.MaxHit, conditions);
                        case 2:
                            conditions[7] = caster.LocalNpcId;
                            conditions[6] = false;
                            conditions[1] = true;
                            // As in the branch above, key 5 takes 1, 2 or 3 for subtypes 2, 3 and
                            // 4.
                            conditions[5] = (byte)1;
                            return unitManager.SelectPlayers(
                                0, skillParameter.MaxHit, conditions);
                        case 3:
                            conditions[7] = caster.LocalNpcId;
                            conditions[6] = false;
                            conditions[1] = true;
                            conditions[5] = (byte)2;
                            return unitManager.SelectPlayers(
                                0, skillParameter.MaxHit, conditions);
                        case 4:
                            conditions[7] = caster.LocalNpcId;
                            conditions[6] = false;
                            conditions[1] = true;
                            conditions[5] = (byte)3;
                            return unitManager.SelectPlayers(
                                0, skillParameter.MaxHit, conditions);
                        case 5:
                            conditions[7] = caster.LocalNpcId;
                            conditions[6] = false;
                            conditions[1] = true;
                            conditions[3] = true;
                            return unitManager.SelectPlayers(
                                0, skillParameter.MaxHit, conditions);
                    }
                    // Unmatched subtypes under TargetType 2 end here and return an empty list.
                    break;
            }
            // A new list is created on each call, so a caller can modify the result without
            // affecting later calls.
            return new List<UnitParameter>();
        }
    }
}
