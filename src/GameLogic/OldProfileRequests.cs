/*
 * Defines request payloads for track and wanted-mission rewards, cooldown skips, renaming, avatar
 * changes and blocking. Each payload reports its OperationType and carries JSON fields. The file
 * also holds the profile configuration, the profile state those requests change, and a level-up
 * event that carries the new level with its grant and cost collections.
 */
using System;
using JetBrains.Annotations;

#pragma warning disable 162
namespace GameLogic
{
    /// <summary>
    /// Reports CollectMissionRewards and carries the id of the track whose reward is collected.
    /// </summary>
    public sealed class oldtype_SMissionRequest : oldtype_SRequest
    {
        public override OperationType OperationType
        {
            get
            {
                return OperationType.CollectMissionRewards;
            }
        }

        [GameLogicSupport.Json.Json]
        public string TrackId;
    }

    public sealed class oldtype_SWantedMissionRequest : oldtype_SRequest
    {
        public override OperationType OperationType
        {
            get
            {
                return OperationType.CollectWantedMissionRewards;
            }
        }

        [GameLogicSupport.Json.Json]
        public string Id;
    }

    public sealed class oldtype_SSkipWantedMissionCooldownRequest : oldtype_SRequest
    {
        public override OperationType OperationType
        {
            get
            {
                return OperationType.SkipWantedMissionCooldown;
            }
        }

        [GameLogicSupport.Json.Json]
        public string Id;
    }

    public sealed class oldtype_SUpdateNameRequest : oldtype_SRequest
    {
        public override OperationType OperationType
        {
            get
            {
                return OperationType.UpdateProfileName;
            }
        }

        [GameLogicSupport.Json.Json]
        public string Name;
    }

    public sealed class oldtype_SUpdateAvatarRequest : oldtype_SRequest
    {
        public override OperationType OperationType
        {
            get
            {
                return OperationType.UpdateProfileAvatar;
            }
        }

        [GameLogicSupport.Json.Json]
        public string AvatarId;
    }

    public sealed class oldtype_SBlockPlayerRequest : oldtype_SRequest
    {
        public override OperationType OperationType
        {
            get
            {
                return OperationType.BlockPlayer;
            }
        }

        [GameLogicSupport.Json.Json]
        public string PlayerId;
        [GameLogicSupport.Json.Json]
        public string PlayerName;
        [ReportOnly]
        [GameLogicSupport.Json.Json]
        public long MessageTime;
        [GameLogicSupport.Json.Json(Optional = true)]
        [ReportOnly]
        public string ChatRoom;
        [GameLogicSupport.Json.Json(Optional = true)]
        [ReportOnly]
        public int AllianceId;
    }

    public sealed class oldtype_SUnblockPlayerRequest : oldtype_SRequest
    {
        public override OperationType OperationType
        {
            get
            {
                return OperationType.UnblockPlayer;
            }
        }

        [GameLogicSupport.Json.Json]
        public string PlayerId;
    }


    /// <summary>
    /// RenameCost is charged once free renames run out, and MaxBlockedPlayers caps the blocked
    /// list.
    /// </summary>
    public sealed class oldtype_ProfileConfig
    {
        [GameLogicSupport.Json.Json]
        public oldtype_MDCollection RenameCost;
        [GameLogicSupport.Json.Json]
        public int FreeRenames;
        [GameLogicSupport.Json.Json]
        public int MaxBlockedPlayers;
    }

    /// <summary>
    /// Profile name, avatar, remaining free renames and blocked players, with the config read from
    /// the player.
    /// </summary>
    public sealed class oldtype_ProfileState : oldtype_IProfileInfo
    {
        private oldtype_WantedPlayer _player;
        private oldtype_ProfileConfig _config;

        [GameLogicSupport.Json.Json]
        public string Name
        {
            get;
            private set;
        }

        [GameLogicSupport.Json.Json]
        public string AvatarId
        {
            get;
            private set;
        }

        [GameLogicSupport.Json.Json]
        public int FreeRenames
        {
            get;
            private set;
        }

