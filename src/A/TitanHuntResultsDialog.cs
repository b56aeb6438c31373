/*
 * Dialog that shows a titan hunt's outcome through one TitanHuntResultsItem, and exposes the game
 * data, player state and alliance manager for that item to read. Setup passes the item through NHF
 * and fills it from the hunt. GMA activates and shows the item, and QMA hides and deactivates it.
 * DMA and the item's collect button both end in Collect, which plays a sound and calls
 * WW.YWF(null).
 */
using DarkTonic.MasterAudio;
using JetBrains.Annotations;

namespace A
{
    public sealed class TitanHuntResultsDialog : XTA
    {
        [UsedImplicitlyAttribute]
        [UnityEngine.SerializeField]
        private TitanHuntResultsItem IG;
        [SXF]
        private OWA _gameData;
        [SXF]
        private ALA _playerService;
        [SXF]
        private TQA _allianceManager;
        public override string LA { get { return "TitanHuntResults"; } }
        public OWA GameData { get { return _gameData; } }
        public override UnityEngine.GameObject XMA { get { return IG.gameObject; } }
        public WNF PlayerState { get { return _playerService.RXF; } }
        public override bool LMA { get { return true; } }
        public UQA UserManager { get { return _allianceManager; } }
        
        public void Setup(TitanResultOperation hunt)
        {
            // Run this before GMA: Fill gives the item its dialog reference, and the item's
            // OnEnable reads that reference as soon as GMA activates it.
            NHF(ref IG);
            IG.Fill(this, hunt);
        }
        public override void GMA()
        {
            WW.AWF();
            IG.gameObject.SetActive(true);
            IG.Show();
        }
        public override void QMA()
        {
            IG.Hide();
            IG.gameObject.SetActive(false);
        }
        public override bool DMA()
        {
            // Returning true after Collect means this path also plays the collect sound.
            Collect();
            return true;
        }
        public void Collect()
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("collect_valuable");
            WW.YWF(null);
        }
    }
}
