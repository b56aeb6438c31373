using UnityEngine;


#region enums

namespace Prime31
{
	/// <summary>
	/// identifies the game's status in the waiting room and when starting, ending or pausing the game
	/// </summary>
	public enum GPGRoomUpdateStatus : int
	{
		/// <summary>
		/// Success!
		/// </summary>
		STATUS_OK = 0,

		/// <summary>
		/// There was a problem connecting. Automatching may be able to automatically reconnect under the hood,
		/// so consider a temporary "silent" connection failure before telling the user there was a problem
		/// </summary>
		STATUS_CLIENT_RECONNECT_REQUIRED = 2,

		/// <summary>
		/// A persistent connection quality issue (eg: network is bad) has disconnected you from ALL peers in the game
		/// </summary>
		STATUS_REAL_TIME_CONNECTION_FAILED = 7000,

		/// <summary>
		/// Multiplayer is turned off in the GooglePlayGames settings file
		/// </summary>
		STATUS_MULTIPLAYER_DISABLED = 6003,

		/// <summary>
		/// An unknown error has made it impossible for you to complete, and is no longer retryable behind the scenes. Consider this turn based match "dead", but the player should be able to at least continue playing the match rather than blocking them.
		/// </summary>
		STATUS_INTERNAL_ERROR = 1,

		/// <summary>
		/// DEPRECATED - can be safely ignored
		/// </summary>
		STATUS_IOS_DOESNT_HAVE_THIS = 666
	}
}

#endregion
