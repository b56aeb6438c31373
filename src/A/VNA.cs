/*
 * Drives one language toggle button. Init stores a language, the ResourcesState and a callback,
 * and shows the language's icon and label. The toggle colour shows whether Localization's current
 * language matches; it is refreshed on Init and on each OnEnable. A click switches Localization,
 * records the choice in ResourcesState and runs the callback.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
    {
    public sealed class VNA : MonoBehaviour
        {
        public Image icon;
        public LocalizedText labelT;
        public Button touchBtn;

        private LanguageType _languageType;

        private Action _onLanguageChangeAction;
        private ResourcesState _resourcesState;

        [UsedImplicitlyAttribute]
        private void OnEnable()
            {
            touchBtn.onClick.AddListener(onTouchClick);
            updateButtonUI();
            }

        [UsedImplicitlyAttribute]
        private void OnDisable()
            {
            touchBtn.onClick.RemoveAllListeners();
            }

        public void Init(LanguageInfo language, ResourcesState resourcesState, Action action)
            {
            _languageType = language.Type;
            _resourcesState = resourcesState;
            _onLanguageChangeAction = action;

            icon.sprite = language.Icon;
            labelT.Text = language.Label;
            updateButtonUI();
            }

        private void updateButtonUI()
            {
            bool selected = Localization.LanguageType == _languageType;
            // Requires a ButtonColorData on this same object, which is looked up on every refresh.
            ButtonColorData buttonColorData = GetComponent<ButtonColorData>();
            buttonColorData.UpdateColor(selected ? ButtonColor.TOGGLE_ON : ButtonColor.TOGGLE_OFF);
            }

        private void onTouchClick()
            {
            Localization.SetLanguage(_languageType);
            _resourcesState.Language = _languageType;
            // The null-conditional call lets Init be given no callback.
            _onLanguageChangeAction?.Invoke();
            }
        }
    }
