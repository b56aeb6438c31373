/*
 * Fills a hero ascension panel that compares an owned hero's current ascension level with the next
 * one. JF must be called first: it stores the screen, looks up the owned record and static config
 * through it, then sets portraits, star widths, ascension markers, the stat comparison in RIF,
 * food and material costs, level-cap state, team costs, special levels and tooltip callbacks.
 * OnEnable binds callbacks from the stored screen, so it depends on a screen already set by an
 * earlier JF call.
 */
namespace A
{
    using GameLogic;
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Shop;
    using JetBrains.Annotations;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class CIF : MonoBehaviour
    {
        [UsedImplicitly, SerializeField]
        private LRA I;
        [UsedImplicitly, SerializeField]
        private XHA Z;
        [SerializeField, UsedImplicitly]
        private BJF KA;
        [SerializeField, UsedImplicitly]
        private BJF AA;
        [UsedImplicitly, SerializeField]
        private AYA FA;
        [SerializeField, UsedImplicitly]
        private AYA IA;
        [UsedImplicitly, SerializeField]
        private AYA JA;
        [SerializeField, UsedImplicitly]
        private AYA EA;
        [SerializeField, UsedImplicitly]
        private UnityEngine.RectTransform CA;
        [UsedImplicitly, SerializeField]
        private UnityEngine.RectTransform RA;
        [SerializeField, UsedImplicitly]
        private AHA HA;
        [SerializeField, UsedImplicitly]
        private AHA GA;
        [UsedImplicitly, SerializeField]
        private List<GameObject> YA;
        [SerializeField, UsedImplicitly]
        private List<GameObject> SA;
        [UsedImplicitly, SerializeField]
        private RIF WA;
        [SerializeField, UsedImplicitly]
        private MyText TA;
        [UsedImplicitly, SerializeField]
        private MyText UA;
        [SerializeField, UsedImplicitly]
        private XHA OA;
        [SerializeField, UsedImplicitly]
        private XHA XA;
        [UsedImplicitly, SerializeField]
        private AYA LA;
        [UsedImplicitly, SerializeField]
        private AYA QA;
        [SerializeField, UsedImplicitly]
        private XHA DA;
        [SerializeField, UsedImplicitly]
        private XHA NA;
        [SerializeField, UsedImplicitly]
        private UnityEngine.UI.Image PA;
        [SerializeField, UsedImplicitly]
        private UnityEngine.UI.Image ZA;
        [UsedImplicitly, SerializeField]
        private UnityEngine.UI.Image VA;
        [SerializeField, UsedImplicitly]
        private UVA BA;
        [UsedImplicitly, SerializeField]
        private UnityEngine.RectTransform MA;
        [SerializeField, UsedImplicitly]
        private AYA KF;
        [SerializeField, UsedImplicitly]
        private TVA AF;
        /// <summary>
        /// Set by JF; OnEnable, the ascend handler and every tooltip delegate read it.
        /// </summary>
        private FIF screen;

        [UsedImplicitly]
        private void OnEnable()
        {
            // I's TF goes straight to the screen's RJI, while Z's LF goes through OnAscendClicked,
            // which calls the screen's RLF.
            this.I.TF = new Action(this.screen.RJI);
            this.Z.LF = new Action(this.OnAscendClicked);
        }

        /// <summary>
        /// id is passed to NNF.AF.YA, and the returned record's Id is the key into
        /// staticData.Battle.Heroes, so the owned id and the static hero id are distinct.
        /// </summary>
        public void JF(FIF screen, string id)
        {
            this.screen = screen;
            var data = this.screen.NNF.AF.YA(id);
            XNF staticData = this.screen.MPA.PA;
            var hero = staticData.Battle.Heroes[data.Id];

            var special = staticData.Battle.CharacterSpecials[hero.SpecialId];

            this.FA.VF("heroportrait.level", data.Level);
            // IA is fixed at level 1, the same levelTo passed to WA.RA below for the next
            // ascension.
            this.IA.VF("heroportrait.level", 1);
            this.EA.VF(EQF.RA(JQF.JJ(data.Id)));
            this.JA.VF(EQF.RA(JQF.JJ(data.Id)));

            var portrait = this.screen.MPA.VA.AA.JA(hero.Id).CA();
            Color backvolor = this.screen.MPA.VA.I[hero.Element].KA;
            Color textcolor = this.screen.MPA.VA.I[hero.Element].AA;
            // AA and KA get identical KEF data built from the same portrait and element colours.
            this.AA.HA(new KEF {
                Z = EntityType.Hero,
                I = hero.Id,
                KA = portrait,
                FA = backvolor,
                IA = textcolor,
            });
            this.KA.HA(new KEF {
                Z = EntityType.Hero,
                I = hero.Id,
                KA = portrait,
                FA = backvolor,
                IA = textcolor,
            });

            var size = this.CA.GetComponent<Image>().sprite.rect.size;
            // The width becomes rarity times the sprite width and the height is unchanged, e.g. a
            // 32x32 sprite with Rarity 4 gives 128x32.
            this.CA.sizeDelta = Vector2.Scale(size, new Vector2(hero.Rarity, 1f));

            var size2 = this.RA.GetComponent<Image>().sprite.rect.size;
            this.RA.sizeDelta = Vector2.Scale(size2, new Vector2(hero.Rarity, 1f));

            var levelup = staticData.CharacterLevelUp;
            var stardifference = levelup.Z(hero.Rarity);

            this.HA.WA = stardifference;
            this.GA.WA = stardifference;
            // Marker i is active when i+1 <= AscensionLevel, so with AscensionLevel 2 the first
            // two YA markers show and SA shows the first three, one more for the next level.
            for (int i = 0; i < this.YA.Count; i++) {
                this.YA[i].SetActive((i + 1) <= data.AscensionLevel);
            }

            for (int j = 0; j < this.SA.Count; j++) {
                this.SA[j].SetActive((j + 1) <= (data.AscensionLevel + 1));
            }

            // Compares stats at the current level and ascension with level 1 at ascension+1.
            this.WA.RA(hero, levelup, data.Level, 1, data.AscensionLevel, data.AscensionLevel + 1);

            var nextascensionid = new RarityAscensionPairId(hero.Rarity, data.AscensionLevel + 1);
            // The cost is looked up by rarity and the next ascension level, then by the hero's
            // element.
            KNF currentelementascension = staticData.HeroAscension.RecipesByPair[nextascensionid].CostsByElement[hero.Element];

            this.BA.BJF(ResourceType.Food, currentelementascension.Food);

            // Material entries are instantiated under MA on every JF call, so the container goes
            // through ChameleonUtil.GA before new ones are added.
            ChameleonUtil.GA(this.MA);
            // Each KA entry becomes one TVA item holding its string key and integer amount.
            foreach (KeyValuePair<string, int> pair in currentelementascension.KA) {
                this.AddAscensionMaterial(pair.Key, pair.Value);
            }

            var herolevelup = levelup.KA(hero.Rarity, data.AscensionLevel);
            var levelupMax = herolevelup.MaxLevel;
            // herolevelup is the table for the current rarity and ascension; e.g. level 30 with
            // MaxLevel 30 counts as maxed.
            bool islevelmaxed = data.Level >= levelupMax;

            // A maxed level is passed to Z.UMA and ZHA.YIF, and KF with the cap is shown only
            // while the level is below it.
            this.Z.UMA(islevelmaxed);
            this.Z.GetComponent<ZHA>().YIF = islevelmaxed;
            this.KF.gameObject.SetActive(!islevelmaxed);

            if (!islevelmaxed) {
                this.KF.VF("heroascension.levellimit", levelupMax);
            }

            var elementdata = this.screen.MPA.VA.I[hero.Element];

            var nextlevelup = levelup.KA(hero.Rarity, (data.AscensionLevel + 1));
            // UA takes the next ascension's TeamCost, TA the current one's.
            this.UA.YI(nextlevelup.TeamCost.ToString("D"));
            this.TA.YI(herolevelup.TeamCost.ToString("D"));

            this.LA.KI(data.SpecialLevel.ToString("D"));
            // The next special level is clamped, so SpecialLevel 5 with MaxLevel 5 shows 5 in both
            // LA and QA.
            this.QA.KI(Mathf.Min((data.SpecialLevel + 1), special.MaxLevel).ToString("D"));

            PA.color = elementdata.JA;
            // PA and ZA take the element colour JA with alpha forced to 0.75.
            PA.color = new Color(PA.color.r, PA.color.g, PA.color.b, 0.75f);

            var sprite = this.screen.MPA.VA.TA[hero.SpecialId].I();

            DA.GetComponent<Image>().sprite = sprite;

            ZA.color = elementdata.JA;
            ZA.color = new Color(ZA.color.r, ZA.color.g, ZA.color.b, 0.75f);

            NA.GetComponent<Image>().sprite = sprite;

            VA.color = this.screen.MPA.VA.I[hero.Element].AA;

            OA.LF = delegate
            {
                this.screen.QHF(new EQF("teamedit.cost"), new EQF("teamcost.description"), OA.ZFF, GGA.VerticalPosition.Top);
            };

            XA.LF = delegate
            {
                this.screen.QHF(new EQF("teamedit.cost"), new EQF("teamcost.description"), XA.ZFF, GGA.VerticalPosition.Top);
            };

            // Attack at the current level under the current and next ascension feeds the two EMF
            // descriptions; status effects are resolved only when special.I is true and are null
            // otherwise.
            int curratt = hero.JA(CharacterStat.Attack, data.Level, data.AscensionLevel, levelup);
            int nextatt = hero.JA(CharacterStat.Attack, data.Level, (data.AscensionLevel + 1), levelup);
            var statusEffects = special.I ? staticData.Battle.EA(special.StatusEffects) : null;
            EMF currdesc = new EMF(special, statusEffects, data.SpecialLevel, curratt);
            EMF nextdesc = new EMF(special, statusEffects, Mathf.Min((data.SpecialLevel + 1), special.MaxLevel), nextatt);

            EQF text = EQF.EA(JQF.RJ(hero.SpecialId), currdesc.QA);
            EQF text2 = EQF.EA(JQF.RJ(hero.SpecialId), nextdesc.QA);

            // DA shows the current special description and NA the next one; each delegate captures
            // the text built during this JF call, and a later JF call replaces them.
            DA.LF = delegate
            {
                this.screen.QHF(EQF.RA(JQF.CJ(hero.SpecialId)), text, DA.ZFF, GGA.VerticalPosition.Top);
            };
            NA.LF = delegate
            {
                this.screen.QHF(EQF.RA(JQF.CJ(hero.SpecialId)), text2, NA.ZFF, GGA.VerticalPosition.Top);
            };
        }

        /// <summary>
        /// Instantiates a copy of the AF prefab and parents it under MA with worldPositionStays
        /// false, so it keeps its local layout values, then fills it with the key and amount.
        /// </summary>
        private void AddAscensionMaterial(string data, int amount)
        {
            var item = Instantiate(this.AF);
            item.transform.SetParent(this.MA, false);
            item.BJF(data, amount);
        }

        private void OnAscendClicked()
        {
            this.screen.RLF();
        }

        /// <summary>
        /// Returns Z's ZFF.
        /// </summary>
        public RectTransform get_IF()
        {
            return this.Z.ZFF;
        }
    }
}
