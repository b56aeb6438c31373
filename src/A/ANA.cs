/*
 * Turns a downward drag into a pull gesture that moves a title, a hint icon and a button between
 * an up pose and a down pose. OnBeginDrag records the start point only while screenShotBtn is
 * active and interactable. OnDrag passes the vertical offset through MathMx.I and yAxisCurve into
 * _pos and UpdateUi. Releasing with _pos above 0.9 hands onSuccessTransitionOver to
 * MonoBehaviourMx.Delay. On every frame outside a drag, Update walks _pos back to 0.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
    {
    public sealed class ANA : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
        {
        public float floatingCoefficient = 6;

        public RectTransform baseContainer;
        public RectTransform titleRootTransform;
        public RectTransform hintIconTransform;
        public RectTransform btnRectTransform;
        public AnimationCurve yAxisCurve;
        public Button screenShotBtn;

        private readonly Vector2 _upPos = new Vector2(-32, 63);
        private readonly Vector2 _downPos = new Vector2(-32, 26);

        private readonly Vector3 _upRotation = Vector3.zero;
        private readonly Vector3 _downRotation = new Vector3(-90, 0, 0);

        private readonly Vector3 _upScale = Vector3.one;
        private readonly Vector3 _downScale = Vector3.one * 1.2f;
        private bool _isDragging;
        private float _pos;
        /// <summary>
        /// Holds one listener only: AddListenerForTap replaces any earlier action, and after
        /// RemoveListenerForTap the success callback passes null to GVN.I.
        /// </summary>
        private Action _tapAction;
        private Vector2 _tapPos;


        public void AddListenerForTap(Action action)
            {
            _tapAction = action;
            }

        public void RemoveListenerForTap()
            {
            _tapAction = null;
            }

        public void OnBeginDrag(PointerEventData eventData)
            {
            // Without this guard _isDragging stays false, so OnDrag ignores the gesture and Update
            // keeps easing _pos toward 0.
            if (!screenShotBtn.gameObject.activeInHierarchy || !screenShotBtn.interactable) return;

            _isDragging = true;
            _tapPos = getPointPosition(eventData);
            }

        public void OnDrag(PointerEventData eventData)
            {
            if (!_isDragging) return;

            Vector2 pos = getPointPosition(eventData);
            Vector2 diff = pos - _tapPos;

            float value = MathMx.I(diff.y, 0f, -460f, 0f, 1f);
            float realPos = yAxisCurve.Evaluate(value);
            _pos = realPos;
            UpdateUi(realPos);
            }

        private Vector2 getPointPosition(PointerEventData eventData)
            {
            // A null camera fits a Screen Space - Overlay canvas; the bool result is ignored and
            // localCursor is returned as written.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(baseContainer, eventData.position, null, out Vector2 localCursor);
            return localCursor;
            }

        public void OnEndDrag(PointerEventData eventData)
            {
            _isDragging = false;

            // Update still eases _pos back to 0 after release, so the UI returns to the up pose
            // even on success.
            if (_pos > 0.9f)
                {
                MonoBehaviourMx.Delay(this, 0.2f, onSuccessTransitionOver);
                }
            }

        [UsedImplicitlyAttribute]
        private void Update()
            {
            if (!_isDragging && _pos > 0)
                {
                // Example: with floatingCoefficient 6, a _pos of 1 reaches 0 once the summed
                // DeltaTime reaches about 0.167.
                _pos = Mathf.MoveTowards(_pos, 0, (float)TimeProvider.Instance.DeltaTime * floatingCoefficient);
                UpdateUi(_pos);
                }
            }

        public void UpdateUi(float pos)
            {
            // Lerp clamps pos to 0..1; pos 0.5 gives position (-32, 44.5), hint rotation (-45, 0,
            // 0) and button scale 1.1.
            titleRootTransform.anchoredPosition = Vector2.Lerp(_upPos, _downPos, pos);
            hintIconTransform.eulerAngles = Vector3.Lerp(_upRotation, _downRotation, pos);
            // Resets the world rotation on each call, so the button stays upright whatever
            // rotation its parents carry.
            btnRectTransform.rotation = Quaternion.identity;
            btnRectTransform.transform.localScale = Vector3.Lerp(_upScale, _downScale, pos);
            }

        private void onSuccessTransitionOver()
            {
            GVN.I(_tapAction);
            }
        }
    }
