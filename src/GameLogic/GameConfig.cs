/*
 * Root of the game configuration, read from JSON, with one field per subsystem. After reading, the
 * Validator-marked Init links the subsystems to each other and then runs their first state
 * updates. A config flagged IsDefault skips all of that.
 */
using GameLogicSupport.Json;

namespace GameLogic
{
    public sealed class GameConfig
    {
        [Json] public Events.EventSystem Events;
        [Json] public GameProgress Progression;
        [Json] public PlayerProfile Profile;
        [Json] public MissionSystem Missions;
        [Json] public Quests.QuestSystem Quests;
        [Json] public Battle.BattleSystem Battle;
        [Json] public Buildings.GameMap Base;
        [Json] public Map.WorldMap Map;
        [Json] public Inventory.InventoryProgress Inventory;
        [Json] public Smithy.Forge Forge;
        [Json] public TrainingCamp.TrainingCamp TrainingCamp;
        [Json] public Troops.Barracks Barracks;
        [Json] public Buildings.Watchtower.WatchtowerProgress Watchtower;
        [Json] public Shop.ShopSystem Shop;
        [Json] public Client.AllianceConfig Alliance;
        [Json] public TimedResourceConfig PveEnergy;
        [Json] public TimedResourceConfig PvpEnergy;
        [Json] public TimedResourceConfig VideoAds;
        [Json] public CharacterLevels CharacterLevelUp;
        [Json] public TroopLevelUpConfig TroopLevelUp;
        [Json] public HeroAscensionConfig HeroAscension;
        [Json] public int InitialGemAmount;
        [Json] public ChatConfig Chat;
        [Json] public FacebookProfileProgress Facebook;
        /// <summary>
        /// Optional and false when missing; when true, Init returns before any linking.
        /// </summary>
        [Json(Optional = true)] public bool IsDefault;

        /// <summary>
        /// Map.Init runs before Map's own link step. Forge receives the already linked Inventory
        /// rather than the whole config. The four update calls come after every link step, so they
        /// run against a fully linked config.
        /// </summary>
        [Validator]
        public void Init()
        {
            if (IsDefault) {
                return;
            }

            Map.Init();
            Map.InitDataLinks(this);
            Battle.InitDataLinks(this);
            Inventory.InitDataLinks(this);
            Forge.InitDataLinks(Inventory);
            TrainingCamp.InitDataLinks(this);
            HeroAscension.InitDataLinks(this);
            Progression.InitDataLinks(this);
            Shop.InitDataLinks(this);
            Barracks.InitDataLinks(this);
            Quests.StartAvailableQuestLines();
            Missions.UpdateMissions();
            Events.UpdatePveEventAvailability();
            Battle.UpdateFtueQuest();
        }
    }
}
