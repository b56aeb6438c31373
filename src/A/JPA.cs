/*
 * Drives the floating collect button shown over one building. It picks a logo and a background
 * sprite from the building's type and fullness, and it plays fade-out animations when the button
 * is used. LA binds the button to a building and must succeed before Update does anything; Update
 * then polls the building and switches to the locked sprite once it is full. QA plays the collect
 * animation with a rising amount label, NA hides or fades the button, and DA brings it back at
 * full opacity.
 */
using System;
using GameLogic;
using GameLogic.Base;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A {
    public sealed class JPA : MonoBehaviour {
        [UsedImplicitly, SerializeField]
        private Button button;
        [UsedImplicitly, SerializeField]
        private MyText _generatedLabelPopout;
        [UsedImplicitly, SerializeField]
        private Image _resourceLogo;
        [UsedImplicitly, SerializeField]
        private Sprite _collectIcon;
        [UsedImplicitly, SerializeField] private Sprite _lockedIcon;
        [UsedImplicitly, SerializeField] private Sprite _productionCircle;
        [SerializeField, UsedImplicitly] private Sprite _trainableCircle;
        [UsedImplicitly, SerializeField]
        private AnimationCurve _animationCurve;
        public bool XA => button.interactable;
        private string _buildingId;
        private HZF _building;
        private WNA _gameController;
        private UXA _parentOverlayScreen;
        private Image _image;
        private Action _onClick;
        private bool _initialized;
        private bool _isFull;
        private BuildingEntryGUI _resourceItemAnimation;

        public void LA([NotNull] string buildingId, WNA gameController, UXA parentOverlayScreen, BuildingEntryGUI resourceItemAnimation, Action onClick) {
            _buildingId = buildingId;
            _building = gameController.OBF(buildingId);
            // An unknown building leaves _initialized false and the object inactive, so Update
            // skips this instance.
            if (_building == null) {
                return;
            }

            _gameController = gameController;
            _parentOverlayScreen = parentOverlayScreen;
            _resourceItemAnimation = resourceItemAnimation;
            _image = GetComponent<Image>();
            _onClick = onClick;
            SetResourceLogo();
            UpdateGenerated();
            _initialized = true;
            gameObject.SetActive(true);
        }

        [UsedImplicitly]
        void OnEnable() {
            // The listener is added on every enable and all listeners are removed on disable, so
            // OnClicked is not registered twice across repeated enables.
            button.onClick.AddListener(OnClicked);
            if (_building == null && _initialized) {
                _building = _gameController.OBF(_buildingId);
            }
        }

        [UsedImplicitly]
        void OnDisable() {
            button.onClick.RemoveAllListeners();
        }

        [UsedImplicitly]
        private void Update() {
            // Once _isFull is set, polling stops, and only a later UpdateGenerated call from LA or
            // DA can clear it.
            if (!_initialized || _isFull) {
                return;
            }
            // UpdateGenerated is called only when the full condition already holds: a watchtower
            // whose LF is true, or a producing building whose JF() equals FF(). A building that is
            // not full is left untouched.
            if ((_building.TypeOfBuilding == BuildingType.Watchtower && ((UHI)_building).LF)
                || _building.Config.ProductionType != ResourceType.None && _building.JF() == _building.FF()) {
                UpdateGenerated();
            }
        }

        public void QA(int amount) {
            // The button stays disabled until DA re-enables it.
            button.interactable = false;
            MXF.Z(this, CollectResourceCoroutine(amount));
        }

        public void DA() {
            button.interactable = true;
            // Both images return to full opacity, undoing the fade from the collect coroutines,
            // and the sprite is recomputed.
            _image.JA(1f);
            _resourceLogo.JA(1f);
            UpdateGenerated();
            gameObject.SetActive(true);
        }

        public void NA(bool disableForever = false) {
            button.interactable = false;
            // Passing true hides the button at once, and otherwise it fades over 0.4 seconds.
            if (disableForever) {
                gameObject.SetActive(false);
            } else {
                MXF.Z(this, CollectResourcesCoroutine());
            }
        }

        private void SetResourceLogo() {
           switch (_building.TypeOfBuilding) {
                case BuildingType.Forge: {
                    MAI forgeWithClientData = (MAI)_building;
                    // A forge shows the icon of its active recipe's item, read from the player
                    // state's configuration. With no recipe, the previous logo stays.
                    if (forgeWithClientData.ActiveRecipe != null) {
                        _resourceLogo.sprite = CLF.HA<OWA>().MA.I[forgeWithClientData.ActiveRecipe.ItemId].I();
                    }
                    break;
                }
                case BuildingType.TrainingCamp: {
                    WRI traingCampWithClientData = (WRI)_building;
                    if (traingCampWithClientData.ActiveRecipe != null) {
                        // A training camp shows the TrainingCollect icon only while it has an
                        // active recipe.
                        _resourceLogo.sprite = HHA.FA(IconType.TrainingCollect);
                    }
                    break;
                }
                case BuildingType.Watchtower:
                    _resourceLogo.sprite = HHA.FA(IconType.FoodAndIron);
                    break;
                default:
                    _resourceLogo.sprite = HHA.IA(_building.Config.ProductionType);
                    break;
            }
        }

        private void UpdateGenerated() {
            bool isForge = _building.TypeOfBuilding == BuildingType.Forge;
            bool isTrainingCamp = _building.TypeOfBuilding == BuildingType.TrainingCamp;
            // Forges and training camps always use the production circle and never set _isFull
            // here.
            if (isForge || isTrainingCamp) {
                _image.sprite = _productionCircle;
            } else {
                if (_building.TypeOfBuilding == BuildingType.Watchtower) {
                    _isFull = ((UHI)_building).LF;
                } else {
                    // Other buildings count as full when JF() equals FF(). Full ones show the
                    // locked icon and the rest show the collect icon.
                    _isFull = _building.JF() == _building.FF();
                }
                
                _image.sprite = _isFull ? _lockedIcon : _collectIcon;
            }
        }

        private System.Collections.IEnumerator CollectResourcesCoroutine()
        {
            // RemoveCollectButton is registered on TaskObject.Current before the fade, which takes
            // both images from alpha 1 down to 0.
            TaskObject.Current.XA(new Action(RemoveCollectButton));
            yield return TaskObject.LA(0.4f, delegate(float percent) {
                _image.JA(1f - percent);
                _resourceLogo.JA(1f - percent);
            });
        }

        private void RemoveCollectButton() {
            gameObject.SetActive(false);
        }

        private System.Collections.IEnumerator CollectResourceCoroutine(int amount) {
            TaskObject.Current.XA(delegate {
                gameObject.SetActive(false);
            });
            
            // Only Food and Iron are passed to YHF. Other production types show just the label and
            // the fade.
            switch (_building.Config.ProductionType) {
                case ResourceType.Food:
                    _parentOverlayScreen.YHF(ResourceType.Food, amount, null, _resourceLogo.transform, 0.5f, 1f, null);
                    break;
                case ResourceType.Iron:
                    _parentOverlayScreen.YHF(ResourceType.Iron, amount, null, _resourceLogo.transform, 0.5f, 1f, null);
                    break;
            }

            // Zero or negative amounts leave the label empty.
            _generatedLabelPopout.SI = amount <= 0 ? string.Empty : amount.ToString();
            RectTransform rectTransform = _image.rectTransform;
            // The label starts 50 units above the image and rises 150 more. With a curve value t
            // of 0.5, it sits 125 units above the image at alpha 0.5, and the logo and image share
            // that alpha.
            Vector2 labelStartPos = rectTransform.anchoredPosition + (Vector2.up * 50);
            Vector2 labelEndPos = labelStartPos + (Vector2.up * 150);
            yield return TaskObject.LA(0.8f, delegate(float per) {
                float t = _animationCurve.Evaluate(per);
                _generatedLabelPopout.rectTransform.anchoredPosition = Vector2.Lerp(labelStartPos, labelEndPos, t);
                _generatedLabelPopout.JA(1f - t);
                _resourceLogo.JA(1f - t);
                _image.JA(1f - t);
            });
        }

        private void OnClicked() {
            GVN.I(_onClick);
        }
    }
}
