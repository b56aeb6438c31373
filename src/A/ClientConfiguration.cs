/*
 * Gives access to the client's configuration. The logic config is loaded lazily from PlayerPrefs,
 * and per-subsystem ScriptableObject assets are reached through ConfigurationLocator. The first
 * read of Config or ConfigId pulls the saved JSON and, if it parses, runs ApplyConfig. ApplyConfig
 * stores the data and queues callbacks that push sections of Logic into each locator's asset once
 * that asset loads. UpdateConfig applies a new config and writes it back under the key
 * LoadSavedConfig reads. Preload warms the battle, base and inventory assets in a coroutine; the
 * other assets load synchronously on first access.
 */
using UnityEngine;
using System.Collections;
using System;
using JetBrains.Annotations;

namespace A
{
	public sealed class ClientConfiguration : ScriptableObject
	{
		#region Properties
		/// <summary>
		/// Each subsystem property reads its locator's Asset, which does a synchronous
		/// Resources.Load on first access unless Preload already loaded it.
		/// </summary>
		public BaseConfigurationData BaseConfig
		{
			get { return _baseConfig.Asset; }
		}

		public VSA BattleConfig
		{
			get { return _battleConfig.Asset; }
		}

		public MapClientConfiguration MapConfig
		{
			get { return _mapConfig.Asset; }
		}

		public InventoryClientConfiguration InventoryConfig
		{
			get { return _inventoryConfig.Asset; }
		}

		public ETA ShopConfig
		{
			get { return _shopConfig.Asset; }
		}

		public ITA ProfileConfig
		{
			get { return _profileConfig.Asset; }
		}

		public MissionClientConfiguration MissionsConfig
		{
			get { return _missionsConfig.Asset; }
		}

		public OTA TutorialConfig
		{
			get { return _tutorialConfig.Asset; }
		}

		public CTA SocialConfig
		{
			get { return _socialConfig.Asset; }
		}

		public STA TrainingCampConfig
		{
			get { return _trainingCampConfig.Asset; }
		}

		public SymbolConfigurationData AllianceConfig
		{
			get { return _allianceConfig.Asset; }
		}

		public JTA QuestsConfig
		{
			get { return _questsConfig.Asset; }
		}

		/// <summary>
		/// On the first read with no data, this falls back to LoadSavedConfig, which either applies
		/// the saved config or installs a default DDF.
		/// </summary>
		public LDF Config
		{
			get
			{
				if (this._data == null)
				{
					this.LoadSavedConfig();
				}

				return this._data.Config;
			}
		}

		/// <summary>
		/// Built on first read from the IA text asset plus the serialized Logic section. Reading it
		/// can itself trigger LoadSavedConfig through Config.
		/// </summary>
		public UTA LogicTranslations
		{
			get
			{
				if (this._logicTranslations == null)
				{
					this.LoadLogicTranslations();
				}

				return this._logicTranslations;
			}
		}

		public int ConfigId
		{
			get
			{
				if (this._data == null)
				{
					this.LoadSavedConfig();
				}

				return this._data.ConfigId;
			}
		}

		public string Version
		{
			get { return this.Config.I; }
		}

		public XNF Logic
		{
			get { return this.Config.Logic; }
		}
		#endregion

		#region Events
		public event Action ConfigUpdated;
		#endregion

		#region Fields
		#pragma warning disable 649
		[SerializeField]
		[UsedImplicitly]
		private TextAsset AA;
		private DDF _data;
		private UTA _logicTranslations;

		[UsedImplicitly]
		[SerializeField]
		private TextAsset IA;

