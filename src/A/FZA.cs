/*
 * Switches between a countdown text and a video button. The button shows while controller.KBF.AA()
 * is above 0; otherwise the text shows controller.KBF.JA(). EA stores the controller and events
 * and must run before the component is enabled, because OnEnable subscribes to those events and
 * reads the controller. Timer ticks redraw the text, and reward changes toggle the two views.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace A {
    // controls the countdown and the video button
    public sealed class FZA : MonoBehaviour {
        [FormerlySerializedAs("I"), SerializeField, UsedImplicitlyAttribute] private GameObject container;
        [FormerlySerializedAs("Z"), SerializeField, UsedImplicitlyAttribute] private XHA videoButton;
        [FormerlySerializedAs("KA"), SerializeField, UsedImplicitlyAttribute] private AYA timerText;
        private WNA controller;
        private ALA events;
        private long lastValue;

        private bool IsReady {
            get { return controller.KBF.AA() > 0; }
        }

        public void EA(WNA gameController, ALA gameEvents) {
            controller = gameController;
            events = gameEvents;
            RA(controller.ABF);
            // When ABF is false, the container is hidden and the button gets no click handler.
            if (!gameController.ABF) return;

            SetReady(IsReady);
            videoButton.LF = OnVideoButtonClicked;
        }

        [UsedImplicitly]
        private void OnEnable() {
            events.WL += UpdateTimer;
            events.ZL += OnRewardChanged;
            UpdateTimer();
            SetReady(IsReady);
        }

        [UsedImplicitly]
        private void OnDisable() {
            events.WL -= UpdateTimer;
            events.ZL -= OnRewardChanged;
        }

        private void UpdateTimer() {
            if (IsReady) return;

            var remaining = controller.KBF.JA();
            // A zero or unchanged value skips the redraw, so the text is rebuilt only when the
            // count changes.
            if (remaining <= 0 || remaining == lastValue) return;

            lastValue = remaining;
            timerText.AI((int) remaining, 2);
        }

        public void RA(bool visible) {
            container.gameObject.SetActive(visible);
        }

        private void OnRewardChanged(CPF reward) {
            SetReady(reward.KA);
        }

        private void SetReady(bool ready) {
            // The text is filled right away so it is not stale until the next tick.
            if (!ready) timerText.AI((int) controller.KBF.JA(), 2);

            timerText.gameObject.SetActive(!ready);
            videoButton.gameObject.SetActive(ready);
        }

        private void OnVideoButtonClicked() {
            if (VOF.WatchingAd) return;

            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("tap");
            controller.PMF();
        }
    }
}
