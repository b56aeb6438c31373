/*
 * A clickable figure that, once hit, flips upside down, switches to hitSprite and falls by
 * fallDistance with growing speed. It fades over the second half of the fall and is then hidden.
 * With needsManyHits it takes 100 clicks before falling; otherwise one click is enough. XA puts
 * back scale, alpha, position, raycasts and the hit count.
 */
using DarkTonic.MasterAudio;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace A {
    // handles the little people animations
    public sealed class VPA : MonoBehaviour, IPointerClickHandler {
        private static int sharedCount;
        private static string sharedName;
        [FormerlySerializedAs("KA"), SerializeField, UsedImplicitlyAttribute] private float speed;
        [FormerlySerializedAs("AA"), SerializeField, UsedImplicitlyAttribute] private float fallDistance;
        [FormerlySerializedAs("FA"), SerializeField, UsedImplicitlyAttribute] private Sprite hitSprite;
        [FormerlySerializedAs("IA"), SerializeField, UsedImplicitlyAttribute] private bool needsManyHits;

        private RectTransform rectTransform;
        private float hitTime;
        private bool falling;
        private Vector2 startPosition;
        private Vector2 endPosition;
        private float acceleration;
        private Image image;
        private RQF touchArea;
        private SpriteFlipAnimation flipAnimation;
        private int hitsLeft;

        [UsedImplicitly]
        private void Awake() {
            rectTransform = GetComponent<RectTransform>();
            image = GetComponent<Image>();
            touchArea = GetComponentInChildren<RQF>();
            flipAnimation = GetComponent<SpriteFlipAnimation>();
            startPosition = rectTransform.anchoredPosition;
            endPosition = new Vector2(startPosition.x, startPosition.y - fallDistance);
            hitsLeft = 100;
        }

        [UsedImplicitly]
        private void Update() {
            if (!falling) return;
            // Each frame the factor moves toward 5, the point where 0.025 equals 0.005 times the
            // factor. It is 0.025 on the first frame and 0.049875 on the second, so the fall
            // speeds up per frame rather than per second.
            acceleration += ((.025f) - (acceleration * .005f));
            // This is the fraction of the fall done. When it reaches 1 the figure stops and its
            // image is hidden, and Lerp keeps it at endPosition.
            var timing = ((Time.time - hitTime) * speed * acceleration) / fallDistance;
            if (timing >= 1f) {
                falling = false;
                image.enabled = false;
            }

            // The value passed runs from 1 at timing 0.5 down to 0 at timing 1; timing 0.75 gives
            // 0.5.
            if (timing >= .5f) ChameleonUtil.JA(image, 1 - (timing - .5f) * 2f);
            rectTransform.anchoredPosition = Vector2.Lerp(startPosition, endPosition, timing);
        }

        private void OnHit() {
            MasterAudio.PlaySoundAndForget("crossbow-arrow-shot");
            if (needsManyHits) {
                // hitsLeft starts at 100 and drops by one per click while it is above 1, so the
                // 100th click starts the fall.
                if (hitsLeft > 1) {
                    hitsLeft--;
                }
                else {
                    StartFalling();
                }
            }
            else {
                StartFalling();
            }
        }

        private void StartFalling() {
            hitTime = Time.time;
            falling = true;
            image.raycastTarget = false;
            touchArea.raycastTarget = false;
            // Negating y turns the figure upside down; XA restores it with Mathf.Abs.
            rectTransform.localScale = new Vector3(rectTransform.localScale.x, rectTransform.localScale.y * -1f, 1f);

            flipAnimation.enabled = false;
            image.sprite = hitSprite;
        }

        public void XA() {
            if (needsManyHits) hitsLeft = 100;
            acceleration = 0;
            ChameleonUtil.JA(image, 1);
            image.enabled = true;
            image.raycastTarget = true;
            touchArea.raycastTarget = true;
            rectTransform.localScale = new Vector3(rectTransform.localScale.x, Mathf.Abs(rectTransform.localScale.y), 1f);
            rectTransform.anchoredPosition = startPosition;
            falling = false;
        }

        public void OnPointerClick(PointerEventData eventData) {
            if (falling) return;
            OnHit();
        }
    }
}
