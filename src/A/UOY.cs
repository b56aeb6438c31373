/*
 * Runs the horizontally scrolling shop: it builds cells from store.AO, sends cell taps to
 * store.PY, shows two wallet balances and fades an overlay while a purchase runs. ZY must be
 * called before the first OnEnable, because OnEnable and Update read the store and wallet that ZY
 * resolves. OnEnable and OnDisable pair the store and wallet subscriptions. OnConfigDataUpdated
 * rebuilds the cells and restores the scroll for the last chosen section. The section buttons
 * scroll to the first product of each kind, which UpdateCells finds.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class UOY : MonoBehaviour
    {
        public Button Z;
        public ScrollRect I;
        public RectTransform CO;
        public YNY OO;
        public YNY YO;
        public Button ZO;
        public Button PO;
        public Transform NO;
        public Transform AO;
        public GameObject VO;
        public Image DO;
        public YNY GO;
        public CanvasGroup SO;

        private readonly List<JOY> cells = new List<JOY>();
        private NJO store;
        private WKO shopScreen;
        private MKO soundPlayer;
        private SMO wallet;
        private HWO screenController;
        /// <summary>
        /// Set by UpdateCells and left at -1 when no product qualifies.
        /// </summary>
        private int firstBonusIndex;
        private int firstAmountIndex;
        private WKO.ShopSection currentSection = WKO.ShopSection.I;
        private float overlayAlpha;
        private bool isValidating;
        private bool overlayVisible;
        private bool initialized;

        [UsedImplicitly]
        private void OnEnable()
        {
            // Cells are rebuilt only when the store flags them dirty; otherwise the cells from the
            // last visit stay.
            VO.SetActive(store.DirtyProductsInShop);

            if (store.DirtyProductsInShop)
            {
                UpdateCells();
            }

            AddListeners();
            store.RO += OnConfigDataUpdated;
            UpdatePrimaryBalance();
            wallet.DO += UpdatePrimaryBalance;
            UpdateSecondaryBalance();
            wallet.GO += UpdateSecondaryBalance;
            
            // The overlay state is set at once rather than faded, so reopening the shop during a
            // purchase shows the overlay fully.
            overlayVisible = store.PurchaseInProgress;
            isValidating = store.IsValidatingPurchase;
            overlayAlpha = overlayVisible ? 1f : 0f;
            GO.color = new Color(r: 1, g: 1, b: 1, a: overlayAlpha);
            SO.alpha = overlayAlpha;
            DO.color = new Color(r: 0, g: 0, b: 0, a: overlayAlpha * .5f);
            DO.gameObject.SetActive(overlayVisible);
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            RemoveListeners();
            store.RO -= OnConfigDataUpdated;
            wallet.DO -= UpdatePrimaryBalance;
            wallet.GO -= UpdateSecondaryBalance;
        }

        [UsedImplicitly]
        private void Update()
        {
            var dirty = store.PurchaseInProgress;

            // There is nothing to do while no purchase runs and the overlay is already hidden.
            if (!(dirty || overlayVisible))
            {
                return;
            }
            
            var validating = store.IsValidatingPurchase;
            
            if (validating != isValidating)
            {
                isValidating = validating;
                GO.PY(validating ? "shop.validating.label" : "shop.purchasing.label");
            }

            // When the overlay is fully shown during a purchase, the label check above still runs
            // but the fade stops.
            if (dirty && overlayAlpha >= 1)
            {
                return;
            }
            
            // Visibility is taken from alpha before this step, so after fading out the overlay
            // stays active for one more frame at alpha 0 and is switched off on the next.
            overlayVisible = dirty || overlayAlpha > .0f;
            // Alpha moves by three times CPY.AO.DO per frame, towards 1 during a purchase and
            // towards 0 after it.
            overlayAlpha = Mathf.MoveTowards(current: overlayAlpha, target: dirty ? 1 : 0, maxDelta: (float)CPY.AO.DO * 3);
            GO.color = new Color(r: 1, g: 1, b: 1, a: overlayAlpha);
            SO.alpha = overlayAlpha;
            DO.color = new Color(r: 0, g: 0, b: 0, a: overlayAlpha * .5f);
            DO.gameObject.SetActive(overlayVisible);
        }

        private void OnConfigDataUpdated()
        {
            UpdateCells();
            AddCellListeners();
            // Reapplies the scroll for the current section through WZY.Z once the new cells exist.
            WZY.Z(this, RestoreSection);
        }

        private void UpdateCells()
        {
            // Update cells.
            var productsCount = store.AO.Count;

            // With no products, the dirty flag and VO stay set, so the next OnEnable tries again.
            if (productsCount > 0)
            {
                RPY.I(store.AO, I.content, CO, cells);
                store.DirtyProductsInShop = false;
                VO.SetActive(false);
            }

            firstBonusIndex = -1;
            firstAmountIndex = -1;

            // The first branch wins, so a product with EO set is never taken as a bonus, while
            // later EO products may fall through to the IO test; for example, [EO 5], [EO 0, IO
            // 10] gives amount index 0 and bonus index 1.
            for (var i = 0; i < store.AO.Count; i++)
            {
                var product = store.AO[i];

                if (product.EO > 0 && firstAmountIndex < 0)
                {
                    firstAmountIndex = i;
                }
                else if (product.IO > 0 && firstBonusIndex < 0)
                {
                    firstBonusIndex = i;
                }
                else if (firstBonusIndex >= 0 && firstAmountIndex >= 0)
                {
                    break;
                }
            }
        }
        
        private void AddListeners()
        {
            Z.onClick.AddListener(OnCloseClick);
            ZO.onClick.AddListener(OnSectionIClick);
            PO.onClick.AddListener(OnSectionZClick);
            AddCellListeners();
        }

        private void AddCellListeners()
        {
            for (var i = 0; i < cells.Count && i < store.AO.Count; i++)
            {
                // Cells and store.AO are matched by index, so cells past store.AO.Count get no
                // listener.
                var l = cells[index: i];
                var l1 = store.AO[index: i];
                // l1 is captured per iteration, so each cell buys its own product.
                l.ZO.onClick.AddListener(delegate
                {
                    soundPlayer.JO(SoundType.Tap);
                    store.PY(l1, "default");
                });
            }
        }

        private void RemoveListeners()
        {
            // RemoveAllListeners also drops the cell listeners added by OnConfigDataUpdated.
            Z.onClick.RemoveAllListeners();
            ZO.onClick.RemoveAllListeners();
            PO.onClick.RemoveAllListeners();

            for (var i = 0; i < cells.Count; i++)
            {
                cells[index: i].ZO.onClick.RemoveAllListeners();
            }
        }

        public void ZY(WKO screen)
        {
            shopScreen = screen;

            // Services are resolved only once, but shopScreen is replaced on every call.
            if (!initialized)
            {
                initialized = true;
                store = JZY.CO<NJO>();
                soundPlayer = JZY.CO<MKO>();
                wallet = JZY.CO<SMO>();
                screenController = JZY.CO<HWO>();
            }
        }

        private void UpdatePrimaryBalance()
        {
            OO.AY = UUO.TY(wallet.FO);
        }
        
        private void UpdateSecondaryBalance()
        {
            YO.AY = UUO.TY(wallet.UO);
        }

        public void AY(WKO.ShopSection section, bool animated)
        {
            currentSection = section;
            var target = GetNormalizedPosition(index: section == WKO.ShopSection.I ? firstBonusIndex : firstAmountIndex);
            StopAllCoroutines();

            if (animated)
            {
                StartCoroutine(routine: ScrollTo(target: target));
            }
            else
            {
                I.horizontalNormalizedPosition = target;
            }
        }

        private float GetNormalizedPosition(int index)
        {
            var rectWidth = I.GetComponent<RectTransform>().rect.width;
            var contentWidth = I.content.rect.width;
            var itemWidth = contentWidth / cells.Count;
            var delta = contentWidth - rectWidth;

            // A viewport of 300, content of 1000 and 10 cells give an item width of 100 and a
            // range of 700, so index 3 maps to 300 / 700 ≈ .43; index -1 clamps to 0.
            return Mathf.Clamp01(value: index * itemWidth / delta);
        }

        private IEnumerator ScrollTo(float target)
        {
            var from = I.horizontalNormalizedPosition;
            // Duration is the distance divided by 5, so moving from 0 to .5 takes .1.
            var duration = Mathf.Abs(target - from) / 5;

            yield return RPY.ZO(this, duration, delegate (float t)
                {
                    I.horizontalNormalizedPosition = Mathf.Lerp(a: from, b: target, t: t);
                });
        }


        private void RestoreSection()
        {
            AY(section: currentSection, animated: false);
        }
        
        private void OnCloseClick()
        {
            soundPlayer.JO(SoundType.Tap);
            screenController.BZ();
        }

        private void OnSectionIClick()
        {
            AY(section: WKO.ShopSection.I, animated: true);
        }

        private void OnSectionZClick()
        {
            AY(section: WKO.ShopSection.Z, animated: true);
        }
    }
}
