/*
 * Keeps the parent's width or height, depending on mode, matched each frame to this object's
 * preferred size plus padding on both sides, clamped between a minimum and maximum. Awake caches
 * this object's layout element and the parent RectTransform. When the parent has a LayoutElement,
 * only its preferred size is written so the surrounding layout places it. Otherwise the parent
 * rect is resized directly.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script allows an UI object to keep a width and height within certain limits while attempting to fit the parent.
/// </summary>
[ExecuteInEditMode]
public sealed class ResizeBasedOnParent : MonoBehaviour
{
    [UsedImplicitly, SerializeField] private Mode mode = Mode.Horizontal;

    public int minWidth;
    public int maxWidth;
    public int minHeight;
    public int maxHeight;
    public int padding = 120;

    private RectTransform parentRect;
    private LayoutElement parentLayout;
    private ILayoutElement layoutElement;

    private enum Mode
    {
        Vertical = 0,
        Horizontal = 1
    }

    // Use this for initialization
    [UsedImplicitly]
    void Awake()
    {
        this.layoutElement = this.GetComponent<ILayoutElement>();
        // The parent must be a RectTransform; otherwise parentRect is null and the next line
        // throws.
        this.parentRect = this.transform.parent as RectTransform;
        this.parentLayout = this.parentRect.GetComponent<LayoutElement>();
    }

    // Update is called once per frame
    [UsedImplicitly]
    void Update()
    {
        var width = this.PreferredWidth;
        var height = this.PreferredHeight;
        if (this.parentLayout != null)
        {
            switch (this.mode)
            {
                case Mode.Horizontal:
                    if (this.parentLayout.preferredWidth != width)
                    {
                        this.parentLayout.preferredWidth = width;
                    }

                    break;
                case Mode.Vertical:
                    if (this.parentLayout.preferredHeight != height)
                    {
                        this.parentLayout.preferredHeight = height;
                    }

                    break;
            }
        }
        else
        {
            switch (this.mode)
            {
                case Mode.Horizontal:
                    this.parentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                    break;
                case Mode.Vertical:
                    this.parentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                    break;
            }
        }
    }

    /// <summary>
    /// Padding counts on both sides, and a max of 0 means no cap: preferred width 200 with padding
    /// 120 gives 440, then clamped to [minWidth, maxWidth].
    /// </summary>
    public float PreferredWidth => Mathf.Clamp(this.layoutElement.preferredWidth + padding * 2, this.minWidth, this.maxWidth > 0 ? this.maxWidth : float.MaxValue);

    public float PreferredHeight => Mathf.Clamp(this.layoutElement.preferredHeight + padding * 2, this.minHeight, this.maxHeight > 0 ? this.maxHeight : float.MaxValue);
}
