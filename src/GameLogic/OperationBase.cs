using System.Collections.Generic;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace GameLogic
{
    /// <summary>
    /// Base class for every player action sent with a hash and a time. JSON uses the type tag to
    /// choose the concrete class.
    /// </summary>
    public abstract class OperationBase
    {
        /// <summary>
        /// Tag-to-type table for deserialization. Every OperationType that can be sent needs an
        /// entry here, otherwise a serialized operation of that type cannot be read back.
        /// </summary>
        [UsedImplicitly]
        static Dictionary<object, System.Type> _typesByTag = new Dictionary<object, System.Type> {
            { OperationType.Donate, typeof(DonateOperation) },
            { OperationType.BuyResource, typeof(BuyResourceOperation) },
            { OperationType.UseRefillItem, typeof(UseRefillItemOperation) },
            { OperationType.PurchaseProduct, typeof(PurchaseProductOperation) },

            { OperationType.StartPveBattle, typeof(StartPveBattleOperation) },
            { OperationType.StartTitanBattle, typeof(StartTitanBattleOperation) },
            { OperationType.RequestOpponent, typeof(RequestOpponentOperation) },
            { OperationType.StartPvpBattle, typeof(StartPvpBattleOperation) },
            { OperationType.RematchPvpRaid, typeof(RematchPvpRaidOperation) },
            { OperationType.FinishBattle, typeof(FinishBattleOperation) },
            { OperationType.StartQuestBattle, typeof(StartQuestBattleOperation) },
            { OperationType.UpdateTeams, typeof(UpdateTeamsOperation) },
            { OperationType.LevelUpHero, typeof(LevelUpHeroOperation) },
            { OperationType.AscendHero, typeof(AscendHeroOperation) },
            { OperationType.LevelUpTroop, typeof(LevelUpTroopOperation) },

            { OperationType.CreateBuilding, typeof(CreateBuildingOperation) },
            { OperationType.UpgradeBuilding, typeof(UpgradeBuildingOperation) },
            { OperationType.SkipBuildingTimer, typeof(SkipBuildingTimerOperation) },
            { OperationType.CollectResources, typeof(CollectResourcesOperation) },
            { OperationType.AllianceChatSeen, typeof(AllianceChatSeenOperation) },

            { OperationType.StartForgeResearch, typeof(StartForgeResearchOperation) },
            { OperationType.FinishForgeResearch, typeof(FinishForgeResearchOperation) },
            { OperationType.StartForgeCrafting, typeof(StartForgeCraftingOperation) },
            { OperationType.ChangeForgeCraftingAmount, typeof(ChangeForgeCraftingAmountOperation) },
            { OperationType.SkipForgeTimer, typeof(SkipForgeTimerOperation) },
            { OperationType.CancelForgeActivity, typeof(CancelForgeActivityOperation) },

            { OperationType.StartTrainingCampResearch, typeof(StartTrainingCampResearchOperation) },
            { OperationType.FinishTrainingCampResearch, typeof(FinishTrainingCampResearchOperation) },
            { OperationType.StartTrainingCampTraining, typeof(StartTrainingCampTrainingOperation) },
            { OperationType.ChangeTrainingCampTrainingAmount, typeof(ChangeTrainingCampTrainingAmountOperation) },
            { OperationType.SkipTrainingCampTimer, typeof(SkipTrainingCampTimerOperation) },
            { OperationType.CancelTrainingCampActivity, typeof(CancelTrainingCampActivityOperation) },

            { OperationType.UpdateProfileName, typeof(UpdateProfileNameOperation) },
            { OperationType.UpdateProfileAvatar, typeof(UpdateProfileAvatarOperation) },
            { OperationType.BlockPlayer, typeof(BlockPlayerOperation) },
            { OperationType.UnblockPlayer, typeof(UnblockPlayerOperation) },

            { OperationType.CollectMissionRewards, typeof(CollectMissionRewardsOperation) },
            { OperationType.CollectWantedMissionRewards, typeof(CollectWantedMissionRewardsOperation) },

            { OperationType.UpdateActiveTutorialStep, typeof(UpdateActiveTutorialStepOperation) },
            { OperationType.StartTutorialFlow, typeof(StartTutorialFlowOperation) },
            { OperationType.StartProvinceStory, typeof(StartProvinceStoryOperation) },
            { OperationType.CompleteSimpleTutorial, typeof(CompleteSimpleTutorialOperation) },

            { OperationType.PlayFreeLottery, typeof(PlayFreeLotteryOperation) },
            { OperationType.CollectWatchtowerResources, typeof(CollectWatchtowerResourcesOperation) },
            { OperationType.ResetPromoTimer, typeof(ResetPromoTimerOperation) },
            { OperationType.ApplyPendingOperations, typeof(ApplyPendingOperations) },

            { OperationType.ReadMail, typeof(ReadMailOperation) },
            { OperationType.ApplyMail, typeof(ApplyMailOperation) },
            { OperationType.DeleteMail, typeof(DeleteMailOperation) },

            { OperationType.StartLimitedOffer, typeof(StartLimitedOfferOperation) },
            { OperationType.MarkRotatingProductsAsSeen, typeof(MarkRotatingProductsAsSeenOperation) },
            { OperationType.ViewVideoAd, typeof(ViewVideoAdOperation) },

            { OperationType.StartQuestLine, typeof(StartQuestLineOperation) },
            { OperationType.ConcludeQuestLine, typeof(ConcludeQuestLineOperation) },
            { OperationType.RemoveOldQuestLines, typeof(RemoveOldQuestLinesOperation) },

            { OperationType.RelocateBuilding, typeof(RelocateBuildingOperation) },

            { OperationType.SkipWantedMissionCooldown, typeof(SkipWantedMissionCooldownOperation) },
            { OperationType.ConvertToAdvancedBuilding, typeof(ConvertToAdvancedBuildingOperation) },
            { OperationType.ConvertFromAdvancedBuilding, typeof(ConvertFromAdvancedBuildingOperation) },

            { OperationType.ChangeHeroFavoriteStatus, typeof(ChangeHeroFavoriteStatusOperation) },
        };

        /// <summary>
        /// Marked Preserve so the field survives stripping, because it is reached only through
        /// serialization.
        /// </summary>
        [Json, Preserve] public int Hash;
        [Json, Preserve] public long Time;

        /// <summary>
        /// Serialized as the tag that selects a type from _typesByTag.
        /// </summary>
        [Json(TypeTag = true)]
        public abstract OperationType OperationType { get; }

        protected OperationBase()
        {
        }

        /// <summary>
        /// Static accessor for the hash, usable as a method group where a delegate is expected.
        /// </summary>
        public static int GetHash(OperationBase operation)
        {
            return operation.Hash;
        }

        public override string ToString()
        {
            return OperationType.ToString();
        }
    }
}
