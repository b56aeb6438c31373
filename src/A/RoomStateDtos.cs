/*
 * JSON data objects. UPF is a timestamped entry with a type string, optional source and target
 * players and a parameter list. OPF holds an alliance's numeric id, name, symbol id and optional
 * rank.
 */
using System.Collections.Generic;
using GameLogic.Alliance;
using GameLogicSupport.Json;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class UPF
    {
        [Json] public long Timestamp;
        [Json] public string Type;
        [Json(Optional = true)] public ClientPlayerData SourcePlayer;
        [Json(Optional = true)] public ClientPlayerData TargetPlayer;
        [Json(Optional = true)] public List<string> Params;

        public UPF()
        {
        }

        /// <summary>
        /// The target player and parameters default to null, matching their optional JSON fields.
        /// </summary>
        public UPF(long timestamp, string type, ClientPlayerData sourcePlayer, ClientPlayerData targetPlayer = null, List<string> _params = null)
        {
            Timestamp = timestamp;
            Type = type;
            SourcePlayer = sourcePlayer;
            TargetPlayer = targetPlayer;
            Params = _params;
        }
    }

    public sealed class OPF
    {
        [Json] public int AllianceId;
        [Json] public string Name;
        [Json] public string SymbolId;
        [Json(Optional = true)] public AllianceRank Rank;

        [UsedImplicitly]
        public OPF()
        {
        }

        /// <summary>
        /// This is the only constructor here that sets Rank, which is optional in JSON.
        /// </summary>
        [PUF]
        public OPF(int allianceId, string name, string symbolId, AllianceRank rank)
        {
            AllianceId = allianceId;
            Name = name;
            SymbolId = symbolId;
            Rank = rank;
        }
    }
}
