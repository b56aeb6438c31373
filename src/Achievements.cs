/// <summary>
/// The Facebook achievement: Unlock is told whether the player is logged in.
/// </summary>
public static class Achievements
{
	public static bool FacebookUnlocked { get; private set; }

	public static void Unlock(bool loggedIn)
	{
		FacebookUnlocked |= loggedIn;
	}
}
