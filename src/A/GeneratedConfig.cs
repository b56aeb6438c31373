/*
 * Turns a server configuration payload into typed game settings for a Unity game and keeps the
 * last accepted payload in PlayerPrefs. ServerConfigService.Awake prepares materials and text
 * data, restores the cached payload from behind a version prefix and passes it to ApplyConfig.
 * ApplyConfig stores the payload as current, hands it to ServerConfig.ApplyServerConfig, writes it
 * back to the cache and raises ConfigUpdated. ApplyServerConfig first clears the validity flag on
 * every tier, character and product, then updates only the entries whose keys appear in the
 * payload. Small config classes each take their own section, and RaceData and RacerData can also
 * be written back out as GZV objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using JetBrains.Annotations;

namespace A
{
    #region Energy upgrade

    /// <summary>
    /// Per-level upgrade tables. Each lookup returns null instead of throwing when the computed
    /// index is at or past the end of its list.
    /// </summary>
    [Serializable]
    [Renamable]
    public sealed class UpgradeConfig
    {
        [Header("Server")]
        public int MaxUpgradeCount = 3; // maxUpgradeCount
		public List<int> DuplicatesNeeded = new List<int>(); // duplicatesNeeded
		public List<int> UpgradeCosts = new List<int>(); // upgradeCosts
		public List<int> DuplicateCosts = new List<int>(); // duplicateCosts

		public UpgradeConfig(ONN server)
		{
		    UpdateFromJSON(server);
		}

		public void UpdateFromJSON(ONN server)
		{
		    server.DN(ref MaxUpgradeCount, "maxUpgradeCount");
		    
			NFN.I(server.DN("duplicatesNeeded"), DuplicatesNeeded, (n) => (int)n.DV);
			NFN.I(server.DN("upgradeCosts"), UpgradeCosts, (n) => (int)n.DV);
            NFN.I(server.DN("duplicateCosts"), DuplicateCosts, (n) => (int)n.DV);
		}

		/// <summary>
		/// Indexes by upgrade level directly. With three entries, level 2 returns the third entry
		/// and level 3 returns null.
		/// </summary>
		public int? GetDuplicatesNeeded(int upgradeLevel)
		{
			if (upgradeLevel >= DuplicatesNeeded.Count)
            {
                return null;
            }

            return DuplicatesNeeded[upgradeLevel];
        }

		public int? GetUpgradeCost(int tier, int upgradeLevel)
		{
			if (upgradeLevel >= MaxUpgradeCount)
            {
                return null;
            }

            // The offset treats tiers as starting at 1. Tier 1 at level 0 reads entry 0, and tier
            // 2 at level 1 reads entry 2. Tier/level pairs with the same sum share one entry.
            int num = tier + upgradeLevel - 1;
            if (num >= UpgradeCosts.Count)
            {
                return null;
            }

            return UpgradeCosts[num];
        }

        /// <summary>
        /// Uses the same tier-plus-level offset as GetUpgradeCost but has no MaxUpgradeCount check.
        /// A level above that cap still gets a cost if the list is long enough.
        /// </summary>
        public int? GetDuplicateCost(int tier, int upgradeLevel)
		{
			int num = tier - 1 + upgradeLevel;
            if (num >= DuplicateCosts.Count)
            {
                return null;
            }

            return DuplicateCosts[num];
		}
    }

	#endregion

    #region CoinsPromo

    [Serializable]
    [Renamable]
	public sealed class CoinsPromoConfig
    {
        [Header("Server")]
		public int TriggerFrequencySeconds; // triggerFrequencySeconds
        public int Duration; // duration

        public CoinsPromoConfig(ONN server)
		{
            // Starting values are set only when the payload's FN is set, before UpdateFromJSON
            // runs. Otherwise both fields start at zero.
            if (server.FN)
            {
                // Evaluates to 79,200 seconds.
                TriggerFrequencySeconds = 900 * 88;
                Duration = 180;
            }

            UpdateFromJSON(server);
		}

		public void UpdateFromJSON(ONN server)
		{
		    server.DN(ref TriggerFrequencySeconds, "triggerFrequencySeconds");
		    server.DN(ref Duration, "duration");
		}
    }

    #endregion
}

namespace A
{
	/// <summary>
	/// ScriptableObject asset holding the editor-authored tiers, characters and products together
	/// with the settings that ApplyServerConfig overwrites. Upgrades and Missions must already
	/// exist on the asset, because they are updated in place rather than constructed.
	/// </summary>
	public sealed class ServerConfig : ScriptableObject
	{
		public bool Enabled = true;
		public Material CharacterMaterial;
        public Material CharacterDarkMaterial;
		public int LevelUpRewardCash;
		public List<int> TeamBonusStars;
		public List<int> TeamBonusPermilles;
        /// <summary>
        /// Built from the two team bonus lists inside ApplyServerConfig. GetTeamBonus needs it to
        /// have been built at least once.
        /// </summary>
        private SNN teamBonus;
		public int TeamBonusMinimumStars;
		public string AbCode;
		public int CharacterPromoRefreshFrequencySeconds;

        [UVN("Name")]
		public TierCollection Tiers;

        [UVN("Identifier")]
		public CharacterCollection Characters;

        public EnergyConfig Energy;
        public ExperienceConfig Experience;
		public LotteryConfig Lottery;
        public UpgradeConfig Upgrades;
        public MissionsConfig Missions;
        public CoinsPromoConfig CoinsPromo;
        public VXV Boost;
		public FriendlyTournamentConfig FriendlyTournaments;
		public GlobalTournamentConfig GlobalTournaments;
		
		[UVN("Identifier")]
		public ProductCollection Products;

		public ServerConfig()
		{
		}

        /// <summary>
        /// Scalar settings come first, then the keyed collections (tiers, characters, products) go
        /// through an invalidate-then-update pass, and then the section objects are replaced.
        /// </summary>
        public void ApplyServerConfig(ONN json, bool fromCache)
		{
			DTV.Verbose = json.MN("googleAnalyticsVerbose", true);
			SGV.ZN(json.DN("requestTimeouts"));
			// Multiplied by 1000 in long arithmetic, so a value of 5 is stored as 5000.
			LTV.AV = json.DN("minEventLogBatchPeriod").DV * 1000L;
			json.DN(ref AbCode, "abCode");
			json.DN(ref LevelUpRewardCash, "levelUpRewardCash");

			NFN.I(json.DN("teamBonusStars"), TeamBonusStars, (n) => (int)n.DV);
			NFN.I(json.DN("teamBonusPermilles"), TeamBonusPermilles, (n) => (int)n.DV);
			// A cached payload with fewer than two star entries only logs a warning and keeps the
			// previous teamBonus. A payload not from the cache always rebuilds it, whatever the
			// list lengths.
			if (fromCache && TeamBonusStars.Count < 2)
			{
                Debug.LogWarning("Not enough team bonus star definitions in the cached config. This should happen only once.");
            }
			else
			{
                teamBonus = new SNN(TeamBonusStars.ToArray(), TeamBonusPermilles.ToArray(), 100 * 100);
            }

            json.DN(ref TeamBonusMinimumStars, "teamBonusMinimumStars");
            json.DN(ref CharacterPromoRefreshFrequencySeconds, "characterPromoRefreshFrequencySeconds");
            
			// Every tier is flagged invalid first, so tiers absent from the payload stay invalid.
			// Tier names in the payload with no matching asset entry are skipped, never added.
			MarkAllInvalid<TierConfig>(Tiers.Values);

			foreach (KeyValuePair<string, ONN> keyValuePair in json.DN("tiers"))
			{
				TierConfig tier;
				if (Tiers.TryGetValue(keyValuePair.Key, out tier))
				{
					tier.UpdateFromJSON(keyValuePair.Value);
				}
			}

            // Same pass for characters. Each matching character receives its own key along with
            // its section.
            MarkAllInvalid<NXV>(Characters.Values);

			foreach (KeyValuePair<string, ONN> keyValuePair in json.DN("characters"))
			{
				NXV character;
				if (Characters.TryGetValue(keyValuePair.Key, out character))
				{
					character.DN(keyValuePair.Key, keyValuePair.Value);
				}
			}

			// These sections are replaced with new objects on every apply, so code still holding
			// an old reference keeps reading the old values. Upgrades and Missions, by contrast,
			// are updated on the existing objects.
			Energy = new EnergyConfig(json.DN("energy"));
			Experience = new ExperienceConfig(json.DN("experience"));
			Lottery = new LotteryConfig(json.DN("lottery"));
			CoinsPromo = new CoinsPromoConfig(json.DN("coinsPromo"));
            Upgrades.UpdateFromJSON(json.DN("upgrades"));
            Missions.UpdateFromJSON(json.DN("missions"));
			Boost = new VXV(json.DN("boost"));
			FriendlyTournaments = new FriendlyTournamentConfig(json.DN("friendlyTournaments"));
			GlobalTournaments = new GlobalTournamentConfig(json.DN("globalTournaments"));
			
			MarkAllInvalid<ProductConfig>(Products.Values);
			// Products come as an array rather than an object, so each element's "id" is what
			// matches it to an asset entry.
			foreach (ONN productJson in json.DN("products").HV)
			{
				var id = productJson.DN("id").OV;
				ProductConfig product;
				if (Products.TryGetValue(id, out product))
				{
					product.UpdateFromJSON(productJson);
				}
			}
		}

		/// <summary>
		/// Makes one instance of each material and hands the same two instances, dark first, to
		/// every character, so characters get copies rather than the asset materials.
		/// </summary>
		public void InitializeMaterials()
		{
			Material material = Instantiate(CharacterMaterial);
            Material darkMat = Instantiate(CharacterDarkMaterial);
            foreach (NXV character in (IEnumerable<NXV>)Characters.Values)
			{
				character.ZN(darkMat, material);
			}
		}

		/// <summary>
		/// Clears QN on each item. TierConfig and ProductConfig set it back to true in their
		/// UpdateFromJSON.
		/// </summary>
		private void MarkAllInvalid<TItem>(IEnumerable<TItem> items) where TItem : class, KXV
		{
			foreach (TItem item in items)
			{
				item.QN = false;
            }
		}

        public int GetTeamBonus(int stars)
		{
			return teamBonus.NV(stars);
		}

        #region Data Wrappers

        [Serializable]
        [Renamable]
        public sealed class TierCollection : BNN<string, TierConfig>
        {
            /// <summary>
            /// Keys use plain string equality, so "Base" and "base" are different entries.
            /// </summary>
            public TierCollection() : base(new StringKeyComparer())
            {
            }
        }

        [Serializable]
        [Renamable]
		public sealed class CharacterCollection : BNN<string, NXV>
        {
            public CharacterCollection() : base(new StringKeyComparer())
            {
            }

            /// <summary>
            /// Falls back to the entry under "Base" when the identifier is missing or its entry has
            /// QN false. RaceData relies on this, so an unrecognised character id still resolves to
            /// a character.
            /// </summary>
            public new NXV this[string identifier]
            {
                get
                {
                    NXV result;
                    if (TryGetValue(identifier, out result))
			        {
			        	if (result.QN)
			        	{
			        		return result;
                        }
			        }
			        return base["Base"];
                }
                set
                {
                    base[identifier] = value;
                }
            }
		}

        [Serializable]
        [Renamable]
        public sealed class ProductCollection : BNN<string, ProductConfig>
        {
            public ProductCollection() : base(new StringKeyComparer())
            {
            }
		}
        #endregion
    }

	/// <summary>
	/// Compares strings with ==, which is ordinal and case-sensitive. GetHashCode throws on a null
	/// key, so null keys cannot be stored.
	/// </summary>
	public sealed class StringKeyComparer : IEqualityComparer<string>
	{
		public StringKeyComparer()
		{
		}

        public bool Equals(string x, string y)
		{
			return x == y;
        }

		public int GetHashCode(string type)
		{
			return type.GetHashCode();
        }
    }
}

namespace A
{
	public sealed class ServerConfigService : MonoBehaviour
	{
        private static string PrefsKey = "server_config";
        /// <summary>
        /// A stored string without this exact prefix is ignored at start-up, so changing the prefix
        /// drops every earlier cache.
        /// </summary>
        public static string CacheVersionPrefix = "1.5.2:";

		public ServerConfig Config;
        public PMV TextData;

        private ONN currentConfig = new ONN();

        public event Action ConfigUpdated;

		[UsedImplicitly]
		private void Awake()
		{
            Config.InitializeMaterials();
			TextData = CreateInstance<PMV>();
            YZV.UV(TextData.NV);
            string stored = PlayerPrefs.GetString(PrefsKey);
            string cachedJson;
            // PlayerPrefs.GetString returns an empty string for a missing key, which fails this
            // check and leads to null.
            if (stored.StartsWith(CacheVersionPrefix))
            {
                cachedJson = stored.Substring(CacheVersionPrefix.Length);
            }
            else
            {
                cachedJson = null;
            }
            // A null string is still wrapped and passed on. ApplyConfig returns early when the
            // wrapped object's FN is set.
            var cached = new ONN(cachedJson, -2, false, false);
            ApplyConfig(cached, true);

            GNN.YV(this);
        }

		/// <summary>
		/// Computed from the payload last accepted by ApplyConfig, or from an empty ONN before any
		/// payload has been accepted.
		/// </summary>
		public int GetConfigHash()
		{
			return (int)currentConfig.HF();
		}

		/// <summary>
		/// When json.FN is set, nothing changes: no config update, no cache write and no
		/// ConfigUpdated event. fromCache is used only for the team bonus check in
		/// ApplyServerConfig.
		/// </summary>
		public void ApplyConfig(ONN json, bool fromCache = false)
		{
		    if (json.FN)
		    {
		        return;
		    }
			currentConfig = json;
            Config.ApplyServerConfig(json, fromCache);
            YZV.WV(json.DN("textOverrides"));
            // The cache is written only once the payload has parsed, so one that throws partway
            // through is not replayed on the next start.
            PlayerPrefs.SetString(PrefsKey, CacheVersionPrefix + currentConfig);

            GVN.I(ConfigUpdated);
        }
	}

	#region Energy

	/// <summary>
	/// Energy settings that apply only when enabled and the player's level has reached
	/// MinimumXpLevel.
	/// </summary>
	[Serializable]
    [Renamable]
	public sealed class EnergyConfig
	{
		[Header("Server")]
		private bool enabled;
		public int RefillPrice; // refillPrice
		public int MaxEnergy; // maxEnergy
        public int RecoveryFrequencySeconds; // recoveryFrequencySeconds
		public int LevelUpReward; // levelUpReward
		public int MinimumXpLevel; // minimumXpLevel

		public EnergyConfig(ONN json)
		{
            // Energy stays off unless the payload turns it on.
            enabled = false;
            UpdateFromJSON(json);
		}

		/// <summary>
		/// With MinimumXpLevel 5, level 4 gives false and level 5 gives true. It is always false
		/// while disabled.
		/// </summary>
		public bool IsActiveForLevel(int level)
		{
            return enabled && !(level < MinimumXpLevel);
		}

        /// <summary>
        /// When energy is inactive for the level, any amount passes, including zero. Otherwise at
        /// least one unit is required.
        /// </summary>
        public bool HasEnoughEnergy(int level, int energy)
		{
            return !IsActiveForLevel(level) || energy > 0;
		}

        public void UpdateFromJSON(ONN json)
        {
            json.DN(ref enabled, "enabled");
            json.DN(ref RefillPrice, "refillPrice");
            json.DN(ref MaxEnergy, "maxEnergy");
            json.DN(ref RecoveryFrequencySeconds, "recoveryFrequencySeconds");
            json.DN(ref LevelUpReward, "levelUpReward");
            json.DN(ref MinimumXpLevel, "minimumXpLevel");
        }
    }

    #endregion

	#region Experience

	[Serializable]
    [Renamable]
	public sealed class ExperienceConfig
    {
		public int BaseReward; // baseReward
		public int PositionDiff; // positionDiff
		public int MinimumReward; // minimumReward
        public int FailureReward; // failureReward
        public int TierIncreasePercentage; // tierIncreasePercentage
        [Header("Server")]
        private List<int> levelRequirements = new List<int>();

		public ExperienceConfig(ONN json)
		{
            NFN.I(json.DN("levelRequirements"), levelRequirements, (n) => (int)n.DV);
            json.DN(ref BaseReward, "baseReward");
            json.DN(ref PositionDiff, "positionDiff");
            json.DN(ref MinimumReward, "minimumReward");
            json.DN(ref FailureReward, "failureReward");
            json.DN(ref TierIncreasePercentage, "tierIncreasePercentage");
        }

		/// <summary>
		/// Example with BaseReward 100, PositionDiff 20, MinimumReward 30 and
		/// TierIncreasePercentage 10, at tierIndex 2 and position 4: 100 - 80 = 20 is raised to 30,
		/// the factor is 120, and 30 * 120 / 100 = 36. Integer division rounds down.
		/// </summary>
		public int CalculateReward(int tierIndex, int position)
		{
            int num = Mathf.Max(MinimumReward, BaseReward - position * PositionDiff);
            int num2 = 100 + tierIndex * TierIncreasePercentage;
            return num * num2 / 100;
        }

		/// <summary>
		/// Level 1 reads index 0, levels at or below 1 also read index 0, and levels past the end
		/// read the last entry. The list needs at least one requirement.
		/// </summary>
		public int GetLevelRequirement(int level)
		{
            return levelRequirements[Mathf.Clamp(level - 1, 0, levelRequirements.Count - 1)];
        }
	}

    #endregion

	#region FriendlyTournaments

    [Serializable]
    [Renamable]
	public sealed class FriendlyTournamentConfig
	{
		public int RequiredXpLevel; // requiredXpLevel
        public int OpenTimeInSeconds; // openTimeInSeconds
        public int ClosedTimeInSeconds; // closedTimeInSeconds
        public int PostTimeLeniencyInSeconds; // postTimeLeniencyInSeconds
        public int RematchPriceCash; // rematchPriceCash
        public bool NormalizeRacers; // normalizeRacers

        public FriendlyTournamentConfig(ONN json)
        {
            json.DN(ref RequiredXpLevel, "requiredXpLevel");
            json.DN(ref OpenTimeInSeconds, "openTimeInSeconds");
            json.DN(ref ClosedTimeInSeconds, "closedTimeInSeconds");
            json.DN(ref PostTimeLeniencyInSeconds, "postTimeLeniencyInSeconds");
            json.DN(ref RematchPriceCash, "rematchPriceCash");
            json.DN(ref NormalizeRacers, "normalizeRacers");
        }
    }

	#endregion

	/// <summary>
	/// One race as exchanged with the server. Racers, WinnerIndex and ElapsedTime are filled
	/// elsewhere; the payload constructor does not read them.
	/// </summary>
	[Serializable]
    [Renamable]
	public sealed class RaceData
	{
		public string RaceType; // raceType
        public string TournamentId; // tournamentId
		public NXV Character; // character
		public TierConfig Tier; // tier
		public string Arena; // arena
        public List<RacerData> Racers;
        public bool Started; // started
		public int WinnerIndex;
		public float ElapsedTime;
        public int CashCollectibleReward; // cashCollectibleReward

		private static Dictionary<string, int> raceTypeIndices;

		public RaceData()
		{
		}

		public RaceData(ServerConfig config, ONN json)
		{
			TournamentId = json.DN("tournamentId").OV;
			json.DN(ref RaceType, "raceType");
			// Goes through the CharacterCollection indexer, so a missing or invalid id yields the
			// "Base" character instead of failing.
			Character = config.Characters[json.DN("character").OV];
			string key = json.DN("tier").OV;
			if (!config.Tiers.TryGetValue(key, out Tier))
			{
				// An unknown tier name gets a fresh TierConfig holding only the name. QN stays
				// false and Arenas is null, but HasValidTier still passes if the name is
				// non-empty.
				Tier = new TierConfig(key);
			}
			json.DN(ref Started, "started");
			json.DN(ref Arena, "arena");
            json.DN(ref CashCollectibleReward, "cashCollectibleReward");
        }

		/// <summary>
		/// The name-to-index map is built on first use and shared by all instances. A null or
		/// unlisted RaceType, such as "Career" with a capital letter, throws.
		/// </summary>
		public SessionType RaceSessionType
		{
			get
			{
				string raceType = RaceType;
	            if (raceType != null)
				{
					if (raceTypeIndices == null)
					{
					    Dictionary<string, int> dictionary = new Dictionary<string, int>(3);
	                    dictionary.Add("career", 0);
	                    dictionary.Add("friendly", 1);
					    dictionary.Add("global", 2);
					    raceTypeIndices = dictionary;
					}
	                int num;
	                if (raceTypeIndices.TryGetValue(raceType, out num))
					{
						switch (num)
						{
							case 0:
								return SessionType.I;
							case 1:
								return SessionType.Z;
							case 2:
								return SessionType.BV;
						}
					}
				}
				throw new Exception("Unknown RaceType: " + RaceType);
			}
		}

		/// <summary>
		/// tournamentId and arena are left out when null. CashCollectibleReward, the racers, the
		/// winner and the elapsed time are never written.
		/// </summary>
		public GZV Serialize(bool flag)
		{
			GZV gzv = new GZV(GZV.HashType.BV, flag);
			string characterId = Character.BV;
			if (TournamentId != null)
			{
				gzv.QV("tournamentId", TournamentId);
			}
			gzv.QV("raceType", RaceType);
			gzv.QV("character", characterId);
			gzv.QV("tier", Tier.Name);
			gzv.QV("started", Started);
			if (Arena != null)
			{
				gzv.QV("arena", Arena);
			}
			return gzv;
		}

		public string TierArenaKey
		{
			// Tier "t1" with arena "a" gives "t1_a". A null arena gives "t1_".
			get { return Tier.Name + "_" + Arena; }
		}
	}

	public static class RaceExtensions
	{
		public static bool HasValidTier(this RaceData race)
		{
			// Uses TierExtensions.IsValid, which checks for a non-empty name, not QN. A null tier
			// returns false because that extension handles null.
			return race != null && race.Tier.IsValid();
        }

		public static bool IsStarted(this RaceData race)
		{
			return race != null && race.Started;
        }
    }

	#region GlobalTournaments

    [Serializable]
    [Renamable]
	public sealed class GlobalTournamentConfig
	{
		public int RequiredXpLevel; // requiredXpLevel
        public int OpenTimeInSeconds; // openTimeInSeconds
        public int ClosedTimeInSeconds; // closedTimeInSeconds
        public int PostTimeLeniencyInSeconds; // postTimeLeniencyInSeconds
        public int RematchPriceCash; // rematchPriceCash

        public GlobalTournamentConfig(ONN json)
		{
            json.DN(ref RequiredXpLevel, "requiredXpLevel");
            json.DN(ref OpenTimeInSeconds, "openTimeInSeconds");
            json.DN(ref ClosedTimeInSeconds, "closedTimeInSeconds");
            json.DN(ref PostTimeLeniencyInSeconds, "postTimeLeniencyInSeconds");
            json.DN(ref RematchPriceCash, "rematchPriceCash");
        }
    }

	#endregion

	/// <summary>
	/// Rank comes from the caller rather than from the payload.
	/// </summary>
	public sealed class LeaderboardEntry
	{
		public int Rank;
        private string playerName;
        public string DisplayName;
		public int Trophies;
		public int XpLevel;
        public CCV Character;
        public bool IsSelf;

		public LeaderboardEntry(int rank, ONN json)
		{
			Rank = rank;
            json.DN(ref IsSelf, "self");
            json.DN(ref playerName, "playerName");
            json.DN(ref Trophies, "trophies");
            json.DN(ref XpLevel, "xpLevel");
            Character = new CCV(json.DN("character"));
            DisplayName = YZV.YF(playerName);
		}
	}
}

namespace A
{
	public sealed class SharedAssets : ScriptableObject
	{
        public PhysicsMaterial2D PhysicsMaterial;
		public Material PrimaryMaterial;
		public Material SecondaryMaterial;
		public Material TertiaryMaterial;
        public XKV DefaultTierVisuals;
	}

	#region Lottery

	/// <summary>
	/// Lottery settings. CashCosts and BettingMinimumCharacters are what gate the betting option.
	/// </summary>
	[Serializable]
    [Renamable]
	public sealed class LotteryConfig
	{
		public int MaximumStars; // maximumStars
		public int RarityFactor; // rarityFactor
		public int FreeLotteryFrequencySeconds; // freeLotteryFrequencySeconds
		public int FreeLotteryMinRewardCash; // freeLotteryMinRewardCash
		public int FreeLotteryMaxRewardCash; // freeLotteryMaxRewardCash
		[Header("Server")]
		public List<int> CashCosts = new List<int>(); // cashCosts
		/// <summary>
		/// Starts at 3 and is used as-is if the payload does not change it.
		/// </summary>
		public int BettingMinimumCharacters = 3; // bettingMinimumCharacters

		public LotteryConfig(ONN json)
		{
		    UpdateFromJSON(json);
		}

		public void UpdateFromJSON(ONN json)
        {
            json.DN(ref MaximumStars, "maximumStars");
            json.DN(ref RarityFactor, "rarityFactor");
            json.DN(ref FreeLotteryFrequencySeconds, "freeLotteryFrequencySeconds");
            json.DN(ref FreeLotteryMinRewardCash, "freeLotteryMinRewardCash");
            json.DN(ref FreeLotteryMaxRewardCash, "freeLotteryMaxRewardCash");
            json.DN(ref BettingMinimumCharacters, "bettingMinimumCharacters");
            NFN.I(json.DN("cashCosts"), CashCosts, (n) => (int)n.DV);
        }

		/// <summary>
		/// All three checks must pass: player.HI for "LotteryBet", at least two cash costs, and
		/// player.WN at or above BettingMinimumCharacters. With the default of 3, a WN of 2 fails.
		/// </summary>
		public bool IsBettingAvailable(KCV player)
		{
            return player.HI("LotteryBet") && CashCosts.Count > 1 && !(player.WN < BettingMinimumCharacters);
		}
    }

    #endregion

	#region Missions

    [Serializable]
    [Renamable]
	public sealed class MissionsConfig
	{
        public int FrequencySeconds; // frequencySeconds
        public int RewardCash; // rewardCash
		public int FinishRacesTarget; // finishRacesTarget
		public int WinStreakTarget; // winStreakTarget
		public int ConnectRopesTarget; // connectRopesTarget
		public int TravelDistanceTarget; // travelDistanceTarget
        public float CollectCoinsTierRewardMultiplier; // collectCoinsTierRewardMultiplier
		public int WinRaceWithDifferentCharactersTarget; // winRaceWithDifferentCharactersTarget
		public int WinRacesWithCharacterTarget; // winRacesWithCharacterTarget

        [Header("Client")]
        public List<MissionSet> MissionSets;

		[Header("Server")]
		public bool Enabled = true; // enabled

		public MissionsConfig()
		{
		}

		/// <summary>
		/// Any exception is logged and swallowed. Fields assigned before the failure keep their new
		/// values, and MissionSets can end up partly rebuilt.
		/// </summary>
		public void UpdateFromJSON(ONN json)
		{
			try
			{
            json.DN(ref Enabled, "enabled");
            json.DN(ref FrequencySeconds, "frequencySeconds");
            json.DN(ref RewardCash, "rewardCash");
            json.DN(ref FinishRacesTarget, "finishRacesTarget");
            json.DN(ref WinStreakTarget, "winStreakTarget");
            json.DN(ref ConnectRopesTarget, "connectRopesTarget");
            json.DN(ref TravelDistanceTarget, "travelDistanceTarget");
            json.DN(ref CollectCoinsTierRewardMultiplier, "collectCoinsTierRewardMultiplier");
            json.DN(ref WinRaceWithDifferentCharactersTarget, "winRaceWithDifferentCharactersTarget");
            json.DN(ref WinRacesWithCharacterTarget, "winRacesWithCharacterTarget");
            ONN missionSets = json.DN("missionSets");
            // MissionSets is cleared and refilled only when this section passes the YN check.
            // Otherwise the editor-authored sets are kept.
            if (missionSets.YN)
            {
            	MissionSets.Clear();
            	foreach (ONN node in missionSets.HV)
            	{
            		if (!node.YN)
            		{
            			throw new ArgumentException("Mission set is not an array:" + node.NF(false));
            		}
            		List<ONN> elements = node.HV;
            		// Each set must have exactly three entries. Enum.Parse is case-sensitive and
            		// throws on unknown names. If the third set is bad after two good ones,
            		// MissionSets ends up holding two.
            		if (elements.Count != 3)
            		{
            			throw new ArgumentException("Mission set has not 3 elements:" + node.NF(false));
					}
            		MissionSets.Add(new MissionSet
            		{
            			First = (MissionType)Enum.Parse(typeof(MissionType), elements[0].OV),
                        Second = (MissionType)Enum.Parse(typeof(MissionType), elements[1].OV),
            			Third = (MissionType)Enum.Parse(typeof(MissionType), elements[2].OV)
            		});
            	}
            }
			}
			catch (Exception e)
			{
				Debug.LogException(new Exception("Unexpected exception parsing mission configuration", e));
            }
		}
	}

    [Serializable]
    [Renamable]
	public sealed class MissionSet
	{
		public MissionType First;
		public MissionType Second;
        public MissionType Third;
	}

	#endregion

	/// <summary>
	/// One racer's result. SocialId and Attempts are read from the payload but never written back
	/// out by Serialize.
	/// </summary>
	[Serializable]
    [Renamable]
	public sealed class RacerData
    {
		public string SocialId; // socialId
        private string playerName; // playerName
		public int Attempts; // attempts
		public float Time; // time
		public string Character; // character
        public int UpgradeLevel; // upgradeLevel
		public TMV Replay; // replay
		public int XpLevel; // xpLevel
		public int Trophies; // trophies
		public int TrophiesDelta; // trophiesDelta
        public bool IsSelf; // self
		
		string displayName;
		public string DisplayName { get { return displayName; } private set { displayName = value; } }

		public RacerData(ONN json)
		{
			json.DN(ref SocialId, "socialId");
            json.DN(ref playerName, "playerName");
            json.DN(ref Attempts, "attempts");
            json.DN(ref Time, "time");
            json.DN(ref Character, "character");
            json.DN(ref UpgradeLevel, "upgradeLevel");
            json.DN(ref XpLevel, "xpLevel");
            json.DN(ref IsSelf, "self");
            json.DN(ref Trophies, "trophies");
            json.DN(ref TrophiesDelta, "trophiesDelta");
            string replay = json.DN("replay").OV;
            // Null or empty replay text gives an empty TMV. Text that is not valid Base64 makes
            // Convert.FromBase64String throw.
            Replay = ((!string.IsNullOrEmpty(replay)) ? new TMV(Convert.FromBase64String(replay)) : new TMV());
            DisplayName = YZV.YF(playerName);
		}

        /// <summary>
        /// SocialId, Attempts, trophies and IsSelf keep their defaults. Replay may be null here,
        /// unlike in the payload constructor.
        /// </summary>
        public RacerData(string playerName, float time, string character, int upgradeLevel, int xpLevel, TMV replay = null)
		{
            this.playerName = playerName;
			Time = time;
			Character = character;
			UpgradeLevel = upgradeLevel;
			XpLevel = xpLevel;
			Replay = replay;
			DisplayName = YZV.YF(this.playerName);
		}

        public bool IsUpgraded { get { return MGV.HV(UpgradeLevel); } }
        /// <summary>
        /// Times within float tolerance of zero count as no time.
        /// </summary>
        public bool HasTime { get { return !Mathf.Approximately(Time, 0f); } }

        public GZV Serialize(bool flag)
		{
			GZV gzv = new GZV(GZV.HashType.BV, flag);
			gzv.QV("playerName", playerName);
			gzv.QV("time", Time);
			gzv.QV("character", Character);
			gzv.QV("upgradeLevel", UpgradeLevel);
			gzv.QV("xpLevel", XpLevel);
			gzv.QV("self", IsSelf);
			gzv.QV("replay", TMV.OV(Replay));
			gzv.QV("trophies", Trophies);
			gzv.QV("trophiesDelta", TrophiesDelta);
			return gzv;
		}
	}

	#region Products

    /// <summary>
    /// Store product whose coin and cash amounts come from its "default" payload.
    /// </summary>
    [Serializable]
    [Renamable]
	public sealed class ProductConfig : KXV, KFN
	{
        public static string DefaultPayloadId = "default";
		[Header("Client")]
		public string Id;
		public Sprite Icon;
		public Vector2 IconOffset;
		public Sprite SecondaryIcon;
		public ProductType Type;
		public string Label;
		[NonSerialized]
		public int RuntimeIndex;
		
		[Header("Server")]
		public long Coins; // coins
		[SerializeField]
		public List<ProductPayload> Payloads = new List<ProductPayload>();
        public int Cash;
        
        bool isValid;
        public bool QN { get { return isValid; } set { isValid = value; } }
        
        KDV storeProduct;
        public KDV StoreProduct { get { return storeProduct; } set { storeProduct = value; } }
        
        /// <summary>
        /// These four properties need StoreProduct to be assigned first.
        /// </summary>
        public string LocalizedPrice { get { return StoreProduct.Z; } }
        public string LocalizedTitle { get { return StoreProduct.BV; } }
        public string LocalizedDescription { get { return StoreProduct.VV; } }
        public string IsoCurrencyCode { get { return StoreProduct.NV; } }

		public ProductConfig(ONN json)
		{
            Id = json.DN("id").OV;
            UpdateFromJSON(json);
        }

		/// <summary>
		/// Every call starts from zero with QN false. A missing payloads object logs an error and
		/// leaves the product invalid with no payloads.
		/// </summary>
		public void UpdateFromJSON(ONN json)
		{
		    QN = false;
            Coins = 0L;
            Cash = 0;
            Payloads.Clear();
            ONN payloads = json.DN("payloads");
            if (!payloads.PN)
            {
                Debug.LogError("No payloads for product " + Id);
                return;
            }

            foreach (string text in payloads.QV)
            {
                var item = new ProductPayload(text, payloads.DN(text));
                Payloads.Add(item);
            }

			// Without a "default" payload the product still becomes valid, but Coins and Cash stay
			// zero.
			ProductPayload defaultPayload = Payloads.Find(p => p.Id == DefaultPayloadId);
	        if (defaultPayload != null)
	        {
		        Coins = defaultPayload.Coins;
		        Cash = defaultPayload.Cash;
            }
            QN = true;
		}

		public string ON()
		{
			return Id;
        }
    }

	public static class ProductExtensions
	{
		public static bool IsValid(this ProductConfig product)
		{
			return product != null && product.QN;
        }
    }

    [Serializable]
    [Renamable]
	public sealed class ProductPayload
    { 
		public string Id;
		public int Coins; // coins
        public int Cash; // cash
        public string Character; // character
		public List<BundleItem> Bundle; // bundle
		
		public ProductPayload(string id, ONN json)
		{
            Id = id;
            json.DN(ref Coins, "coins");
            json.DN(ref Cash, "cash");
            json.DN(ref Character, "character");
            // Bundle stays null unless this section passes the YN check, so callers must handle a
            // null Bundle.
            ONN bundle = json.DN("bundle");
			if (bundle.YN)
			{
				Bundle = new List<BundleItem>();
				foreach (ONN itemJson in bundle.HV)
				{
					Bundle.Add(new BundleItem(itemJson));
				}
			}
		}
    }

    [Serializable]
    [Renamable]
	public sealed class BundleItem
	{
		public string Product;
		public string Payload;
		public BundleItem(ONN json)
		{
            json.DN(ref Product, "product");
            json.DN(ref Payload, "payload");
        }
    }

    #endregion

    #region Tiers

    /// <summary>
    /// Tier definition. QN marks it as updated from the payload, which is separate from the
    /// name-only check in TierExtensions.IsValid.
    /// </summary>
    [Serializable]
    [Renamable]
	public sealed class TierConfig : KXV
    {
        [Header("Server")]
		public string Name; // tier
        public int Index; // index
		public List<ArenaConfig> Arenas;

        [Header("Client")]
        public Sprite Icon;
        public XKV Visuals;

        [Header("Ignore These")]
		public int JoinCost;
        public int RequiredLevel;
		public List<int> Rewards;

        bool isValid;
        public bool QN { get { return isValid; } set { isValid = value; } }
        
        public string Title { get { return Visuals.I; } }
		public Sprite BadgeSprite { get { return Visuals.Z; } }

		/// <summary>
		/// Leaves Arenas and Rewards null and QN false until UpdateFromJSON runs.
		/// </summary>
		public TierConfig(string name)
		{
            Name = name;
        }

		public TierConfig(string name, ONN json) : this(name)
		{
            UpdateFromJSON(json);
        }

		/// <summary>
		/// Rewards and Arenas are replaced by new lists on each call, so stale entries never carry
		/// over.
		/// </summary>
		public void UpdateFromJSON(ONN json)
		{
            json.DN(ref Index, "index");
            json.DN(ref JoinCost, "joinCost");
            json.DN(ref RequiredLevel, "requiredLevel");
			Rewards = new List<int>();
			foreach (ONN reward in json.DN("rewards").HV)
			{
				Rewards.Add((int)reward.DV);
            }
			
			Arenas = new List<ArenaConfig>();
			foreach (ONN arena in json.DN("arenas").HV)
			{
				Arenas.Add(new ArenaConfig(arena.OV));
			}
            QN = true;
        }
    }

    public static class TierExtensions
    {
        /// <summary>
        /// Checks only for a non-empty name, so a placeholder tier built from a name alone counts
        /// as valid here.
        /// </summary>
        public static bool IsValid(this TierConfig tier)
        {
            return tier != null && !string.IsNullOrEmpty(tier.Name);
        }
    }
    #endregion
	
    [Serializable]
    [Renamable]
	public sealed class ArenaConfig
	{
		public string Name;

		public ArenaConfig(string name)
		{
			Name = name;
        }
	}
}
