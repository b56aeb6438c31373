using UnityEngine;

namespace A
{
    /// <summary>
    /// Something an animation can tint: it has an anchor and a main and hero-face colour, which an
    /// animation root sets and later releases.
    /// </summary>
    public interface BYA
    {
        RectTransform Anchor { get; }

        Color MainColor { get; set; }

        Color HeroFaceColor { get; set; }

        void SetMainColor(AnimationRoot root, Color color);

        void SetHeroFaceColor(AnimationRoot root, Color color);

        void ReleaseColor(AnimationRoot root);
    }
}
