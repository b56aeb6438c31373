namespace Networking.Main
{
	/// <summary>
	/// Profile of another player as GetPlayerInfoRequest returns it.
	/// </summary>
	public class DetailedPlayerInfo
	{
	}
}
