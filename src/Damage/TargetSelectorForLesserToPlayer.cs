/*
 * Chooses player targets for an enemy caster's skill. Select fills a byte-keyed condition
 * dictionary from TargetType and TargetSubType and passes it with MaxHit to
 * UnitParameterManager.SelectPlayers, always with 0 as the first argument. Only TargetTypes 3 and
 * 4 are handled, each with subtypes 0, 2, 3, 4 and 5; anything else returns a new empty list. The
 * two TargetType branches differ only in whether key 4 carries the lane and in the argument given
 * to Taunted.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class TargetSelectorForLesserToPlayer
    {
        private UnitParameterManager unitManager;
        private EnemyUnitParameter caster;
        private SkillParameter skillParameter;
        private byte lane;

        public TargetSelectorForLesserToPlayer(UnitParameterManager unitManager, UnitParameter caster, SkillParameter skillParameter, byte lane)
        {
            this.unitManager = unitManager;
            // A non-null caster of any type other than EnemyUnitParameter makes this explicit cast
            // throw InvalidCastException.
            this.caster = (EnemyUnitParameter)caster;
            this.skillParameter = skillParameter;
            this.lane = lane;
        }

        public IList<UnitParameter> Select()
        {
            IDictionary<byte, object> conditions = new Dictionary<byte, object>();
            conditions[1] = true;

            byte targetType = skillParameter.TargetType;
            switch (targetType)
            {
                case 3:
                    conditions[4] = lane;
                    // Taunted is evaluated before the subtype is checked. It therefore runs even
                    // when the subtype turns out to be unsupported and the result is an empty
                    // list.
                    conditions[11] = caster.Taunted(lane);
                    switch (skillParameter.TargetSubType)
                    {
                        case 0:
                            return unitManager.SelectPlayers(
                                0, skillParameter.MaxHit, conditions);
                        case 2:
                            // Subtype minus one becomes the key 5 value (2 -> 1, 3 -> 2, 4 -> 3).
                            // It is stored as a byte so the boxed value is not an int.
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
                    }
                    break;
                case 4:
                    // This branch passes the literal 4 to Taunted instead of the lane, and it
                    // never sets key 4.
                    conditions[11] = caster.Taunted(4);
                    switch (skillParameter.TargetSubType)
                    {
                        case 0:
                            return unitManager.SelectPlayers(
                                0, skillParameter.MaxHit, conditions);
                        case 2:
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
                    }
                    break;
            }
            return new List<UnitParameter>();
        }
    }
}
