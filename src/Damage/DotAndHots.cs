/*
 * Collects DotAndHotDamage entries per local NPC id, split into a player map and an enemy map, and
 * converts both into nested collections under "player" and "enemy". DamageInfo fills it through
 * Add and reads the enemy map directly.
 */
using System.Collections;
using System.Collections.Generic;

namespace Damage
{
	public class DotAndHots
	{
		private const int LOCAL_NPC_ID_PLAYER_MAX = 9;

		public IDictionary<byte, IList<DotAndHotDamage>> players;
		public IDictionary<byte, IList<DotAndHotDamage>> enemies;

		public DotAndHots()
		{
			this.players = new Dictionary<byte, IList<DotAndHotDamage>>();
			this.enemies = new Dictionary<byte, IList<DotAndHotDamage>>();
		}

		public void Add(byte localNpcId, DotAndHotDamage dotAndHotDamage)
		{
			IDictionary<byte, IList<DotAndHotDamage>> dotAndHotsHash;
			// Ids 1 through 9 go to players, while 0 and anything from 10 upward go to enemies;
			// e.g. 9 is a player and 10 an enemy.
			if (1 <= localNpcId && localNpcId <= LOCAL_NPC_ID_PLAYER_MAX)
			{
				dotAndHotsHash = this.players;
			}
			else
			{
				dotAndHotsHash = this.enemies;
			}
			if (!dotAndHotsHash.ContainsKey(localNpcId))
			{
				dotAndHotsHash[localNpcId] = new List<DotAndHotDamage>();
			}
			IList<DotAndHotDamage> dotAndHots = dotAndHotsHash[localNpcId];
			dotAndHots.Add(dotAndHotDamage);
		}


		public Hashtable ToHash()
		{
			// Both keys are always written, holding empty dictionaries when nothing was added;
			// entries keep their insertion order within each id.
			Hashtable hash = new Hashtable();
			Dictionary<byte, IList<ArrayList>> hashPlayers = new Dictionary<byte, IList<ArrayList>>();
			foreach (KeyValuePair<byte, IList<DotAndHotDamage>> kv in players)
			{
				IList<ArrayList> ary = new List<ArrayList>();
				foreach (DotAndHotDamage dotAndHotDamage in kv.Value)
				{
					ary.Add(dotAndHotDamage.ToA());
				}
				hashPlayers[kv.Key] = ary;
			}
			hash["player"] = hashPlayers;
			Dictionary<byte, IList<ArrayList>> hashEnemies = new Dictionary<byte, IList<ArrayList>>();
			foreach (KeyValuePair<byte, IList<DotAndHotDamage>> kv in enemies)
			{
				IList<ArrayList> ary = new List<ArrayList>();
				foreach (DotAndHotDamage dotAndHotDamage in kv.Value)
				{
					ary.Add(dotAndHotDamage.ToA());
				}
				hashEnemies[kv.Key] = ary;
			}
			hash["enemy"] = hashEnemies;

			return hash;
		}

		public bool IsExistsPlayers()
		{
			return this.players.Count > 0;
		}

		public bool IsExistsEnemies()
		{
			return this.enemies.Count > 0;
		}
	}
}
