/*
 * Shows one catalogue reward as a tile with an icon, an optional rarity bar, an amount label and a
 * click action. XA is the entry point: it picks the icon and rarity from the reward type, then
 * calls SetAmount, SetRarity and SetIcon and sets the click handler. The layout flags set through
 * set_UA and set_OA are read during XA, so they must be set before it runs. Three amount labels
 * exist (EA default, CA alternate, RA alternate and locked), and at most one is shown and written
 * per call. Hero rewards use the separate image Z and switch on the FA object.
 */
using GameLogic;
using GameLogic.Items;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class AVA : MonoBehaviour
    {
        [UsedImplicitly, SerializeField]
        private Image I;

        [UsedImplicitly, SerializeField]
        private Image Z;

        [SerializeField, UsedImplicitly]
        private Shadow KA;

        [SerializeField, UsedImplicitly]
        private RectTransform AA;

        [SerializeField, UsedImplicitly]
        private GameObject FA;

        [UsedImplicitly, SerializeField]
        private Image IA;

        [UsedImplicitly, SerializeField]
        private Image JA;

        [SerializeField, UsedImplicitly]
        private AYA EA;

        [UsedImplicitly, SerializeField]
        private AYA CA;

        [SerializeField, UsedImplicitly]
        private AYA RA;

        [UsedImplicitly, SerializeField]
        private BGA HA;

        [SerializeField, UsedImplicitly]
        private bool GA;

        [UsedImplicitly, SerializeField]
        private bool YA;

        private bool alternateLayout;

        private bool lockedLayout;

        [System.Runtime.CompilerServices.SpecialName]
        public void set_TA(System.Action onClick)
        {
            this.HA.LF = onClick;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void set_UA(bool value)
        {
            this.alternateLayout = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void set_OA(bool value)
        {
            this.lockedLayout = value;
        }

        public void XA(CatalogueEntity reward, OWA client, UXA callout)
        {
            // A rarity of -1 means no bar, because SetRarity hides the bar for any negative value;
            // only items, troops and heroes replace it.
            var rarity = -1;
            // When GA is set, no rarity bar is shown for any reward type.
            var showRarity = !this.GA;
            var isHero = false;
            var showAmount = true;
            Sprite icon;
            switch (reward.Type)
            {
                case GameLogic.Shop.EntityType.Food:
                    icon = HHA.IA(ResourceType.Food);
                    break;
                case GameLogic.Shop.EntityType.Iron:
                    icon = HHA.IA(ResourceType.Iron);
                    break;
                case GameLogic.Shop.EntityType.Recruits:
                    icon = HHA.IA(ResourceType.Recruits);
                    break;
                case GameLogic.Shop.EntityType.Gem:
                    icon = HHA.IA(ResourceType.Gems);
                    break;
                case GameLogic.Shop.EntityType.Xp:
                    icon = HHA.IA(ResourceType.Xp);
                    break;
                case GameLogic.Shop.EntityType.Item:
                    icon = client.MA.I[reward.Id].I();
                    var inlineItemDef = client.PA.Inventory.Items[reward.Id];
                    var isBattleItem = inlineItemDef.ItemType == ItemType.Battle;
                    var isLotteryToken = inlineItemDef.ItemType == ItemType.LotteryToken;
                    var isRefill = inlineItemDef.ItemType == ItemType.Refill;
                    rarity = inlineItemDef.Rarity;
                    // Battle items, lottery tokens and refills keep their rarity value but never
                    // show the bar.
                    showRarity = showRarity && !isBattleItem && !isLotteryToken && !isRefill;
                    break;
                case GameLogic.Shop.EntityType.Troop:
                    icon = client.VA.UA[reward.Id].I();
                    rarity = client.PA.Battle.Troops[reward.Id].Rarity;
                    // Troops show a rarity bar but no amount label.
                    showAmount = false;
                    break;
                case GameLogic.Shop.EntityType.Hero:
                    isHero = true;
                    icon = client.VA.NA(reward.Id);
                    var hero = client.PA.Battle.Heroes[reward.Id];
                    rarity = hero.AA();
                    this.IA.sprite = HHA.HA(hero.Element);
                    this.JA.color = client.VA.I[hero.Element].Z;
                    this.FA.SetActive(true);
                    this.KA.enabled = false;
                    this.I.enabled = false;
                    showAmount = false;
                    break;
                default:
                    // Unknown types get this fallback icon, show the amount and show no rarity
                    // bar.
                    icon = HHA.AA();
                    break;
            }

            this.SetAmount(reward.Amount);
            // For example, an item of rarity 3 with GA false and the default layout gives
            // SetRarity(3); the alternate layout always passes -1.
            this.SetRarity((showRarity && !this.alternateLayout) ? rarity : -1);
            this.SetIcon(icon, isHero);
            // The closure captures reward, client and callout, so a click acts on the reward from
            // the most recent XA call, anchored to this tile's RectTransform.
            set_TA(delegate
            {
                THA.FF(reward, client, callout, this.GetComponent<RectTransform>(), true);
            });
            // The three conditions exclude each other and match the label SetAmount wrote: EA when
            // not alternate, CA when alternate and unlocked, RA when alternate and locked. If
            // showAmount is false or YA is set, all three stay hidden even though text was
            // written.
            this.EA.gameObject.SetActive(showAmount && !this.YA && !this.alternateLayout);
            this.CA.gameObject.SetActive(showAmount && !this.YA && this.alternateLayout &&
                !this.lockedLayout);
            this.RA.gameObject.SetActive(showAmount && !this.YA && this.alternateLayout &&
                this.lockedLayout);
        }

        private void SetAmount(int amount)
        {
            // The same text, the markup prefix plus the number (amount 5 gives "[#!]x[#] 5"), goes
            // only to the label that XA will make visible.
            if (this.alternateLayout)
            {
                if (this.lockedLayout)
                {
                    this.RA.KI("[#!]x[#] " + amount);
                }
                else
                {
                    this.CA.KI("[#!]x[#] " + amount);
                }
            }
            else
            {
                this.EA.KI("[#!]x[#] " + amount);
            }
        }

        private void SetRarity(int rarity)
        {
            if (rarity < 0)
            {
                this.AA.gameObject.SetActive(false);
                return;
            }

            // The bar is the sprite's native width repeated once per rarity level, with its height
            // unchanged. For example, a 20x24 sprite at rarity 3 gives 60x24; rarity 0 leaves the
            // bar active but zero wide.
            var size = this.AA.GetComponent<Image>().sprite.rect.size;
            this.AA.gameObject.SetActive(true);
            this.AA.sizeDelta = Vector2.Scale(size, new Vector2((float)rarity, 1f));
        }

        private void SetIcon(Sprite sprite, bool isHero)
        {
            if (isHero)
            {
                this.Z.sprite = sprite;
                return;
            }

            this.I.sprite = sprite;
        }

    }
}
