/*
 * Fills one catalogue cell for a hero or troop entry from the window's data. LA switches on the
 * entry type: heroes show group Z and troops show group I. Each branch sets the label KA from the
 * entry id, widens the rarity bar AA, applies element sprites and colors, and wires TA's callback.
 * OA shows the shouldSelect flag for either type, and XA lets the list hide TA afterwards.
 */
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class QEF : MonoBehaviour
    {
        [SerializeField]
        [UsedImplicitly]
        private GameObject I;

        [UsedImplicitly]
        [SerializeField]
        private GameObject Z;

        [SerializeField]
        [UsedImplicitly]
        private AYA KA;

        [SerializeField]
        [UsedImplicitly]
        private Image AA;

        [SerializeField]
        [UsedImplicitly]
        private Image FA;

        [UsedImplicitly]
        [SerializeField]
        private Image IA;

        [SerializeField]
        [UsedImplicitly]
        private TYA JA;

        [UsedImplicitly]
        [SerializeField]
        private Image EA;

        [SerializeField]
        [UsedImplicitly]
        private Image CA;

        [SerializeField]
        [UsedImplicitly]
        private Image RA;

        [UsedImplicitly]
        [SerializeField]
        private Image HA;

        [SerializeField]
        [UsedImplicitly]
        private Image GA;

        [UsedImplicitly]
        [SerializeField]
        private Image YA;

        [UsedImplicitly]
        [SerializeField]
        private Image SA;

        [UsedImplicitly]
        [SerializeField]
        private Image WA;

        [UsedImplicitly]
        [SerializeField]
        private XHA TA;

        [SerializeField]
        [UsedImplicitly]
        private Image UA;

        [SerializeField]
        [UsedImplicitly]
        private GameObject OA;

        /// <summary>
        /// Write-only: true shows TA's object and false hides it.
        /// </summary>
        public bool XA
        {
            set
            {
                TA.gameObject.SetActive(value);
            }
        }

        public void LA([NotNull] CatalogueEntity item, bool shouldSelect, [NotNull] OWA window, System.Action onChanged)
        {
            // Set before the type switch, so it applies even to an unsupported type that only logs
            // an error.
            OA.SetActive(shouldSelect);
            switch (item.Type)
            {
                case GameLogic.Shop.EntityType.Hero:
                {
                    I.SetActive(false);
                    Z.SetActive(true);
                    KA.VF(EQF.RA(JQF.JJ(item.Id)));
                    var hero = window.PA.Battle.Heroes[item.Id];
                    // Hero rarity comes from hero.AA(), and troop rarity comes from the Rarity
                    // field.
                    ApplyRarityWidth(hero.AA());
                    FA.sprite = window.VA.ZA(hero.Element, YVF.SpecialType.None);
                    // Six images take the element's JA color and SA takes its IA color. The troop
                    // branch repeats this.
                    var color = window.VA.I[hero.Element].JA;
                    RA.color = color;
                    HA.color = color;
                    GA.color = color;
                    YA.color = color;
                    SA.color = window.VA.I[hero.Element].IA;
                    UA.color = color;
                    WA.color = color;
                    // Heroes take the sprite from VA.NA for EA and put the element sprite on FA
                    // alone. Troops put the element sprite on both FA and IA and their icon on JA.
                    EA.sprite = window.VA.NA(item.Id);
                    CA.sprite = HHA.HA(hero.Element, false);
                    // TA.LF is the callback NEF supplies, which calls MQI or KDI with the id.
                    TA.LF = onChanged;
                    break;
                }
                case GameLogic.Shop.EntityType.Troop:
                {
                    I.SetActive(true);
                    Z.SetActive(false);
                    TA.LF = onChanged;
                    KA.VF(EQF.RA(JQF.WJ(item.Id)));
                    var troop = window.PA.Battle.Troops[item.Id];
                    ApplyRarityWidth(troop.Rarity);
                    var element = window.VA.ZA(troop.Element, YVF.SpecialType.None);
                    var color = window.VA.I[troop.Element].JA;
                    RA.color = color;
                    HA.color = color;
                    GA.color = color;
                    YA.color = color;
                    SA.color = window.VA.I[troop.Element].IA;
                    UA.color = color;
                    WA.color = color;
                    FA.sprite = element;
                    IA.sprite = element;
                    CA.sprite = HHA.HA(troop.Element, false);
                    JA.AR(window.VA.UA[item.Id].I());
                    break;
                }
                // Other types log an error and leave every image and callback as it was, apart
                // from OA.
                default:
                    Debug.LogError("Unsupported summon entity!");
                    break;
            }
        }

        private void ApplyRarityWidth(int rarity)
        {
            // Scales the bar's current rect width by rarity and keeps its height: a 24 by 24 rect
            // with rarity 4 gives a sizeDelta of 96 by 24.
            var rect = AA.rectTransform.rect.size;
            AA.rectTransform.sizeDelta = Vector2.Scale(rect, new Vector2(rarity, 1));
        }
    }
}
