using System.Collections.Generic;
using GameLogic;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// The player's name and avatar, the free renames left and the blocked players.
    /// </summary>
    public sealed class ProfileState : DJI
    {
        private HNF _state;
        private BJI _config;

        [Json] public string Name { get; private set; }
        [Json] public string AvatarId { get; private set; }
        [Json] public int FreeRenames { get; private set; }
        [Json] public Dictionary<string, string> BlockedPlayers { get; private set; }

        /// <summary>
        /// A free rename is enough even when the rename cost could not be paid.
        /// </summary>
        public bool CA => FreeRenames > 0 || _config.RenameCost.AA(_state) == OperationResult.Ok;

        /// <summary>
        /// The limit is strict: with a maximum of 10, a tenth player may be blocked but not an
        /// eleventh.
        /// </summary>
        public bool JA => BlockedPlayers.Count < _config.MaxBlockedPlayers;

        public void Initialize(HNF state, bool isNew)
        {
            _state = state;
            _config = state.Config.Profile;

            if (isNew)
            {
                Name = "Guest";
                AvatarId = "profile_icon_02";
                BlockedPlayers = new Dictionary<string, string>();
                FreeRenames = _config.FreeRenames;
            }
        }

        /// <summary>
        /// The name is stored trimmed. Renames during the onboarding tutorial are free and keep
        /// the free renames.
        /// </summary>
        public void UpdateName(UpdateProfileNameOperation a)
        {
            XUF.GA(CA, "ProfileState.cs:50");

            Name = a.Name.Trim();
            if (_state.TutorialsState.CurrentTutorialType == TutorialType.Onboarding)
            {
                return;
            }

            if (FreeRenames > 0)
            {
                FreeRenames--;
            }
            else
            {
                _config.RenameCost.FA(_state);
            }
        }

        public void UpdateAvatar(UpdateProfileAvatarOperation a)
        {
            AvatarId = a.AvatarId;
        }

        /// <summary>
        /// The operation carries no name; the server's copy of the state fills it in.
        /// </summary>
        public void BlockPlayer(BlockPlayerOperation a)
        {
            XUF.GA(JA, "ProfileState.cs:73");

            BlockedPlayers.Add(a.AccountId, null);
        }

        /// <summary>
        /// Unblocking a player that is not blocked does nothing.
        /// </summary>
        public void UnblockPlayer(UnblockPlayerOperation a)
        {
            BlockedPlayers.Remove(a.AccountId);
        }
    }
}
