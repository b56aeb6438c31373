/*
 * Holds the battle client configuration: inspector-set dictionaries for element visuals, battle
 * text styles and portraits, grouped asset, effect, animation and sound references, and
 * JSON-backed data. Five CachedJsonFile fields back the StaticIdTo* properties, and the
 * PreloadResources coroutine yields their Preload calls in turn. The CachedJsonResource fields
 * hold per-id hero, enemy and background data fetched through Get. Lookups such as GetPortrait and
 * GetPlayerPrefabForHero pick a source by hero.IsTroop. The serializable classes after the main
 * class are data holders edited in the inspector.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace MergeMonsters
{
	public sealed class BattleConfigurationData : ScriptableObject {
		[System.Serializable]
        [SuppressMessage("ReSharper", "SpecifyArgumentName")]
        public class ElementToClientDataDictionary : ClientDataDictionary<GameLogic.Battle.ElementType, ElementClientData> {
            public ElementToClientDataDictionary() { }
        }
		
        [System.Serializable]
        [SuppressMessage("ReSharper", "SpecifyArgumentName")]
        public class EnemyDeathAnimationsData : ClientDataDictionary<GameLogic.Characters.EnemyType, EnemyDeathAnimationData> {
            public EnemyDeathAnimationsData() { }
        }
        
		[ConfigurationDataProperty("Element")]
		// ReSharper disable once UnassignedField.Global
		public ElementToClientDataDictionary    ElementToClientData;
		
		
		[ConfigurationDataProperty("Type")]
		// ReSharper disable once UnassignedField.Global
		public BattleTextTypeToDataDictionary    BattleTextTypeToData;
		
        [ConfigurationDataProperty("Id")]
        public HeroIdToPortraitData        IdToHeroPortraits;

		public BattleAssetsData AssetsList;

		public FeedbackEffectsData FeedBackEffects;

		public InteractionAnimationsData InteractionsList;
		
		public JuiceSoundsData JuiceList;

        
		/// <summary>
		/// Per-id hero configs from this resource folder; GetPortrait reads troop portraits from
		/// here.
		/// </summary>
		public readonly CachedJsonResource<BattleHeroConfigurationData> TroopConfigs   = new CachedJsonResource<BattleHeroConfigurationData>("Configuration/BattleData/HeroData/", 5);
		/// <summary>
		/// Per-id enemy configs, read here only by GetPlayerPrefabForHero.
		/// </summary>
		public readonly CachedJsonResource<BattleEnemyConfigurationData> EnemyConfigs         = new CachedJsonResource<BattleEnemyConfigurationData>("Configuration/BattleData/EnemyData/", 3);
		
		/// <summary>
		/// Background configs keyed by location id, read only by GetBackground and not part of
		/// PreloadResources.
		/// </summary>
		readonly CachedJsonResource<BattleBackgroundConfigurationData>         battleBackgrounds              = new CachedJsonResource<BattleBackgroundConfigurationData>("Configuration/BattleLocations/", 2);
		/// <summary>
		/// These five single-file configs are the ones PreloadResources preloads, and the
		/// StaticIdTo* properties below read them.
		/// </summary>
		readonly CachedJsonFile<SpecialConfigurationData>       specialData      = new CachedJsonFile<SpecialConfigurationData>("Configuration/BattleData/SpecialData");
		readonly CachedJsonFile<TroopConfigurationData>         staticTroopData         = new CachedJsonFile<TroopConfigurationData>("Configuration/BattleData/TroopData");
		readonly CachedJsonFile<FallbackEnemyConfigurationData> staticEnemyData  = new CachedJsonFile<FallbackEnemyConfigurationData>("Configuration/BattleData/EnemyData");
		readonly CachedJsonFile<StatusEffectConfigurationData>  staticStatusData = new CachedJsonFile<StatusEffectConfigurationData>("Configuration/BattleData/StatusEffectData");
		readonly CachedJsonFile<BattleItemConfigurationData>   battleData = new CachedJsonFile<BattleItemConfigurationData>("Configuration/BattleData/BattleItemData");

		/// <summary>
		/// Each property reads Result of its file on every access and returns its IdToClientData;
		/// nothing is cached in this class.
		/// </summary>
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public SpecialConfigurationData.SpecialIdToData       SpecialIdToData       => specialData.Result.IdToClientData;
      
		public TroopConfigurationData.TroopIdToData StaticIdToTroopData    => staticTroopData.Result.IdToClientData;
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
      
		public FallbackEnemyConfigurationData.EnemyIdToData StaticIdToEnemyData => staticEnemyData.Result.IdToClientData;
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
      
		public StatusEffectConfigurationData.StatusEffectIdToData StaticIdToStatusData           => staticStatusData.Result.IdToClientData;
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]

		public BattleItemConfigurationData.BattleItemIdToData StaticIdToBattleItemData     => battleData.Result.IdToClientData;

		// ReSharper disable once RedundantTypeArgumentsOfMethod
		public IEnumerator PreloadResources() {
			// Yields each file's Preload one after another in this fixed order; the three
			// CachedJsonResource fields are not touched here.
			yield return specialData.Preload();
			yield return staticTroopData.Preload();
			yield return staticEnemyData.Preload();
			yield return staticStatusData.Preload();
			yield return battleData.Preload();
		}

		/// <summary>
		/// Match5 picks SpriteSpecial and Match4 picks SpriteMultiHero. Any other special type,
		/// including the default None, falls through to RingSprite. All three branches index
		/// ElementToClientData by element, so the element needs an entry there.
		/// </summary>
		public Sprite GetSpriteForElementAndSpecialType(GameLogic.Battle.ElementType type, GemData.SpecialType specialType = GemData.SpecialType.None) {
			switch (specialType) {
				case GemData.SpecialType.Match5:
					return ElementToClientData[type].SpriteSpecial;
				case GemData.SpecialType.Match4:
					return ElementToClientData[type].SpriteMultiHero;
			}

			return ElementToClientData[type].RingSprite;
		}

		public Color GetColorForAlpha(GameLogic.Battle.ElementType type) {
			return ElementToClientData[type].Tertiary;
		}

		public void CopyPortraitLookup(PortraitLookupTable typeToClientData, PortraitLookupTable typeToClientData2, PortraitLookupOptions guiStyle) {
		}

		/// <summary>
		/// Delegates to the cached resource keyed by location id.
		/// </summary>
		public BattleBackgroundConfigurationData GetBackground(string locationId) {
			return battleBackgrounds.Get(locationId);
		}

		/// <summary>
		/// Indexes BattleTextTypeToData directly by text type.
		/// </summary>
		public BattleTextData GetFeedbackProps(BattleTextType effectType) {
			return BattleTextTypeToData[effectType];
		}

		[System.Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class HeroIdToPortraitData : ClientDataDictionary<string, HeroPortraitData> {
			public HeroIdToPortraitData() {}
		}


		[System.Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class BattleTextTypeToDataDictionary : ClientDataDictionary<BattleTextType, BattleTextData> {
			public BattleTextTypeToDataDictionary() { }
		}

		/// <summary>
		/// A troop takes its portrait from its per-id hero config. Any other hero is looked up by
		/// id in the static enemy dictionary, which comes from the preloaded EnemyData file.
		/// </summary>
		public Sprite GetPortrait(BattleHero hero) {
			if (hero.IsTroop) {
				return TroopConfigs.Get(hero.Id).GetPortrait();
			}
			return StaticIdToEnemyData[hero.Id].Get();
		}

		/// <summary>
		/// The sprite comes from IdToHeroPortraits. HeroPortraitData.Get substitutes a null sprite
		/// when the portrait asset is missing.
		/// </summary>
		public Sprite GetSpellIconById(string id) {
			return IdToHeroPortraits[id].Get();
		}

		/// <summary>
		/// Troops get null here, so callers must handle a null prefab. Other heroes get the prefab
		/// from their per-id enemy config.
		/// </summary>
		public RectTransform GetPlayerPrefabForHero(BattleHero hero) {
			if (hero.IsTroop) {
				return null;
			}
			return EnemyConfigs.Get(hero.Id).GetPrefab();
		}
	}

	/// <summary>
	/// Per-element colours and sprites. GetSpriteForElementAndSpecialType reads RingSprite,
	/// SpriteMultiHero and SpriteSpecial, and GetColorForAlpha reads Tertiary.
	/// </summary>
	[System.Serializable]
    [SuppressMessage("ReSharper", "SpecifyArgumentName")]
    [Renamable]
    public sealed class ElementClientData {
        public GameLogic.Battle.ElementType ElementType;
        public Color LightGlowColor;
        public Color MidGlowColor;
        public Color BaseColor;
        public Color Tertiary;
        public Color TertiaryDark;
        public Color SecondaryDark;
        public Color RegularDamageColor;
        public Color SecondaryColor;
        public Sprite  IndicatorAttack;
        public Sprite  RingSprite;
        public Sprite   SpriteDefend;
        public Sprite SpriteMultiHero;
        public Sprite SpriteSpecial;
        public Sprite   SpriteSpreadDefend;
        public Sprite   SpriteSpreadHeal;
        public Sprite[]             SpriteAfflictions;
    }

	/// <summary>
	/// Defeat and affirmation animation roots for one enemy type, stored in
	/// InteractionAnimationsData.EnemyDeath.
	/// </summary>
	[System.Serializable]
    [SuppressMessage("ReSharper", "SpecifyArgumentName")]
    [Renamable]
	public sealed class EnemyDeathAnimationData {
        public GameLogic.Characters.EnemyType EnemyType;
        public AnimationRoot defeatRoot;
        public AnimationRoot affirmationRoot;
	}
	
    /// <summary>
    /// Shared battle materials and sprites, referenced through AssetsList.
    /// </summary>
    [System.Serializable]
    [SuppressMessage("ReSharper", "SpecifyArgumentName")]
    [Renamable]
    public sealed class BattleAssetsData {
        public Material OverlayMaterial;
        public Sprite   MaskLit;
        public Sprite   MaskUnlit;
        
        public Sprite FullStarSprite;
		
        public Sprite EmptyStarSprite;
    }
	
	/// <summary>
	/// Feedback animations and prefabs, referenced through FeedBackEffects.
	/// </summary>
	[System.Serializable]
    [SuppressMessage("ReSharper", "SpecifyArgumentName")]
    [Renamable]
	public sealed class FeedbackEffectsData {
        public WaveStartedAnimation     WaveStarted;
        public TidesAnimation           RaiseTheTides;
        public TidesAnimation           TidalSpeed;
        public ChainComboAnimation      ChainCombo;
        public DownAnimation            Down;
        public HeroFeedbackAnimation    HeroFeedback;
        public RoundTransitionAnimation RoundTransition;
        public Animator      BurstLayout;
        public GameObject    BurstPrefab;
        public GameObject    HeroAttackPrefab;
        public GameObject    DebuffSpreadPrefab;
        public UnityEngine.UI.Image GemDrain;
        public RingExpansion RingExpansion;
        public ScreenshakerAnimation ScreenshakerAnimation;
	}

	/// <summary>
	/// The Header attributes only group these fields into sections in the inspector and do not
	/// change how the fields are read.
	/// </summary>
	[System.Serializable]
    [SuppressMessage("ReSharper", "SpecifyArgumentName")]
    [Renamable]
	public sealed class InteractionAnimationsData {
        [Header("UI")]
        public AnimationRoot ExperienceBar;
        public AnimationRoot RewardView;
        public AnimationRoot AffirmationButton;
        [Header("Board")]
        public GemHitAnimation GemHit;
        public GemHitAnimation GemHitIon;
        public AnimationRoot GemMove;
        public AnimationRoot GemDrop;
        public AnimationRoot GemDrain;
        public AnimationRoot Unicorn;

        [Header("Heroes")]
        public AnimationRoot UnChainReflect;
        public AnimationRoot ForkChain;
        public AnimationRoot NetChain;
        public AnimationRoot LoomAttack;
        public AnimationRoot TorchAttack;
        public AnimationRoot SatyrAttack;
        public AnimationRoot KelpieAttack;
        public AnimationRoot FemaleDeath;
        public AnimationRoot MaleDeath;
        
        [Header("Enemies")]
        public AnimationRoot MummyAttack;
        [SoundEventPath]
        public string MummyAttackForwards;
        public AnimationRoot WoodcutterAttack;
        public AnimationRoot OliAttack;
        public AnimationRoot MaggotsAttack;
        public AnimationRoot BokrugAttack;
        /// <summary>
        /// Death animations keyed by enemy type, using the dictionary type nested in
        /// BattleConfigurationData.
        /// </summary>
        [ConfigurationDataProperty("Type")]
		public BattleConfigurationData.EnemyDeathAnimationsData EnemyDeath;
		public AnimationRoot VESAttack;
        [SoundEventPath]
        public string VESAttackForwards;
        
        [Header("Defaults")]
        public AnimationRoot DefaultElement;
        public AnimationRoot DefaultHeroAttack;
        public AnimationRoot DefaultEnemyAttack;
        public AnimationRoot DefaultShieldAttack;
    }

	/// <summary>
	/// Sound group names are stored as strings, each marked with MasterAudio's SoundGroup
	/// attribute.
	/// </summary>
	[System.Serializable]
    [SuppressMessage("ReSharper", "SpecifyArgumentName")]
    [Renamable]
	public sealed class JuiceSoundsData {
        [SoundGroup]
        [Header("UI")]
        public string ExperienceBar;
        [SoundGroup]
        public string RewardView;
        [SoundGroup]
        public string AffirmationButton;
        [SoundGroup]
        public string MonsterLifeButton;
        [SoundGroup]
        public string HeroLifeButton;
        [SoundGroup]
        public string WaveStarted;
        [SoundGroup]
        [Header("Board")]
        public string GemHit;
        [SoundGroup]
        public string GemHitIon;
        [SoundGroup]
        public string GemMove;
        [SoundGroup]
        public string GemDrop;
        [SoundGroup]
        public string GemPickUp;
        [SoundGroup]
        public string CatGame;
		[SoundGroup]
        public string CCAbsorb;
        [SoundGroup]
        public string UseUnchainedReflect;
        [SoundGroup]
        public string UseNetChain;
        [SoundGroup]
        [Header("Heroes")]
        public string LoomAttack;
        [SoundGroup]
        public string TorchAttack;
        [SoundGroup]
        public string SatyrAttack;
        [SoundGroup]
        public string KelpieAttack;
        [SoundGroup]
        [Header("Enemies")]
        public string MummyAttack;
        [SoundGroup]
        public string OliAttack;
        [SoundGroup]
        public string WoodcutterAttack;
        [SoundGroup]
        public string VESAttack;
        [SoundGroup]
        public string VESDeath;
        [SoundGroup]
        public string OliDeath;
	}

    /// <summary>
    /// Style for one battle text type, returned by GetFeedbackProps.
    /// </summary>
    [System.Serializable]
    [SuppressMessage("ReSharper", "SpecifyArgumentName")]
    [Renamable]
    public sealed class BattleTextData {
        public BattleTextType type;
        public TextSize size;
        public Color fontColor;
        public Color outlineColor;
        public bool dynamicSize;

        [Header("Text only settings")]
        public Color  fontShadowColor; 
        public Color  fontOutlineColor; 
        public TextSize fontSize; 
        /// <summary>
        /// Range attributes only limit the inspector sliders; code can still assign values outside
        /// these bounds.
        /// </summary>
        [Range(0,1)]
        public float   alphaExit;
        public Color TextShadowColor = Color.black;
        [Range(0,5)]
        public float   entranceTime = 2.0f;
        [Range(0,1)] 
        public float   scale = 0.4f;
        [Range(0,5)] 
        public float sineTime = 0.5f;
        public Vector2 textMove = new Vector2(4, -4);
    }
}
