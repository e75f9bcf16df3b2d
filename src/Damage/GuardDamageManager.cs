/*
 * Stores GuardDamage objects in a two-level map, first by a slot key and then by local NPC id, and
 * serializes them all into a Hashtable keyed by slot.
 */
using System.Collections;
using System.Collections.Generic;

namespace Damage
{
    /** 防御・反撃によるダメージ情報を管理する */
    public class GuardDamageManager
    {
        /// <summary>
        /// Outer-map keys 0 to 6; each key's inner map is created on its first Add.
        /// </summary>
        public const byte KEY_LANE1   = 0;
        public const byte KEY_LANE2   = 1;
        public const byte KEY_LANE3   = 2;
        public const byte KEY_CHARGE  = 3;
        public const byte KEY_CONTER_LANE1   = 4;
        public const byte KEY_CONTER_LANE2   = 5;
        public const byte KEY_CONTER_LANE3   = 6;
        private IDictionary<byte, IDictionary<byte, GuardDamage>> damages;

        public GuardDamageManager()
        {
            this.damages = new Dictionary<byte, IDictionary<byte, GuardDamage>>();
        }

        /** 指定したlane、Npcの情報を返す */
        public GuardDamage Get(byte key, byte localNpcId)
        {
            if (damages.ContainsKey(key))
            {
                if (damages[key].ContainsKey(localNpcId))
                {
                    return damages[key][localNpcId];
                }
            }
            // A missing key or id gives null instead of throwing, so callers must check the
            // result.
            return null;
        }

        public void Add(byte key, byte localNpcId, GuardDamage guardDamage)
        {
            if (!damages.ContainsKey(key))
            {
                damages[key] = new Dictionary<byte, GuardDamage>();
            }
            // A second Add with the same key and id replaces the earlier GuardDamage.
            damages[key][localNpcId] = guardDamage;
        }

        public Hashtable ToHash()
        {
            Hashtable results = new Hashtable();
            foreach (var e in damages)
            {
                ArrayList a = new ArrayList();
                foreach (var f in e.Value)
                {
                    a.Add(f.Value.ToA());
                }
                // Each slot maps to a list of GuardDamage.ToA arrays; the inner NPC ids are not
                // written, so only the inner dictionary's order remains.
                results[e.Key] = a;
            }
            return results;
        }
    }
}
