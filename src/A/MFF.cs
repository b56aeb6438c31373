/*
 * A profile-editing panel that EF fills from an account and game config. EF wires its buttons to
 * the owning PFF and writes level, hero, alliance, power, trophy, PvP and titan figures into AYA
 * labels. An avatar picker builds its buttons on the first open and slides in or out with the info
 * panel. CF, RF and WF refresh the avatar image, the name field and the selection markers after
 * the owner changes the data. EF must run before the other members, since they use the stored
 * owner, account and config.
 */
#region using

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

#endregion

namespace A
{
    public sealed class MFF : MonoBehaviour
    {
        [UsedImplicitly, SerializeField]
        private LRA I;

        [UsedImplicitly, SerializeField]
        private DFF Z;

        [SerializeField, UsedImplicitly]
        private XHA KA;

        [SerializeField, UsedImplicitly]
        private Image AA;

        [UsedImplicitly, SerializeField]
        private XHA FA;

        [UsedImplicitly, SerializeField]
        private AYA IA;

        [UsedImplicitly, SerializeField]
        private AYA JA;

        [UsedImplicitly, SerializeField]
        private GameObject EA;

        [SerializeField, UsedImplicitly]
        private GameObject CA;

        [UsedImplicitly, SerializeField]
        private RectTransform RA;

        [SerializeField, UsedImplicitly]
        private NFF HA;

        [UsedImplicitly, SerializeField]
        private XHA GA;

        [UsedImplicitly, SerializeField]
        private RectTransform YA;

        [UsedImplicitly, SerializeField]
        private RectTransform SA;

        [UsedImplicitly, SerializeField]
        private AYA WA;

        [UsedImplicitly, SerializeField]
        private AYA TA;

        [SerializeField, UsedImplicitly]
        private AYA UA;

        [UsedImplicitly, SerializeField]
        private AYA OA;

        [SerializeField, UsedImplicitly]
        private AYA XA;

        [UsedImplicitly, SerializeField]
        private AYA LA;

        [SerializeField, UsedImplicitly]
        private AYA QA;

        [UsedImplicitly, SerializeField]
        private AYA DA;

        [SerializeField, UsedImplicitly]
        private AYA NA;

        [UsedImplicitly, SerializeField]
        private AYA PA;

        [UsedImplicitly, SerializeField]
        private AYA ZA;

        [SerializeField, UsedImplicitly]
        private AYA VA;

        [UsedImplicitly, SerializeField]
        private AYA BA;

        [SerializeField, UsedImplicitly]
        private AYA MA;

        [SerializeField, UsedImplicitly]
        private AYA KF;

        private PFF profileScreen;

        private ALA account;

        private OWA config;

        private List<NFF> avatarButtons = new List<NFF>();

        public void EF(PFF owner, ALA playerAccount, OWA gameConfig)
        {
            profileScreen = owner;
            account = playerAccount;
            config = gameConfig;
            I.TF = profileScreen.ZNF;
            KA.LF = profileScreen.JXI;
            FA.LF = ShowAvatarPicker;
            GA.LF = HideAvatarPicker;
            UpdateLevel();
            CF();
            RF();
            var heroes = account.RXF.AF.OwnedIdToHeroDefinitions.Values.ToList();
            // After the descending sort by power, heroes[0] is the strongest owned hero.
            heroes.Sort(CompareByPower);
            LA.VF(EQF.RA(JQF.JJ(heroes[0].HeroDefinition.Id)));
            OA.KI(profileScreen.IXI());
            var defenseTeamId = account.RXF.AF.DefenseTeamId;
            var defenseTeam = account.RXF.AF.Teams[defenseTeamId];
            UA.KI(account.RXF.AF.LA(defenseTeam).ToString("D"));
            // Negative trophy counts show as 0.
            var trophies = Mathf.Max(0, account.RXF.Trophies);
            TA.KI(trophies.ToString("D"));
            XA.KI(account.RXF.VA.CA.Level.ToString());
            QA.KI(account.RXF.NA.PvpWins.ToString("D"));
            DA.KI(account.RXF.NA.LongestPvpWinStreak.ToString("D"));
            NA.KI(account.RXF.NA.HighestTrophies.ToString("D"));
            PA.KI(account.RXF.NA.HighestCombo.ToString("D"));
            KF.KI(account.RXF.NA.HighestTitanBattleDamage.ToString("D"));
            MA.KI(account.RXF.NA.FinalStrikesAgainstTitan.ToString("D"));
            ZA.KI(account.RXF.NA.TitansDefeated.ToString("D"));
            var strongestTitan = account.RXF.NA.StrongestTitanDefeated;
            // With no titan defeated, the name shows "-" and the star label is hidden.
            if(strongestTitan != null)
            {
                VA.VF(EQF.RA(JQF.EJ(account.RXF.NA.StrongestTitanDefeated.EnemyId)));
                BA.KI(account.RXF.NA.StrongestTitanDefeated.Stars.ToString("D") + "*");
                BA.gameObject.SetActive(true);
            }
            else
            {
                VA.KI("-");
                BA.gameObject.SetActive(false);
            }
            var levelIndex = account.RXF.BA.CurrentLevelId.Index;
            // A negative index takes the completed message. Otherwise province and level indices
            // show 1-based, e.g. province index 2 and level index 4 show as 3 and 5.
            if(levelIndex < 0)
            {
                WA.VF(EQF.RA("missions.empirequest.completed"));
            }
            else
            {
                WA.BF("battleresults.pvevictory.subtitle", new object[]
                {
                    config.PA.Map.Provinces.GetIndex(account.RXF.BA.CurrentLevelId.ProvinceId) + 1,
                    levelIndex + 1
                });
            }
        }

