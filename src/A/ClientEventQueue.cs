using System.Collections.Generic;
using Networking.Main;

namespace A
{
	/// <summary>
	/// Client events waiting to go to the server with the next login or registration. Events stay
	/// queued until the server has acknowledged them.
	/// </summary>
	public sealed class ClientEventQueue
	{
		private static readonly ClientEventQueue _instance = new ClientEventQueue();

		private readonly List<ClientEvent> _events = new List<ClientEvent>();

		public static ClientEventQueue Instance
		{
			get { return _instance; }
		}

		public void Add( ClientEvent clientEvent )
		{
			lock ( _events )
			{
				// Events past 500 are dropped, not rotated out.
				if ( _events.Count < 500 )
				{
					_events.Add( clientEvent );
				}
			}
		}

		public List<ClientEvent> TakePending()
		{
			lock ( _events )
			{
				return new List<ClientEvent>( _events );
			}
		}

		/// <summary>
		/// Removes the first count events, the ones sent with the request just answered.
		/// </summary>
		public void Acknowledge( int count )
		{
			lock ( _events )
			{
				_events.RemoveRange( 0, System.Math.Min( count, _events.Count ) );
			}
		}
	}
}
