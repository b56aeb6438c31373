using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Public overview of a player: who it is and how strong its defense is.
    /// </summary>
    public class VNF
    {
        [Json] public string Id;
        [Json] public string Name;
        [Json] public string AvatarId;
        [Json] public int XpLevel;
        [Json] public int Trophies;
        [Json] public int DefenseTeamPower;

        [UsedImplicitly]
        public VNF()
        {
        }

        public VNF(string id, string name, string avatarId, int xpLevel, int trophies, int defenseTeamPower)
        {
            Id = id;
            Name = name;
            AvatarId = avatarId;
            XpLevel = xpLevel;
            Trophies = trophies;
            DefenseTeamPower = defenseTeamPower;
        }
    }
}
