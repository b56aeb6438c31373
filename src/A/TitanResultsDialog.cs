/*
 * Dialog showing a finished titan battle. Setup stores the battle and its timeline, GMA hands both
 * and the alliance manager to the overview widget, and QMA hides it. HAJ calls WW.AYF with the
 * titan id when JZF is true and otherwise falls back to RTI. DMA also runs RTI. MKJ gives the time
 * left before escape, clamped at zero.
 */
using System.Linq;
using JetBrains.Annotations;
using GameLogic;

namespace A
{
    public sealed class TitanResultsDialog : XTA
    {
        [UsedImplicitlyAttribute]
        [UnityEngine.SerializeField]
        private WorldMapTitanBattleOverviewWidget IG;
        [SXF]
        private ALA _playerService;
        [SXF]
        private OWA _gameData;
        [SXF]
        private TQA _allianceManager;

        private TitanBattle _titan;
        private KVF _timeline;
        public override string LA { get { return "TitanResults"; } }
        /// <summary>
        /// Escape time 100 and current time 130 give 0.
        /// </summary>
        public long MKJ { get { return System.Math.Max(0L, this._titan.EscapeTime - this._playerService.RXF.Time); } }
        public override UnityEngine.GameObject XMA { get { return IG.gameObject; } }
        public WNF NNF { get { return _playerService.RXF; } }
        public override bool LMA { get { return true; } }
        public void Setup(TitanBattle wreck, KVF timeline)
        {
            NHF(ref IG);
            _titan = wreck;
            _timeline = timeline;
        }
        public override void GMA()
        {
            IG.SA(this, _titan, _timeline, _allianceManager);
            IG.gameObject.SetActive(true);
        }
        public override void QMA()
        {
            IG.gameObject.SetActive(false);
        }
        public void RTI()
        {
            WW.DYF(null, false, null);
        }
        public void HAJ()
        {
            // Without JZF, this takes the same DYF path as DMA.
            if (_allianceManager.JZF == false)
            {
                RTI();
                return;
            }
            WW.AYF(_titan.Id);
        }
        public override bool DMA()
        {
            RTI();
            return true;
        }
    }
}
