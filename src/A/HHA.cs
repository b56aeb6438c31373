using System;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Inbox;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace A
{
    /// <summary>
    /// An asset that stores icons and provides methods for getting icon by type.
    /// </summary>
    public sealed class HHA : ScriptableObject
    {
        [Serializable]
        public class IconTypeToData : RXF<IconType, GHA> { }

        [JXF(nameof(IconType))]
        [SerializeField]
        [UsedImplicitly]
        private IconTypeToData I;
        #region Shortcut methods

        /// <summary>
        /// Loaded lazily from Resources on the first Get and then cached for the rest of the
        /// session.
        /// </summary>
        private static HHA _Current;

        private Sprite Find(IconType iconType)
        {
            // A key that is not in the catalog yields a new blank Sprite, not the MissingGraphics
            // entry.
            return I.TryGetValue(iconType, out var iconData)
                ? iconData.Z
                : new Sprite();
        }

        public static Sprite AA()
        {
            return FA(IconType.MissingGraphics);
        }
        
        /// <summary>
        /// Gets the icon of the specified <see cref="IconType"/>. Returns <see cref="AA"/> icon when not found.
        /// </summary>
        public static Sprite FA(IconType iconType)
        {
            // Resources.Load returns null if the asset is absent, so the Find call that follows
            // would then fail.
            if (_Current == null)
                _Current = Resources.Load<HHA>("CommonIconsAsset");
            return _Current.Find(iconType);
        }

        /// <summary>
        /// Gets the resource icon by the specified <paramref name="resourceType"/>. Returns <see cref="AA"/> icon when not found.
        /// </summary>
        public static Sprite IA(ResourceType resourceType)
        {
            switch (resourceType)
            {
                case ResourceType.Gems: return FA(IconType.Gems);
                case ResourceType.Food: return FA(IconType.Food);
                case ResourceType.Iron: return FA(IconType.Iron);
                case ResourceType.Recruits: return FA(IconType.Recruits);
                case ResourceType.PveEnergy: return FA(IconType.PveEnergy);
                case ResourceType.PvpEnergy: return FA(IconType.PvpEnergy);
                case ResourceType.Trophies: return FA(IconType.Trophies);
                case ResourceType.BattleChests: return FA(IconType.BattleChests);
                case ResourceType.BattleResources: return FA(IconType.BattleResources);
                // The resource is named Xp but the icon key is XpIcon.
                case ResourceType.Xp: return FA(IconType.XpIcon);
                case ResourceType.AllianceEnergy: return FA(IconType.AllianceEnergy);
                default: return AA();
            }
        }

        /// <summary>
        /// Gets the resource icon by the specified <paramref name="resourceType"/> for resource bar. Returns <see cref="AA"/> icon when not found.
        /// </summary>
        public static Sprite JA(ResourceType resourceType)
        {
            switch (resourceType)
            {
                // Only the three bar resources have bar icons; every other resource falls back to
                // MissingGraphics.
                case ResourceType.Food: return FA(IconType.ResourceBarFood);
                case ResourceType.Iron: return FA(IconType.ResourceBarIron);
                case ResourceType.Recruits: return FA(IconType.ResourceBarRecruits);
                default: return AA();
            }
        }
        
        /// <summary>
        /// Gets the element icon by the specified <paramref name="elementType"/>. Returns <see cref="AA"/> icon when not found.
        /// </summary>
        public static Sprite ElementIcon(ElementType elementType)
        {
            switch (elementType)
            {
                case ElementType.Blue: return FA(IconType.HeroIconBlue);
                case ElementType.Green: return FA(IconType.HeroIconGreen);
                case ElementType.Purple: return FA(IconType.HeroIconPurple);
                case ElementType.Red: return FA(IconType.HeroIconRed);
                case ElementType.Yellow: return FA(IconType.HeroIconYellow);
                default: return AA();
            }
        }

        /// <summary>
        /// Gets the stat icon by the specified <paramref name="stat"/>. Returns <see cref="AA"/> icon when not found.
        /// </summary>
        public static Sprite CA(CharacterStat stat)
        {
            switch (stat)
            {
                case CharacterStat.Attack: return FA(IconType.StatAttack);
                case CharacterStat.Defense: return FA(IconType.StatDefence);
                case CharacterStat.Health: return FA(IconType.StatHealth);
                case CharacterStat.Critical: return FA(IconType.StatCritical);
                default: return AA();
            }
        }

        /// <summary>
        /// Gets the <paramref name="stat"/> icon by the specified <see cref="TroopStat"/>. Returns <see cref="AA"/> icon when not found.
        /// </summary>
        public static Sprite RA(TroopStat stat)
        {
            switch (stat)
            {
                // Troop multipliers reuse the same stat icons as character stats.
                case TroopStat.AttackMultiplier: return FA(IconType.StatAttack);
                case TroopStat.DefenseMultiplier: return FA(IconType.StatDefence);
                case TroopStat.HealthMultiplier: return FA(IconType.StatHealth);
                case TroopStat.CriticalIncrement: return FA(IconType.StatCritical);
                case TroopStat.HealingBonus: return FA(IconType.HealingBonus);
                case TroopStat.ManaBonus: return FA(IconType.ManaBonus);
                default: return AA();
            }
        }

        /// <summary>
        /// Gets the hero background icon by the specified <paramref name="elementType"/> and <paramref name="trainer"/>. Returns default/null icon when not found.
        /// </summary>
        public static Sprite HA(ElementType elementType, bool trainer = false)
        {
            // The trainer flag takes precedence over elementType.
            if (trainer)
                return FA(IconType.HeroBackgroundTrainer);

            switch (elementType)
            {
                case ElementType.Blue: return FA(IconType.HeroBackgroundBlue);
                case ElementType.Green: return FA(IconType.HeroBackgroundGreen);
                case ElementType.Purple: return FA(IconType.HeroBackgroundPurple);
                case ElementType.Red: return FA(IconType.HeroBackgroundRed);
                case ElementType.Yellow: return FA(IconType.HeroBackgroundYellow);
                // Unlike the other lookups, an unknown element returns null rather than
                // MissingGraphics.
                default: return null;
            }
        }

        /// <summary>
        /// Gets the mail type icon by the specified <paramref name="mailType"/>. Returns <see cref="AA"/> icon when not found.
        /// </summary>
        public static Sprite GA(MailType mailType, bool read = true)
        {
            switch (mailType)
            {
                // Only text mail has a read/unread variant; donation mail always uses a single
                // icon.
                case MailType.Text: return FA(read ? IconType.MailRead : IconType.MailUnread);
                case MailType.Donation: return FA(IconType.MailDonation);
                default: return AA();
            }
        }

        /// <summary>
        /// Gets the language type icon by the specified <paramref name="language"/>. Returns <see cref="IconType.LanguageUndefined"/> icon when not found.
        /// </summary>
        public static Sprite LanguageIcon(LanguageType language)
        {
            switch (language)
            {
                case LanguageType.English: return FA(IconType.LanguageEnglish);
                case LanguageType.Spanish: return FA(IconType.LanguageSpanish);
                case LanguageType.German: return FA(IconType.LanguageGerman);
                case LanguageType.French: return FA(IconType.LanguageFrench);
                case LanguageType.Italian: return FA(IconType.LanguageItalian);
                case LanguageType.Portuguese: return FA(IconType.LanguagePortuguese);
                case LanguageType.Polish: return FA(IconType.LanguagePolish);
                case LanguageType.Russian: return FA(IconType.LanguageRussian);
                case LanguageType.Dutch: return FA(IconType.LanguageDutch);
                case LanguageType.Indonesian: return FA(IconType.LanguageIndonesian);
                default: return FA(IconType.LanguageUndefined);
            }
        }
        
        #endregion
    }
}
