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

        public static Sprite MissingGraphics()
        {
            return Get(IconType.MissingGraphics);
        }
        
        /// <summary>
        /// Gets the icon of the specified <see cref="IconType"/>. Returns <see cref="MissingGraphics"/> icon when not found.
        /// </summary>
        public static Sprite Get(IconType iconType)
        {
            // Resources.Load returns null if the asset is absent, so the Find call that follows
            // would then fail.
            if (_Current == null)
                _Current = Resources.Load<HHA>("CommonIconsAsset");
            return _Current.Find(iconType);
        }

        /// <summary>
        /// Gets the resource icon by the specified <paramref name="resourceType"/>. Returns <see cref="MissingGraphics"/> icon when not found.
        /// </summary>
        public static Sprite ResourceIcon(ResourceType resourceType)
        {
            switch (resourceType)
            {
                case ResourceType.Gems: return Get(IconType.Gems);
                case ResourceType.Food: return Get(IconType.Food);
                case ResourceType.Iron: return Get(IconType.Iron);
                case ResourceType.Recruits: return Get(IconType.Recruits);
                case ResourceType.PveEnergy: return Get(IconType.PveEnergy);
                case ResourceType.PvpEnergy: return Get(IconType.PvpEnergy);
                case ResourceType.Trophies: return Get(IconType.Trophies);
                case ResourceType.BattleChests: return Get(IconType.BattleChests);
                case ResourceType.BattleResources: return Get(IconType.BattleResources);
                // The resource is named Xp but the icon key is XpIcon.
                case ResourceType.Xp: return Get(IconType.XpIcon);
                case ResourceType.AllianceEnergy: return Get(IconType.AllianceEnergy);
                default: return MissingGraphics();
            }
        }

        /// <summary>
        /// Gets the resource icon by the specified <paramref name="resourceType"/> for resource bar. Returns <see cref="MissingGraphics"/> icon when not found.
        /// </summary>
        public static Sprite ResourceIconBar(ResourceType resourceType)
        {
            switch (resourceType)
            {
                // Only the three bar resources have bar icons; every other resource falls back to
                // MissingGraphics.
                case ResourceType.Food: return Get(IconType.ResourceBarFood);
                case ResourceType.Iron: return Get(IconType.ResourceBarIron);
                case ResourceType.Recruits: return Get(IconType.ResourceBarRecruits);
                default: return MissingGraphics();
            }
        }
        
        /// <summary>
        /// Gets the element icon by the specified <paramref name="elementType"/>. Returns <see cref="MissingGraphics"/> icon when not found.
        /// </summary>
        public static Sprite ElementIcon(ElementType elementType)
        {
            switch (elementType)
            {
                case ElementType.Blue: return Get(IconType.HeroIconBlue);
                case ElementType.Green: return Get(IconType.HeroIconGreen);
                case ElementType.Purple: return Get(IconType.HeroIconPurple);
                case ElementType.Red: return Get(IconType.HeroIconRed);
                case ElementType.Yellow: return Get(IconType.HeroIconYellow);
                default: return MissingGraphics();
            }
        }

        /// <summary>
        /// Gets the stat icon by the specified <paramref name="stat"/>. Returns <see cref="MissingGraphics"/> icon when not found.
        /// </summary>
        public static Sprite StatIcon(CharacterStat stat)
        {
            switch (stat)
            {
                case CharacterStat.Attack: return Get(IconType.StatAttack);
                case CharacterStat.Defense: return Get(IconType.StatDefence);
                case CharacterStat.Health: return Get(IconType.StatHealth);
                case CharacterStat.Critical: return Get(IconType.StatCritical);
                default: return MissingGraphics();
            }
        }

        /// <summary>
        /// Gets the <paramref name="stat"/> icon by the specified <see cref="TroopStat"/>. Returns <see cref="MissingGraphics"/> icon when not found.
        /// </summary>
        public static Sprite TroopStatIcon(TroopStat stat)
        {
            switch (stat)
            {
                // Troop multipliers reuse the same stat icons as character stats.
                case TroopStat.AttackMultiplier: return Get(IconType.StatAttack);
                case TroopStat.DefenseMultiplier: return Get(IconType.StatDefence);
                case TroopStat.HealthMultiplier: return Get(IconType.StatHealth);
                case TroopStat.CriticalIncrement: return Get(IconType.StatCritical);
                case TroopStat.HealingBonus: return Get(IconType.HealingBonus);
                case TroopStat.ManaBonus: return Get(IconType.ManaBonus);
                default: return MissingGraphics();
            }
        }

        /// <summary>
        /// Gets the hero background icon by the specified <paramref name="elementType"/> and <paramref name="trainer"/>. Returns default/null icon when not found.
        /// </summary>
        public static Sprite HeroBackground(ElementType elementType, bool trainer = false)
        {
            // The trainer flag takes precedence over elementType.
            if (trainer)
                return Get(IconType.HeroBackgroundTrainer);

            switch (elementType)
            {
                case ElementType.Blue: return Get(IconType.HeroBackgroundBlue);
                case ElementType.Green: return Get(IconType.HeroBackgroundGreen);
                case ElementType.Purple: return Get(IconType.HeroBackgroundPurple);
                case ElementType.Red: return Get(IconType.HeroBackgroundRed);
                case ElementType.Yellow: return Get(IconType.HeroBackgroundYellow);
                // Unlike the other lookups, an unknown element returns null rather than
                // MissingGraphics.
                default: return null;
            }
        }

        /// <summary>
        /// Gets the mail type icon by the specified <paramref name="mailType"/>. Returns <see cref="MissingGraphics"/> icon when not found.
        /// </summary>
        public static Sprite MailIcon(MailType mailType, bool read = true)
        {
            switch (mailType)
            {
                // Only text mail has a read/unread variant; donation mail always uses a single
                // icon.
                case MailType.Text: return Get(read ? IconType.MailRead : IconType.MailUnread);
                case MailType.Donation: return Get(IconType.MailDonation);
                default: return MissingGraphics();
            }
        }

        /// <summary>
        /// Gets the language type icon by the specified <paramref name="language"/>. Returns <see cref="IconType.LanguageUndefined"/> icon when not found.
        /// </summary>
        public static Sprite LanguageIcon(LanguageType language)
        {
            switch (language)
            {
                case LanguageType.English: return Get(IconType.LanguageEnglish);
                case LanguageType.Spanish: return Get(IconType.LanguageSpanish);
                case LanguageType.German: return Get(IconType.LanguageGerman);
                case LanguageType.French: return Get(IconType.LanguageFrench);
                case LanguageType.Italian: return Get(IconType.LanguageItalian);
                case LanguageType.Portuguese: return Get(IconType.LanguagePortuguese);
                case LanguageType.Polish: return Get(IconType.LanguagePolish);
                case LanguageType.Russian: return Get(IconType.LanguageRussian);
                case LanguageType.Dutch: return Get(IconType.LanguageDutch);
                case LanguageType.Indonesian: return Get(IconType.LanguageIndonesian);
                default: return Get(IconType.LanguageUndefined);
            }
        }
        
        #endregion
    }
}
