/*
 * Tints a Graphic and its ZO companions darker while pressed. Pointer down and pointer up each
 * stop running coroutines and animate over 0.1 between baseColor and a 70% shade. Each step also
 * calls LO, an empty virtual hook that receives the direction and progress. RO replaces the base
 * colour, and OnDisable restores it.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class MBO : MonoBehaviour, IPointerDownHandler, IPointerUpHandler 
    {
        public Graphic CO;
        public List<Graphic> ZO;

        private Color baseColor;
        private Button button;

        [@UsedImplicitly]
        protected virtual void Awake()
        {
            // CO falls back to this object's own Graphic; a Button must also be present, because
            // both pointer handlers read its interactable flag.
            if (CO == null)
            {
                CO = GetComponent<Graphic>();
            }
            button = GetComponent<Button>();
            baseColor = CO.color;
        }

        public void RO(Color col)
        {
            baseColor = col;
            // Stopping first keeps a running press animation from overwriting the new colour;
            // LO(false, 1) passes the released end state to the hook.
            StopAllCoroutines();
            ApplyColor(baseColor);
            LO(false, 1);
        }

        [@UsedImplicitly]
        private void OnDisable()
        {
            StopAllCoroutines();
            CO.color = baseColor;

            for (int i = 0; i < ZO.Count; i++)
            {
                ZO[i].color = CO.color;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Presses on a non-interactable button leave the colours untouched.
            if(!button.interactable) { return; }
            StopAllCoroutines();

            CO.color = baseColor;
            AnimatePress(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!button.interactable) { return; }
            StopAllCoroutines();
            AnimatePress(false);
        }

        private void AnimatePress(bool down)
        {
           
            // Multiplying a colour by 0.7 also scales alpha, so alpha is forced back to 1: base
            // (1, 0.5, 0, 0.8) becomes (0.7, 0.35, 0, 1).
            Color scale = baseColor * 0.7f;
            scale.a = 1f;
            Color startCol = down ? baseColor : scale;
            Color endCol = down ? scale : baseColor;
            RPY.ZO(this, 0.1f, t =>
            {
                ApplyColor(Color.Lerp(startCol, endCol, t));
                LO(down, t);
            });
        }

        protected virtual void LO(bool down, float t) { }

        private void ApplyColor(Color col)
        {
            if (CO == null)
            {
                CO = GetComponent<Graphic>();
            }
            CO.color = col;
            for (int i = 0; i < ZO.Count; i++)
            {
                ZO[i].color = col;
            }
        }
    }
}
