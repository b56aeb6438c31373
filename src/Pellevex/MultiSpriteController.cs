using UnityEngine;
using UnityEngine.UI;

namespace Pellevex
{
    /// <summary>
    /// An image that shows one of its sprites. The offset and animation arguments of SetIndex are
    /// not read: the sprite changes at once.
    /// </summary>
    public sealed class MultiSpriteController : Image
    {
        public Sprite[] Sprites;

        public void SetIndex(int index, int offset, bool animate)
        {
            sprite = Sprites[index];
        }
    }
}
