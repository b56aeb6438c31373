/*
 * The root of the game logic configuration, with one Json field per section plus the starting gem
 * amount. Init, marked with VUF, passes the whole configuration to the sections that set
 * themselves up against it, and initializes the quests without it.
 */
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
        [Json] public QuestConfig Quests;
        [Json] public BattleConfiguration Battle;
        [Json] public VPF Base;
        [Json] public MapConfiguration Map;
        [Json] public Inventory Inventory;
        [Json] public DAI Forge;
        [Json] public TrainingCampConfiguration TrainingCamp;
        [Json] public QPF Barracks;
        [Json] public ShopConfig Shop;
        [Json] public TimedResourceConfig PveEnergy;
        [Json] public TimedResourceConfig PvpEnergy;
        [Json] public TimedResourceConfig VideoAds;
        [Json] public AllianceConfig Alliance;
        [Json] public AMF CharacterLevelUp;
        [Json] public TroopLevelConfiguration TroopLevelUp;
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

        /// <summary>
        /// A nested section whose single Json field is the chat message length.
        /// </summary>
        public sealed class ChatSettings
        {
            [Json] public int ChatMessageLength;
        }
    }
}
