/*
 * Shows a result dialog with score, total score, a reward count and an optional level-up line.
 * OnEnable fades the canvas in, hooks up the claim button and hands onNewDataReady to MXF.I.
 * fillData fills the texts and stores the confirm callback. Claiming disables the button and
 * launches particles. It then uses MXF.I to schedule the coin flight, only when the reward is
 * positive, and onTweensReady, which stops the effects and hands the callback to GVN.I.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
    {
    public sealed class UNA : BaseDialog
        {
        public ACA scoreText;
        public ACA totalScoreText;
        public ACA rewardText;
        public ACA promoText;
        public GameObject particles;
        public RectTransform promoContentView;
        public ACA captionText;
        public Transform jarsRightContainer;
        public Button claimButton;
        public CanvasGroup canvasGroup;

        private int _receivedToJar;
        private Action _confirmCallback;

        [UsedImplicitlyAttribute]
        private void OnEnable()
            {
            // Fades both the canvasGroup alpha and the score text alpha from 0 to 1 over 0.5.
            undim(0, 1, 0.5f);
            createListeners();
            MXF.I(this, onNewDataReady);
            }

        [UsedImplicitlyAttribute]
        private void OnDisable()
            {
            // Stops coroutines running on this dialog and drops the claim listener, so the next
            // OnEnable adds exactly one.
            StopAllCoroutines();
            removeListeners();
            }

        private void createListeners()
            {
            claimButton.onClick.AddListener(onClaimClicked);
            }

        private void removeListeners()
            {
            claimButton.onClick.RemoveAllListeners();
            }

        public void fillData(int score, int totalScore, int reward, string levelUpText, Action confirmCallback)
            {
            _receivedToJar = reward;
            rewardText.GA = _receivedToJar.ToString("D");
            if (_receivedToJar == 0)
                {
                particles.SetActive(false);
                }

            scoreText.GA = score.ToString("D");
            totalScoreText.GA = totalScore.ToString("D");

            if (string.IsNullOrEmpty(levelUpText))
                {
                promoText.gameObject.SetActive(false);
                }
            else
                {
                promoText.JA("levelup.tierunlocked.label", new LocalizedText(ZXR.GetTierName(levelUpText)));
                }

            // The enlarged layout is chosen only when there is neither a reward nor any level-up
            // text.
            setSuccessUI(_receivedToJar == 0 && string.IsNullOrEmpty(levelUpText));
            _confirmCallback = confirmCallback;
            }

        private void undim(float from, float to, float duration)
            {
            // The colour is copied once and each step changes only its alpha, so the text keeps
            // its original RGB.
            Color textColor = scoreText.color;
            ChameleonUtil.IA(this, duration, value =>
                {
                canvasGroup.alpha = Mathf.Lerp(from, to, value);
                textColor.a = Mathf.Lerp(from, to, value);
                scoreText.color = textColor;
                });
            }

        private void setSuccessUI(bool isCurrent)
            {
            float scale = isCurrent ? 1.5f : 1;
            promoContentView.localScale = Vector3.one * scale;

            // Example: when isCurrent is true the scale is 1.5 and the font size 81; otherwise the
            // font size is 54.
            int fontSize = Mathf.RoundToInt(54 * scale);
            totalScoreText.fontSize = fontSize;
            captionText.fontSize = fontSize;
            }

        private void onClaimClicked()
            {
            // soundController, effectsController and resourcesProvider are inherited from
            // BaseDialog.
            soundController.PlaySfx(SoundType.Tap);

            // Disabled at once so that repeated taps cannot launch the effects or the callback a
            // second time.
            claimButton.interactable = false;

            effectsController.Particles.Launch(resourcesProvider.resourcesState.RewardParticle, totalScoreText, promoContentView, 1.0f, 1.0f, false, false, false);

            if (_receivedToJar > 0)
                {
                MXF.I(this, 1, play);
                }

            // The 2.1 delay is longer than the 1 used for the coin flight.
            MXF.I(this, 2.1f, onTweensReady);
            }

        private void onNewDataReady()
            {
            soundController.PlaySfx(SoundType.LevelUp);
            }

        private void play()
            {
            effectsController.Particles.FlyCoins(_receivedToJar, rewardText, jarsRightContainer, 0.5f, false);
            }

        private void onTweensReady()
            {
            effectsController.StopAll();

            GVN.I(_confirmCallback);
            }
        }
    }
