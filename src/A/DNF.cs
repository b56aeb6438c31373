using System.Collections.Generic;
using GameLogic;
using GameLogic.Inbox;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Base of every player operation sent to the server with a hash and a time. The JSON type tag
    /// picks the concrete class from _typesByTag.
    /// </summary>
    public abstract class DNF
    {
        [UsedImplicitly]
        static Dictionary<object, System.Type> _typesByTag = new Dictionary<object, System.Type> {
            { OperationType.BuyResource, typeof(FCI) },
            { OperationType.PurchaseProduct, typeof(ICI) },
            { OperationType.PlayFreeLottery, typeof(PlayFreeLotteryOperation) },
            { OperationType.ResetPromoTimer, typeof(ResetPromoTimerOperation) },
            { OperationType.StartLimitedOffer, typeof(CCI) },
            { OperationType.MarkRotatingProductsAsSeen, typeof(MarkRotatingProductsAsSeenOperation) },
            { OperationType.UpdateActiveTutorialStep, typeof(UpdateActiveTutorialStepOperation) },
            { OperationType.StartTutorialFlow, typeof(StartTutorialFlowOperation) },
            { OperationType.StartProvinceStory, typeof(StartProvinceStoryOperation) },
            { OperationType.CompleteSimpleTutorial, typeof(CompleteSimpleTutorialOperation) },
            { OperationType.StartPveBattle, typeof(LVF) },
            { OperationType.StartTitanBattle, typeof(QVF) },
            { OperationType.RematchPvpRaid, typeof(PVF) },
            { OperationType.RequestOpponent, typeof(NVF) },
            { OperationType.StartPvpBattle, typeof(ZVF) },
            { OperationType.FinishBattle, typeof(VVF) },
            { OperationType.StartQuestBattle, typeof(DVF) },
            { OperationType.UpdateTeams, typeof(BVF) },
            { OperationType.LevelUpHero, typeof(MVF) },
            { OperationType.AscendHero, typeof(KBF) },
            { OperationType.LevelUpTroop, typeof(ABF) },
            { OperationType.ChangeHeroFavoriteStatus, typeof(FBF) },
            { OperationType.CreateBuilding, typeof(GZF) },
            { OperationType.UpgradeBuilding, typeof(YZF) },
            { OperationType.SkipBuildingTimer, typeof(SZF) },
            { OperationType.CollectResources, typeof(WZF) },
            { OperationType.RelocateBuilding, typeof(UZF) },
            { OperationType.ConvertToAdvancedBuilding, typeof(OZF) },
            { OperationType.ConvertFromAdvancedBuilding, typeof(XZF) },
            { OperationType.StartQuestLine, typeof(StartQuestLineOperation) },
            { OperationType.ConcludeQuestLine, typeof(ConcludeQuestLineOperation) },
            { OperationType.RemoveOldQuestLines, typeof(RemoveOldQuestLinesOperation) },
            { OperationType.UseRefillItem, typeof(UseRefillItemOperation) },
            { OperationType.UpdateProfileName, typeof(UpdateProfileNameOperation) },
            { OperationType.UpdateProfileAvatar, typeof(UpdateProfileAvatarOperation) },
            { OperationType.BlockPlayer, typeof(BlockPlayerOperation) },
            { OperationType.UnblockPlayer, typeof(UnblockPlayerOperation) },
            { OperationType.StartForgeResearch, typeof(StartForgeResearchOperation) },
            { OperationType.FinishForgeResearch, typeof(FinishForgeResearchOperation) },
            { OperationType.StartForgeCrafting, typeof(StartForgeCraftingOperation) },
            { OperationType.ChangeForgeCraftingAmount, typeof(ChangeForgeCraftingAmountOperation) },
            { OperationType.SkipForgeTimer, typeof(SkipForgeTimerOperation) },
            { OperationType.CancelForgeActivity, typeof(CancelForgeActivityOperation) },
            { OperationType.StartTrainingCampResearch, typeof(URI) },
            { OperationType.FinishTrainingCampResearch, typeof(ORI) },
            { OperationType.StartTrainingCampTraining, typeof(XRI) },
            { OperationType.ChangeTrainingCampTrainingAmount, typeof(LRI) },
            { OperationType.SkipTrainingCampTimer, typeof(QRI) },
            { OperationType.CancelTrainingCampActivity, typeof(DRI) },
            { OperationType.CollectMissionRewards, typeof(CollectMissionRewardsOperation) },
            { OperationType.CollectWantedMissionRewards, typeof(CollectWantedMissionRewardsOperation) },
            { OperationType.SkipWantedMissionCooldown, typeof(SkipWantedMissionCooldownOperation) },
            { OperationType.ViewVideoAd, typeof(ViewVideoAdOperation) },
            { OperationType.ApplyPendingOperations, typeof(ApplyPendingOperationsOperation) },
            { OperationType.ReadMail, typeof(TFI) },
            { OperationType.ApplyMail, typeof(UFI) },
            { OperationType.DeleteMail, typeof(OFI) },
            { OperationType.AllianceChatSeen, typeof(XPF) },
        };

        [Json, PUF] public int Hash;
        [Json, PUF] public long Time;

        /// <summary>
        /// Serialized as the tag that selects a type from _typesByTag.
        /// </summary>
        [Json(TypeTag = true)]
        public abstract OperationType OperationType { get; }

        /// <summary>
        /// The hash as a method group, for the operation track.
        /// </summary>
        public static int JA(DNF a)
        {
            return a.Hash;
        }
    }
}
