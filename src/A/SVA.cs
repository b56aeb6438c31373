/*
 * Shows a scrolling list of recipe entries bound to an EVA model. UA filters the configured
 * recipes by their level compared with the model's MJI and BJI values, sorts them by ascending ZJI
 * level and builds the OQF list, and OnItemCreated connects each created view's tap and amount
 * callbacks to the model. Update ticks the list on every frame, and OnEnable scrolls to the
 * model's active item. XA refreshes the created views, and LA and QA find the view for an item id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Forge;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class SVA : QPA
    {
        private EVA model;
        private OQF<RVA, CVA> list;

        private Boolean isFirstEnable = true;

        [UsedImplicitly]
        private void Update()
        {
            if (list != null)
            {
                list.KF();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (model.YJI != null)
            {
                if (isFirstEnable)
                {
                    // On the first enable the scroll is deferred through MXF.I; later enables
                    // scroll at once.
                    MXF.I(this, ScrollToActive);

                    isFirstEnable = false;
                }
                else
                {
                    ScrollToActive();
                }
            }
        }

        private void ScrollToActive()
        {
            if (model.YJI == null)
            {
                return;
            }

            // FindIndex gives -1 when no entry matches, and that value goes to DA unchanged.
            list.DA(list.UA.FindIndex(IsActiveItem));
        }

        public void UA(EVA model, DAI config)
        {
            this.model = model;

            var items = new List<KeyValuePair<string, RVA>>();

            foreach (var item in config.Recipes)
            {
                var itemId = item.ItemId;

                var level = this.model.ZJI(itemId);
                var isTopLevel = level == this.model.MJI();

                // Items are kept when their level lies between 1 and BJI+2, or equals MJI. With
                // BJI 3, levels 1 to 5 are kept, while 0 and 6 are dropped unless they equal MJI.
                if ((level <= 0 || level > this.model.BJI() + 2) && !isTopLevel)
                {
                    continue;
                }

                // For example, MJI 9 and BJI 3 differ by 6, which is more than 2, so the top item
                // gets the flag.
                var isFarAhead = isTopLevel && this.model.MJI() - this.model.BJI() > 2;

                items.Add(new KeyValuePair<string, RVA>(itemId, new RVA(itemId, model, isTopLevel && isFarAhead)));
            }

            items.Sort(CompareByLevel);

            list = new OQF<RVA, CVA>(items,
                FA,
                IA,
                AA,
                true,
                OnItemCreated);

            YA(this.model.ZNF);
        }

        private void OnItemCreated(Int32 index)
        {
            var item = list.UA[index];

            // Each callback uses its own entry, then refreshes every created view, because the
            // model's change can affect other items too.
            item.FA.GEI = () =>
            {
                model.WJI(item.Z.I);

                XA();
            };

            item.FA.YEI = () =>
            {
                model.TJI(item.Z.I, CraftingAmountChange.Decrement);

                XA();
            };

            item.FA.SEI = () =>
            {
                model.TJI(item.Z.I, CraftingAmountChange.Increment);

                XA();
            };
        }

        public void XA()
        {
            foreach (var item in list.UA)
            {
                // Entries whose view has not been created have a null FA and are skipped.
                if (item.FA != null)
                {
                    item.FA.WEI();
                }
            }
        }

        public RectTransform LA(String itemId)
        {
            // LA and QA return null when the item has no created view; LA returns its HEI, and QA
            // returns its RectTransform.
            var matches = list.UA.Where(entry => entry.Z.I == itemId && entry.FA != null);

            return matches.Select(item => item.FA.HEI).FirstOrDefault();
        }

        public RectTransform QA(String itemId)
        {
            var matches = list.UA.Where(entry => entry.Z.I == itemId && entry.FA != null);

            return matches.Select(item => item.FA.GetComponent<RectTransform>()).FirstOrDefault();
        }

        #region Helpers

        private Boolean IsActiveItem(XQF<RVA, CVA> entry)
        {
            return entry.Z.I == model.YJI;
        }

        private Int32 CompareByLevel(KeyValuePair<String, RVA> left, KeyValuePair<String, RVA> right)
        {
            return model.ZJI(left.Key).CompareTo(model.ZJI(right.Key));
        }

        #endregion

        public sealed class RVA
        {
            public String I;
            public EVA Z;
            public Boolean KA;

            public RVA(String itemId, EVA model, Boolean flag)
            {
                I = itemId;
                Z = model;
                KA = flag;
            }
        }
    }
}
