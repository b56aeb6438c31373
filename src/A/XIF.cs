/*
 * Shows the result of a training run. PA fills in the hero card, the level change, the XP bar and
 * the special outcome, and stores the reward sprites. On enable, a reward popup is created once
 * and reused, TA is hidden, and the popup runs with the stored sprites. Its callback ZA then shows
 * TA. PA must be called before the component is enabled, since OnEnable reads screenContext and
 * rewardSprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Shop;
namespace A
{
    public sealed partial class XIF : MonoBehaviour
    {
        [SerializeField, UsedImplicitly]
        private XHA I;
        [SerializeField, UsedImplicitly]
        private BJF Z;
        [SerializeField, UsedImplicitly]
        private RIF KA;
        [SerializeField, UsedImplicitly]
        private AYA AA;
        [SerializeField, UsedImplicitly]
        private AYA FA;
        [SerializeField, UsedImplicitly]
        private AYA IA;
        [SerializeField, UsedImplicitly]
        private Image JA;
        [SerializeField, UsedImplicitly]
        private Image EA;
        [SerializeField, UsedImplicitly]
        private Image CA;
        [SerializeField, UsedImplicitly]
        private AYA RA;
        [SerializeField, UsedImplicitly]
        private AYA HA;
        [SerializeField, UsedImplicitly]
        private Slider GA;
        [SerializeField, UsedImplicitly]
        private AYA YA;
        [SerializeField, UsedImplicitly]
        private AYA SA;
        [SerializeField, UsedImplicitly]
        private AYA WA;
        [SerializeField, UsedImplicitly]
        private RectTransform TA;

        [SerializeField, UsedImplicitly]
        private BIF UA;

        /// <summary>
        /// Set by PA and read by OnEnable.
        /// </summary>
        private OIF screenContext;
        private List<Sprite> rewardSprites;
        /// <summary>
        /// Created on the first enable and kept across later enables.
        /// </summary>
        private BIF rewardPopup;

        public XHA QA {
            get { return I; }
        }

        /// <summary>
        /// True while TA is hidden, that is, until the popup's callback has run.
        /// </summary>
        public bool DA {
            get { return !TA.gameObject.activeInHierarchy; }
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            I.LF = screenContext.RJI;
            if (rewardPopup == null)
            {
                rewardPopup = Instantiate(UA);
                // Passing false keeps the popup's local layout under this transform.
                rewardPopup.transform.SetParent(transform, false);
            }
            // TA is hidden again on each enable, so it reappears only after the popup finishes.
            TA.gameObject.SetActive(false);
            rewardPopup.FLI(GetComponent<RectTransform>().position, Z.SA, rewardSprites, false, false).XA(ZA);
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            // The popup is stopped both on disable and when NA is called.
            rewardPopup.ILI();
        }

        public void NA()
        {
            rewardPopup.ILI();
        }

        private void ZA()
        {
            TA.gameObject.SetActive(true);
        }

        public void PA(OIF context, string ownedHeroId, int xpGained, int levelsGained, int specialLevelsGained, List<Sprite> sprites)
        {
            screenContext = context;
            HeroDefinition ownedHero = screenContext.get_NNF().AF.YA(ownedHeroId);
            HeroConfig hero = screenContext.get_MPA().PA.Battle.Heroes[ownedHero.Id];
            AMF levelUp = screenContext.get_MPA().PA.CharacterLevelUp;
            IMF levelTable = levelUp.KA(hero.Rarity, ownedHero.AscensionLevel);
            Sprite portrait = screenContext.get_MPA().VA.AA.JA(hero.Id).CA();
            Color primaryColor = screenContext.get_MPA().VA.I[hero.Element].KA;
            Color secondaryColor = screenContext.get_MPA().VA.I[hero.Element].AA;
            Z.HA(new KEF
            {
                Z = EntityType.Hero,
                I = hero.Id,
                KA = portrait,
                FA = primaryColor,
                IA = secondaryColor
            });
            // Shows the range from the level before training to the current level. For example,
            // level 12 after gaining 3 gives 9 to 12.
            KA.RA(hero, levelUp, ownedHero.Level - levelsGained, ownedHero.Level, ownedHero.AscensionLevel, ownedHero.AscensionLevel, true);
            BSA elementStyle = screenContext.get_MPA().VA.I[hero.Element];
            EA.color = elementStyle.JA;
            EA.color = new Color(EA.color.r, EA.color.g, EA.color.b, 0.75f);
            JA.GetComponent<Image>().sprite = screenContext.get_MPA().VA.TA[hero.SpecialId].I();
            CA.color = screenContext.get_MPA().VA.I[hero.Element].AA;
            // The highlight appears only when the special improved.
            CA.gameObject.SetActive(specialLevelsGained > 0);
            IA.KI(ownedHero.SpecialLevel.ToString());
            IA.PF = (specialLevelsGained > 0) ? TextColor.TA : TextColor.I;
            FA.PF = (specialLevelsGained > 0) ? TextColor.GA : TextColor.I;
            FA.DF = (specialLevelsGained > 0) ? TextSize.IA : TextSize.RA;
            AA.VF(EQF.RA(JQF.CJ(hero.SpecialId)));
            // The max-level text wins even when the special gained levels in this run.
            if (ownedHero.SpecialLevel >= screenContext.get_MPA().PA.Battle.CharacterSpecials[hero.SpecialId].MaxLevel)
            {
                FA.VF(EQF.RA("herolevelup.special.maxlevel"));
            }
            else if (specialLevelsGained > 0)
            {
                FA.VF(EQF.RA("herolevelup.special.levelup"));
            }
            else
            {
                FA.VF(EQF.RA("herolevelup.special.didnotimprove"));
            }
            // Both values come from the same table lookup for the current level. The slider's max
            // uses the same number.
            int xpForNextLevel = levelTable.I(ownedHero.Level);
            int xpMax = levelUp.KA(hero.Rarity, ownedHero.AscensionLevel).I(ownedHero.Level);
            HA.KI(JQF.LI(xpGained, false));
            RA.KI(JQF.LI(levelsGained, false));
            RA.PF = (levelsGained > 0) ? TextColor.TA : TextColor.EA;
            HA.PF = (xpGained > 0) ? TextColor.TA : TextColor.EA;
            // A nonzero threshold shows "40/100" for 40 XP out of 100; zero shows the localized
            // max text.
            YA.KI((xpForNextLevel > 0) ? $"{ownedHero.Xp}/{xpForNextLevel}" : JQF.WF(new EQF("common.max")));
            // The level before training is derived as current level minus levels gained.
            SA.KI((ownedHero.Level - levelsGained).ToString());
            WA.KI(ownedHero.Level.ToString());
            WA.PF = (levelsGained > 0) ? TextColor.GA : TextColor.I;
            GA.maxValue = xpMax;
            GA.value = ownedHero.Xp;
            // Stored for the next OnEnable, which passes the sprites to the popup.
            rewardSprites = sprites;
        }

    }
}
