using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Read-only view of the player's profile: name, avatar, renames and blocked players.
    /// </summary>
    public interface DJI
    {
        string Name { get; }

        string AvatarId { get; }

        int FreeRenames { get; }

        /// <summary>
        /// Whether a rename is possible now: a free rename is left or the rename cost can be paid.
        /// </summary>
        bool CA { get; }

        /// <summary>
        /// Whether one more player can be blocked without passing the limit.
        /// </summary>
        bool JA { get; }

        /// <summary>
        /// Blocked players, id to name.
        /// </summary>
        Dictionary<string, string> BlockedPlayers { get; }
    }
}
