using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
    /// <summary>
    /// Menu for converting buildings at a lot. It passes the convertible building and the
    /// controller checks through to the screen.
    /// </summary>
    public sealed class TPA : MenuBase {
        [SerializeField, UsedImplicitly] private ConvertBuildingsScreen _convertBuildingsScreen;
        [Inject] private GameSession _gameSession;
        [Inject] private PlayerState _playerState;
        [Inject] private TutorialController _tutorialController;

        public override string TrackingId => "ConvertBuildingMenu";
        public override GameObject Root => _convertBuildingsScreen.gameObject;
        public override bool UsesLocalMenuAnimation => true;

        public void Show(string positionId, GameController gameController) {
            Require(ref _convertBuildingsScreen);
            // The lookup always goes through the factory when the menu opens.
            BuildingBase converableBuilding = FindConverableBuilding(positionId, true);
            _convertBuildingsScreen.Init(this, positionId, converableBuilding, gameController, _playerState.City);
        }

        public BuildingBase FindConverableBuilding(string positionId, bool goThroughFactory) {
            BuildingBase converableBuilding =
                _gameSession.ServerData.BuildingController.FindConverableBuilding(positionId, goThroughFactory);
            return converableBuilding;
        }

        public override void ShowUI() {
            _convertBuildingsScreen.gameObject.SetActive(true);
        }

        public override void HideUI() {
            _convertBuildingsScreen.gameObject.SetActive(false);
        }

        public void OnClose() {
            UI.CloseScreen(null);
        }

        public int GetNextLevel(string buildingId) {
            BuildingBase buildingData = _gameSession.ServerData.BuildingController.GetConvertingBuilding(buildingId);
            // Returns 0 when no building is currently converting for this id.
            return buildingData?.Level ?? 0;
        }

        public OperationResult CanConstructBuilding(string buildingId, string converableBuildingId) {
            return _gameSession.ServerData.BuildingController.CanConvertBuilding(buildingId, converableBuildingId);
        }

        public OperationResult CanConvertBuilding(string buildingId) {
            return _gameSession.ServerData.BuildingController.CheckPossibleAdvancedBuilding(buildingId);
        }
    }
}
