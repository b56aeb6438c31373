/*
 * Wraps the construct-building screen as a named menu. ECF prepares the GPA screen for a building
 * position, GMA and QMA show and hide it, and OnClose goes through WW.YWF. Tutorial reads the
 * active tutorial step and, for five known step ids, highlights the matching building's button.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
    public sealed class EPA : XTA {
        [UnityEngine.SerializeField, UsedImplicitly] private GPA _constructBuildingScreen;
        [SXF] private OWA _playerState;
        [SXF] private CTF _tutorialController;

        public override string LA => "ConstructBuildingMenu";
        public override UnityEngine.GameObject XMA => _constructBuildingScreen.gameObject;
        public override bool LMA => true;

        public void ECF(string positionId, WNA gameController) {
            // NHF runs on the screen field before Init. Init receives this menu, so the screen's
            // close button can call back into OnClose.
            NHF(ref _constructBuildingScreen);
            _constructBuildingScreen.Init(this, positionId, gameController, _playerState.ZA);
        }

        public override void GMA() {
            _constructBuildingScreen.gameObject.SetActive(true);
        }

        public override void QMA() {
            _constructBuildingScreen.gameObject.SetActive(false);
        }

        public void OnClose() {
            WW.YWF(null);
        }

        public void Tutorial() {
            // With no active tutorial step, WW.AWF is called and nothing is highlighted. Unknown
            // step ids fall through the switch and do nothing.
            if (_tutorialController.PFJ == null) {
                WW.AWF();
                return;
            }

            string trigger = _tutorialController.PFJ.Id;
            switch (trigger) {
                case "construct_mine_menu":
                    ShowTutorialFocus(trigger, "mine");
                    break;
                case "construct_iron_storage_menu":
                    ShowTutorialFocus(trigger, "ironStorage");
                    break;
                case "construct_house_menu":
                    ShowTutorialFocus(trigger, "house", true, ArrowPosition.Up, TextAnchor.MiddleCenter);
                    break;
                case "build_forge_menu":
                    ShowTutorialFocus(trigger, "forge", false);
                    break;
                case "build_training_camp":
                    ShowTutorialFocus(trigger, "trainingCamp", false, ArrowPosition.Down);
                    break;
            }
        }

        private void ShowTutorialFocus(string trigger, string buildingId, bool showArrow = true, ArrowPosition arrowDirection = ArrowPosition.Up, TextAnchor labelPosition = TextAnchor.UpperCenter) {
            CPA button = _constructBuildingScreen.FindButton(buildingId);

            // FindButton returns null while the scroll view holds no button for that building, and
            // in that case Tutorial itself is handed to MXF.I.
            if (button == null) {
                MXF.I(this, new Action(Tutorial));
            } else {
                button.ShowOpeningAnimation();
                // The label text comes from the trigger id only when an arrow is shown, so the
                // forge step gets no label. Finishing the focus calls EIJ on the tutorial
                // controller.
                WW.BSF(button.GetComponent<RectTransform>(), new Action(() => _tutorialController.EIJ()), arrowDirection, showArrow ? EQF.RA(JQF.PJ(trigger)) : null, labelPosition, true, true);
            }
        }
    }
}
