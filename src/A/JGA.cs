/*
 * Holds the shared hero sort order and compares owned heroes by it. BJF hooks the sort button so
 * that a press opens a bottom menu with power, element and name options. Choosing an option stores
 * the type in a static property, fires FH and makes two menuController calls. AEF then orders
 * heroes by team placement first and by the chosen keys after that.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class JGA : Service
    {
        [UsedImplicitly]
        [SerializeField]
        private ZHA KH;
        
        public event System.Action FH;

        [SXF]
        private UXA menuController;
        [SXF]
        private ALA teamsProvider;
        [SXF]
        private OWA gameData;
        
        public void BJF()
        {
            KHJ();
            // The handler is assigned rather than added, so calling BJF again does not open the
            // menu twice.
            KH.LF = ShowSortMenu;
        }
        
        private void ShowSortMenu()
        {
            menuController.QHF(EQF.RA("common.sortby"), KH.ZFF, GGA.VerticalPosition.Bottom, new EHA[]
            {
                CreateSortOption(HeroSortingType.ByPower),
                CreateSortOption(HeroSortingType.ByElement),
                CreateSortOption(HeroSortingType.ByName)
            });
        }
        
        private EHA CreateSortOption(HeroSortingType sortingType)
        {
            // The title key is built from the lower-cased enum name, for example
            // heroroster.sort.bypower.
            var title = new EQF("heroroster.sort." + sortingType.ToString().ToLower());
            // The closure captures sortingType, so each option stores its own value when chosen.
            Action onSelected = delegate()
            {
                SortingType = sortingType;
                GVN.I(FH);
                menuController.DSF();
                menuController.OGF();
            };
            ZHA.ButtonStyle style;
            // The style reflects the sort type at the moment the menu opens; the current type's
            // option is highlighted.
            if (SortingType == sortingType)
            {
                style = ZHA.ButtonStyle.Highlighted;
            }
            else
            {
                style = ZHA.ButtonStyle.Normal;
            }
            return new EHA(title, onSelected, style, false);
        }
        
        /// <summary>
        /// Heroes without a definition sort after all others and tie with each other. The rest use
        /// the comparison chain of the current sort type, with power as the fallback for any other
        /// value.
        /// </summary>
        public int AEF(OwnedHero first, OwnedHero second)
        {
            bool firstNull = first.HeroDefinition == null;
            bool secondNull = second.HeroDefinition == null;
            if ((firstNull) && (secondNull)) return 0;
            if (firstNull) return 1;
            if (secondNull) return -1;
            switch (SortingType)
            {
                case HeroSortingType.ByPower:
                    return CompareByPower(first, second);
                case HeroSortingType.ByElement:
                    return CompareByElement(first, second);
                case HeroSortingType.ByName:
                    return CompareByName(first, second);
                default:
                    return CompareByPower(first, second);
            }
        }
        
        /// <summary>
        /// Every chain starts with team placement and falls through to the next key only on a tie.
        /// </summary>
        private int CompareByPower(OwnedHero first, OwnedHero second)
        {
            int num = CompareTeams(first, second);
            if (num == 0)
            {
                int num2 = ComparePower(first, second);
                if (num2 == 0)
                {
                    int num3 = CompareElements(first, second);
                    if (num3 == 0)
                    {
                        return CompareNames(first, second);
                    }
                    return num3;
                }
                return num2;
            }
            return num;
        }
        
        private int CompareByElement(OwnedHero first, OwnedHero second)
        {
            int num = CompareTeams(first, second);
            if (num == 0)
            {
                int num2 = CompareElements(first, second);
                if (num2 == 0)
                {
                    int num3 = ComparePower(first, second);
                    if (num3 == 0)
                    {
                        return CompareNames(first, second);
                    }
                    return num3;
                }
                return num2;
            }
            return num;
        }
        
        /// <summary>
        /// Sorting by name falls back to power only and does not use the element.
        /// </summary>
        private int CompareByName(OwnedHero first, OwnedHero second)
        {
            int num = CompareTeams(first, second);
            if (num == 0)
            {
                int result = CompareNames(first, second);
                if (result == 0)
                {
                    return ComparePower(first, second);
                }
                return result;
            }
            return num;
        }
        
        /// <summary>
        /// Ranks a hero by the index of the first team that lists it, or Int32.MaxValue if no team
        /// does. Team members therefore come before unassigned heroes, earlier teams first, and two
        /// unassigned heroes tie. A hero in teams 2 and 0 ranks as 0, since the loop scans from
        /// index 0.
        /// </summary>
        private int CompareTeams(OwnedHero first, OwnedHero second)
        {
            var teams = teamsProvider.RXF.AF.Teams;
            var assignedInAreindex = Int32.MaxValue;
            var assignedInBreindex = Int32.MaxValue;
            for (int index = 0; index < teams.Count; index++)
            {
                if (assignedInAreindex == Int32.MaxValue && teams[index].TeamMembers.Exists(idk => idk.OwnedHeroId == first.Key))
                {
                    assignedInAreindex = index;
                }
                
                if (assignedInBreindex == Int32.MaxValue && teams[index].TeamMembers.Exists(ufo => ufo.OwnedHeroId == second.Key))
                {
                    assignedInBreindex = index;
                }
            }
            return assignedInAreindex.CompareTo(assignedInBreindex);
        }
        
        private int ComparePower(OwnedHero first, OwnedHero second)
        {
            int num = GetPower(first.HeroDefinition);
            int num2 = GetPower(second.HeroDefinition);
            // The operands are swapped in CompareTo so that higher power sorts first.
            return num2.CompareTo(num);
        }
        
        private int CompareNames(OwnedHero first, OwnedHero second)
        {
            string name = JQF.WF(JQF.JJ(first.HeroDefinition.Id));
            string name2 = JQF.WF(JQF.JJ(second.HeroDefinition.Id));
            return ZHI.I(name, name2);
        }
        
        private int CompareElements(OwnedHero first, OwnedHero second)
        {
            int num = GetElement(first.HeroDefinition);
            int num2 = GetElement(second.HeroDefinition);
            // Also descending: the larger element value comes first.
            return num2.CompareTo(num);
        }
        
        private int GetPower(HeroDefinition hero)
        {
            return gameData.PA.Battle.CA(hero);
        }
        
        private int GetElement(HeroDefinition hero)
        {
            HeroConfig wmf = gameData.PA.Battle.Heroes[hero.Id];
            return (int)wmf.Element;
        }
        
        /// <summary>
        /// Static and backed by JRF.MA, so every instance shares the choice and each comparison
        /// reads it again.
        /// </summary>
        private static HeroSortingType SortingType
        {
            get
            {
                return JRF.MA;
            }

            set
            {
                JRF.MA = value;
            }
        }
    }
}
