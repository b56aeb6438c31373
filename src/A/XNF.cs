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
        [Json] public GEI Quests;
        [Json] public DZF Battle;
        [Json] public VPF Base;
        [Json] public HII Map;
        [Json] public DFI Inventory;
        [Json] public PRI TrainingCamp;
        [Json] public QPF Barracks;
        [Json] public GCI Shop;
        [Json] public AMF CharacterLevelUp;
        [Json] public KKI TroopLevelUp;
        [Json] public HeroAscensionConfig HeroAscension;
        [Json] public int InitialGemAmount;
        [Json] public JNF Facebook;

        [VUF]
        private void Init()
        {
            Battle.LevelUp = CharacterLevelUp;
        }
    }
}
