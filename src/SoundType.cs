/*
 * Sound effects named by explicit, sparse integer ids, so each name keeps its number whatever the
 * declaration order. Related sounds, such as the rope-connected variants and the slot machine
 * stages, take consecutive ids, and None is 9999.
 */
using JetBrains.Annotations;

public enum SoundType {
    /// <summary>
    /// UsedImplicitly keeps JetBrains tools from flagging Applause as an unused member.
    /// </summary>
    [UsedImplicitly]
    Applause = 140,
    ArenaFound = 150,
    ArenaWhoosh = 170,
    Bumper = 250,
    BoostLoop = 251,
    Buy = 260,
    CoinCollected = 330,
    CountdownBeep = 350,
    CountdownGoBeep = 351,
    Crusher = 370,
    Death = 420,
    FinishRace = 630,
    FireworksAtmosphere = 650,
    FireworksExplosion = 651,
    HitPlatform = 850,
    Info = 1000,
    LaunchHook = 1210,
    LevelUp = 1250,
    NewLap = 1350,
    PlayerRunning = 1550,
    RopeConnectedDefault = 1750,
    RopeConnectedMale = 1751,
    RopeConnectedFemale = 1752,
    RopeConnectedArcade = 1753,
    SpeedGate = 1850,
    SpeechPop = 1851,
    SpeechInOut = 1852,
    SlotMachineStart = 1853,
    SlotMachineEnd = 1854,
    SlotMachineRolling = 1855,
    Splash = 1880,
    Tap = 1910,
    TouchGround = 1950,
    Underwater = 2050,
    XpFlying = 2250,
    None = 9999
}
