/*
 * A single swappable tile on the board. Init sets its sprite, material, special markers and scale.
 * The pointer handlers turn a press-and-drag into a one-step swap request on HeroTileController,
 * and a click into a tile selection. A drag fires once it passes a tolerance computed from the
 * first tile initialised and then shared by every tile. Input is ignored whenever the controller
 * reports UserInputEnabled as false. The colour members serve ISwappable, and the face colour does
 * nothing here.
 */
using GameLogic.Battle;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
    public sealed class HeroTile : MonoBehaviour, ISwappable, IPointerUpHandler, IDragHandler,
        IPointerClickHandler, IPointerDownHandler
    {
        [UsedImplicitly, SerializeField] private Image _mainImage, _fullManaGlow;
        [UsedImplicitly, SerializeField] private GameObject _specialRHSUIImage, _matchFiveSpecial;

        private NUF _id;
        private HeroTileController _controller;
        private float _tileScale;

        /// <summary>
        /// NaN means "not yet computed". The first Init fills it in and all instances reuse it, so
        /// later tiles of another size use the first tile's value.
        /// </summary>
        private static float dragTolerance = float.NaN;
        public RectTransform RectTransform { get; private set; }

        public YVF.SpecialType Special { get; private set; }
        public ElementType Type { get; private set; }

        private bool _pointerDown;
        private Vector2 _startDragPosition;

        public void Init(HeroTileController controller, Sprite sprite, NUF id,
            Material material, ElementType type, YVF.SpecialType special, Color specialColor)
        {
            _controller = controller;
            RectTransform = GetComponent<RectTransform>();
            _mainImage.sprite = sprite;
            _mainImage.material = material;
            ChameleonUtil.JA(_mainImage, 1f);
            _pointerDown = false;
            _id = id;
            // A 2% enlargement applied inside SetScale; for example, SetScale(1) gives a scale of
            // 1.02.
            _tileScale = 1.02f;
            SetScale(1f);

            Special = special;
            Type = type;
            // The glow colour is only changed for special tiles; otherwise it keeps whatever
            // colour it already had.
            if (special != YVF.SpecialType.None)
            {
                _fullManaGlow.color = specialColor;
            }
            
            _specialRHSUIImage.SetActive(special != YVF.SpecialType.None);
            _matchFiveSpecial.SetActive(special == YVF.SpecialType.Match5);

            if (float.IsNaN(dragTolerance))
            {
                // The world-space distance from centre to corner, times 0.4. For example, an
                // unrotated 100 by 100 tile at scale 1 has a half-diagonal of about 70.7, giving
                // about 28.3.
                var center = (Vector2)RectTransform.TransformPoint(RectTransform.rect.center);
                var min = (Vector2)RectTransform.TransformPoint(RectTransform.rect.min);
                dragTolerance = (min - center).magnitude * 0.4f; // 0.4f means 40% of the tile size.
            }
        }

        public void SetId(NUF id)
        {
            _id = id;
        }

        public void SetScale(float v)
        {
            v *= _tileScale;
            _mainImage.transform.localScale = new Vector3(v, v, 1);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!_controller.UserInputEnabled) return;
            _pointerDown = true;
            _startDragPosition = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Needs a press that started on this tile while input was enabled.
            if (!_pointerDown || !_controller.UserInputEnabled) return;

            var delta = eventData.position - _startDragPosition;

            if (delta.magnitude > dragTolerance)
            {
                NUF direction;
                // The dominant axis picks the direction, and equal magnitudes go vertical. For
                // example, a delta of (30, -10) gives (1, 0).
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    direction = new NUF(delta.x > 0f ? 1 : -1, 0);
                }
                else
                {
                    direction = new NUF(0, delta.y > 0f ? 1 : -1);
                }
                _controller.Swap(_id, direction);
                // Clearing the flag limits each press to one swap.
                _pointerDown = false;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // A release past the tolerance still swaps, even if no drag event crossed it.
            OnDrag(eventData);
            _pointerDown = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!_controller.UserInputEnabled) return;
            _controller.SelectTile(_id);
        }

        public RectTransform Anchor => _mainImage.rectTransform;

        public Color MainColor
        {
            get => _mainImage.color;
            set => _mainImage.color = value;
        }

        public Color HeroFaceColor
        {
            // Always returns magenta, and the setter ignores assignments.
            get => Color.magenta;
            set { }
        }

        public void SetMainColor(AnimationRoot root, Color color)
        {
            MainColor = color;
            // The glow keeps its own colour but follows the alpha of the main colour.
            var fmgColor = _fullManaGlow.color;
            fmgColor.a = color.a;
            _fullManaGlow.color = fmgColor;
        }

        public void SetHeroFaceColor(AnimationRoot root, Color color)
        {
            HeroFaceColor = color;
        }
        public void ReleaseColor(AnimationRoot root) { }
    }
}
