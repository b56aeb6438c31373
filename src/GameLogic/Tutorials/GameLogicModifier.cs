/*
 * Rule modifiers: eight make an action free, and the others allow several constructions,
 * guaranteed battle hits, or no battle item autofill.
 */
namespace GameLogic.Tutorials
{
    public enum GameLogicModifier
    {
        FreeMagicSummon,
        FreeHeroSummon,
        FreeTroopSummon,
        FreeBattle,
        FreeBattleContinue,
        FreeTraining,
        FreeCrafting,
        FreeSkipTimers,
        MultipleConstructions,
        BattleGuaranteedHit,
        DontAutoFillBattleItems
    }
}
