/*
 * Guided tutorials by area, with None as the default value.
 */
namespace GameLogic.Tutorials
{
    public enum TutorialType
    {
        None,
        Onboarding,
        Forge,
        TrainingCamp,
        BattleItems,
        Troops,
        ProvinceStory
    }
}
