/*
 * Abstract base for client operations. It holds the hash and time shared by every operation and a
 * table that maps each OperationType tag to its concrete class. Subclasses report a fixed tag
 * through the OperationType property. JSON marks that property as the type tag, and the table's
 * keys are the same OperationType values. Adding an operation class means giving it a tag and
 * adding that tag and class to the table; no shown code adds entries at run time.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Inbox;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    public abstract class OperationBase
    {
        /// <summary>
        /// Keys are boxed OperationType values. A collection initializer calls Add, so a repeated
        /// key throws when the static field is initialized, which surfaces as a
        /// TypeInitializationException on first use of OperationBase. JetBrains' UsedImplicitly
        /// marks the field as used without a direct reference, so inspection tools do not flag it.
        /// </summary>
        [UsedImplicitly]
        static Dictionary<object, System.Type> _typesByTag = new Dictionary<object, System.Type> {
            { OperationType.BuyResource, typeof(BuyResourceOperation) },
            { OperationType.UseRefillItem, typeof(UseRefillItemOperation) },
            { OperationType.PurchaseProduct, typeof(PurchaseProductOperation) },

            { OperationType.StartPveBattle, typeof(LVF) },
            { OperationType.StartTitanBattle, typeof(QVF) },
            { OperationType.RequestOpponent, typeof(NVF) },
            { OperationType.StartPvpBattle, typeof(ZVF) },
            { OperationType.RematchPvpRaid, typeof(PVF) },
            { OperationType.FinishBattle, typeof(VVF) },
            { OperationType.StartQuestBattle, typeof(DVF) },
            { OperationType.UpdateTeams, typeof(BVF) },
            { OperationType.LevelUpHero, typeof(MVF) },
            { OperationType.AscendHero, typeof(KBF) },
            { OperationType.LevelUpTroop, typeof(ABF) },

            { OperationType.CreateBuilding, typeof(CreateBuildingOperation) },
            { OperationType.UpgradeBuilding, typeof(UpgradeBuildingOperation) },
            { OperationType.SkipBuildingTimer, typeof(SkipBuildingTimerOperation) },
            { OperationType.CollectResources, typeof(CollectResourcesOperation) },
            { OperationType.AllianceChatSeen, typeof(XPF) },

            { OperationType.StartForgeResearch, typeof(StartForgeResearchOperation) },
            { OperationType.FinishForgeResearch, typeof(FinishForgeResearchOperation) },
            { OperationType.StartForgeCrafting, typeof(StartForgeCraftingOperation) },
            { OperationType.ChangeForgeCraftingAmount, typeof(ChangeForgeCraftingAmountOperation) },
            { OperationType.SkipForgeTimer, typeof(SkipForgeTimerOperation) },
            { OperationType.CancelForgeActivity, typeof(CancelForgeActivityOperation) },

            { OperationType.StartTrainingCampResearch, typeof(TrainingCampStartResearchOperation) },
            { OperationType.FinishTrainingCampResearch, typeof(TrainingCampCollectResearchOperation) },
            { OperationType.StartTrainingCampTraining, typeof(TrainingCampStartTrainingOperation) },
            { OperationType.ChangeTrainingCampTrainingAmount, typeof(TrainingCampChangeTrainingAmountOperation) },
            { OperationType.SkipTrainingCampTimer, typeof(TrainingCampSkipTimerOperation) },
            { OperationType.CancelTrainingCampActivity, typeof(TrainingCampCancelActivityOperation) },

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
            { OperationType.ResetPromoTimer, typeof(ResetPromoTimerOperation) },
            { OperationType.ApplyPendingOperations, typeof(ApplyPendingOperationsOperation) },

            { OperationType.ReadMail, typeof(ReadMail) },
            { OperationType.ApplyMail, typeof(ApplyMail) },
            { OperationType.DeleteMail, typeof(DeleteMail) },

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

            { OperationType.ChangeHeroFavoriteStatus, typeof(FBF) },
            { OperationType.Donate, typeof(DonateOperation) },
            { OperationType.CollectWatchtowerResources, typeof(GameLogicSupport.Operations.CollectWatchtowerResourcesOperation) },
        };

        /// <summary>
        /// OperationBase itself never assigns Hash or Time; both start at zero on a new instance.
        /// </summary>
        [Json, PUF] public int Hash;
        [Json, PUF] public long Time;

        /// <summary>
        /// Each subclass returns one constant here, which is also its key in _typesByTag.
        /// </summary>
        [Json(TypeTag = true)]
        public abstract OperationType OperationType { get; }

        protected OperationBase()
        {
        }

        /// <summary>
        /// Static accessor for Hash; a null argument throws NullReferenceException.
        /// </summary>
        public static int JA(OperationBase operation)
        {
            return operation.Hash;
        }

        /// <summary>
        /// Returns the enum name, for example "Donate" for DonateOperation, and subclasses such as
        /// ApplyPendingOperationsOperation build on it.
        /// </summary>
        public override string ToString()
        {
            return OperationType.ToString();
        }
    }
}
