using UnityEngine;

namespace A
{
    /// <summary>
    /// A board piece whose colours animations may take over.
    /// </summary>
    public interface ISwappable
    {
        RectTransform Anchor { get; }

        Color MainColor { get; set; }

        Color HeroFaceColor { get; set; }

        void SetMainColor(AnimationRoot root, Color color);

        void SetHeroFaceColor(AnimationRoot root, Color color);

        void ReleaseColor(AnimationRoot root);
    }
}
