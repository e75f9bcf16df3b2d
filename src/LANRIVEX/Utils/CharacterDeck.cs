/*
 * Tracks the two skills a player holds now and a preview of what they would hold after both are
 * used. The preview is a copy of the current deck advanced through both slots, and it is
 * recomputed after Shuffle and Use so that it follows the latest state. Shuffle adopts the preview
 * as the new current deck.
 */
using System.Collections.Generic;
using LANRIVEX.Controller;

namespace LANRIVEX.Utils
{
    public class CharacterDeck
    {
        private Deck current;
        private Deck shuffled;

        public CharacterDeck(List<PlayerSkill> playerSkills)
        {
            current = new Deck(playerSkills);
            shuffled = current.ShuffledDeck();
        }

        public Dictionary<Damage.eSKILL_POSITION, PlayerSkill> Current
        {
            get
            {
                // Returns a copy, so callers changing the dictionary do not alter the deck.
                return new Dictionary<Damage.eSKILL_POSITION, PlayerSkill>(current.Current);
            }
        }

        public Dictionary<Damage.eSKILL_POSITION, PlayerSkill> Shuffled
        {
            get
            {
                return new Dictionary<Damage.eSKILL_POSITION, PlayerSkill>(shuffled.Current);
            }
        }

        public void Shuffle()
        {
            // After this, current and the old preview are the same object, and a new preview is
            // taken from it.
            current = shuffled;
            shuffled = current.ShuffledDeck();
        }

        public void Use(Damage.eSKILL_POSITION position)
        {
            current.Use(position);
            shuffled = current.ShuffledDeck();
        }
    }
}
