using UnityEngine;

namespace A
{
    /// <summary>
    /// A character of the team and its two cut-out pictures.
    /// </summary>
    public sealed class Character
    {
        public Sprite MenCutterSprite;
        public Sprite CurrentMenCutterSprite;

        public Sprite GetMenCutterSprite(bool current)
        {
            return current ? CurrentMenCutterSprite : MenCutterSprite;
        }
    }
}
