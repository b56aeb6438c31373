/*
 * Holds the client's server-driven game configuration. TJO applies a cached config from
 * PlayerPrefs in Awake. Any later DZY result passed to its NO method is applied to the FJO
 * settings asset, written back to the cache and announced through the ZO event. FJO.IO spreads the
 * result over its own fields and over sub-configs, rebuilding some on every load and updating RJO
 * and NXO in place. Keyed collections of tiers, characters, trails and products are first marked
 * unloaded, then only entries whose keys already exist are refreshed, and the character and trail
 * indexers fall back to "Base" and "Default" for entries left unloaded. Per-race types such as
 * EJO, VXO and YXO are built from server results, and EJO and VXO write themselves back out as VTO
 * data.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
namespace A
{
    [Serializable]
    [Renamable]
    public sealed class RJO
    {
        [Header("Server")]
        public int Z = 3;
        public List<int> I = new List<int>();
        public List<int> CO = new List<int>();
        public List<int> OO = new List<int>();
        /// <summary>
        /// Delegates to NO so the same parsing serves a fresh instance and FJO's in-place reload.
        /// </summary>
        public RJO(DZY config)
        {
            NO(config);
        }
        /// <summary>
        /// FJO.IO calls this again on every config load, so the same instance is reused rather than
        /// replaced.
        /// </summary>
        public void NO(DZY config)
        {
            config.WY(ref Z, "maxUpgradeCount");
            DZY duplicatesNeeded = config.WY("duplicatesNeeded");
            EZY.Z(duplicatesNeeded, I, entry => (int)entry.WO);
            DZY upgradeCosts = config.WY("upgradeCosts");
            EZY.Z(upgradeCosts, CO, entry => (int)entry.WO);
            DZY duplicateCosts = config.WY("duplicateCosts");
            EZY.Z(duplicateCosts, OO, entry => (int)entry.WO);
        }
        /// <summary>
        /// Returns required number of duplicated for upgrade to given upgrade level.
        /// <para>NOTE: Given upgradeLevel have to be positive number.</para>
        /// </summary>
        /// <param name="upgradeLevel">Positive integer representing upgrade level pursued.</param>
        public int? AO(int upgradeLevel)
        {
            // An index at or past the end of the table means no such level is defined, and this is
            // reported as null instead of throwing; with I = [0, 2, 4], AO(2) returns 4 and AO(3)
            // returns null.
            if (upgradeLevel >= I.Count)
            {
                return null;
            }
            return I[upgradeLevel];
        }
        /// <summary>
        /// Returns cost of upgrade to given level in credits for given character.
        /// <para>NOTE: currentLevel is level before upgrade and can be 0.</para>
        /// <para>upgradeDelta is incremental to currentLevel</para>
        /// </summary>
        public int? VO(int currentLevel, int upgradeDelta)
        {
            // A single request may not jump Z or more levels; with Z = 3, a delta of 3 returns
            // null before any lookup.
            if (upgradeDelta >= Z)
            {
                return null;
            }
            // The target level minus one selects the cost: currentLevel 2 and upgradeDelta 1 give
            // num 2, so CO[2] is the credit cost of reaching level 3. Only the upper bound is
            // checked, so callers keep currentLevel + upgradeDelta at least 1.
            int num = currentLevel + upgradeDelta - 1;
            if (num >= CO.Count)
            {
                return null;
            }
            return CO[num];
        }
        /// <summary>
        /// Returns cost of upgrade to given level in duplicates for given character.
        /// <para>NOTE: currentLevel must not be 0</para>
        /// </summary>
        public int? DO(int currentLevel, int upgradeDelta)
        {
            // Same indexing as VO but without the Z cap: currentLevel 1 and upgradeDelta 2 give
            // OO[2].
            int num = currentLevel - 1 + upgradeDelta;
            if (num >= OO.Count)
            {
                return null;
            }
            return OO[num];
        }
    }
    [Serializable]
    [Renamable]
    public sealed class HJO
    {
        [Header("Server")]
        public int Z;
        public int I;
        public HJO(DZY config)
        {
            // When config.YY holds, the fixed 79200 and 180 are assigned before CO reads the keys;
            // otherwise both fields start at zero.
            if (config.YY)
            {
                Z = 79200;
                I = 180;
            }
            CO(config);
        }
        public void CO(DZY config)
        {
            config.WY(ref Z, "triggerFrequencySeconds");
            config.WY(ref I, "duration");
        }
    }
    public sealed class FJO : ScriptableObject
    {
        public bool Z = true;
        public Material I;
        public Material CO;
        public int OO;
        /// <summary>
        /// Star counts of the team bonus definitions.
        /// </summary>
        public List<int> YO;
        /// <summary>
        /// Values of team bonus multipliers (permille) based on number of stars. Tuple (YO, ZO).
        /// </summary>
        public List<int> ZO;
        /// <summary>
        /// Built in IO from YO and ZO. When a cached config has fewer than two star definitions, it
        /// keeps whatever it held before.
        /// </summary>
        private GZY teamBonusCurve;
        public int NO;
        public string AO;
        public int VO;
        public int DO = 7;
        public bool GO;
        /// <summary>
        /// Available Tiers from server.
        /// </summary>
        [TYY("Name")]
        public WJO SO;
        /// <summary>
        /// Base Character and other Characters with Promotion from server
        /// <para>Note: Use indexer Item["Base"] to get base Character. Use indexer Item[".."] to get specific character (or base if the character is not loaded)</para>
        /// </summary>
        [TYY("Identifier")]
        public KJO LO;
        /// <summary>
        /// Note: Use indexer Item["Default"] to get default Trail. Use indexer Item[".."] to get specific Trail.
        /// <para>Available Trails from server.</para>
        /// </summary>
        [TYY("Identifier")]
        public JJO RO;
        /// <summary>
        /// Energy config as set by server back-end.
        /// </summary>
        public QJO HO;
        /// <summary>
        /// Experience config as set by server back-end.
        /// </summary>
        public MJO WO;
        /// <summary>
        /// Lottery config as set by server back-end.
        /// </summary>
        public PXO KO;
        /// <summary>
        /// Upgrade system config as set by server back-end.
        /// </summary>
        public RJO JO;
        /// <summary>
        /// Missions config set by server back-end.
        /// </summary>
        public NXO XO;
        public HJO FO;
        public GJO UO;
        public BJO TO;
        public CXO QO;
        /// <summary>
        /// IAP products including "default" and per-payout ("payload") configs as set by server back-end.
        /// </summary>
        [TYY("Identifier")]
        public XJO MO;
        /// <summary>
        /// Load server configuration from the given DZY result.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="setDefault">if set to <c>true</c> the configuration comes from the local cache.</param>
        public void IO(DZY result, bool setDefault)
        {
            // Logging and timeout settings go into static holders first. minEventLogBatchPeriod is
            // scaled by 1000 as a long, so 30 becomes 30000.
            ZBO.Verbose = result.JY("googleAnalyticsVerbose", true);
            CQO.RY(result.WY("requestTimeouts"));
            YBO.PO = result.WY("minEventLogBatchPeriod").WO * 1000L;
            result.WY(ref AO, "abCode");
            result.WY(ref OO, "levelUpRewardCash");
            result.WY(ref DO, "trailsRequiredXpLevel");
            result.WY(ref GO, "empiresPromoEnabled");
            DZY teamBonusStars = result.WY("teamBonusStars");
            EZY.Z(teamBonusStars, YO, entry => (int)entry.WO);
            DZY teamBonusPermilles = result.WY("teamBonusPermilles");
            EZY.Z(teamBonusPermilles, ZO, entry => (int)entry.WO);
            // A cache-loaded config with fewer than two star counts only logs a warning and leaves
            // the curve unchanged. Server data always rebuilds the curve, pairing YO[i] with
            // ZO[i].
            if (setDefault && YO.Count < 2)
            {
                Debug.LogWarning("Not enough team bonus star definitions in the cached config. This should happen only once.");
            }
            else
            {
                teamBonusCurve = new GZY(YO.ToArray(), ZO.ToArray(), 10000);
            }
            result.WY(ref NO, "teamBonusMinimumStars");
            result.WY(ref VO, "characterPromoRefreshFrequencySeconds");
            // Marking every tier unloaded first means a tier missing from this result keeps KY
            // false. Keys that are in the result but not in SO are ignored, so an entry must
            // already exist in the asset to be loaded.
            MarkUnloaded(SO.Values);
            foreach (KeyValuePair<string, DZY> item in result.WY("tiers"))
            {
                if (SO.TryGetValue(item.Key, out var value))
                {
                    value.UY(item.Value);
                }
            }
            // A character that stays unloaded here makes the KJO indexer return the "Base"
            // character instead.
            MarkUnloaded(LO.Values);
            foreach (KeyValuePair<string, DZY> item2 in result.WY("characters"))
            {
                if (LO.TryGetValue(item2.Key, out var value2))
                {
                    value2.UY(item2.Key, item2.Value);
                }
            }
            // A trail that stays unloaded here makes the JJO indexer return the "Default" trail
            // instead.
            MarkUnloaded(RO.Values);
            foreach (KeyValuePair<string, DZY> item3 in result.WY("trails"))
            {
                if (RO.TryGetValue(item3.Key, out var value3))
                {
                    value3.UY(item3.Key, item3.Value);
                }
            }
            // These sub-configs are replaced with new instances on every load. JO and XO are
            // updated in place, so they must already be assigned in the asset.
            HO = new QJO(result.WY("energy"));
            WO = new MJO(result.WY("experience"));
            KO = new PXO(result.WY("lottery"));
            FO = new HJO(result.WY("coinsPromo"));
            JO.NO(result.WY("upgrades"));
            XO.SO(result.WY("missions"));
            UO = new GJO(result.WY("boost"));
            TO = new BJO(result.WY("friendlyTournaments"));
            QO = new CXO(result.WY("globalTournaments"));
            // Products arrive as an array rather than an object, so each element's "id" field is
            // the lookup key.
            MarkUnloaded(MO.Values);
            foreach (DZY product in result.WY("products").GO)
            {
                string id = product.WY("id").LO;
                if (MO.TryGetValue(id, out var value4))
                {
                    value4.UY(product);
                }
            }
        }
        public void CY(MonoBehaviour monoBehaviour)
        {
            Material sharedMaterial = UnityEngine.Object.Instantiate(I);
            Material sharedMaterial2 = UnityEngine.Object.Instantiate(CO);
            foreach (SJO character in LO.Values)
            {
                character.BY(sharedMaterial2, sharedMaterial);
            }
        }
        /// <summary>
        /// Clears KY on every item; the UY calls that follow set it again only for entries present
        /// in the new result.
        /// </summary>
        private void MarkUnloaded<T>(IEnumerable<T> items) where T : class, OXO
        {
            foreach (T item in items)
            {
                item.KY = false;
            }
        }
        /// <summary>
        /// Reads the team bonus for a star count from the curve, so IO must have built
        /// teamBonusCurve at least once.
        /// </summary>
        public int YY(int stars)
        {
            return teamBonusCurve.YO(stars);
        }
        [Serializable]
        [Renamable]
        public sealed class WJO : MYY<string, RXO>
        {
            /// <summary>
            /// All four keyed collections use UJO, which compares keys ordinally and
            /// case-sensitively.
            /// </summary>
            public WJO() : base((IEqualityComparer<string>)new UJO())
            {
            }
        }
        [Serializable]
        [Renamable]
        public sealed class KJO : MYY<string, SJO>
        {
            public KJO() : base((IEqualityComparer<string>)new UJO())
            {
            }
            /// <summary>
            /// The new indexer hides the base one, so the fallback applies only through a KJO-typed
            /// reference. A missing or unloaded key yields base["Base"]; for example, LO["X"] with
            /// X unloaded returns the Base character.
            /// </summary>
            public new SJO this[string key]
            {
                get
                {
                    if (TryGetValue(key, out var value) && value.KY)
                    {
                        return value;
                    }
                    return base["Base"];
                }
                set
                {
                    base[key] = value;
                }
            }
        }
        [Serializable]
        [Renamable]
        public sealed class JJO : MYY<string, JXO>
        {
            public JJO() : base((IEqualityComparer<string>)new UJO())
            {
            }
            /// <summary>
            /// Same rule as KJO, falling back to base["Default"] for missing or unloaded trails.
            /// </summary>
            public new JXO this[string key]
            {
                get
                {
                    if (TryGetValue(key, out var value) && value.KY)
                    {
                        return value;
                    }
                    return base["Default"];
                }
                set
                {
                    base[key] = value;
                }
            }
        }
        [Serializable]
        [Renamable]
        public sealed class XJO : MYY<string, DXO>
        {
            public XJO() : base((IEqualityComparer<string>)new UJO())
            {
            }
        }
    }
    /// <summary>
    /// Uses string ==, which is ordinal and case-sensitive, so "Base" and "base" are different
    /// keys.
    /// </summary>
    public sealed class UJO : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return x == y;
        }
        public int GetHashCode(string type)
        {
            return type.GetHashCode();
        }
    }
    public sealed class TJO : MonoBehaviour
    {
        private static string versionPrefix;
        public static string I;
        public FJO CO;
        public XXO OO;
        /// <summary>
        /// The last config accepted by NO; its text is what gets written to the cache.
        /// </summary>
        private DZY currentConfig = new DZY();
        private Action configLoaded;
        /// <summary>
        /// The synchronized accessors lock on this instance, so concurrent add and remove calls
        /// cannot lose a handler while the delegate is being combined.
        /// </summary>
        public event Action ZO
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                configLoaded = (Action)Delegate.Combine(configLoaded, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                configLoaded = (Action)Delegate.Remove(configLoaded, value);
            }
        }
        /// <summary>
        /// Materials are cloned and the XXO instance is created and passed to UUO.BO before the
        /// cached config is applied, and JZY.NO runs only after that.
        /// </summary>
        [UsedImplicitly]
        private void Awake()
        {
            CO.CY(this);
            OO = ScriptableObject.CreateInstance<XXO>();
            UUO.BO(OO.YO);
            string cached = PlayerPrefs.GetString("server_config");
            // The cache is used only with the "1.7.1:" prefix. "1.7.1:{...}" yields "{...}", while
            // any other text, including an empty string, becomes null.
            string text = (cached.StartsWith("1.7.1:") ? cached.Substring("1.7.1:".Length) : null);
            DZY result = new DZY(text);
            NO(result, setDefault: true);
            JZY.NO(this);
        }
        public int PO()
        {
            return (int)currentConfig.GZ();
        }
        /// <summary>
        /// Load server configuration from the given DZY result.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="setDefault">if set to <c>true</c> the configuration comes from the local cache.</param>
        public void NO(DZY result, bool setDefault = false)
        {
            // A result with YY set is ignored entirely: nothing is stored, cached or announced.
            if (!result.YY)
            {
                currentConfig = result;
                CO.IO(result, setDefault);
                UUO.MO(result.WY("textOverrides"));
                // Saved with the same prefix Awake checks, using the string form of currentConfig;
                // listeners are notified only after the cache write.
                PlayerPrefs.SetString("server_config", "1.7.1:" + currentConfig);
                JYY.Z(configLoaded);
            }
        }
    }
    [Serializable]
    [Renamable]
    public sealed class QJO
    {
        [Header("Server")]
        private bool enabled;
        public int I;
        public int CO;
        public int OO;
        public int YO;
        public int ZO;
        /// <summary>
        /// enabled is reset to false before AO reads the keys.
        /// </summary>
        public QJO(DZY config)
        {
            enabled = false;
            AO(config);
        }
        /// <summary>
        /// Energy limits apply only when enabled is set and the player's level has reached ZO.
        /// </summary>
        public bool PO(int xpLevel)
        {
            return enabled && xpLevel >= ZO;
        }
        /// <summary>
        /// Returns true unless energy limits apply and energy is zero or below. With enabled set
        /// and ZO = 5, xpLevel 3 returns true at 0 energy, while xpLevel 5 returns false.
        /// </summary>
        public bool NO(int xpLevel, int energy)
        {
            if (PO(xpLevel))
            {
                return energy > 0;
            }
            return true;
        }
        public void AO(DZY config)
        {
            config.WY(ref enabled, "enabled");
            config.WY(ref I, "refillPrice");
            config.WY(ref CO, "maxEnergy");
            config.WY(ref OO, "recoveryFrequencySeconds");
            config.WY(ref YO, "levelUpReward");
            config.WY(ref ZO, "minimumXpLevel");
        }
    }
    [Serializable]
    [Renamable]
    public sealed class MJO
    {
        [Header("Server")]
        private List<int> levelRequirements = new List<int>();
        public int I;
        public int CO;
        public int OO;
        public int YO;
        public int ZO;
        public MJO(DZY config)
        {
            DZY requirements = config.WY("levelRequirements");
            EZY.Z(requirements, levelRequirements, entry => (int)entry.WO);
            config.WY(ref I, "baseReward");
            config.WY(ref CO, "positionDiff");
            config.WY(ref OO, "minimumReward");
            config.WY(ref YO, "failureReward");
            config.WY(ref ZO, "tierIncreasePercentage");
        }
        public int NO(int tier, int position)
        {
            // The reward falls by CO per position but never below OO, then grows by ZO percent per
            // tier, using integer division. With I = 100, CO = 10, OO = 50, position 2, tier 3 and
            // ZO = 10: max(50, 80) = 80, and 80 * 130 / 100 = 104.
            int num = Mathf.Max(OO, I - position * CO);
            int num2 = 100 + tier * ZO;
            return num * num2 / 100;
        }
        public int AO(int level)
        {
            // Level 1 maps to index 0. Levels below 1 clamp to the first entry and levels past the
            // table clamp to the last, so with 5 entries level 9 reads index 4. The list needs at
            // least one entry.
            return levelRequirements[Mathf.Clamp(level - 1, 0, levelRequirements.Count - 1)];
        }
    }
    /// <summary>
    /// Friendly tournament settings: the same keys CXO reads, plus the normalizeRacers flag.
    /// </summary>
    [Serializable]
    [Renamable]
    public sealed class BJO
    {
        public int Z;
        public int I;
        public int CO;
        public int OO;
        public int YO;
        public bool ZO;
        public BJO(DZY config)
        {
            config.WY(ref Z, "requiredXpLevel");
            config.WY(ref I, "openTimeInSeconds");
            config.WY(ref CO, "closedTimeInSeconds");
            config.WY(ref OO, "postTimeLeniencyInSeconds");
            config.WY(ref YO, "rematchPriceCash");
            config.WY(ref ZO, "normalizeRacers");
        }
    }
    /// <summary>
    /// Config of race tier for particular tournament, for particular player.
    /// </summary>
    [Serializable]
    [Renamable]
    public sealed class EJO
    {
        public string Z;
        public string I;
        public SJO CO;
        public JXO OO;
        public RXO YO;
        public string ZO;
        public List<VXO> PO;
        public bool NO;
        public int AO;
        public float VO;
        /// <summary>
        /// Cash collectible reward.
        /// </summary>
        public int DO;
        public EJO()
        {
        }
        /// <summary>
        /// Initialize a new instance of the <see cref="EJO" /> class.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="result"></param>
        public EJO(FJO settings, DZY result)
        {
            I = result.WY("tournamentId").LO;
            result.WY(ref Z, "raceType");
            // The lookup goes through the KJO indexer, so an unknown or unloaded character id
            // yields the Base character.
            CO = settings.LO[result.WY("character").LO];
            string trail = result.WY("trail").LO;
            // An empty trail is replaced by "Default", and the JJO indexer also falls back to it
            // for unknown trails.
            OO = settings.RO[(!string.IsNullOrEmpty(trail)) ? trail : "Default"];
            string tier = result.WY("tier").LO;
            // An unknown tier gets a fresh RXO built from its name, and that RXO is not added to
            // SO.
            if (!settings.SO.TryGetValue(tier, out YO))
            {
                YO = new RXO(tier);
            }
            result.WY(ref NO, "started");
            result.WY(ref ZO, "arena");
            result.WY(ref DO, "cashCollectibleReward");
        }
        /// <summary>
        /// Maps the raceType string to a SessionType; any other value, including null, throws.
        /// </summary>
        public SessionType SO
        {
            get
            {
                switch (Z)
                {
                    case "career":
                        return SessionType.Z;
                    case "friendly":
                        return SessionType.I;
                    case "global":
                        return SessionType.CO;
                }
                throw new Exception("Unknown RaceType: " + Z);
            }
        }
        /// <summary>
        /// Writes fields back under the keys the constructor reads. tournamentId and arena are
        /// written only when non-null. Character and trail are written as the ids of the resolved
        /// objects, so a Base or Default fallback replaces the id first received.
        /// </summary>
        public VTO LO(bool hashed)
        {
            VTO data = new VTO(VTO.HashType.CO, hashed);
            string characterId = CO.CO;
            if (I != null)
            {
                data.SO("tournamentId", I);
            }
            data.SO("raceType", Z);
            data.SO("character", characterId);
            data.SO("trail", OO.CO);
            data.SO("tier", YO.ZY);
            data.SO("started", NO);
            if (ZO != null)
            {
                data.SO("arena", ZO);
            }
            return data;
        }
        public string RO
        {
            get
            {
                // Joins the tier name and arena with an underscore; a null arena leaves a trailing
                // underscore, as in "T1_".
                return YO.ZY + "_" + ZO;
            }
        }
    }
    public static class IJO
    {
        /// <summary>
        /// Is this tier configuration exist on server backend.
        /// </summary>
        public static bool Z(this EJO tier)
        {
            // A null tier counts as not present on the server; otherwise HXO.Z decides from the
            // tier config.
            if (tier != null)
            {
                return HXO.Z(tier.YO);
            }
            return false;
        }
        /// <summary>
        /// Did we already start a race on this Tier?
        /// </summary>
        /// <returns>true if race is started</returns>
        public static bool I(this EJO tier)
        {
            if (tier != null)
            {
                // A null tier reads as not started.
                return tier.NO;
            }
            return false;
        }
    }
    /// <summary>
    /// Global tournament settings, read with the same keys as BJO except normalizeRacers.
    /// </summary>
    [Serializable]
    [Renamable]
    public sealed class CXO
    {
        public int Z;
        public int I;
        public int CO;
        public int OO;
        public int YO;
        public CXO(DZY config)
        {
            config.WY(ref Z, "requiredXpLevel");
            config.WY(ref I, "openTimeInSeconds");
            config.WY(ref CO, "closedTimeInSeconds");
            config.WY(ref OO, "postTimeLeniencyInSeconds");
            config.WY(ref YO, "rematchPriceCash");
        }
    }
    /// <summary>
    /// A row built from a server result at a position the caller supplies.
    /// </summary>
    public sealed class YXO
    {
        public int Z;
        private string playerName;
        public string CO;
        public int OO;
        public int YO;
        public DMO ZO;
        public bool PO;
        public YXO(int position, DZY result)
        {
            Z = position;
            result.WY(ref PO, "self");
            result.WY(ref playerName, "playerName");
            result.WY(ref OO, "trophies");
            result.WY(ref YO, "xpLevel");
            ZO = new DMO(result.WY("character"));
            // The display name is derived once from playerName and is not refreshed later.
            CO = UUO.AZ(playerName);
        }
    }
    public sealed class ZXO : ScriptableObject
    {
        public PhysicsMaterial2D Z;
        public Material I;
        public Material CO;
        public Material OO;
        public YUO YO;
    }
    [Serializable]
    [Renamable]
    public sealed class PXO
    {
        [Header("Server")]
        public List<int> Z = new List<int>();
        public int I;
        public int CO;
        public int YO;
        public int ZO;
        public int PO;
        /// <summary>
        /// Defaults to 3 before AO reads bettingMinimumCharacters.
        /// </summary>
        public int OO = 3;
        public PXO(DZY config)
        {
            AO(config);
        }
        public void AO(DZY config)
        {
            config.WY(ref I, "maximumStars");
            config.WY(ref CO, "rarityFactor");
            config.WY(ref YO, "freeLotteryFrequencySeconds");
            config.WY(ref ZO, "freeLotteryMinRewardCash");
            config.WY(ref PO, "freeLotteryMaxRewardCash");
            config.WY(ref OO, "bettingMinimumCharacters");
            DZY cashCosts = config.WY("cashCosts");
            EZY.Z(cashCosts, Z, entry => (int)entry.WO);
        }
        public bool VO(NMO player)
        {
            // Betting is offered only when JN("LotteryBet") passes, more than one cash cost is
            // defined, and player.BY is at least OO. With OO = 3, a player whose BY is 2 gets
            // false.
            if (player.JN("LotteryBet") && Z.Count > 1)
            {
                return player.BY >= OO;
            }
            return false;
        }
    }
    [Serializable]
    [Renamable]
    public sealed class NXO
    {
        [Header("Server")]
        public bool Z = true;
        public int I = 3;
        public int CO;
        public int OO;
        public int YO;
        public int ZO;
        public int PO;
        public int NO;
        public float AO;
        public int VO;
        public int DO;
        [Header("Client")]
        public List<AXO> GO;
        public void SO(DZY config)
        {
            // The whole parse is wrapped so that a malformed missions block is logged instead of
            // aborting the rest of the config load. Fields read before a failure keep their new
            // values.
            try
            {
                config.WY(ref Z, "enabled");
                config.WY(ref I, "requiredXpLevel");
                config.WY(ref CO, "frequencySeconds");
                config.WY(ref OO, "rewardCash");
                config.WY(ref YO, "finishRacesTarget");
                config.WY(ref ZO, "winStreakTarget");
                config.WY(ref PO, "connectRopesTarget");
                config.WY(ref NO, "travelDistanceTarget");
                config.WY(ref AO, "collectCoinsTierRewardMultiplier");
                config.WY(ref VO, "winRaceWithDifferentCharactersTarget");
                config.WY(ref DO, "winRacesWithCharacterTarget");
                DZY missionSets = config.WY("missionSets");
                // When missionSets fails the NY check, the method returns before clearing GO, so
                // the previous sets stay.
                if (!missionSets.NY)
                {
                    return;
                }
                // From here on, every set must hold exactly three mission names. If one set is
                // invalid, the sets added before it remain and the rest are skipped.
                GO.Clear();
                foreach (DZY missionSet in missionSets.GO)
                {
                    if (!missionSet.NY)
                    {
                        throw new ArgumentException("Mission set is not an array:" + missionSet.CZ(false));
                    }
                    List<DZY> missions = missionSet.GO;
                    if (missions.Count != 3)
                    {
                        throw new ArgumentException("Mission set has not 3 elements:" + missionSet.CZ(false));
                    }
                    // Enum.Parse is case-sensitive and throws on an unknown name, which ends up in
                    // the catch below.
                    GO.Add(new AXO
                    {
                        Z = (MissionType)Enum.Parse(typeof(MissionType), missions[0].LO),
                        I = (MissionType)Enum.Parse(typeof(MissionType), missions[1].LO),
                        CO = (MissionType)Enum.Parse(typeof(MissionType), missions[2].LO)
                    });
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
    public sealed class AXO
    {
        public MissionType Z;
        public MissionType I;
        public MissionType CO;
    }
    /// <summary>
    /// Class representing replay of past tournament race player (this class is considered ghost).
    /// </summary>
    [Serializable]
    [Renamable]
    public sealed class VXO
    {
        public string Z;
        private string playerName;
        /// <summary>
        /// Number of attempts it took to complete the tournament race.
        /// </summary>
        public int CO;
        /// <summary>
        /// Time it took to finish the tournament race, in seconds.
        /// </summary>
        public float OO;
        /// <summary>
        /// Character codename (instance id) as string.
        /// </summary>
        public string YO;
        /// <summary>
        /// Trail codename (instance id) as string.
        /// </summary>
        public string ZO;
        /// <summary>
        /// Upgrade level of character characterId.
        /// </summary>
        public int PO;
        /// <summary>
        /// Replay data.
        /// </summary>
        public VFO NO;
        public int AO;
        public int VO;
        public int DO;
        public bool GO;
        private string displayName;
        /// <summary>
        /// Built from a server result; the display name LO is derived once from playerName.
        /// </summary>
        public VXO(DZY result)
        {
            result.WY(ref Z, "socialId");
            result.WY(ref playerName, "playerName");
            result.WY(ref CO, "attempts");
            result.WY(ref OO, "time");
            result.WY(ref YO, "character");
            result.WY(ref ZO, "trail");
            result.WY(ref PO, "upgradeLevel");
            result.WY(ref AO, "xpLevel");
            result.WY(ref GO, "self");
            result.WY(ref VO, "trophies");
            result.WY(ref DO, "trophiesDelta");
            string replay = result.WY("replay").LO;
            // The replay is Base64 text. An empty or missing value yields an empty VFO instead of
            // being decoded.
            NO = (string.IsNullOrEmpty(replay) ? new VFO() : new VFO(Convert.FromBase64String(replay)));
            LO = UUO.AZ(playerName);
        }
        /// <summary>
        /// Constructor for ghost episodes.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="time"></param>
        /// <param name="characterId"></param>
        /// <param name="trailId"></param>
        /// <param name="upgradeLevel"></param>
        /// <param name="xpLevel"></param>
        /// <param name="replay"></param>
        public VXO(string name, float time, string characterId, string trailId, int upgradeLevel, int xpLevel, VFO replay = null)
        {
            // Fields not passed in, such as socialId, attempts, the self flag and the trophies,
            // stay at their defaults; replay may be null.
            playerName = name;
            OO = time;
            YO = characterId;
            ZO = trailId;
            PO = upgradeLevel;
            AO = xpLevel;
            NO = replay;
            LO = UUO.AZ(playerName);
        }
        public string LO
        {
            get
            {
                return displayName;
            }
            private set
            {
                displayName = value;
            }
        }
        public bool RO
        {
            get
            {
                return PQO.GO(PO);
            }
        }
        /// <summary>
        /// Whether replay was sourced by actual time reported or only defaulted to 0.
        /// </summary>
        public bool HO
        {
            get
            {
                // Uses Mathf.Approximately, so a time within floating-point tolerance of 0 counts
                // as defaulted.
                return !Mathf.Approximately(OO, 0f);
            }
        }
        /// <summary>
        /// socialId and attempts are not written. An empty trail is written as "Default", matching
        /// the trail fallback used elsewhere.
        /// </summary>
        public VTO WO(bool hashed)
        {
            VTO data = new VTO(VTO.HashType.CO, hashed);
            data.SO("playerName", playerName);
            data.SO("time", OO);
            data.SO("character", YO);
            string trail = !string.IsNullOrEmpty(ZO) ? ZO : "Default";
            data.SO("trail", trail);
            data.SO("upgradeLevel", PO);
            data.SO("xpLevel", AO);
            data.SO("self", GO);
            data.SO("replay", VFO.LO(NO));
            data.SO("trophies", VO);
            data.SO("trophiesDelta", DO);
            return data;
        }
    }
    /// <summary>
    /// A product entry whose KY flag is cleared by FJO.IO and set again by UY.
    /// </summary>
    [Serializable]
    [Renamable]
    public sealed class DXO : OXO, WPY
    {
        public static string XO;
        private bool loaded;
        [Header("Client")]
        public string CO;
        public Sprite FO;
        public Vector2 UO;
        public Sprite TO;
        public ProductType QO;
        [NonSerialized]
        public int BO;
        public string MO;
        [SerializeField]
        public List<SXO> CY = new List<SXO>();
        private CJO store;
        [Header("Server")]
        public long EO;
        public int IO;
        public DXO(DZY config)
        {
            // The id is taken once here; UY never changes it.
            CO = config.WY("id").LO;
            UY(config);
        }
        public bool KY
        {
            get
            {
                return loaded;
            }
            set
            {
                loaded = value;
            }
        }
        public CJO IY
        {
            get
            {
                return store;
            }
            set
            {
                store = value;
            }
        }
        /// <summary>
        /// These four getters read from the assigned store IY, so IY must be set before they are
        /// used.
        /// </summary>
        public string CZ
        {
            get
            {
                return IY.I;
            }
        }
        public string OZ
        {
            get
            {
                return IY.CO;
            }
        }
        public string ZZ
        {
            get
            {
                return IY.OO;
            }
        }
        public string PZ
        {
            get
            {
                return IY.YO;
            }
        }
        /// <summary>
        /// Called by server config
        /// </summary>
        /// <param name="config"></param>
        public void UY(DZY config)
        {
            // Resets to an unloaded, zero-priced state first, so a product whose payloads vanish
            // on reload stays unloaded and unpriced rather than keeping old values.
            KY = false;
            EO = 0L;
            IO = 0;
            CY.Clear();
            DZY payloads = config.WY("payloads");
            if (!payloads.AY)
            {
                TXO.XY("No payloads for product " + CO);
                return;
            }
            // Each key of the payloads object becomes one SXO named after that key.
            foreach (string p in payloads.SO)
            {
                SXO item = new SXO(p, payloads.WY(p));
                CY.Add(item);
            }
            // Only the payload named "default" sets the summary values: its coins go to EO and its
            // cash to IO, so 500 coins and 20 cash give EO 500 and IO 20. Without such a payload
            // both stay 0, but the product is still marked loaded.
            SXO sXO = CY.Find(payload => payload.Z == "default");
            if (sXO != null)
            {
                EO = sXO.I;
                IO = sXO.CO;
            }
            KY = true;
        }
        public string JY()
        {
            return CO;
        }
    }
    public static class GXO
    {
        /// <summary>
        /// Is config downloaded from server
        /// </summary>
        public static bool Z(this DXO product)
        {
            // A null product reads as not loaded; otherwise the result is true only once UY has
            // found payloads.
            if (product != null)
            {
                return product.KY;
            }
            return false;
        }
    }
    [Serializable]
    [Renamable]
    public sealed class SXO
    {
        public string Z;
        public int I;
        public int CO;
        public string OO;
        public string YO;
        public List<LXO> ZO;
        public SXO(string name, DZY result)
        {
            Z = name;
            result.WY(ref I, "coins");
            result.WY(ref CO, "cash");
            result.WY(ref OO, "character");
            result.WY(ref YO, "trail");
            DZY bundle = result.WY("bundle");
            // ZO is built only when bundle passes NY; otherwise it stays null, so readers check
            // for null and not just for an empty list.
            if (bundle.NY)
            {
                ZO = new List<LXO>();
                foreach (DZY p in bundle.GO)
                {
                    ZO.Add(new LXO(p));
                }
            }
        }
    }
    [Serializable]
    [Renamable]
    public sealed class LXO
    {
        public string Z;
        public string I;
        /// <summary>
        /// Each bundle element names another product and one of its payloads.
        /// </summary>
        public LXO(DZY result)
        {
            result.WY(ref Z, "product");
            result.WY(ref I, "payload");
        }
    }
}
