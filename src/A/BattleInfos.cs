/*
 * Drives a battle info overlay that shows one of three panels: a hero's stats and special, an
 * enemy's health and special, or a selected item with its targeting hint. ShowCharacter routes to
 * the hero or enemy builder. Each builder fills its texts, lays out status elements through
 * ShowStatuses and finishes with ShowPanel, which activates exactly one panel plus the shared
 * background. ShowItem sets WaitingForItemTarget, and while it stays set ShowCharacter returns
 * without changing anything; only Hide resets it. Status elements come from PoolManager with
 * statusPrefab, are tracked in statusElements, and are handed back by ClearStatuses on each
 * rebuild and on Hide.
 */
using System;
using System.Collections.Generic;
using GameLogic.Battle;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class BattleInfos : MonoBehaviour
    {
        // ---------------------
        // Item Info
        // ---------------------
        [UsedImplicitly, SerializeField] private GameObject itemPanel;
        [UsedImplicitly, SerializeField] private AYA itemName;
        [UsedImplicitly, SerializeField] private AYA itemDescription;
        [UsedImplicitly, SerializeField] private Image itemIcon;
        [UsedImplicitly, SerializeField] private AYA itemTargetText;
        [SerializeField, UsedImplicitly] private XHA itemButton;

        // ---------------------
        // Hero Info
        // ---------------------
        [UsedImplicitly, SerializeField] private GameObject heroPanel;
        [UsedImplicitly, SerializeField] private AYA heroName;
        [UsedImplicitly, SerializeField] private AYA heroSpecialName;
        [UsedImplicitly, SerializeField] private AYA heroSpecialDescription;
        [UsedImplicitly, SerializeField] private Image heroColorImage;
        [UsedImplicitly, SerializeField] private AYA heroSpecialLevel;
        [UsedImplicitly, SerializeField] private AYA heroAttack;
        [UsedImplicitly, SerializeField] private AYA heroDefense;
        [UsedImplicitly, SerializeField] private AYA heroMaxHealth;
        [UsedImplicitly, SerializeField] private GameObject heroStatsGroup;
        [UsedImplicitly, SerializeField] private GameObject heroBattleGroup;
        [UsedImplicitly, SerializeField] private AYA heroHealth;
        [UsedImplicitly, SerializeField] private AYA heroBattleValue;
        [UsedImplicitly, SerializeField] private RectTransform heroGaugeFill;
        [UsedImplicitly, SerializeField] private Image heroSpecialIcon;
        [UsedImplicitly, SerializeField] private GameObject heroStatusGroup;
        [UsedImplicitly, SerializeField] private RectTransform heroStatusContainer;

        // ---------------------
        // Enemy Info
        // ---------------------
        [SerializeField, UsedImplicitly] private GameObject enemyPanel;
        [SerializeField, UsedImplicitly] private AYA enemyName;
        [SerializeField, UsedImplicitly] private AYA enemySpecialName;
        [SerializeField, UsedImplicitly] private AYA enemyHealth;
        [SerializeField, UsedImplicitly] private AYA enemySpecialDescription;
        [SerializeField, UsedImplicitly] private GameObject enemyStatusGroup;
        [SerializeField, UsedImplicitly] private RectTransform enemyStatusContainer;
        [SerializeField, UsedImplicitly] private AYA enemyBattleValue;
        [SerializeField, UsedImplicitly] private GameObject enemySpecialGroup;

        [UsedImplicitly, SerializeField] private XHA background;
        [SerializeField, UsedImplicitly] private RAF statusPrefab;

        /// <summary>
        /// Set by ShowItem and cleared only by Hide; while true, ShowCharacter ignores requests so
        /// the item panel stays up.
        /// </summary>
        private bool waitingForItemTarget;
        /// <summary>
        /// Pooled elements currently parented under a status container; ClearStatuses hands each
        /// one back to PoolManager and empties the list.
        /// </summary>
        private readonly List<RAF> statusElements = new List<RAF>();

        public RectTransform ItemButtonRect => itemButton.ZFF;

        public XHA Background => background;

        public bool WaitingForItemTarget
        {
            get => waitingForItemTarget;
            private set => waitingForItemTarget = value;
        }

        public void Initialize()
        {
            // Hide runs first so the component starts inactive, with no item wait pending and no
            // tracked status elements.
            Hide();
            PoolManager.AA<RAF>(statusPrefab, 3);
        }

        public void ShowCharacter(YKF context, RVF character, VSA assets)
        {
            // An item is awaiting a target, so character taps must not replace the item panel;
            // Hide clears this state.
            if (WaitingForItemTarget)
            {
                return;
            }

            // character.RF selects the hero layout; any other character gets the enemy layout.
            if (character.RF)
            {
                ShowHero(context, character, assets);

                return;
            }

            ShowEnemy(context, character, assets);
        }

        private void ShowHero(YKF context, RVF character, VSA assets)
        {
            var specialId = character.Special.IA;

            heroName.VF(EQF.RA(JQF.JJ(character.IF)));
            heroSpecialName.VF(EQF.RA(JQF.CJ(specialId)));
            heroSpecialDescription.MF(JQF.RJ(specialId), character.Special.QA);
            heroSpecialIcon.sprite = assets.TA[specialId].I();
            heroSpecialLevel.KI(character.Special.Level.ToString());
            heroColorImage.color = assets.I[character.HF].Z;

            // The bar width is the fill sprite's native width times character.CF, with the height
            // unchanged: a 200x20 sprite with CF 0.5 gives sizeDelta 100x20.
            var size = heroGaugeFill.GetComponent<Image>().sprite.rect.size;

            heroGaugeFill.sizeDelta = Vector2.Scale(size, new Vector2(character.CF, 1));

            // context.IsHero switches between the battle layout (current health and battle value)
            // and the stats layout (max health, attack, defense).
            var isBattleMode = context.IsHero;

            if (isBattleMode)
            {
                heroHealth.KI($"{character.CurrentHealth} / {character.MaxHealth}");
                heroBattleValue.KI(((TVF)character).HI.ToString("D"));
            }
            else
            {
                heroMaxHealth.KI(character.MaxHealth.ToString("D"));

                var currentAttack = character.WF(false, 0);
                heroAttack.KI(currentAttack.ToString("D"));

                var currentDefense = character.TF(false, ElementType.None);
                heroDefense.KI(currentDefense.ToString("D"));

                // Attack and defense are tinted against their base values so changes show at a
                // glance; see GetTextColor.
                heroAttack.PF = GetTextColor(character.BaseAttack, currentAttack);
                heroDefense.PF = GetTextColor(character.BaseDefense, currentDefense);
            }

            heroStatsGroup.SetActive(!isBattleMode);
            heroBattleGroup.SetActive(isBattleMode);

            // The panel sits higher in battle mode, at y 870 instead of 450 relative to its
            // anchors, because the two layouts use different groups.
            heroPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,
                isBattleMode
                    ? 870
                    : 450);

            ShowStatuses(context, character, heroStatusContainer, heroStatusGroup, assets);

            ShowPanel(InfoPanelType.Hero);
        }

        /// <summary>
        /// Equal values give Default, a higher current value gives Up and a lower one gives Down;
        /// base 10 with current 12 gives Up, and with 8 gives Down.
        /// </summary>
        private static TextColor GetTextColor(int baseValue, int currentValue)
        {
            return currentValue == baseValue
                ? TextColor.Default
                : currentValue > baseValue
                    ? TextColor.Up
                    : TextColor.Down;
        }

        private void ShowEnemy(YKF context, RVF character, VSA assets)
        {
            enemyName.VF(EQF.RA(JQF.EJ(character.IF)));
            enemyHealth.KI($"{character.CurrentHealth} / {character.MaxHealth}");

            // The special name, description and group are toggled together; when they are hidden,
            // their old text is left in place but not shown.
            var hasSpecial = character.SF;

            enemySpecialName.gameObject.SetActive(hasSpecial);
            enemySpecialDescription.gameObject.SetActive(hasSpecial);
            enemySpecialGroup.SetActive(hasSpecial);

            enemyBattleValue.KI(((TVF)character).HI.ToString("D"));

            if (hasSpecial)
            {
                var specialId = character.Special.IA;
                enemySpecialName.VF("battle.enemy.special", new EQF(JQF.CJ(specialId)));
                enemySpecialDescription.MF(JQF.RJ(specialId), character.Special.QA);
            }

            ShowStatuses(context, character, enemyStatusContainer, enemyStatusGroup, assets);

            ShowPanel(InfoPanelType.Enemy);
        }

        /// <summary>
        /// Statuses are read from context.CurrentEffects, and each effect type is looked up on the
        /// character through QF. The container and group are hidden when the list is empty, and
        /// existing elements are cleared only when there is something to rebuild.
        /// </summary>
        private void ShowStatuses(YKF context, RVF character, RectTransform container, GameObject group, VSA assets)
        {
            var statusList = context.CurrentEffects;
            var hasStatus = statusList.Count > 0;

            container.gameObject.SetActive(hasStatus);

            group.gameObject.SetActive(hasStatus);

            if (!hasStatus)
            {
                return;
            }

            ClearStatuses();

            foreach (var type in statusList)
            {
                var data = character.QF<XAI>(type);

                // Types with no data on this character are skipped, so fewer elements than effects
                // can appear, and the group stays visible even if every lookup fails.
                if (data == null)
                {
                    continue;
                }

                var element = PoolManager.FA<RAF>(statusPrefab);
                statusElements.Add(element);

                // Passing false for worldPositionStays keeps the pooled element's local layout
                // values instead of preserving its world placement under the new parent.
                element.GetComponent<RectTransform>().SetParent(container, false);
                element.KA(assets, data);
            }
        }

        public void ShowItem(string itemId, bool autoTarget, bool isUsable, bool hideTargetText, OWA itemDatabase, Action onUse)
        {
            // Set before the panel is filled; from now until Hide, ShowCharacter does nothing.
            WaitingForItemTarget = true;

            itemName.VF(EQF.RA(JQF.KJ(itemId)));
            itemDescription.VF(itemDatabase.XF(itemId));
            itemIcon.sprite = itemDatabase.MA.I[itemId].I();
            // isUsable wins over autoTarget when choosing the hint: a usable item gives
            // battle.useitem, otherwise autoTarget gives battle.autotarget, and neither gives
            // battle.notarget. The color depends only on autoTarget, so a usable item without
            // autoTarget still shows in the Down color.
            itemTargetText.VF(EQF.RA(isUsable
                ? "battle.useitem"
                : autoTarget
                    ? "battle.autotarget"
                    : "battle.notarget"));
            itemTargetText.PF = autoTarget
                ? TextColor.Yellow
                : TextColor.Down;
            itemTargetText.gameObject.SetActive(!hideTargetText);

            // onUse is attached only for auto-targeted items; otherwise null is assigned,
            // overwriting any callback left from a previously shown item.
            itemButton.LF = autoTarget
                ? onUse
                : null;

            ShowPanel(InfoPanelType.BattleItem);
        }

        private void ShowPanel(InfoPanelType panelType)
        {
            // Exactly one of the three panels ends up active, and the background and this object
            // are switched on with it.
            itemPanel.SetActive(panelType == InfoPanelType.BattleItem);
            heroPanel.SetActive(panelType == InfoPanelType.Hero);
            enemyPanel.SetActive(panelType == InfoPanelType.Enemy);

            background.gameObject.SetActive(true);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            WaitingForItemTarget = false;

            ClearStatuses();

            background.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        private void ClearStatuses()
        {
            // The null check skips elements that were already destroyed, since Unity's overloaded
            // equality treats them as null. Clearing the list afterwards keeps an element from
            // being handed back twice.
            foreach (var element in statusElements)
            {
                if (element == null)
                {
                    continue;
                }

                PoolManager.IA<RAF>(element, statusPrefab);
            }

            statusElements.Clear();
        }
    }
}
