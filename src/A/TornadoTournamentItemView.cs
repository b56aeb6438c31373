using UnityEngine;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// One participant row of the tournament screen: position, character, name, time (a zero time
    /// shows as "--:--.---") and, once the tournament has ended, the prize.
    /// </summary>
    public sealed class TornadoTournamentItemView : MonoBehaviour
    {
        public ACA PositionText;
        public Image CharacterImage;
        public ACA NameText;
        public ACA TimeText;
        public ACA PrizeText;

        public void InitSlot(int position, Sprite character, string name, string nickName, float time, bool owned, int level, int? prize)
        {
            PositionText.GA = position + ".";
            CharacterImage.sprite = character;
            NameText.GA = owned ? ZXR.VA("social.you", null) : nickName;
            TimeText.GA = Mathf.Approximately(time, 0f) ? "--:--.---" : ZXR.XA(time);
            PrizeText.gameObject.SetActive(prize.HasValue);
            PrizeText.GA = prize.HasValue ? prize.Value.ToString() : string.Empty;
        }
    }
}
