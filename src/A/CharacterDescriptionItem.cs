/*
 * A description picture, with a flag choosing between the unlocked and locked sprite.
 */
using UnityEngine;

namespace A
{
    public sealed class CharacterDescriptionItem
    {
        public Sprite Unlocked;
        public Sprite Locked;

        public Sprite GetCharacterSprite(bool unlocked)
        {
            return unlocked ? Unlocked : Locked;
        }
    }
}
