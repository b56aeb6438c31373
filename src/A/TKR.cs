using UnityEngine;

namespace A
{
    /// <summary>
    /// The character screen's view: the character shown and the change to another one.
    /// </summary>
    public sealed class TKR : MonoBehaviour
    {
        public BER Activity;
        public string Character;
        public float TransitionDuration;

        public void AddActivity(BER activity)
        {
            Activity = activity;
            Character = activity.SelectedCharacterName;
        }

        public void TransitionToCharacter(string character, float duration)
        {
            Character = character;
            TransitionDuration = duration;
        }

        public void CharacterAppearanceReset()
        {
            Character = Activity.SelectedCharacterName;
        }
    }
}
