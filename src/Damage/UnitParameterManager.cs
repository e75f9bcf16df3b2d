/*
 * Keeps the player and enemy unit parameters of one battle and answers lookups by local NPC id,
 * alive counts and target selection over them. Lookups scan the lists in order and return the
 * first unit whose id matches, or null. Target selection copies one side into a new UnitParameter
 * list and hands it to EnemySelector or PlayerSelector, and the enemy side also gets
 * BossDirection. Buff and debuff updates run over every unit of one side, and on the enemy side
 * each result is also fed into the boss body.
 */
namespace Damage
{
    using System.Collections.Generic;

    class UnitParameterManager
    {
        public UnitParameterManager()
        {
            Players = new List<PlayerUnitParameter>();
            Enemies = new List<EnemyUnitParameter>();
            // Lanes are read unrotated when BossDirection is 1, since Util.Targetable only remaps
            // lanes for 2 and 3; the private setter lets no other class change it.
            BossDirection = 1;
        }
        
        public IList<PlayerUnitParameter> Players { get; private set; }
        public IList<EnemyUnitParameter> Enemies { get; private set; }
        public byte BossDirection { get; private set; }
        
        public bool IsZako(byte localNpcId)
        {
            foreach (var parameter in this.Enemies)
            {
                if (parameter.LocalNpcId == localNpcId)
                {
                    // Only the first enemy with this id decides, and an id that matches no enemy
                    // is treated as false.
                    return parameter.IsZako();
                }
            }
            
            return false;
        }
        
        public UnitParameter Get(byte localNpcId)
        {
            // Players are searched before enemies, so if both sides held the same id the player
            // would be returned; null means neither side has it.
            var uParam = this.Player(localNpcId);
            
            if (uParam == null)
            {
                uParam = this.Enemy(localNpcId);
            }
            
            return uParam;
        }
        
        public UnitParameter Player(byte localNpcId)
        {
            foreach (var parameter in this.Players)
            {
                if (parameter.LocalNpcId == localNpcId)
                {
                    return parameter;
                }
            }
            
            return null;
        }
        
        public UnitParameter Enemy(byte localNpcId)
        {
            foreach (var parameter in this.Enemies)
            {
                if (parameter.LocalNpcId == localNpcId)
                {
                    return parameter;
                }
            }
            
            return null;
        }
        
        public EnemyUnitParameter BossBody
        {
            get
            {
                // The list is scanned again on each read, so reading this twice runs the loop
                // twice; the first enemy whose IsBossBody is true wins.
                foreach (var parameter in this.Enemies)
                {
                    if (parameter.IsBossBody())
                    {
                        return parameter;
                    }
                }
                
                return null;
            }
        }
        
        public byte AliveCharacterNum()
        {
            // The count is cast to byte without a check, so more than 255 alive units would wrap.
            return (byte) this.AliveCharacters().Count;
        }
        
        public List<UnitParameter> AliveCharacters()
        {
            var aliveCharacters = new List<UnitParameter>();
            
            // Only Players are counted; alive enemies never appear here.
            foreach (var parameter in this.Players)
            {
                if (parameter.IsAlive())
                {
                    aliveCharacters.Add(parameter);
                }
            }
            
            return aliveCharacters;
        }
        
        public byte AliveCharacterNumLane(byte lane)
        {
            return (byte) this.AliveCharacterLane(lane).Count;
        }
        
        public List<UnitParameter> AliveCharacterLane(byte lane)
        {
            var aliveCharacters = new List<UnitParameter>();
            
            foreach (var parameter in this.Players)
            {
                if (parameter.Lane == lane && parameter.IsAlive())
                {
                    aliveCharacters.Add(parameter);
                }
            }
            
            return aliveCharacters;
        }
        
        public bool ExistsAliveCharacter(byte lane)
        {
            // Builds the lane list just to test that its count is above zero.
            return this.AliveCharacterNumLane(lane) > 0;
        }
        
        public void UpdatePlayersBuffsAndDebuffs(DamageInfo damageInfo)
        {
            foreach (var parameter in this.Players)
            {
                parameter.UpdateBuffsAndDebuffs(damageInfo);
            }
        }
        
        public void UpdateEnemiesBuffsAndDebuffs(DamageInfo damageInfo)
        {
            foreach (var parameter in this.Enemies)
            {
                // The damage each enemy takes from its own buffs and debuffs is also dealt to the
                // boss body while it exists and is alive, including the damage from the boss
                // body's own update.
                var damage = parameter.UpdateBuffsAndDebuffs(damageInfo);
            
                if (this.BossBody != null && this.BossBody.IsAlive())
                {
                    this.BossBody.Damaged(damage, false);	
                }
            }
        }
        
        public IList<UnitParameter> SelectEnemies(byte targetLocalNpcId, byte maxHit, IDictionary<byte, object> options)
        {
            var parameters = new List<UnitParameter>();
            
            // The copy is needed because an IList of EnemyUnitParameter cannot be passed as a list
            // of UnitParameter, and it keeps the selector from altering Enemies itself.
            foreach (var parameter in this.Enemies)
            {
                parameters.Add(parameter);
            }
            
            var enemySelector = new EnemySelector(maxHit, options, parameters, targetLocalNpcId, this.BossDirection);
            
            return enemySelector.Select();
        }
        
        public IList<UnitParameter> SelectPlayers(byte casterLocalNpcId, byte maxHit, IDictionary<byte, object> options)
        {
            var parameters = new List<UnitParameter>();
            
            foreach (var parameter in this.Players)
            {
                parameters.Add(parameter);
            }
            
            var playerSelector = new PlayerSelector(maxHit, options, parameters, casterLocalNpcId);
            
            return playerSelector.Select();
        }
        
        /// <summary>
        /// 虚化状態の敵を調べて返す.
        /// </summary>
        public EnemyUnitParameter EnemyHasConversion()
        {
            // Returns the first enemy whose HasConversion is true, or null when no enemy has it.
            foreach (var parameter in this.Enemies)
            {
                if (parameter.HasConversion())
                {
                	return parameter;
                }
            }
            
            return null;
        }
    }
}
