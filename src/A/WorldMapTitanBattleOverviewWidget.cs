/*
 * Shows a titan battle summary on the world map: the titan's name, health, the player's damage,
 * the top damage dealer and a timer. SA must run before the object is enabled, because OnEnable
 * wires the close and attack buttons to the controller that SA stores. SA decides whether the
 * attack controls are shown. Update polls the controller's MKJ every frame, redraws the timer only
 * when the value changes, and hides the attack controls once it is zero or below.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class WorldMapTitanBattleOverviewWidget : MonoBehaviour
    {
        [UsedImplicitly, SerializeField]
        private LRA _backgroundButton;

        /// <summary>
        /// On a field declaration, field: is the default attribute target, so these fields
        /// serialize the same way as the ones without it.
        /// </summary>
        [field: UsedImplicitly, SerializeField]
        private XHA _closeButton;

        [UsedImplicitly, SerializeField]
        private XHA _attackButton;

        [UsedImplicitly, SerializeField]
        private AYA _attackHintText;

        [field: UsedImplicitly, SerializeField]
        private AYA _titanNameText;

        [field: UsedImplicitly, SerializeField]
        private AYA _damageDealtText;

        [field: UsedImplicitly, SerializeField]
        private AYA _topDamageText;

        [field: UsedImplicitly, SerializeField]
        private GameObject _timerGroup;

        [field: UsedImplicitly, SerializeField]
        private AYA _timerText;

        [SerializeField, UsedImplicitly]
        private AYA _healthText;

        [field: UsedImplicitly, SerializeField]
        private Slider _healthSlider;

        private TitanResultsDialog _controller;

        /// <summary>
        /// Starts at 0 and holds the last value passed to UpdateTimer, so Update redraws only when
        /// MKJ changes.
        /// </summary>
        private long _lastTitanTimeout;

        #region Functions
        [UsedImplicitly]
        private void OnEnable()
        {
            _closeButton.LF = _controller.RTI;
            _attackButton.LF = _controller.HAJ;
        }

        public void SA(TitanResultsDialog component, TitanBattle battleState, KVF playerAttacks, UQA accountState)
        {
            _controller = component;
            _backgroundButton.TF = _controller.RTI;

            var titanHealth = battleState.MaxHealth;
            var titanHealth2 = battleState.YA;
            // A cast through object compiles for any type, so it only succeeds at run time if the
            // slider component is also a CYA; otherwise it throws InvalidCastException.
            var healthBar = (CYA)(object)_healthSlider;
            healthBar.DA(battleState);
            
            // Shows the YA value over MaxHealth, for example 1500 / 5000.
            _healthText.KI(titanHealth2 + " / " + titanHealth);
            _titanNameText.VF(EQF.RA(JQF.EJ(battleState.EnemyConfigId)));
            _damageDealtText.VF("titanresults.damagedealt", playerAttacks.PA);
            _topDamageText.KI(string.Empty);

            // The text was cleared just above and is filled only when OnTopPlayerNameReceived
            // runs. TopPlayers must have at least one entry, or the index throws.
            accountState.AKF(battleState.TopPlayers[0].PlayerId, OnTopPlayerNameReceived);

            var titanWasInBattle = titanHealth2 > 0;
            var hasActionPoints = _controller.NNF.HF.AA() > 0;
            var hasAbilityCharges = _controller.NNF.IF.KA(GameLogic.Shop.RefillType.AllianceEnergy) != null;
            
            // The attack controls need YA above zero plus either of the two checks; the timer
            // group below needs only YA above zero.
            _attackButton.gameObject.SetActive(titanWasInBattle && (hasActionPoints || hasAbilityCharges));
            _attackHintText.gameObject.SetActive(titanWasInBattle && (hasActionPoints || hasAbilityCharges));
            _timerGroup.SetActive(titanWasInBattle);
            UpdateTimer(_controller.MKJ);
        }

        [UsedImplicitly]
        private void Update()
        {
            long newTitanTime = _controller.MKJ;

            if (_lastTitanTimeout != newTitanTime)
            {
                UpdateTimer(newTitanTime);
            }
        }

        private void UpdateTimer(long titanTimeout)
        {
            _lastTitanTimeout = titanTimeout;
            _timerText.AI((int)titanTimeout, 3);

            // Reaching zero only hides the attack controls. Nothing here shows them again, so only
            // a new SA call can bring them back.
            if (titanTimeout <= 0)
            {
                _attackButton.gameObject.SetActive(false);
                _attackHintText.gameObject.SetActive(false);
            }
        }

        private void OnTopPlayerNameReceived(string targetName)
        {
            _topDamageText.VF("titanresults.mostdamage", targetName);
        }
        #endregion
    }
}
