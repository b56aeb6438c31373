/*
 * A clickable reward tile. BJF takes an entity type and id, chooses a sprite, localized title and
 * rarity for that type, then hands them to SetDisplay. It also installs a click handler that opens
 * a hero popup, a troop popup or a catalogue entry. Rarity also sizes a row of stars, and through
 * VTI and BTI it selects and scales a separate effect object under TGA.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class IFF : XHA
    {
        [UsedImplicitly]
        [SerializeField]
        private Button SF;

        [UsedImplicitly]
        [SerializeField]
        private AYA ZH;

        [UsedImplicitly]
        [SerializeField]
        private Image XC;

        [UsedImplicitly]
        [SerializeField]
        private Image YGA;

        [UsedImplicitly]
        [SerializeField]
        private AYA VH;

        [UsedImplicitly]
        [SerializeField]
        private Image KE;

        [UsedImplicitly]
        [SerializeField]
        private Image SGA;

        [UsedImplicitly]
        [SerializeField]
        private Image WGA;

        [UsedImplicitly]
        [SerializeField]
        private Animation AM;

        [UsedImplicitly]
        [SerializeField]
        private Transform TGA;

        [UsedImplicitly]
        [SerializeField]
        private Transform UGA;

        [UsedImplicitly]
        [SerializeField]
        private Transform OGA;

        [SXF]
        private OWA gameData;

        [SXF]
        private UXA popups;

        protected override Button Button
        {
            get
            {
                return this.SF;
            }
        }

        /// <summary>
        /// Defaults cover types without a case: a sprite from HHA.AA, an empty title and rarity -1,
        /// which keeps the stars hidden. An amount of -1 hides the amount label, and animate
        /// toggles the AM component.
        /// </summary>
        public void BJF(GameLogic.Shop.EntityType type, string id, int amount = -1, bool animate = true)
        {
            this.KHJ();
            Sprite sprite = HHA.AA();
            EQF value = EQF.RA(string.Empty);
            int rarity = -1;
            GameLogic.Shop.EntityType entityType = type;
            switch (entityType)
            {
                // Resource cases leave the element badge and YGA image as the previous call left
                // them; only heroes and troops set them.
                case GameLogic.Shop.EntityType.Food:
                    sprite = HHA.IA(GameLogic.ResourceType.Food);
                    value = EQF.RA(JQF.FJ(GameLogic.ResourceType.Food));
                    break;
                case GameLogic.Shop.EntityType.Iron:
                    sprite = HHA.IA(GameLogic.ResourceType.Iron);
                    value = EQF.RA(JQF.FJ(GameLogic.ResourceType.Iron));
                    break;
                case GameLogic.Shop.EntityType.Gem:
                    sprite = HHA.IA(GameLogic.ResourceType.Gems);
                    value = EQF.RA(JQF.FJ(GameLogic.ResourceType.Gems));
                    break;
                case GameLogic.Shop.EntityType.Item:
                    sprite = this.gameData.MA.I[id].I();
                    value = EQF.RA(JQF.KJ(id));
                    {
                        ItemConfig item = this.gameData.PA.Inventory.Items[id];
                        // Only crafting and refill items show stars; other items keep rarity -1.
                        if (item.ItemType == GameLogic.Items.ItemType.HeroCrafting || item.ItemType == GameLogic.Items.ItemType.ItemCrafting || item.ItemType == GameLogic.Items.ItemType.Refill)
                        {
                            rarity = item.Rarity;
                            this.SetRarityStars(rarity);
                        }
                        break;
                    }
                case GameLogic.Shop.EntityType.Hero:
                    sprite = this.gameData.VA.NA(id);
                    value = EQF.RA(JQF.JJ(id));
                    rarity = this.gameData.PA.Battle.Heroes[id].AA();
                    this.SetRarityStars(rarity);
                    // Heroes show the element badge, tint WGA with the element's colour and hide
                    // YGA; troops do the opposite.
                    this.SGA.transform.parent.gameObject.SetActive(true);
                    {
                        GameLogic.Battle.ElementType element = this.gameData.PA.Battle.Heroes[id].Element;
                        this.SGA.sprite = HHA.HA(element, false);
                        this.WGA.color = this.gameData.VA.I[element].Z;
                        this.YGA.enabled = false;
                        break;
                    }
                case GameLogic.Shop.EntityType.Troop:
                    sprite = this.gameData.VA.UA[id].I();
                    value = EQF.RA(JQF.WJ(id));
                    rarity = this.gameData.PA.Battle.Troops[id].Rarity;
                    this.SetRarityStars(rarity);
                    this.YGA.enabled = true;
                    this.SGA.transform.parent.gameObject.SetActive(false);
                    break;
            }
            this.SetDisplay(sprite, value, amount, rarity);
            this.SetClickAction(type, id);
            this.AM.enabled = animate;
        }

        private void SetDisplay(Sprite sprite, EQF title, int amount, int rarity)
        {
            // A negative rarity or amount hides the matching element; the amount text is still set
            // while hidden.
            this.KE.gameObject.SetActive(rarity >= 0);
            this.VH.gameObject.SetActive(amount >= 0);
            this.XC.sprite = sprite;
            this.YGA.sprite = sprite;
            this.ZH.VF(title);
            this.VH.VF("common.amount", JQF.HI(amount));
        }

        private void SetClickAction(GameLogic.Shop.EntityType type, string id)
        {
            // Fetched once here, so the closure reuses this tile's RectTransform when clicked.
            RectTransform rectTransform = this.GetComponent<RectTransform>();
            // Captures type and id, so the handler reflects the last BJF call.
            this.LF = delegate
            {
                switch (type)
                {
                    case GameLogic.Shop.EntityType.Hero:
                    {
                        // Popups get a fresh definition at level 1, with ascension and special
                        // level also 1.
                        HeroDefinition heroData = new HeroDefinition();
                        heroData.Id = id;
                        heroData.Level = 1;
                        heroData.AscensionLevel = 1;
                        heroData.SpecialLevel = 1;
                        this.popups.LWF(heroData, true, string.Empty, new EHA[]
                        {
                            new EHA("button.ok")
                        });
                        break;
                    }
                    case GameLogic.Shop.EntityType.Troop:
                    {
                        TroopState troopData = new TroopState();
                        troopData.Id = id;
                        troopData.Level = 1;
                        this.popups.QWF(troopData, true);
                        break;
                    }
                    default:
                        // Food, iron, gems, items and any other type go to THA.FF as a catalogue
                        // entity anchored at this tile.
                        THA.FF(new CatalogueEntity
                        {
                            Id = id,
                            Type = type
                        }, this.gameData, this.popups, rectTransform, true);
                        break;
                }
            };
        }

        private void SetRarityStars(int rarity)
        {
            // Widens the star image to rarity times the star sprite's width, keeping its height: a
            // 24×24 sprite with rarity 3 becomes 72×24.
            Vector2 size = this.KE.GetComponent<Image>().sprite.rect.size;
            this.KE.rectTransform.sizeDelta = Vector2.Scale(size, new Vector2((float)rarity, 1f));
        }

        /// <summary>
        /// Rebuilds the effect for a rarity and leaves it hidden until BTI. Below 3 it passes TGA
        /// to ChameleonUtil.GA and adds nothing; 3 clones UGA, and 4 or above clones OGA.
        /// </summary>
        public void VTI(int rarity)
        {
            this.TGA.gameObject.SetActive(false);
            if (rarity < 3)
            {
                ChameleonUtil.GA(this.TGA);
                return;
            }
            Transform original = (rarity < 4) ? this.UGA : this.OGA;
            Transform transform = UnityEngine.Object.Instantiate<Transform>(original);
            // Passing false keeps the clone's local values under TGA, and the scale is then forced
            // to 1.
            transform.SetParent(this.TGA, false);
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Shows the effect: immediate sets full scale; otherwise SetEffectScale receives each
        /// value for as long as the AM clip lasts.
        /// </summary>
        public void BTI(bool immediate = false)
        {
            this.TGA.gameObject.SetActive(true);
            if (immediate)
            {
                this.TGA.localScale = Vector3.one;
                return;
            }
            MXF.Z(this, TaskObject.LA(this.AM.clip.length, new Action<float>(this.SetEffectScale)), new TaskTag[0]);
        }

        private void SetEffectScale(float scale)
        {
            this.TGA.localScale = Vector3.one * scale;
        }
    }
}
