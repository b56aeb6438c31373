using System.Collections.Generic;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
    /// <summary>
    /// Screen holding the scrolling list of buildings that can be built on one lot.
    /// </summary>
    public sealed class GPA : MonoBehaviour {
        [UnityEngine.SerializeField, UsedImplicitlyAttribute] 
        private CloseButton _closeButton;
        [UnityEngine.SerializeField, UsedImplicitly] private RectTransform _containerRectTransform;
        [UnityEngine.SerializeField, UsedImplicitly] private RectTransform _scrollViewRectTransform;
        [SerializeField, UsedImplicitly] private UnityEngine.UI.ScrollRect _scrollRect;
        private EPA _constructBuildingMenu;
        private GameController _gameController;
        private string _positionId;
        private PooledScrollView<YPA, CPA> _scrollView;

        [UsedImplicitly]
        void OnEnable()
        {
            // Init must run before the first enable, or _constructBuildingMenu is null here.
            _closeButton.OnClose = _constructBuildingMenu.OnClose;
        }

        [UsedImplicitly]
        void Update()
        {
            // The pooled view is driven by hand each frame, and exists only after Init.
            if(_scrollView != null)
            _scrollView.Update();
        }

        public void Init(EPA constructBuildingMenu, string positionId, GameController gameController, CityData cityData) {
            _constructBuildingMenu = constructBuildingMenu;
            _gameController = gameController;
            _positionId = positionId;
            
            List<BuildingTemplate> staticBuildings = new List<BuildingTemplate>(_gameController.GetAvailableBuildings(positionId));
            // Sorting by the OperationResult enum value puts lower results first.
            // CanConstructBuilding is called again on every comparison.
            staticBuildings.Sort(new System.Comparison<BuildingTemplate>(CompareByConstructResult));
            CreateScrollView(staticBuildings, cityData);
        }

        private void CreateScrollView(List<BuildingTemplate> staticBuildings, CityData cityData) {
            // Convert everything to context objects, to have one consistent interface. 
            List<System.Collections.Generic.KeyValuePair<string, YPA>> dataSetup = new List<KeyValuePair<string, YPA>>();
            foreach (BuildingTemplate staticBuilding in staticBuildings) {
           		string id = staticBuilding.Id;
                // Every available building id must have an entry in BuildingDatasWithId, or the
                // indexer throws. Entries always start at level 0 with no level shown.
                dataSetup.Add(new System.Collections.Generic.KeyValuePair<string, YPA>(id, new YPA(staticBuilding, _gameController.BuildingSettings, cityData.BuildingDatasWithId[id],
                    _gameController.CanConstructBuilding(id, _positionId), 0, false)));
            }

            _scrollView = new PooledScrollView<YPA, CPA>(dataSetup, _scrollViewRectTransform, _scrollRect, _containerRectTransform, true, OnElementCreated);
        }

        private void OnElementCreated(int index) {
            // Click handlers are bound by pooled index, so the data is read at click time for
            // whichever element now sits at that index.
            _scrollView.CurrentElements[index].View.OnButtonDidClick = () => OnButtonConstructPressed(index);
        }

        private void OnButtonConstructPressed(int i) {
			YPA currentElement = _scrollView.CurrentElements[i].Data;
            TryConstruct(currentElement.Building);
        }

        private void TryConstruct(BuildingTemplate building) {
            // This rechecks at press time, since state may have changed since the list was built.
            OperationResult result = _gameController.CanConstructBuilding(building.Id, _positionId);
            if (result == OperationResult.Ok) {
                _constructBuildingMenu.OnClose();
                _gameController.ConstructBuilding(building.Id, _positionId);
            } else {
                // The problem dialog can retry through the same check, so resolving a shortage
                // leads back into construction.
                _gameController.ShowConstructionProblem(building, result, () => TryConstruct(building));
            }
        }

        public CPA FindButton(string buildingId) {
            foreach (ScrollViewElement<YPA, CPA> element in _scrollView.CurrentElements) {
                // Only elements with a live view match. Entries scrolled out of the pool return
                // null.
                if (element.Data.Building.Id == buildingId && element.View != null) {
                    return element.View;
                }
            }
            return null;
        }

        private int CompareByConstructResult(BuildingTemplate first, BuildingTemplate second) {
            return _gameController.CanConstructBuilding(first.Id, _positionId).CompareTo(_gameController.CanConstructBuilding(second.Id, _positionId));
        }
    }
}
