/*
 * Drives the training panel, where other owned heroes are spent to train one hero. DA stores the
 * context and resets sorting, and ZA fills in the trained hero's level, special and XP bar.
 * BuildHeroList then fills the scrolling list with every other owned hero. Each entry's click
 * handler updates selectedHeroIds, which is capped at 10. It also updates previewLevels, the food
 * cost, the level preview and the train button. Pressing train passes the selection to the
 * context. DA must run before the component is enabled, because OnEnable reads trainingContext.
 */
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class NIF : MonoBehaviour
    {
        [UsedImplicitly, SerializeField]
        private LRA I;
        [UsedImplicitly, SerializeField]
        private XHA Z;
        [UsedImplicitly, SerializeField]
        private JGA KA;
        [SerializeField, UsedImplicitly]
        private RectTransform AA;
        [SerializeField, UsedImplicitly]
        private ScrollRect FA;
        [UsedImplicitly, SerializeField]
        private RectTransform IA;
        [UsedImplicitly, SerializeField]
        private RIF JA;
        [SerializeField, UsedImplicitly]
        private AGA EA;
        [UsedImplicitly, SerializeField]
        private AYA CA;
        [UsedImplicitly, SerializeField]
        private AYA RA;
        [UsedImplicitly, SerializeField]
        private AYA HA;
        [SerializeField, UsedImplicitly]
        private AYA GA;
        [UsedImplicitly, SerializeField]
        private Image YA;
        [SerializeField, UsedImplicitly]
        private Image SA;
        [SerializeField, UsedImplicitly]
        private NGA WA;
        [SerializeField, UsedImplicitly]
        private KHA TA;

        /// <summary>
        /// Set only by DA. Every read of player and config data goes through it.
        /// </summary>
        private TIF trainingContext;
        /// <summary>
        /// Owned-hero keys picked for training. Cleared on each rebuild and never grown past 10 by
        /// the click handler.
        /// </summary>
        private readonly HashSet<string> selectedHeroIds = new HashSet<string>();
        /// <summary>
        /// Levels the current selection would add. The next click's max-level check reads it, so it
        /// must be updated after every change to the selection.
        /// </summary>
        private int previewLevels;
        /// <summary>
        /// Null until BuildHeroList first runs, which is why PA, Update and OnSortOrderChanged
        /// check for null.
        /// </summary>
        private YQF<HeroRosterElementData, HeroRosterModalHero> heroList;

        public RectTransform QA {
            get { return Z.ZFF; }
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            I.TF = trainingContext.RJI;
            Z.LF = OnTrainClicked;
            // Paired with the removal in OnDisable, so a disabled panel does not re-sort on sort
            // changes.
            KA.FH += OnSortOrderChanged;
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            KA.FH -= OnSortOrderChanged;
        }

        [UsedImplicitly]
        private void Update()
        {
            // Refreshes the list every frame once it exists.
            heroList?.SA();
        }

        public void DA(TIF context)
        {
            trainingContext = context;
            // The sort control is reset before ZA rebuilds the list, so the new list is sorted
            // with the reset comparer.
            KA.BJF();
            ZA();
        }

        private void RefreshXpBar()
        {
            HeroDefinition ownedHero = trainingContext.get_NNF().AF.YA(trainingContext.OwnedHeroId);
            HeroConfig hero = trainingContext.get_MPA().PA.Battle.Heroes[ownedHero.Id];
            IMF levelTable = trainingContext.get_MPA().PA.CharacterLevelUp.KA(hero.Rarity, ownedHero.AscensionLevel);
            Dictionary<int, int> xpByLevel = new Dictionary<int, int>();
            // Holds the XP of each level from the current one up to the table's max. For example,
            // level 5 with max 8 gives keys 5, 6, 7 and 8.
            for (int level = ownedHero.Level; level <= levelTable.MaxLevel; level++)
            {
                xpByLevel.Add(level, levelTable.I(level));
            }
            TA.UA(ownedHero.Level, ownedHero.Xp, xpByLevel);
        }

        /// <summary>
        /// Returns null before the list is built or when the entry has no view yet. An index
        /// outside the list throws, as List indexing does.
        /// </summary>
        public AGA PA(int index)
        {
            if (heroList == null)
            {
                return null;
            }
            HeroRosterModalHero view = heroList.EA[index].KA;
            return (view != null) ? view.LA : null;
        }

        public void ZA()
        {
            // The train button starts off; UpdateTrainState turns it on only after a selection
            // produces XP.
            Z.UMA(false);
            HeroDefinition ownedHero = trainingContext.get_NNF().AF.YA(trainingContext.OwnedHeroId);
            HeroConfig hero = trainingContext.get_MPA().PA.Battle.Heroes[ownedHero.Id];
            EA.CJF = ownedHero;
            EA.GJF = false;
            AMF levelUp = trainingContext.get_MPA().PA.CharacterLevelUp;
            JA.RA(hero, levelUp, ownedHero.Level, ownedHero.Level, ownedHero.AscensionLevel, ownedHero.AscensionLevel, false);
            BSA elementStyle = trainingContext.get_MPA().VA.I[hero.Element];
            SA.color = elementStyle.JA;
            // Keeps the element colour's RGB but forces 0.75 alpha.
            SA.color = new Color(SA.color.r, SA.color.g, SA.color.b, 0.75f);
            YA.GetComponent<Image>().sprite = trainingContext.get_MPA().VA.TA[hero.SpecialId].I();
            GA.KI(ownedHero.SpecialLevel.ToString());
            HA.VF(EQF.RA(JQF.CJ(hero.SpecialId)));
            // Below the special's max level the chance line starts at 0. At max, a fixed max-level
            // text is shown instead.
            if (ownedHero.SpecialLevel < trainingContext.get_MPA().PA.Battle.CharacterSpecials[hero.SpecialId].MaxLevel)
            {
                RA.VF("herolevelup.special.chance", 0);
            }
            else
            {
                RA.VF(EQF.RA("herolevelup.special.maxlevel"));
            }
            // No heroes are selected yet, so the shown food cost is 0.
            WA.NFF(ResourceType.Food, 0, false, false);
            previewLevels = 0;
            RefreshXpBar();
            BuildHeroList();
        }

        public void VA()
        {
            // Shows the selection count against the fixed cap of 10 used in the click handler.
            CA.BF("common.value_and_max", selectedHeroIds.Count, 10);
        }

        private void OnSortOrderChanged()
        {
            if (heroList == null)
            {
                return;
            }
            // Re-sorts the existing entries in place with the same comparer the build used, then
            // redraws.
            heroList.EA.Sort(CompareHeroEntries);
            heroList.SA();
        }

        private void BuildHeroList()
        {
            selectedHeroIds.Clear();
            VA();
            // The trained hero is excluded, so it cannot be spent on itself.
            List<OwnedHero> candidates = trainingContext.get_NNF().AF.OwnedIdToHeroDefinitions.Values.Where(IsNotTrainedHero).ToList();
            candidates.Sort(KA.AEF);
            List<KeyValuePair<string, HeroRosterElementData>> entries = new List<KeyValuePair<string, HeroRosterElementData>>();
            foreach (OwnedHero candidate in candidates)
            {
                // A hero counts as in a team if it appears among the members of any team.
                bool inTeam = trainingContext.get_NNF().AF.Teams.Any(team => team.TeamMembers.Any(member => member.OwnedHeroId == candidate.Key));
                bool locked = trainingContext.get_NNF().AF.HA(candidate.Key);
                // FA is true only for heroes in no team and not flagged by HA. GA starts as the
                // opposite of inTeam, and IA starts false.
                entries.Add(new KeyValuePair<string, HeroRosterElementData>(candidate.Key, new HeroRosterElementData
                {
                    Prefab = IA,
                    I = candidate.HeroDefinition,
                    GA = inTeam == false,
                    IA = false,
                    EA = inTeam,
                    HA = locked,
                    CA = true,
                    FA = (inTeam == false) && (locked == false),
                    AA = trainingContext.MXI,
                    KA = heroId =>
                    {
                        // Trained-hero data is read again on every click, so values refreshed on
                        // the context are picked up.
                        HeroDefinition trainedHero = trainingContext.get_NNF().AF.YA(trainingContext.OwnedHeroId);
                        HeroConfig hero = trainingContext.get_MPA().PA.Battle.Heroes[trainedHero.Id];
                        AMF levelUp = trainingContext.get_MPA().PA.CharacterLevelUp;
                        IMF levelTable = levelUp.KA(hero.Rarity, trainedHero.AscensionLevel);
                        bool specialMaxed = trainedHero.SpecialLevel >= trainingContext.get_MPA().PA.Battle.CharacterSpecials[hero.SpecialId].MaxLevel;
                        SQF<HeroRosterElementData, HeroRosterModalHero> listEntry = heroList.HA(heroId);
                        HeroRosterElementData entryData = listEntry.Z;
                        // Deselecting is never blocked. It clears IA and restores GA to its value
                        // at build time.
                        if (selectedHeroIds.Contains(heroId))
                        {
                            entryData.IA = false;
                            entryData.GA = inTeam == false;
                            selectedHeroIds.Remove(heroId);
                        }
                        else
                        {
                            // At 10 selected heroes, DXI is called and nothing changes.
                            if (selectedHeroIds.Count >= 10)
                            {
                                trainingContext.DXI();
                                return;
                            }
                            // Adding is refused only when both level and special are capped. For
                            // example, level 28 with 2 preview levels against a max of 30 gives 30
                            // >= 30; with the special maxed, NXI is called and the click returns.
                            if ((trainedHero.Level + previewLevels) >= levelTable.MaxLevel && specialMaxed)
                            {
                                trainingContext.NXI();
                                return;
                            }
                            entryData.IA = true;
                            entryData.GA = false;
                            selectedHeroIds.Add(heroId);
                        }
                        // The entry is redrawn only when it currently has a view.
                        if (listEntry.KA != null)
                        {
                            listEntry.KA.UA();
                        }
                        VA();
                        int selectedCount = selectedHeroIds.Count;
                        // The cost depends on the trained hero's current level, times the count.
                        // For example, 3 heroes at 50 each cost 150.
                        int costPerHero = levelTable.Z(trainedHero.Level);
                        WA.NFF(ResourceType.Food, selectedCount * costPerHero, true, false);
                        if (selectedCount > 0)
                        {
                            // OA totals the XP the selection gives. BXI turns that XP into gained
                            // levels and reports the part that is not wasted as effectiveXp.
                            int totalXp = trainingContext.get_NNF().AF.OA(hero, selectedHeroIds);
                            int remainingXp;
                            int effectiveXp;
                            int levels = trainingContext.BXI(trainedHero, levelTable, totalXp, out remainingXp, out effectiveXp);
                            previewLevels = levels;
                            UpdateTrainState(totalXp, effectiveXp, specialMaxed);
                        }
                        else
                        {
                            // An empty selection resets the preview, so the next max-level check
                            // uses the real level.
                            previewLevels = 0;
                            UpdateTrainState(0, 0, specialMaxed);
                        }
                        // Previews the bar from the current level to the current level plus
                        // previewLevels.
                        JA.RA(hero, levelUp, trainedHero.Level, trainedHero.Level + previewLevels, trainedHero.AscensionLevel, trainedHero.AscensionLevel, false);
                        if (specialMaxed == false)
                        {
                            // Integer division truncates, so a UA result of 255 shows 25.
                            RA.VF("herolevelup.special.chance", trainingContext.get_NNF().AF.UA(hero, selectedHeroIds) / 10);
                        }
                    }
                }));
            }
            // The list is laid out inside AA's parent, using AA itself as the other layout
            // argument.
            heroList = new YQF<HeroRosterElementData, HeroRosterModalHero>(entries, AA.parent.GetComponent<RectTransform>(), AA, true, null);
            heroList.SA();
        }

        private void UpdateTrainState(int totalXp, int effectiveXp, bool specialMaxed)
        {
            // Training is allowed if any XP is effective, or if XP exists and the special can
            // still improve. For example, totalXp 100 with effectiveXp 0 on a level-capped hero
            // still enables the button when the special is not maxed.
            Z.UMA((effectiveXp > 0) || ((totalXp > 0) && (specialMaxed == false)));
            TA.OA(effectiveXp);
        }

        [ContextMenu("SortForTutorial")]
        public void AF()
        {
            // These three ids are moved to the top of the list.
            HashSet<string> tutorialHeroes = new HashSet<string>
            {
                "nordic_female_scout",
                "cultist_thief",
                "oriental_warrior"
            };
            List<SQF<HeroRosterElementData, HeroRosterModalHero>> listEntries = heroList.EA;
            for (int i = 0; i < listEntries.Count; i++)
            {
                SQF<HeroRosterElementData, HeroRosterModalHero> listEntry = listEntries[i];
                string heroId = listEntry.Z.I.Id;
                if (tutorialHeroes.Contains(heroId))
                {
                    // Removing the id means a second entry with the same hero id is not moved
                    // again.
                    tutorialHeroes.Remove(heroId);
                    // Moving item i to the front shifts earlier items down by one, so no entry is
                    // skipped. The last tutorial hero found ends up first.
                    listEntries.RemoveAt(i);
                    listEntries.Insert(0, listEntry);
                }
            }
            heroList.SA();
            // 1 is the top of a vertical ScrollRect.
            FA.verticalNormalizedPosition = 1f;
        }

        private void OnTrainClicked()
        {
            trainingContext.PXI(selectedHeroIds);
        }

        private int CompareHeroEntries(SQF<HeroRosterElementData, HeroRosterModalHero> first, SQF<HeroRosterElementData, HeroRosterModalHero> second)
        {
            // Entries are wrapped as OwnedHero so re-sorting uses the same comparer as the first
            // build.
            return KA.AEF(new OwnedHero
            {
                Key = first.I,
                HeroDefinition = first.Z.I
            }, new OwnedHero
            {
                Key = second.I,
                HeroDefinition = second.Z.I
            });
        }

        private bool IsNotTrainedHero(OwnedHero candidate)
        {
            return candidate.Key != trainingContext.OwnedHeroId;
        }

    }
}
