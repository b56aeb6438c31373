using UnityEngine;

namespace A
{
    /// <summary>
    /// Something an animation can tint: an animation root sets its main and hero-face colour and later
    /// releases them.
    /// </summary>
    public interface BYA
    {
        RectTransform Anchor { get; }

        void SetMainColor(AnimationRoot root, Color color);

        void SetHeroFaceColor(AnimationRoot root, Color color);

        void ReleaseColor(AnimationRoot root);
    }
}
