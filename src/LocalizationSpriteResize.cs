using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Resize the image according to the aspect ratio of its sprite.
/// </summary>
[ExecuteInEditMode]
public sealed class LocalizationSpriteResize : MonoBehaviour
{
    [SerializeField, UsedImplicitly]
    private FitType fitType;

    [UsedImplicitly]
    [SerializeField]
    private Image image;

    private enum FitType
    {
        Horizontal = 0,
        Vertical = 1
    }
    
    // Use this for initialization
    [UsedImplicitly]
    void Start()
    {
        this.Resize();
    }

    // Calculate the resize based on all available parameters.
    private void Resize()
    {
        if (this.image == null)
        {
            return;
        }

        var tSize = this.image.sprite.rect.size;
        var oldSize = this.image.rectTransform.rect.size;
        switch (this.fitType)
        {
            case FitType.Horizontal:
                this.image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, oldSize.x * tSize.y / tSize.x);
                break;
            case FitType.Vertical:
                this.image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, oldSize.y * tSize.x / tSize.y);
                break;
        }
    }
}
