/*
 * Player records that the client receives, with one shared base and three variants for friends,
 * enemies and, in another file, alliance members. Fields marked Optional may be missing from JSON
 * and then keep their defaults. Subclasses fill the base fields through its six-argument
 * constructor and then set their own.
 */
using GameLogic;
using GameLogic.Alliance;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Base record for any other player; only Id and AvatarId are read as required besides Name.
    /// </summary>
    public class ClientPlayerData
    {
        [Json] public string Id;
        /// <summary>
        /// Name alone is marked IgnoreInHash = true in its Json attribute.
        /// </summary>
        [Json(IgnoreInHash = true)] public string Name;
        [Json] public string AvatarId;
        [Json(Optional = true)] public int XpLevel;
        [Json(Optional = true)] public int Trophies;
        [Json(Optional = true)] public int DefenseTeamPower;

        public ClientPlayerData()
        {
        }

        public ClientPlayerData(string id, string name, string avatarId, int xpLevel, int trophies, int defenseTeamPower)
        {
            Id = id;
            Name = name;
            AvatarId = avatarId;
            XpLevel = xpLevel;
            Trophies = trophies;
            DefenseTeamPower = defenseTeamPower;
        }

        /// <summary>
        /// Always builds a plain ClientPlayerData, even when called on a subclass, so fields such
        /// as AllianceMembership or RankingPosition are not carried over.
        /// </summary>
        public ClientPlayerData Clone()
        {
            return new ClientPlayerData(Id,  Name,  AvatarId,  XpLevel,  Trophies,  DefenseTeamPower);
        }
    }

    public sealed class FriendData : ClientPlayerData
    {
        [Json(Optional = true)] public OPF AllianceMembership;

        [UsedImplicitly]
        public FriendData()
        {
        }

        [PUF]
        public FriendData(string id, string name, string avatarId, int xpLevel, int trophies, int defenseTeamPower, OPF allianceMembership)
            : base(id, name, avatarId, xpLevel, trophies, defenseTeamPower)
        {
            AllianceMembership = allianceMembership;
        }
    }

    /// <summary>
    /// Opponent record; RankingPosition is required in JSON, while the team, last-active time and
    /// membership are optional.
    /// </summary>
    public sealed class ClientEnemyData : ClientPlayerData
    {
        [Json] public int RankingPosition;
        [Json(Optional = true)] public NamedDefinitions Team;
        [Json(Optional = true)] public long LastActiveTime;
        [Json(Optional = true)] public OPF AllianceMembership;

        public ClientEnemyData()
        {
        }

        /// <summary>
        /// Parameter order differs from field order: allianceMembership comes before
        /// rankingPosition.
        /// </summary>
        public ClientEnemyData(string id, string name, string avatarId, int xpLevel, int trophies, int defenseTeamPower, OPF allianceMembership, int rankingPosition, NamedDefinitions team, long lastActiveTime)
            : base(id, name, avatarId, xpLevel, trophies, defenseTeamPower)
        {
            RankingPosition = rankingPosition;
            Team = team;
            LastActiveTime = lastActiveTime;
            AllianceMembership = allianceMembership;
        }
    }
}