        [GameLogicSupport.Json.Json]
        public System.Collections.Generic.Dictionary<string, string> BlockedPlayers
        {
            get;
            private set;
        }

        /// <summary>
        /// Blocking is allowed while the count is below the cap. Example: with a cap of 50, 49
        /// entries allow one more, and 50 entries do not.
        /// </summary>
        public bool CanBlockPlayers
        {
            get
            {
                return BlockedPlayers.Count < _config.MaxBlockedPlayers;
            }
        }

        /// <summary>
        /// A null or empty id returns false without a lookup.
        /// </summary>
        public bool IsBlocked(string playerId)
        {
            return !string.IsNullOrEmpty(playerId) && BlockedPlayers.ContainsKey(playerId);
        }

        /// <summary>
        /// Free renames are used first; once none are left, renaming depends on whether RenameCost
        /// can be paid.
        /// </summary>
        public bool CanRename
        {
            get
            {
                return FreeRenames > 0 || _config.RenameCost.CanPay(_player) == OperationResult.Ok;
            }
        }

        /// <summary>
        /// On load only the player and config are bound, and the JSON properties keep their saved
        /// values; on creation the defaults below are set.
        /// </summary>
        public void Initialize(oldtype_WantedPlayer player, bool creation)
        {
            _player = player;
            _config = _player.Config.Profile;

            if (creation)
            {
                Name = "Guest";
                AvatarId = "profile_icon_02";
                BlockedPlayers = new System.Collections.Generic.Dictionary<string, string>();
                FreeRenames = _config.FreeRenames;
            }
        }

        /// <summary>
        /// Sets the name directly, with no check and no charge.
        /// </summary>
        [UsedImplicitly]
        public void UpdateName(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The name is trimmed and stored before the tutorial check, so a rename during the
        /// onboarding tutorial spends neither a free rename nor the cost, although CanRename must
        /// still hold.
        /// </summary>
        public void UpdateName(oldtype_SUpdateNameRequest request)
        {
            Fabric.Assert(CanRename, "ProfileState.cs:50");

            Name = request.Name.Trim();
            if (_player.TutorialState.CurrentTutorialType == GameLogic.Tutorials.TutorialType.Onboarding)
            {
                return;
            }

            if (FreeRenames > 0)
            {
                FreeRenames--;
            }
            else
            {
                _config.RenameCost.Consume(_player);
            }
        }

        public void UpdateAvatar(oldtype_SUpdateAvatarRequest request)
        {
            AvatarId = request.AvatarId;
        }

        /// <summary>
        /// Dictionary.Add throws if the player id is already blocked, and a blocked player's name
        /// is stored alongside the id.
        /// </summary>
        public void BlockPlayer(oldtype_SBlockPlayerRequest request)
        {
            Fabric.Assert(CanBlockPlayers, "ProfileState.cs:73");

            BlockedPlayers.Add(request.PlayerId, request.PlayerName);
        }

        /// <summary>
        /// Removing an id that is not blocked leaves the dictionary unchanged.
        /// </summary>
        public void UnblockPlayer(oldtype_SUnblockPlayerRequest request)
        {
            BlockedPlayers.Remove(request.PlayerId);
        }
    }

    /// <summary>
    /// Reports a level-up with the new level and the grant and cost collections; its EventType is
    /// LevelUp.
    /// </summary>
    public sealed class oldtype_SLevelUpEvent : oldtype_SPlayerEvent
    {
        public readonly int NewLevel;
        public readonly oldtype_ResourceCollection LevelUpGrant;
        public readonly oldtype_ResourceCollection LevelUpCost;

        public oldtype_SLevelUpEvent(int newLevel, oldtype_ResourceCollection levelUpGrant, oldtype_ResourceCollection levelUpCost)
        {
            NewLevel = newLevel;
            LevelUpGrant = levelUpGrant;
            LevelUpCost = levelUpCost;
        }

        public override GameProgressEventType EventType
        {
            get
            {
                return GameProgressEventType.LevelUp;
            }
        }
    }
}
#pragma warning restore 162
