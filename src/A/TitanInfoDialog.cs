/*
 * Dialog for a titan still in play. Setup stores the battle. GMA fills TitanInfoItem with it plus
 * the element sprite and colour, subscribes to alliance changes and may start a two-step tutorial.
 * QMA removes the subscription, and YMA refreshes the item. The item reads the escape countdown,
 * the titan art and the recent attack events from this dialog, and sends attack, profile and close
 * requests back through it to WW.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using GameLogic.Tutorials;

namespace A
{
    public sealed class TitanInfoDialog : XTA
    {
        [UsedImplicitlyAttribute]
        [UnityEngine.SerializeField]
        private TitanInfoItem IG;
        [SXF]
        private ALA _playerService;
        [SXF]
        private OWA _gameData;
        [SXF]
        private TQA _allianceManager;
        private TitanBattle _titan;
        
        public override string LA { get { return "TitanInfo"; } }

        public override UnityEngine.GameObject XMA { get { return IG.gameObject; } }
        public override bool LMA { get { return true; } }
        /// <summary>
        /// Clamped at zero: escape time 100 and current time 130 give 0, not -30.
        /// </summary>
        public long TimeLeft { get { return System.Math.Max(0L, _titan.EscapeTime - _playerService.RXF.Time); } }
        public ZWA TitanArt { get { return _gameData.VA.FA.JA(_titan.EnemyConfigId); } }
        public List<UPF> AttackEvents
        {
            get
            {
                var events = _allianceManager.CurrentAllianceEvents;
                // Only events from the latest titan_created onward are kept, so attacks on earlier
                // titans are dropped. The sequence created, attacked, created, attacked leaves
                // only the last attack. With no titan_created event, the whole list is filtered.
                int startIndex = events.FindLastIndex(ae => ae.Type == "titan_created"); //last find for titan_created event

                return (startIndex >= 0 ? events.GetRange(startIndex, events.Count - startIndex) : events).Where(ae => ae.Type == "titan_attacked").ToList();
            }
        }


        public void Setup(TitanBattle hunt)
        {
            NHF(ref IG);
            _titan = hunt;
        }
        public override void GMA()
        {
            // Reads _titan, so Setup must have run first.
            IG.Fill(this, _titan, GetElementSprite(_titan), GetElementColor(_titan), _allianceManager);
            IG.gameObject.SetActive(true);
            // Subscribed here and removed in QMA, so a hidden dialog gets no alliance callbacks.
            _allianceManager.MN += OnAllianceChanged;
            ShowTutorial();
        }
        public override void QMA()
        {
            _allianceManager.MN -= OnAllianceChanged;
            IG.gameObject.SetActive(false);
        }
        private void OnAllianceChanged(bool onAlliance)
        {
            // A false notification is ignored, and only true closes the dialog.
            if (!onAlliance)
                return;

            Close();
        }
        public override void YMA()
        {
            IG.Refresh(_titan, _allianceManager);
        }

        private void ShowTutorial()
        {
            // Returns early when IA reports this tutorial type. Otherwise the steps chain through
            // callbacks: info_1, then info_2, then FinishTutorial, which passes the same type to
            // ELF.
            if (_playerService.RXF.PA.IA(SimpleTutorialType.FirstTitanInfo))
                return;

            WW.MSF(() => this.ShowSecondTutorialStep(), EQF.RA(JQF.PJ("titan.info_1")), UnityEngine.TextAnchor.MiddleCenter, null, UnityEngine.TextAnchor.MiddleCenter, true);
        }

        public void Attack()
        {
            // When JZF is false no attack is tried, and DYF gets ShowGenericError as its callback.
            if (_allianceManager.JZF == false)
            {
                WW.DYF(null, false, ShowGenericError);
                return;
            }

            // The attack goes to WW.KYF only if the current alliance allows it; otherwise the
            // CantAttackTitan message is shown.
            if (_allianceManager.CurrentAlliance.CanAttackTitan == true)
            {
                WW.KYF(_titan.Id);
            }
            else
            {
                WW.WWF("CantAttackTitan", EQF.RA("alliance.error.cant_attack_titan.title"), EQF.RA("alliance.error.cant_attack_titan.message"), DialogType.Normal, new EHA[0]);
            }
        }

        public void Close()
        {
            WW.YWF(null);
        }

        private UnityEngine.Sprite GetElementSprite(TitanBattle info)
        {
            // Looks up the enemy's element from battle config by EnemyConfigId; GetElementColor
            // reads the colour for the same element.
            return _gameData.VA.ZA(_gameData.PA.Battle.Enemies[info.EnemyConfigId].Element, YVF.SpecialType.None);
        }

        private UnityEngine.Color GetElementColor(TitanBattle info)
        {
            return _gameData.VA.I[_gameData.PA.Battle.Enemies[info.EnemyConfigId].Element].Z;
        }

        public void ShowPlayerProfile(string userId)
        {
            WW.ZTF(userId);
        }

        private void ShowSecondTutorialStep()
        {
            WW.MSF(() => this.FinishTutorial(), EQF.RA(JQF.PJ("titan.info_2")), UnityEngine.TextAnchor.MiddleCenter, null, UnityEngine.TextAnchor.MiddleCenter, true);
        }

        private void ShowGenericError()
        {
            WW.ZSF("common.error.generic");
        }

        private void FinishTutorial()
        {
            _playerService.ELF(SimpleTutorialType.FirstTitanInfo);
            WW.AWF();
        }
    }
}
