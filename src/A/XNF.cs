using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Game logic configuration, one section per part of the game.
    /// </summary>
    public sealed class XNF
    {
        [Json] public FNF Events;
        [Json] public ProgressionConfig Progression;
        [Json] public BJI Profile;
        [Json] public HJI Missions;
        [Json] public GEI Quests;
        [Json] public DZF Battle;
        [Json] public VPF Base;
        [Json] public HII Map;
        [Json] public DFI Inventory;
        [Json] public DAI Forge;
        [Json] public PRI TrainingCamp;
        [Json] public QPF Barracks;
        [Json] public GCI Shop;
        [Json] public TimedResourceConfig PveEnergy;
        [Json] public TimedResourceConfig PvpEnergy;
        [Json] public TimedResourceConfig VideoAds;
        [Json] public GPF Alliance;
        [Json] public AMF CharacterLevelUp;
        [Json] public KKI TroopLevelUp;
        [Json] public HeroAscensionConfig HeroAscension;
        [Json] public int InitialGemAmount;
        [Json] public JNF Facebook;
        [Json] public ChatSettings Chat;

        [VUF]
        private void Init()
        {
            Map.KA(this);
            Battle.JA(this);
            Inventory.Validate(this);
            Progression.Validate(this);
            Forge.Initialize(this);
            TrainingCamp.Initialize(this);
            HeroAscension.Initialize(this);
            Quests.Initialize();
            Shop.Validate(this);
        }

        public sealed class ChatSettings
        {
            [Json] public int ChatMessageLength;
        }
    }
}