        public void CF()
        {
            AA.sprite = profileScreen.PFI();
        }

        public void RF()
        {
            Z.AF = profileScreen.AXI;
        }

        private void UpdateLevel()
        {
            var level = account.RXF.DA;
            var levelText = "[#!]" + level.XpLevel + "[#]";
            IA.VF("level.label", levelText);
            // The ratio is clamped to at most 0.99, so a full bar shows "99 %" and not "100 %";
            // 450 of 500 shows "90 %".
            var progress = Mathf.Clamp(level.XpProgress / (float) level.IA, 0, 0.99f).ToString("P0");
            JA.VF("editprofile.xpinfo", progress);
        }

        private void ShowAvatarPicker()
        {
            var avatars = config.AF.I;
            // Buttons are built only on the first open; later opens reuse them.
            if(avatarButtons.Count == 0)
            {
                foreach(var avatar in avatars.Values)
                {
                    avatarButtons.Add(CreateAvatarButton(avatar));
                }
            }
            StartCoroutine(Slide(true));
        }

        private NFF CreateAvatarButton(ITA.AvatarClientData avatar)
        {
            var avatarButton = Object.Instantiate(HA);
            avatarButton.transform.SetParent(RA);
            // SetParent keeps world transform by default, so the scale is reset to one under the
            // new parent.
            avatarButton.transform.localScale = Vector3.one;
            avatarButton.cc(avatar, account, delegate
            {
                // Clicking an avatar hands its Id to the owner, which stores it and refreshes this
                // panel.
                profileScreen.FXI(avatar.Id);
            });
            return avatarButton;
        }

        private void HideAvatarPicker()
        {
            StartCoroutine(Slide(false));
        }

        /// <summary>
        /// With no argument, KXI marks the account's current avatar.
        /// </summary>
        public void WF()
        {
            foreach(var avatarButton in avatarButtons)
            {
                avatarButton.KXI();
            }
        }

        private int CompareByPower(OwnedHero first, OwnedHero second)
        {
            var firstPower = GetPower(first.HeroDefinition);
            // Compares second against first to get descending order. E.g. powers 500 and 300 give
            // 300.CompareTo(500) < 0, so the 500 hero comes first.
            return GetPower(second.HeroDefinition).CompareTo(firstPower);
        }

        private int GetPower(HeroDefinition hero)
        {
            return config.PA.Battle.CA(hero);
        }

        private IEnumerator Slide(bool show)
        {
            if(show)
            {
                // The picker root is turned on before sliding in and turned off only after sliding
                // out.
                CA.SetActive(true);
            }
            var panelFrom = show ? YA.rect.height : 0f;
            var panelTo = show ? 0f : YA.rect.height;
            var pickerFrom = show ? -SA.rect.height : 0f;
            var pickerTo = show ? 0f : -SA.rect.height;
            // Over 0.2 the info panel moves between its own height and 0 while the picker moves
            // between minus its height and 0, in opposite directions.
            yield return ChameleonUtil.IA(this, 0.2f, delegate(float progress)
            {
                YA.anchoredPosition = new Vector2(0, Mathf.Lerp(panelFrom, panelTo, progress));
                SA.anchoredPosition = new Vector2(0, Mathf.Lerp(pickerFrom, pickerTo, progress));
            });
            if(!show)
            {
                CA.SetActive(false);
            }
        }
    }
}