		private readonly ConfigurationLocator<BaseConfigurationData> _baseConfig = new ConfigurationLocator<BaseConfigurationData>("Configuration/BaseConfig");
		private readonly ConfigurationLocator<VSA> _battleConfig = new ConfigurationLocator<VSA>("Configuration/BattleConfig");
		private readonly ConfigurationLocator<MapClientConfiguration> _mapConfig = new ConfigurationLocator<MapClientConfiguration>("Configuration/MapConfig");
		private readonly ConfigurationLocator<InventoryClientConfiguration> _inventoryConfig = new ConfigurationLocator<InventoryClientConfiguration>("Configuration/InventoryConfig");
		private readonly ConfigurationLocator<ETA> _shopConfig = new ConfigurationLocator<ETA>("Configuration/ShopConfig");
		private readonly ConfigurationLocator<ITA> _profileConfig = new ConfigurationLocator<ITA>("Configuration/ProfileConfig");
		private readonly ConfigurationLocator<MissionClientConfiguration> _missionsConfig = new ConfigurationLocator<MissionClientConfiguration>("Configuration/MissionsConfig");
		private readonly ConfigurationLocator<OTA> _tutorialConfig = new ConfigurationLocator<OTA>("Configuration/TutorialConfig");
		private readonly ConfigurationLocator<CTA> _socialConfig = new ConfigurationLocator<CTA>("Configuration/SocialConfig");
		private readonly ConfigurationLocator<STA> _trainingCampConfig = new ConfigurationLocator<STA>("Configuration/TrainingCampConfig");
		private readonly ConfigurationLocator<SymbolConfigurationData> _allianceConfig = new ConfigurationLocator<SymbolConfigurationData>("Configuration/AllianceConfig");
		private readonly ConfigurationLocator<JTA> _questsConfig = new ConfigurationLocator<JTA>("Configuration/QuestsConfig");
		#pragma warning restore 649
		#endregion

		#region Private-Methods
		/// <summary>
		/// Reads the PlayerPrefs key "config", the same key UpdateConfig writes. On success the
		/// unwrapped DDF goes through ApplyConfig and the method returns early. A parse exception
		/// is logged and the key is deleted, so later loads find no saved value. A parse that
		/// succeeds but fails the JF check keeps the key. Both of these cases fall through to the
		/// default path.
		/// </summary>
		private void LoadSavedConfig()
		{
			var oldConfig = PlayerPrefs.GetString("config");
			if (!string.IsNullOrEmpty(oldConfig))
			{
				try
				{
					var savedConfig = new NXF(oldConfig, -2, false, false);
					var wrappedConfig = savedConfig.WF("v47a");
					if (wrappedConfig.JF)
					{
						var config = JOF.UA<DDF>(wrappedConfig);
						this.ApplyConfig(config);

						return;
					}
				}
				catch (Exception exception)
				{
					JLA.GDF("Failed to parse saved config", exception);
					PlayerPrefs.DeleteKey("config");
				}
			}

			// The default path sets _data directly without ApplyConfig, so no locator callbacks
			// are queued and ConfigUpdated is not passed on. Both logging flags are switched on
			// rather than read from config.
			JLA.YDF("Using default configuration");
			this._data = new DDF();
			QOF.HRJ = true;
			JLA.RDF = true;
		}

		private void LoadLogicTranslations()
		{
			// The current Logic is serialized under the "logic" key before deserializing, so UTA
			// is built from both the text asset and the live config.
			var translations = new NXF(this.IA.text, -2, false, false);
			translations.CF("logic", JOF.DA(Config.Logic));
			this._logicTranslations = JOF.UA<UTA>(translations);
		}
		#endregion

