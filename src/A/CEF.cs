/*
 * Builds a scrollable list of lottery entries under one container. After HA supplies the view,
 * lottery state and game, each enable wires two view callbacks into I. It then fills the container
 * with a featured entry, followed by one entry per product from view.WQI, and puts a hero entry
 * first when the lottery state has an attachment. Non-featured entries are indexed by product id
 * so SA can return their RectTransform, and WA and TA jump the scroll view to the bottom or top.
 */
using System;
using System.Linq;
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class CEF : MonoBehaviour
    {
        [SerializeField, UsedImplicitly]
        private LRA I;
        [SerializeField, UsedImplicitly]
        private IEF Z;
        [SerializeField, UsedImplicitly]
        private Transform KA;

        [SerializeField, UsedImplicitly]
        private ScrollRect AA;

        [SerializeField, UsedImplicitly]
        private UEF FA;

        [Serializable]
        public class LotteryIdToSelectionItem : RXF<string, IEF>
        {
            public LotteryIdToSelectionItem () : base (new CWA ())
            {
            }
        }

        /// <summary>
        /// Read again on every access, so the featured callback uses whatever product is in the
        /// featured rotation slot at click time. The cast throws if that slot holds another product
        /// type.
        /// </summary>
        private LotteryProduct
            FeaturedSlot
        {
            get { return (LotteryProduct)lotteryState.FF.GetRotationState(ProductRotationSlot.LotteryFeatured).EA; }
        }

        private FEF view;

        private LotteryIdToSelectionItem selectionItems = new LotteryIdToSelectionItem ();

        private WNF lotteryState;
        private OWA game;

        /// <summary>
        /// Must run before the component is enabled, because OnEnable and the entry builders
        /// dereference all three fields.
        /// </summary>
        public void HA (FEF a, WNF b, OWA c)
        {
            view = a;
            lotteryState = b;
            game = c;
        }

        [UsedImplicitly]
        private void OnEnable ()
        {
            I.TF = view.ZNF;
            I.OF = view.GQI;
            ChameleonUtil.GA (KA);
            CreateSelections ();
            CreateAttachedHero ();
        }

        private void CreateSelections ()
        {
            selectionItems.Clear ();
            var items = view.WQI ();
            // Created before the loop, so it sits above the product entries. It is never added to
            // selectionItems, so SA cannot look it up.
            var jackpotSelection = CreateSelectionItem ();
            jackpotSelection.NFF (FeaturedSlot, lotteryState, game, OnFeaturedSelected);
            foreach (var item in items)
            {
                var e = CreateSelectionItem ();
                // Each lambda captures its own entry's product, so every click passes that entry's
                // product to YQI.
                var slot = item;
                e.NFF (slot, lotteryState, game, () => view.YQI (slot));
                selectionItems.Add (slot.Id, e);
            }
        }

        private IEF CreateSelectionItem ()
        {
            var i = UnityEngine.Object.Instantiate (Z);
            // SetParent keeps the world position and scale here, so the local scale is reset to
            // one afterwards to undo scaling inherited from the container.
            i.transform.SetParent (KA);
            i.transform.localScale = Vector3.one;
            return i;
        }

        public RectTransform SA (string a)
        {
            return selectionItems[a].GetComponent<RectTransform> ();
        }

        public void WA ()
        {
            // In a ScrollRect, 0 is the bottom and 1 the top of the vertical range.
            AA.verticalNormalizedPosition = 0;
        }

        public void TA ()
        {
            AA.verticalNormalizedPosition = 1;
        }

        private void CreateAttachedHero ()
        {
            INF attachement = lotteryState.TF;
            if (attachement == null)
            {
                return;
            }

            var x = UnityEngine.Object.Instantiate (FA);
            x.transform.SetParent (KA, false);
            x.transform.localScale = Vector3.one;
            // Moved to the front so the hero entry appears above the featured and product entries.
            x.transform.SetAsFirstSibling ();
            // First throws if the lookup yields no id for the attachment, so at least one id is
            // required.
            var heroId = game.PA.Battle.GA (attachement.Id).First ();

            x.NFF (game.PA.Battle.Heroes[heroId]);
            x.LF = () => view.SQI (heroId);
        }

        private void OnFeaturedSelected ()
        {
            view.YQI (FeaturedSlot);
        }
    }
}
