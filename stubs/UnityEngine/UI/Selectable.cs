// Stand-in of Unity's UI package (UnityEngine.UI): the interactive controls (Selectable, Button,
// Slider, ScrollRect, InputField) with their real state and events; no visual transitions are played.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public partial struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public partial class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        private bool m_Interactable = true;
        private Graphic m_TargetGraphic;

        public Transition transition { get; set; } = Transition.ColorTint;
        public SpriteState spriteState { get; set; }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
                isPointerDown = false;
            }
        }

        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                }
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public Animator animator
        {
            get { return GetComponent<Animator>(); }
        }

        protected bool isPointerInside { get; set; }
        protected bool isPointerDown { get; set; }

        // Interactable itself and no CanvasGroup above it that forbids interaction.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            Transform t = transform;
            // Unity stops this walk at the first CanvasGroup that has ignoreParentGroups set, so
            // groups above it are not checked; this stub ignores that flag and checks every
            // CanvasGroup up to the root.
            while (t != null)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable())
            {
                Select();
            }
            isPointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            isPointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
        }

        protected override void OnDisable()
        {
            isPointerDown = false;
            isPointerInside = false;
            base.OnDisable();
        }
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public partial class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }

        /// <summary>
        /// Unity's Button also presses when it receives a submit event, for example from the
        /// keyboard or a gamepad; this stub has no submit handler, so only a left click invokes
        /// onClick.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            Press();
        }
    }

    public partial class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public partial class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        protected float m_Value;
        private RectTransform m_FillRect;
        private Direction m_Direction = Direction.LeftToRight;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public RectTransform fillRect
        {
            get { return m_FillRect; }
            set
            {
                m_FillRect = value;
                UpdateVisuals();
            }
        }

        /// <summary>
        /// The handle is only stored here: UpdateVisuals moves the fill alone, whereas Unity's
        /// Slider also re-anchors the handle to the current value.
        /// </summary>
        public RectTransform handleRect { get; set; }

        public Direction direction
        {
            get { return m_Direction; }
            set
            {
                m_Direction = value;
                UpdateVisuals();
            }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                m_WholeNumbers = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public virtual float value
        {
            get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.Clamp01((value - minValue) / (maxValue - minValue)); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        private float ClampValue(float input)
        {
            float newValue = Mathf.Clamp(input, Mathf.Min(minValue, maxValue), Mathf.Max(minValue, maxValue));
            return wholeNumbers ? Mathf.Round(newValue) : newValue;
        }

        public void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        protected virtual void Set(float input)
        {
            Set(input, true);
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            UpdateVisuals();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        // The fill rect's anchors cover the filled part of the bar.
        private void UpdateVisuals()
        {
            if (m_FillRect == null)
            {
                return;
            }
            float n = normalizedValue;
            Vector2 anchorMin = Vector2.zero;
            Vector2 anchorMax = Vector2.one;
            switch (m_Direction)
            {
                case Direction.LeftToRight:
                    anchorMax = new Vector2(n, 1f);
                    break;
                case Direction.RightToLeft:
                    anchorMin = new Vector2(1f - n, 0f);
                    break;
                case Direction.BottomToTop:
                    anchorMax = new Vector2(1f, n);
                    break;
                case Direction.TopToBottom:
                    anchorMin = new Vector2(0f, 1f - n);
                    break;
            }
            m_FillRect.anchorMin = anchorMin;
            m_FillRect.anchorMax = anchorMax;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }

        /// <summary>
        /// This is empty in the stub, so dragging never changes the value; Unity's Slider maps the
        /// pointer position onto the bar and sets the value from it, and does the same on pointer
        /// down.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            eventData.useDragThreshold = false;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler, ILayoutGroup
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [Serializable]
        public partial class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 pointerStart;
        private Vector3 contentStart;
        private bool dragging;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        /// <summary>
        /// These settings are only stored: there is no per-frame update, so there is no elastic
        /// spring-back and no inertia, and velocity stays at whatever it was last set to. Content
        /// dragged past its edges stays there unless movementType is Clamped, while Unity's
        /// ScrollRect rubber-bands and glides.
        /// </summary>
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        private RectTransform ViewRect
        {
            get { return viewport != null ? viewport : GetComponent<RectTransform>(); }
        }

        // The content's rect in the coordinates of the view, taking the content to sit directly in it.
        private void ContentBounds(out Vector2 min, out Vector2 max)
        {
            Rect r = content.rect;
            Vector3 p = content.localPosition;
            Vector3 s = content.localScale;
            min = new Vector2(p.x + r.xMin * s.x, p.y + r.yMin * s.y);
            max = new Vector2(p.x + r.xMax * s.x, p.y + r.yMax * s.y);
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private float GetNormalizedPosition(int axis)
        {
            if (content == null || ViewRect == null)
            {
                return 0f;
            }
            Rect view = ViewRect.rect;
            Vector2 min;
            Vector2 max;
            ContentBounds(out min, out max);
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            float viewSize = axis == 0 ? view.width : view.height;
            float contentMin = axis == 0 ? min.x : min.y;
            float contentSize = axis == 0 ? max.x - min.x : max.y - min.y;
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
            {
                return viewMin > contentMin ? 1f : 0f;
            }
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (content == null || ViewRect == null)
            {
                return;
            }
            Rect view = ViewRect.rect;
            Vector2 min;
            Vector2 max;
            ContentBounds(out min, out max);
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            float viewSize = axis == 0 ? view.width : view.height;
            float contentMin = axis == 0 ? min.x : min.y;
            float contentSize = axis == 0 ? max.x - min.x : max.y - min.y;
            float hidden = contentSize - viewSize;
            float newContentMin = viewMin - value * hidden;
            float shift = newContentMin - contentMin;
            if (Mathf.Abs(shift) > 0.01f)
            {
                Vector3 p = content.localPosition;
                if (axis == 0)
                {
                    p.x += shift;
                }
                else
                {
                    p.y += shift;
                }
                content.localPosition = p;
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        public virtual void StopMovement()
        {
            velocity = Vector2.zero;
        }

        private void MoveContent(Vector3 position)
        {
            if (content == null)
            {
                return;
            }
            Vector3 p = content.localPosition;
            if (!horizontal)
            {
                position.x = p.x;
            }
            if (!vertical)
            {
                position.y = p.y;
            }
            if (position != p)
            {
                content.localPosition = position;
                if (movementType == MovementType.Clamped)
                {
                    ClampContent();
                }
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        private void ClampContent()
        {
            for (int axis = 0; axis < 2; axis++)
            {
                float n = GetNormalizedPosition(axis);
                if (n < 0f || n > 1f)
                {
                    SetNormalizedPosition(Mathf.Clamp01(n), axis);
                }
            }
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || content == null)
            {
                return;
            }
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            if (vertical && !horizontal && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                delta.y = delta.x;
            }
            if (horizontal && !vertical && Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
            {
                delta.x = delta.y;
            }
            Vector3 p = content.localPosition;
            MoveContent(new Vector3(p.x + delta.x * scrollSensitivity, p.y - delta.y * scrollSensitivity, p.z));
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null)
            {
                return;
            }
            pointerStart = eventData.position;
            contentStart = content.localPosition;
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive() || content == null)
            {
                return;
            }
            // Unity converts the pointer into the view's local coordinates and starts drags only
            // with the left button; this stub adds the raw screen-space offset and accepts any
            // button.
            Vector2 offset = eventData.position - pointerStart;
            MoveContent(contentStart + new Vector3(offset.x, offset.y, 0f));
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
        }

        /// <summary>
        /// Both layout calls are empty in the stub; Unity's ScrollRect refreshes its cached bounds
        /// and scrollbar layout here.
        /// </summary>
        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }

        protected override void OnDisable()
        {
            dragging = false;
            velocity = Vector2.zero;
            base.OnDisable();
        }
    }

    public partial class InputField : Selectable
    {
        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        [Serializable]
        public partial class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public partial class OnChangeEvent : UnityEvent<string>
        {
        }

        private string m_Text = string.Empty;
        private int m_CharacterLimit;
        private Text m_TextComponent;

        /// <summary>
        /// There is no typing, deselection or submit handling in this stub, so onEndEdit is never
        /// invoked; in Unity it fires when editing ends.
        /// </summary>
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public LineType lineType { get; set; } = LineType.SingleLine;
        public Graphic placeholder { get; set; }

        public bool multiLine
        {
            get { return lineType != LineType.SingleLine; }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
                {
                    text = m_Text.Substring(0, m_CharacterLimit);
                }
            }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (!multiLine)
                {
                    newText = newText.Replace("\n", string.Empty).Replace("\r", string.Empty);
                }
                if (m_CharacterLimit > 0 && newText.Length > m_CharacterLimit)
                {
                    newText = newText.Substring(0, m_CharacterLimit);
                }
                if (m_Text == newText)
                {
                    return;
                }
                m_Text = newText;
                UpdateLabel();
                onValueChanged.Invoke(m_Text);
            }
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text;
            }
            if (placeholder != null)
            {
                placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
        }
    }
}
