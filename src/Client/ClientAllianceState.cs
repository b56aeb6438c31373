/*
 * Client-side data holders for alliances, all filled from JSON through their [Json] fields.
 * AllianceConfig holds alliance tuning values that game config reads. PlayerAllianceData describes
 * the alliance a player belongs to and can copy itself. AllianceMemberData extends the shared
 * player record with a rank.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Alliance;
using GameLogic.Battle;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Tuning values for alliances; MaxAllianceEnergy is the cap that TimedResourceState uses for
    /// the AllianceEnergy resource.
    /// </summary>
    public sealed class AllianceConfig
    {
        [Json] public bool Enabled;
        [Json] public int PlayerLevelRequirement;
        [Json] public int MaxMembers;
        [Json] public int MaxAllianceEnergy;
        [Json] public TimedResourceConfig AllianceEnergy;

        [Json] public int TitanEscapeHours;
        [Json] public int TitanCooldownHours;
        [Json] public int TitanLivesMin;
        [Json] public int TitanLivesMax;

        [Json] public int CreateCostGems;

        [Json] public List<LootTierConfig> TitanLootTiers;
    }

    public sealed class PlayerAllianceData
    {
        [Json] public int Id;
        [Json] public string Name;
        [Json] public string Description;
        [Json] public string SymbolId;
        [Json] public string LeaderName;
        [Json] public int Score;
        [Json] public int Trophies;
        [Json] public int TitanScore;
        [Json] public int MembersCount;
        [Json] public int TrophyRequirement;
        [Json] public AllianceRank Rank;
        [Json] public AllianceType Type;
        /// <summary>
        /// Optional in JSON, so it can stay null when the payload has no titan battle.
        /// </summary>
        [Json(Optional = true)] public TitanBattle TitanState;
        [Json] public bool CanAttackTitan;

        /// <summary>
        /// Parameterless constructor for JSON reading; every field keeps its default until the
        /// reader fills it.
        /// </summary>
        public PlayerAllianceData()
        {
        }

        public PlayerAllianceData(int id, string name, string description, string symbolId, AllianceRank rank, string leaderName, int score, int trophies, int titanScore, int membersCount, int trophyRequirement, AllianceType type, TitanBattle titanState, bool canAttackTitan)
        {
            Id = id;
            Name = name;
            Description = description;
            SymbolId = symbolId;
            Rank = rank;
            LeaderName = leaderName;
            Score = score;
            Trophies = trophies;
            TitanScore = titanScore;
            MembersCount = membersCount;
            TitanState = titanState;
            TrophyRequirement = trophyRequirement;
            Type = type;
            CanAttackTitan = canAttackTitan;
        }

        /// <summary>
        /// Field-by-field copy made through the full constructor. Reassigning a field on the copy
        /// leaves this object alone, but TitanState is handed over as-is rather than duplicated.
        /// </summary>
        public PlayerAllianceData I()
        {
            return new PlayerAllianceData(Id, Name, Description, SymbolId, Rank, LeaderName, Score, Trophies, TitanScore, MembersCount, TrophyRequirement, Type, TitanState, CanAttackTitan);
        }
    }

    /// <summary>
    /// Player record plus alliance rank. AllianceMembership is optional and may be null.
    /// </summary>
    public sealed class AllianceMemberData : ClientPlayerData
    {
        [Json] public AllianceRank Rank;
        // On a leaderboard: the alliance the player is in.
        [Json(Optional = true)] public OPF AllianceMembership;

        [UsedImplicitly]
        public AllianceMemberData()
        {
        }

        /// <summary>
        /// XpLevel is passed to the base as zero; members built here carry no level.
        /// </summary>
        [PUF]
        public AllianceMemberData(string id, string name, string avatarId, int trophies, int defenseTeamPower, AllianceRank rank, long lastActiveTime)
            : base(id, name, avatarId, 0, trophies, defenseTeamPower)
        {
            Rank = rank;
        }
    }
}