		#region Public-Methods
		public void ApplyConfig(DDF config)
		{
			// Stored first because the callbacks below and every Config read go through _data.
			this._data = config;

			JQF.JF(Config.LanguageOverrides);
			// Each WhenLoaded callback is handed on now if its asset is already loaded, otherwise
			// it is held until Asset or LoadAsync loads it. The battle callback also reads
			// LogicTranslations, which builds them lazily. The profile, missions, tutorial, social
			// and alliance locators get no callback here.
			this._battleConfig.WhenLoaded(delegate(VSA battle)
			{
				battle.BA(Logic.Battle, this.LogicTranslations.Battle, Logic.Inventory);
			});
			_baseConfig.WhenLoaded(delegate(BaseConfigurationData baseConfig)
			{
				baseConfig.IA(this.Logic.Base);
			});
			_mapConfig.WhenLoaded(delegate(MapClientConfiguration map)
			{
				map.JA(Logic.Map);
			});
			_inventoryConfig.WhenLoaded(delegate(InventoryClientConfiguration inventory)
			{
				inventory.ApplyInventory(Logic.Inventory);
			});
			_shopConfig.WhenLoaded(delegate(ETA shop)
			{
				shop.CA(Logic.Shop);
			});
			_trainingCampConfig.WhenLoaded(delegate(STA trainingCamp)
			{
				trainingCamp.Z(Logic.TrainingCamp);
			});
			_questsConfig.WhenLoaded(delegate(JTA quests)
			{
				quests.KA(Logic.Quests);
			});
			QOF.HRJ = Config.LogEventTrackerEnabled;
			JLA.RDF = Config.SendInfoLogsToServer;
			// Passed on last, after every section has been applied or queued and both flags set.
			GVN.I(this.ConfigUpdated);
		}

		public void UpdateConfig(DDF config, bool save = false)
		{
			// Applies before saving. The saved form wraps the serialized DDF in an object under
			// "v47a", the key LoadSavedConfig looks up, so the two must agree.
			this.ApplyConfig(config);

			var configJson = JOF.DA(config);
			NXF oldConfig = new NXF(NXF.Type.Object);
			oldConfig.GF("v47a", configJson);

			PlayerPrefs.SetString("config", oldConfig.BF(false));
		}

		/// <summary>
		/// Only the stored key is removed; _data in memory is unchanged, and a following Reload
		/// installs the default config.
		/// </summary>
		public static void ClearSavedConfig()
		{
			PlayerPrefs.DeleteKey("config");
		}

		public void Reload()
		{
			this.LoadSavedConfig();
		}
		#endregion

		#region Coroutines
		/// <summary>
		/// Order matters: the battle asset finishes its async load before QA is called on it, since
		/// touching Asset earlier would load it synchronously. Base and inventory then load in
		/// turn.
		/// </summary>
		public IEnumerator Preload()
		{
			yield return this._battleConfig.LoadAsync();
			yield return this._battleConfig.Asset.QA();
			yield return this._baseConfig.LoadAsync();
			yield return this._inventoryConfig.LoadAsync();
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Fallback lookup that ignores the key and returns an empty string.
		/// </summary>
		private static string GetEmptyScriptName(string key)
		{
			return string.Empty;
		}
		#endregion

		/// <summary>
		/// Builds a description whose script names come from the item's status effects only when
		/// item.AA is set. Ids that aren't a BattleItemConfig get empty names throughout.
		/// </summary>
		public EQF CreateItemDescription(string id)
		{
			var item = Logic.Inventory.Items[id] as BattleItemConfig;
			Func<string, string> getScriptName = GetEmptyScriptName;
			if (item != null && item.AA)
			{
				getScriptName = (key) => GetStatusEffectScriptName(item, key);
			}

			var itemId = JQF.AJ(id);

			Func<string, string> p;
			if (item != null)
			{
				p = item.IA(getScriptName);
			}
			else
			{
				p = GetEmptyScriptName;
			}

			return EQF.EA(itemId, p);
		}

		/// <summary>
		/// Walks the item's status effects in order and returns the first non-empty name UA gives
		/// for the key. It returns empty if the list is empty or nothing matches.
		/// </summary>
		private string GetStatusEffectScriptName(BattleItemConfig item, string key)
		{
			foreach (var statusEffect in item.StatusEffects)
			{
				var scriptName =
					Logic.Battle.StatusEffects[statusEffect].Z(1, item.HealthPoints, item.StatusEffectTurns).UA(key);
				if (!string.IsNullOrEmpty(scriptName))
				{
					return scriptName;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Plain concatenation; for example "sword" gives "items.description.sword".
		/// </summary>
		public static string GetItemDescriptionKey(string id)
		{
			return "items.description." + id;
		}
	}
}
