/// <summary>
/// Values follow position, so inserting a member renumbers every member after it.
/// </summary>
public enum TutorialStepType
{
    Default,
    Story,
    Base,
    Map,
    Menu,
    Profile,
    HeroMenu,
    TeamEdit,
    ForgeMenu,
    TrainingMenu,
    PveBattle,
    OnBoardingBattle
}
