/*
 * Wraps the convert-buildings screen as a named menu and passes its building queries through to
 * the game session's RXF.VA object. ECF looks up the convertible building at the position through
 * UAI, with goThroughFactory set to true, and hands it to the screen.
 */
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
    public sealed class TPA : XTA {
        [SerializeField, UsedImplicitly] private LPA _convertBuildingsScreen;
        [SXF] private ALA _gameSession;
        [SXF] private OWA _playerState;
        [SXF] private CTF _tutorialController;

        public override string LA => "ConvertBuildingMenu";
        public override GameObject XMA => _convertBuildingsScreen.gameObject;
        public override bool LMA => true;

        public void ECF(string positionId, WNA gameController) {
            NHF(ref _convertBuildingsScreen);
            HZF converableBuilding = UAI(positionId, true);
            _convertBuildingsScreen.WA(this, positionId, converableBuilding, gameController, _playerState.ZA);
        }

        public HZF UAI(string positionId, bool goThroughFactory) {
            HZF converableBuilding =
                _gameSession.RXF.VA.WA(positionId, goThroughFactory);
            return converableBuilding;
        }

        public override void GMA() {
            _convertBuildingsScreen.gameObject.SetActive(true);
        }

        public override void QMA() {
            _convertBuildingsScreen.gameObject.SetActive(false);
        }

        /// <summary>
        /// Closing goes through WW.YWF with null, as in the construct menu.
        /// </summary>
        public void ZNF() {
            WW.YWF(null);
        }

        public int OAI(string buildingId) {
            HZF buildingData = _gameSession.RXF.VA.TA(buildingId);
            // A building that is not found reports level 0.
            return buildingData?.Level ?? 0;
        }

        public OperationResult XAI(string buildingId, string converableBuildingId) {
            return _gameSession.RXF.VA.BA(buildingId, converableBuildingId);
        }

        public OperationResult LAI(string buildingId) {
            return _gameSession.RXF.VA.MA(buildingId);
        }
    }
}
