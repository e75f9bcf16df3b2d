/*
 * Deals skills from a queue into two slots, LEFT and RIGHT, and recycles used skills once the
 * queue runs out. Skills start in a random order, and Use moves a slot's skill to the used list
 * and refills the slot through Draw. When the queue is empty, Draw reshuffles the used list into a
 * new queue. ShuffledDeck copies the deck and uses both slots on the copy, leaving this deck
 * untouched.
 */
using System.Collections.Generic;
using LANRIVEX.Controller;

namespace LANRIVEX.Utils
{
    public class Deck
    {
        private Queue<PlayerSkill> stocked;
        private List<PlayerSkill> used;

        private Deck(Deck deck)
        {
            // Copies the slot dictionary, the queue and the used list into new containers, so
            // advancing the copy does not change the source deck; the skills themselves are
            // shared.
            Current = new Dictionary<Damage.eSKILL_POSITION, PlayerSkill>(deck.Current);
            stocked = new Queue<PlayerSkill>(deck.stocked);
            used = new List<PlayerSkill>(deck.used);
        }

        /// <summary>
        /// Needs at least two skills: with only one, the second Draw finds both the queue and the
        /// used list empty and Dequeue throws.
        /// </summary>
        public Deck(List<PlayerSkill> playerSkills)
        {
            Current = new Dictionary<Damage.eSKILL_POSITION, PlayerSkill>();
            stocked = new Queue<PlayerSkill>();
            InitializeStocked(playerSkills);
            used = new List<PlayerSkill>();

            Current[Damage.eSKILL_POSITION.LEFT] = Draw();
            Current[Damage.eSKILL_POSITION.RIGHT] = Draw();
        }

        public Dictionary<Damage.eSKILL_POSITION, PlayerSkill> Current { get; private set; }

        private void InitializeStocked(List<PlayerSkill> list)
        {
            PlayerSkill[] shuffles = RandomShuffle.Shuffle(ToArray(list));
            foreach (var item in shuffles)
            {
                stocked.Enqueue(item);
            }
        }

        public void Use(Damage.eSKILL_POSITION position)
        {
            PlayerSkill current = Current[position];
            // The skill goes to used before Draw, so when the queue is empty it can be reshuffled
            // in and drawn straight back.
            used.Add(current);
            Current[position] = Draw();
        }

        public Deck ShuffledDeck()
        {
            Deck deck = new Deck(this);
            deck.Use(Damage.eSKILL_POSITION.LEFT);
            deck.Use(Damage.eSKILL_POSITION.RIGHT);
            return deck;
        }

        private PlayerSkill Draw()
        {
            // Refills from used in a new random order and clears used, so each used skill returns
            // only after the queue has been emptied.
            if (stocked.Count == 0)
            {
                stocked = new Queue<PlayerSkill>();
                InitializeStocked(used);
                used.Clear();
            }
            return stocked.Dequeue();
        }

        private PlayerSkill[] ToArray(List<PlayerSkill> list)
        {
            PlayerSkill[] array = new PlayerSkill[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                array[i] = list[i];
            }
            return array;
        }
    }
}
