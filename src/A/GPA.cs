/*
 * Builds the scrollable list of buildings that can be constructed at one position and turns a
 * button press into a construction request. Init stores the menu, the controller and the position,
 * sorts the buildings by their current OperationResult and creates the scroll view. The scroll
 * view's element callback wires each button to TryConstruct. Init has to run before the object is
 * enabled, because OnEnable reads the menu that Init stores.
 */
using System.Collections.Generic;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
    public sealed class GPA : MonoBehaviour {
        [UnityEngine.SerializeField, UsedImplicitlyAttribute] 
        private LRA _closeButton;
        [UnityEngine.SerializeField, UsedImplicitly] private RectTransform _containerRectTransform;
        [UnityEngine.SerializeField, UsedImplicitly] private RectTransform _scrollViewRectTransform;
        [SerializeField, UsedImplicitly] private UnityEngine.UI.ScrollRect _scrollRect;
        private EPA _constructBuildingMenu;
        private WNA _gameController;
        private string _positionId;
        private OQF<YPA, CPA> _scrollView;

        [UsedImplicitly]
        void OnEnable()
        {
            _closeButton.TF = _constructBuildingMenu.OnClose;
        }

        [UsedImplicitly]
        void Update()
        {
            // The scroll view is driven each frame only once Init has created it.
            if(_scrollView != null)
            _scrollView.KF();
        }

        public void Init(EPA constructBuildingMenu, string positionId, WNA gameController, BaseConfigurationData cityData) {
            _constructBuildingMenu = constructBuildingMenu;
            _gameController = gameController;
            _positionId = positionId;
            
            // The controller's buildings are copied into a new list, so sorting reorders only the
            // copy.
            List<MPF> staticBuildings = new List<MPF>(_gameController.WBF(positionId));
            // Entries are ordered by the numeric value of each building's OperationResult, so
            // buildings with the same result sit together. List.Sort is not stable, so the order
            // within a group may change.
            staticBuildings.Sort(new System.Comparison<MPF>(CompareByConstructResult));
            CreateScrollView(staticBuildings, cityData);
        }

        private void CreateScrollView(List<MPF> staticBuildings, BaseConfigurationData cityData) {
            // Convert everything to context objects, to have one consistent interface. 
            List<System.Collections.Generic.KeyValuePair<string, YPA>> dataSetup = new List<KeyValuePair<string, YPA>>();
            foreach (MPF staticBuilding in staticBuildings) {
           		string id = staticBuilding.Id;
                // Every context starts at level 0 with the level hidden. Its result is computed
                // once here and is not refreshed while the list is open.
                dataSetup.Add(new System.Collections.Generic.KeyValuePair<string, YPA>(id, new YPA(staticBuilding, _gameController.JBF, cityData.I[id],
                    _gameController.SBF(id, _positionId), 0, false)));
            }

            _scrollView = new OQF<YPA, CPA>(dataSetup, _scrollViewRectTransform, _scrollRect, _containerRectTransform, true, OnElementCreated);
        }

        private void OnElementCreated(int index) {
            // The index is captured in the closure, so each button reports its own position in the
            // list.
            _scrollView.UA[index].FA.LF = () => OnButtonConstructPressed(index);
        }

        private void OnButtonConstructPressed(int i) {
			YPA currentElement = _scrollView.UA[i].Z;
            TryConstruct(currentElement.I);
        }

        private void TryConstruct(MPF building) {
            // The result is checked again at press time instead of reusing the one stored in the
            // context.
            OperationResult result = _gameController.SBF(building.Id, _positionId);
            if (result == OperationResult.Ok) {
                // The menu is closed before PLF starts the construction.
                _constructBuildingMenu.OnClose();
                _gameController.PLF(building.Id, _positionId);
            } else {
                // On failure, CMF gets a callback that reruns TryConstruct, so the check is
                // repeated in full.
                _gameController.CMF(building, result, () => TryConstruct(building));
            }
        }

        public CPA FindButton(string buildingId) {
            foreach (XQF<YPA, CPA> element in _scrollView.UA) {
                // Elements whose FA is null are skipped, so a building without a created button
                // yields null.
                if (element.Z.I.Id == buildingId && element.FA != null) {
                    return element.FA;
                }
            }
            return null;
        }

        private int CompareByConstructResult(MPF first, MPF second) {
            return _gameController.SBF(first.Id, _positionId).CompareTo(_gameController.SBF(second.Id, _positionId));
        }
    }
}
