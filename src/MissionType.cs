/// <summary>
/// Kinds of mission goal, numbered implicitly from 0 in declaration order.
/// </summary>
public enum MissionType {
    FinishRaces,
    WinStreak,
    ConnectRopes,
    TravelDistance,
    WinRacesWithDifferentCharacters,
    CollectCoins,
    UnlockTier,
    UnlockCharacters,
    WinRacesWithCharacter
}
