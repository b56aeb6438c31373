using UnityEngine;

namespace A
{
    /// <summary>
    /// The team, the characters' duplicates that can be bought, and the character cell last
    /// flashed.
    /// </summary>
    public sealed class TeamContentProvider : MonoBehaviour
    {
        public Team Team = new Team();
        public CharactersProvider CharactersRepository;

        public string FlashedCell { get; private set; }
        public float FlashSeconds { get; private set; }

        public void FlashCell(string characterId, float seconds)
        {
            FlashedCell = characterId;
            FlashSeconds = seconds;
        }
    }
}
