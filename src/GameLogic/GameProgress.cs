/*
 * Holds a player's whole game state and is the single entry point through which that state
 * changes. A new profile is built by the three-argument constructor, which creates every sub-state
 * and then runs ApplyConfigChanges; the parameterless constructor leaves everything null for the
 * [Json] members to fill. Gameplay then proceeds through ApplyOperation, which dispatches each
 * operation to the owning sub-state, and ApplyTime, which moves the clock and ticks the timed
 * sub-states. The sub-states receive this object and call back into its Apply… reward methods.
 * Those methods clamp resources and queue GameProgressEvent records, which a caller drains with
 * PopEvents.
 */
using GameLogicSupport.Json;
using LoveCraftStrategyGame.Battle;
using P31RestKit;
using ScheduledEvents;
using System.Collections.Generic;

namespace GameLogic
{
    /// <summary>
    /// Most sub-states are exposed twice: once through an interface property and once as the
    /// concrete type, which the operation dispatch below calls into.
    /// </summary>
    public sealed class GameProgress : IGameProgress
    {
        /// <summary>
        /// Pending events that have not been drained yet. This is the only state field without
        /// [Json]; PopEvents swaps it for a fresh list.
        /// </summary>
        private List<GameProgressEvent> _events = new List<GameProgressEvent>();
        [Json] private ProfileState _profileState;
        [Json] private BattlingLogic _battlingLogic;
        [Json] private BaseState _baseState;
        [Json] private MapState _mapState;
        [Json] private ShopState _shop;
        [Json] private TimedResourceState _pveEnergy;
        [Json] private TimedResourceState _pvpEnergy;
        [Json] private TimedResourceState _allianceEnergy;
        [Json] private TimedResourceState _videoAds;
        [Json] private InboxState _inboxState;
        [Json] private RaidsHistory _raidsHistory;
        /// <summary>
        /// Counter behind GetUniqueId. ApplyConfigChanges never sets it, so a new progress hands
        /// out ids starting at 0.
        /// </summary>
        [Json] private long _nextUniqueId;

        /// <summary>
        /// Leaves Config, the counters and every sub-state unset. The [Json] members must be filled
        /// before any other call, because every method here dereferences them.
        /// </summary>
        public GameProgress() { }

        /// <summary>
        /// Time and StartTime both start at serverTime, so Age begins at 0. ApplyConfigChanges with
        /// isNew true then builds all sub-states and runs the first ApplyTime.
        /// </summary>
        public GameProgress(GameConfig config, long serverTime, Random random)
        {
            Time = serverTime;
            StartTime = serverTime;
            Random = random;
            ApplyConfigChanges(config, isNew: true);
        }

        /// <summary>
        /// Not marked [Json]. After the parameterless constructor, it stays null until
        /// ApplyConfigChanges assigns it.
        /// </summary>
        public GameConfig Config { get; private set; }

        [Json] public long Time { get; private set; }
        [Json] public long StartTime { get; private set; }
        [Json] public Random Random { get; private set; }
        [Json] public int Gems { get; private set; }
        [Json] public int Food { get; private set; }
        [Json] public int Iron { get; private set; }
        [Json] public int Recruits { get; private set; }
        /// <summary>
        /// Starts at -1 for a new progress, as set in ApplyConfigChanges.
        /// </summary>
        [Json(IgnoreInHash = true)] public int Trophies { get; private set; }
        [Json] public long LastAllianceChatSeenTime { get; private set; }

        public IProfileState Profile => _profileState;
        [Pure] public ProfileState ProfileState => _profileState;

        [Json] public ProgressionState ProgressionState { get; private set; }
        public IProgressionState Progression => ProgressionState;

        [Json(IgnoreInHash = true)] public PlayerStatisticsState PlayerStatisticsState { get; private set; }
        public IPlayerStatisticsState Statistics => PlayerStatisticsState;

        [Json] public TutorialsState TutorialsState { get; private set; }
        public ITutorialsState Tutorials => TutorialsState;

        public IBattlingLogic IBattling => _battlingLogic;
        public BattlingLogic BattlingLogic => _battlingLogic;

        public IBaseState BaseState => _baseState;
        public IMapState MapState => _mapState;

        [Json] public ForgeState Forges { get; private set; }
        public IForgeState IForge => Forges;

        [Json] public TrainingCampState TrainingCamps { get; private set; }
        public ITrainingCampState ITrainingCamp => TrainingCamps;

        [Json] public HeroesState HeroesState { get; private set; }
        public IHeroesState IHeroes => HeroesState;

        public IShopState IShop => _shop;
        public ShopState ShopState => _shop;

        [Json] public InventoryState InventoryState { get; private set; }
        public IInventoryState IInventory => InventoryState;

        [Json] public MissionsState MissionsState { get; private set; }
        public IMissionsState IMissions => MissionsState;

        [Json] public QuestState QuestsState { get; private set; }
        public IQuestState IQuests => QuestsState;

        public ITimedResourceState PveEnergyState => _pveEnergy;
        public ITimedResourceState PvpEnergyState => _pvpEnergy;
        public ITimedResourceState AllianceEnergyState => _allianceEnergy;
        public ITimedResourceState VideoAdsState => _videoAds;
        public IInboxState InboxState => _inboxState;
        public IRaidsHistory IRaids => _raidsHistory;
        public RaidsHistory RaidsHistory => _raidsHistory;

        /// <summary>
        /// Worked out again on every read from Config and the current Time, so it changes as soon
        /// as ApplyTime moves the clock.
        /// </summary>
        public PassedEvent ActiveEvent => Config.Events.GetActiveEvent(Time);
        public PassedEvent SaleEvent => Config.Events.GetSaleEvent(Time);
        /// <summary>
        /// Seconds since StartTime, assuming both values use the same unit. For example, StartTime
        /// 1000 and Time 1600 give 600.
        /// </summary>
        public long Age => Time - StartTime;

        /// <summary>
        /// Uses the current OS time and a Random seeded with 0, so every initial progress starts
        /// from the same seed.
        /// </summary>
        public static GameProgress CreateInitial(ResourcesConfig resources)
        {
            return new GameProgress(resources.Config, OsTime.UtcNowUnixSeconds, Random.FromSeed(0));
        }

        /// <summary>
        /// A zero amount returns before anything happens, so no XpChangeEvent is queued for it.
        /// </summary>
        public void ApplyMissionXpReward(int amount)
        {
            if (amount == 0)
            {
                return;
            }

            ProgressionState.AddXp(amount);
            _events.Add(new XpChangeEvent(amount));
        }

        /// <summary>
        /// Unlike the food, iron and recruit rewards, gems have no cap. The event carries both the
        /// amount added and the new total.
        /// </summary>
        public void ApplyMissionGemReward(int amount)
        {
            if (amount == 0)
            {
                return;
            }

            Gems += amount;
            debug.assert(Gems >= 0);
            _events.Add(new GemAmountChangedEvent(amount, Gems));
        }

        /// <summary>
        /// Adds food up to the base's food cap, and the event and missions receive the amount
        /// actually applied, not the amount asked for. For example, with Food 900, a cap of 1000
        /// and an amount of 250, Food becomes 1000 and delta is 100. A negative amount is only
        /// limited by the cap from above.
        /// </summary>
        public void ApplyMissionFoodReward(int amount, bool silently = false)
        {
            if (amount == 0)
            {
                return;
            }

            var oldFood = Food;
            Food = System.Math.Min(Food + amount, _baseState.GetResourceCap(ResourceType.Food));
            debug.assert(Food >= 0);
            var delta = Food - oldFood;
            _events.Add(new FoodAmountChangedEvent(delta, Food));
            // Passing silently true records the change but keeps it out of mission progress.
            // ModifyPlayerResourceAmount and ApplyDonate always pass false.
            if (!silently)
            {
                MissionsState.OnBaseResourceReceived(new PlayerResource(ResourceType.Food, delta));
            }
        }

        /// <summary>
        /// Works like the food reward, using the iron cap. For example, with Iron 50, a cap of 500
        /// and an amount of 1000, Iron becomes 500 and delta is 450.
        /// </summary>
        public void ApplyMissionIronReward(int amount, bool silently = false)
        {
            if (amount == 0)
            {
                return;
            }

            var oldIron = Iron;
            Iron = System.Math.Min(Iron + amount, _baseState.GetResourceCap(ResourceType.Iron));
            debug.assert(Iron >= 0);
            var delta = Iron - oldIron;
            _events.Add(new IronAmountChangedEvent(delta, Iron));
            if (!silently)
            {
                MissionsState.OnBaseResourceReceived(new PlayerResource(ResourceType.Iron, delta));
            }
        }

        /// <summary>
        /// Works like the food reward, using the recruits cap. The event and the missions notice
        /// both use the clamped delta.
        /// </summary>
        public void ApplyMissionRecruitReward(int amount, bool silently = false)
        {
            if (amount == 0)
            {
                return;
            }

            var oldRecruits = Recruits;
            Recruits = System.Math.Min(Recruits + amount, _baseState.GetResourceCap(ResourceType.Recruits));
            debug.assert(Recruits >= 0);
            var delta = Recruits - oldRecruits;
            _events.Add(new RecruitAmountChangedEvent(delta, Recruits));
            if (!silently)
            {
                MissionsState.OnBaseResourceReceived(new PlayerResource(ResourceType.Recruits, delta));
            }
        }

        /// <summary>
        /// Zero is skipped. Unlike the resource rewards, no event is queued here; any follow-up is
        /// left to the timed-resource state.
        /// </summary>
        public void ApplyPveEnergyReward(int amount)
        {
            if (amount == 0)
            {
                return;
            }

            _pveEnergy.AddAmount(amount);
        }

        public void ApplyPvpEnergyReward(int amount)
        {
            if (amount == 0)
            {
                return;
            }

            _pvpEnergy.AddAmount(amount);
        }

        public void ApplyAllianceEnergyReward(int amount)
        {
            if (amount == 0)
            {
                return;
            }

            _allianceEnergy.AddAmount(amount);
        }

        /// <summary>
        /// Takes one unit from the video-ad timed resource with no zero check. It then queues the
        /// shop's current free-product count, which is read after the decrement.
        /// </summary>
        public void ApplyVideoAdWatch()
        {
            _videoAds.AddAmount(-1);
            _events.Add(new NumberOfFreeProductsChangedEvent(_shop.GetNumberOfFreeProducts()));
        }

        /// <summary>
        /// Unlike the other rewards, there is no zero guard. The event and the statistics update
        /// run even when the amount is 0, and statistics always receive the new total, not the
        /// delta.
        /// </summary>
        public void ApplyMissionTrophyReward(int amount)
        {
            Trophies += amount;
            debug.assert(Trophies >= 0);
            _events.Add(new TrophyAmountChangedEvent(amount, Trophies));
            PlayerStatisticsState.UpdateTrophies(Trophies);
        }

        /// <summary>
        /// Zero amounts are skipped. The item id is passed to the inventory unchanged.
        /// </summary>
        public void ApplyMissionItemReward(string itemId, int amount)
        {
            if (amount == 0)
            {
                return;
            }

            InventoryState.AddAmount(itemId, amount);
        }

        /// <summary>
        /// Only the three base resources are stored here. Any other ResourceType reads as 0.
        /// </summary>
        public int GetPlayerResourceAmount(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.Food: return Food;
                case ResourceType.Iron: return Iron;
                case ResourceType.Recruits: return Recruits;
                default: return 0;
            }
        }

        /// <summary>
        /// Goes through the non-silent reward methods, so the change is capped, an event is queued
        /// and missions are told. Types other than the three base resources are ignored.
        /// </summary>
        public void ModifyPlayerResourceAmount(ResourceType type, int amount)
        {
            switch (type)
            {
                case ResourceType.Food: ApplyMissionFoodReward(amount); break;
                case ResourceType.Iron: ApplyMissionIronReward(amount); break;
                case ResourceType.Recruits: ApplyMissionRecruitReward(amount); break;
            }
        }

        /// <summary>
        /// The map state is updated before the battle handler is told. The null-conditional call
        /// lets this run when no map battle handler is active.
        /// </summary>
        public void ApplyMapLevelFailed(GameLogic.Map.LevelId id)
        {
            _mapState.LevelFailed(id);
            var eventHandler = BattlingLogic.GetCurrentMapEventHandler();
            eventHandler?.OnMapBattleFinished();
        }

        /// <summary>
        /// Same order as ApplyMapLevelFailed: mark the level first, then notify the current map
        /// event handler if there is one.
        /// </summary>
        public void ApplyMapLevelCompleted(GameLogic.Map.LevelId id)
        {
            _mapState.LevelCompleted(id);
            var eventHandler = BattlingLogic.GetCurrentMapEventHandler();
            eventHandler?.OnMapBattleFinished();
        }

        /// <summary>
        /// With isNew true, this sets the starting amounts and replaces every sub-state with a
        /// fresh instance. With isNew false, it keeps the existing sub-states, which must already
        /// be present (from the [Json] members), and re-applies the new config to each one.
        /// </summary>
        public void ApplyConfigChanges(GameConfig config, bool isNew = false)
        {
            if (isNew)
            {
                Gems = config.InitialGemAmount;
                Food = config.Base.InitialFoodAmount;
                Iron = config.Base.InitialIronAmount;
                Recruits = config.Base.InitialRecruitsAmount;
                Trophies = -1;

                _battlingLogic = new BattlingLogic();
                _profileState = new ProfileState();
                ProgressionState = new ProgressionState();
                PlayerStatisticsState = new PlayerStatisticsState();
                TutorialsState = new TutorialsState();
                _shop = new ShopState();
                _baseState = new BaseState();
                _mapState = new MapState();
                Forges = new ForgeState();
                TrainingCamps = new TrainingCampState();
                HeroesState = new HeroesState();
                InventoryState = new InventoryState();
                MissionsState = new MissionsState();
                QuestsState = new QuestState();
                _pveEnergy = new TimedResourceState();
                _pvpEnergy = new TimedResourceState();
                _allianceEnergy = new TimedResourceState();
                _videoAds = new TimedResourceState();
                _inboxState = new InboxState();
                _raidsHistory = new RaidsHistory();
            }

            // Assigned before the sub-state calls. This way the Config.PveEnergy,
            // Config.PvpEnergy, Config.Alliance and Config.VideoAds reads below see the new
            // config.
            Config = config;

            _battlingLogic.ApplyConfigChanges(this, isNew);
            _shop.ApplyConfigChanges(this, isNew);
            _profileState.ApplyConfigChanges(this, isNew);
            ProgressionState.ApplyConfigChanges(this, isNew);
            PlayerStatisticsState.ApplyConfigChanges(this, isNew);
            HeroesState.ApplyConfigChanges(this, isNew);
            // Forges and training camps receive the base state directly, and they run before the
            // base state's own ApplyConfigChanges call.
            Forges.ApplyConfigChanges(this, _baseState, isNew);
            TrainingCamps.ApplyConfigChanges(this, _baseState, isNew);
            _baseState.ApplyConfigChanges(this, isNew);
            _mapState.ApplyConfigChanges(this, isNew);
            _inboxState.ApplyConfigChanges(this, isNew);
            _raidsHistory.ApplyConfigChanges(isNew);
            InventoryState.ApplyConfigChanges(this, isNew);
            MissionsState.ApplyConfigChanges(this, isNew);
            TutorialsState.ApplyConfigChanges(this, isNew);
            QuestsState.ApplyConfigChanges(this, isNew);
            _pveEnergy.ApplyConfigChanges(TimedResourceType.PveEnergy, this, Config.PveEnergy, isNew);
            _pvpEnergy.ApplyConfigChanges(TimedResourceType.PvpEnergy, this, Config.PvpEnergy, isNew);
            _allianceEnergy.ApplyConfigChanges(TimedResourceType.AllianceEnergy, this, Config.Alliance.AllianceEnergy, isNew);
            _videoAds.ApplyConfigChanges(TimedResourceType.VideoAds, this, Config.VideoAds, isNew);

            // Only a new progress gets an initial tick at its own start time. A config reload on
            // an existing progress leaves the clock and timers alone.
            if (isNew)
            {
                ApplyTime(Time);
            }
        }

        /// <summary>
        /// The updates below take no time argument, so Time is set first. The sequence runs in
        /// order: finish buildings whose timers are done, refresh the four timed resources, then
        /// update the shop and missions.
        /// </summary>
        public void ApplyTime(long time)
        {
            Time = time;
            _baseState.FinishFinishableBuildings();
            _pveEnergy.Update();
            _pvpEnergy.Update();
            _allianceEnergy.Update();
            _videoAds.Update();
            _shop.Update();
            MissionsState.Update();
        }

        /// <summary>
        /// The tutorial and statistics updates run after every operation, whatever its result, and
        /// they see the undrained event list, including events the operation just queued. If the
        /// operation throws, neither update runs.
        /// </summary>
        public OperationResult ApplyOperation(GameOperation operation)
        {
            var result = ApplyOperationImpl(operation);
            TutorialsState.Update(operation, result, _events);
            PlayerStatisticsState.Update(operation, _events);
            return result;
        }

        /// <summary>
        /// Each case casts the operation to its concrete class, so an operation whose OperationType
        /// does not match its class fails with an InvalidCastException. Only FinishBattle,
        /// CollectResources and RelocateBuilding pass on a sub-state's result; every other case
        /// reports Ok once the call returns.
        /// </summary>
        private OperationResult ApplyOperationImpl(GameOperation operation)
        {
            switch (operation.OperationType)
            {
                case OperationType.Donate:
                    ApplyDonate((DonateOperation)operation);
                    return OperationResult.Ok;
                case OperationType.BuyResource:
                    _shop.ApplyBuyResource((BuyResourceOperation)operation);
                    return OperationResult.Ok;
                case OperationType.PurchaseProduct:
                    _shop.ApplyPurchaseProduct((PurchaseProductOperation)operation);
                    return OperationResult.Ok;
                case OperationType.UseRefillItem:
                    InventoryState.ApplyUseRefillItemOperation((UseInventoryItemOperation)operation);
                    return OperationResult.Ok;
                case OperationType.PlayFreeLottery:
                    _shop.ApplyPlayFreeLottery();
                    return OperationResult.Ok;
                case OperationType.ResetPromoTimer:
                    _shop.ResetPromoTimer();
                    return OperationResult.Ok;
                case OperationType.StartLimitedOffer:
                    _shop.ApplyStartLimitedOffer((StartLimitedOfferOperation)operation);
                    return OperationResult.Ok;
                case OperationType.MarkRotatingProductsAsSeen:
                    _shop.ApplyMarkRotatingProductsAsSeen();
                    return OperationResult.Ok;
                case OperationType.UpdateProfileName:
                    _profileState.ApplyUpdateProfileNameOperation((UpdateProfileNameOperation)operation);
                    return OperationResult.Ok;
                case OperationType.UpdateProfileAvatar:
                    _profileState.ApplyUpdateProfileAvatarOperation((UpdateProfileAvatarOperation)operation);
                    return OperationResult.Ok;
                case OperationType.BlockPlayer:
                    _profileState.ApplyBlockPlayerOperation((BlockPlayerOperation)operation);
                    return OperationResult.Ok;
                case OperationType.UnblockPlayer:
                    _profileState.ApplyUnblockPlayerOperation((UnblockPlayerOperation)operation);
                    return OperationResult.Ok;
                case OperationType.UpdateActiveTutorialStep:
                    TutorialsState.ApplyUpdateActiveTutorialStep((UpdateActiveTutorialStepOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartTutorialFlow:
                    TutorialsState.ApplyStartTutorialFlow((StartTutorialFlowOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartProvinceStory:
                    TutorialsState.ApplyStartProvinceStory((StartProvinceStoryOperation)operation);
                    return OperationResult.Ok;
                case OperationType.CompleteSimpleTutorial:
                    TutorialsState.ApplyCompleteSimpleTutorial((CompleteSimpleTutorialOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartPveBattle:
                    BattlingLogic.ApplyStartPveBattle((StartPveBattleOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartTitanBattle:
                    BattlingLogic.ApplyStartTitanBattle((StartTitanBattleOperation)operation);
                    return OperationResult.Ok;
                case OperationType.RematchPvpRaid:
                    BattlingLogic.ApplyRematchPvpRaid();
                    return OperationResult.Ok;
                case OperationType.RequestOpponent:
                    BattlingLogic.ApplyRequestOpponent((RequestOpponentOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartPvpBattle:
                    BattlingLogic.ApplyStartPvpBattle((StartPvpBattleOperation)operation);
                    return OperationResult.Ok;
                case OperationType.FinishBattle:
                    return BattlingLogic.ApplyFinishBattle((FinishBattleOperation)operation);
                case OperationType.StartQuestBattle:
                    BattlingLogic.ApplyStartQuestBattle((StartQuestBattleOperation)operation);
                    return OperationResult.Ok;
                case OperationType.UpdateTeams:
                    HeroesState.ApplyUpdateTeams((UpdateTeamsOperation)operation);
                    return OperationResult.Ok;
                case OperationType.LevelUpHero:
                    HeroesState.ApplyLevelUpHero((LevelUpHeroOperation)operation);
                    return OperationResult.Ok;
                case OperationType.AscendHero:
                    HeroesState.ApplyAscendHero((AscendHeroOperation)operation);
                    return OperationResult.Ok;
                case OperationType.LevelUpTroop:
                    _baseState.ApplyLevelUpTroop((LevelUpTroopOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ChangeHeroFavoriteStatus:
                    var op = (ChangeHeroFavoriteStatusOperation)operation;
                    HeroesState.ApplySetHeroFavoriteValue(op.OwnedHeroId, op.ChangeValue);
                    return OperationResult.Ok;
                case OperationType.CreateBuilding:
                    _baseState.ApplyCreateBuilding((CreateBuildingOperation)operation);
                    return OperationResult.Ok;
                case OperationType.UpgradeBuilding:
                    _baseState.ApplyUpgradeBuilding((UpgradeBuildingOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ConvertToAdvancedBuilding:
                    _baseState.ApplyConvertToAdvancedBuilding((ConvertToAdvancedBuildingOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ConvertFromAdvancedBuilding:
                    _baseState.ApplyConvertFromAdvancedBuilding((ConvertFromAdvancedBuildingOperation)operation);
                    return OperationResult.Ok;
                case OperationType.SkipBuildingTimer:
                    _baseState.ApplySkipBuildingTimer((SkipBuildingTimerOperation)operation);
                    return OperationResult.Ok;
                case OperationType.CollectResources:
                    return _baseState.ApplyCollectResources((CollectResourcesOperation)operation);
                case OperationType.ViewVideoAd:
                    _baseState.ApplyViewVideoAd();
                    return OperationResult.Ok;
                case OperationType.RelocateBuilding:
                    return _baseState.ApplyRelocateBuilding((RelocateBuildingOperation)operation);
                case OperationType.StartForgeResearch:
                    Forges.ApplyStartForgeResearch((StartForgeResearchOperation)operation);
                    return OperationResult.Ok;
                case OperationType.FinishForgeResearch:
                    Forges.ApplyFinishForgeResearch((FinishForgeResearchOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartForgeCrafting:
                    Forges.ApplyStartForgeCrafting((StartForgeCraftingOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ChangeForgeCraftingAmount:
                    Forges.ApplyChangeForgeCraftingAmount((ChangeForgeCraftingAmountOperation)operation);
                    return OperationResult.Ok;
                case OperationType.SkipForgeTimer:
                    Forges.ApplySkipForgeTimer((SkipForgeTimerOperation)operation);
                    return OperationResult.Ok;
                case OperationType.CancelForgeActivity:
                    Forges.ApplyCancelForgeActivity((CancelForgeActivityOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartTrainingCampResearch:
                    TrainingCamps.ApplyStartResearch((StartTrainingCampResearchOperation)operation);
                    return OperationResult.Ok;
                case OperationType.FinishTrainingCampResearch:
                    TrainingCamps.ApplyFinishResearch((FinishTrainingCampResearchOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartTrainingCampTraining:
                    TrainingCamps.ApplyStartTraining((StartTrainingCampTrainingOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ChangeTrainingCampTrainingAmount:
                    TrainingCamps.ApplyChangeTrainingAmount((ChangeTrainingCampTrainingAmountOperation)operation);
                    return OperationResult.Ok;
                case OperationType.SkipTrainingCampTimer:
                    TrainingCamps.ApplySkipTimer((SkipTrainingCampTimerOperation)operation);
                    return OperationResult.Ok;
                case OperationType.CancelTrainingCampActivity:
                    TrainingCamps.ApplyCancelTrainingCampActivity((CancelTrainingCampActivityOperation)operation);
                    return OperationResult.Ok;
                // This operation type maps to the weekly mission rewards.
                case OperationType.CollectMissionRewards:
                    MissionsState.ApplyCollectWeeklyMissionRewards((CollectWeeklyMissionRewardsOperation)operation);
                    return OperationResult.Ok;
                case OperationType.CollectWantedMissionRewards:
                    MissionsState.ApplyCollectWantedMissionRewards((CollectWantedMissionRewardsOperation)operation);
                    return OperationResult.Ok;
                case OperationType.SkipWantedMissionCooldown:
                    MissionsState.ApplySkipWantedMissionCooldown((SkipWantedMissionCooldownOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartQuestLine:
                    QuestsState.ApplyStartQuestLine((StartQuestLineOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ConcludeQuestLine:
                    QuestsState.ApplyConcludeQuestLine((ConcludeQuestLineOperation)operation);
                    return OperationResult.Ok;
                case OperationType.RemoveOldQuestLines:
                    QuestsState.ApplyRemoveOldQuestLines((RemoveOldQuestLinesOperation)operation);
                    return OperationResult.Ok;
                // Sub-operations run in list order, each through its own Apply with this progress.
                // The batch reports Ok unless one of them throws.
                case OperationType.ApplyPendingOperations:
                    foreach (var subOperation in ((ApplyPendingOperationsOperation)operation).Operations)
                    {
                        subOperation.Apply(this);
                    }
                    return OperationResult.Ok;
                case OperationType.ReadMail:
                    _inboxState.ApplyReadMail((ReadMailOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ApplyMail:
                    _inboxState.ApplyApplyMail((ApplyMailOperation)operation);
                    return OperationResult.Ok;
                case OperationType.DeleteMail:
                    _inboxState.ApplyDeleteMail((DeleteMailOperation)operation);
                    return OperationResult.Ok;
                case OperationType.AllianceChatSeen:
                    ApplyAllianceChatSeen((AllianceChatSeenOperation)operation);
                    return OperationResult.Ok;
            }
            // Reached only for an OperationType that no case handles.
            throw new InvalidConfigException("Unsupported operation type " + operation.OperationType);
        }

        /// <summary>
        /// Returns the counter's current value as plain decimal digits, then advances it. For
        /// example, with _nextUniqueId 41 the result is "41" and the next call returns "42".
        /// </summary>
        public string GetUniqueId()
        {
            var result = _nextUniqueId.ToString("D");
            _nextUniqueId++;
            return result;
        }

        /// <summary>
        /// Each non-zero field is routed through the same reward methods as gameplay, so caps,
        /// events and mission notices apply as usual. The inner zero checks repeat the guards those
        /// methods already have.
        /// </summary>
        private void ApplyDonate(DonateOperation op)
        {
            if (op.Gems != 0)
            {
                ApplyMissionGemReward(op.Gems);
            }
            if (op.Food != 0)
            {
                ApplyMissionFoodReward(op.Food);
            }
            if (op.Iron != 0)
            {
                ApplyMissionIronReward(op.Iron);
            }
            if (op.Recruits != 0)
            {
                ApplyMissionRecruitReward(op.Recruits);
            }
            if (op.Xp != 0)
            {
                ApplyMissionXpReward(op.Xp);
            }
            // Adds one unit per listed id, so an id that appears twice is granted twice.
            foreach (var itemId in op.ItemIds)
            {
                ApplyMissionItemReward(itemId, 1);
            }
            if (op.PveEnergy != 0)
            {
                ApplyPveEnergyReward(op.PveEnergy);
            }
            if (op.PvpEnergy != 0)
            {
                ApplyPvpEnergyReward(op.PvpEnergy);
            }
            if (op.AllianceEnergy != 0)
            {
                ApplyAllianceEnergyReward(op.AllianceEnergy);
            }

            // The boolean flags below call into map, hero, base, forge and training-camp setup for
            // testing instead of adding amounts.
            if (op.UnlockAllLevels)
            {
                _mapState.NewGame();
            }

            if (op.AllHeroesAndTroops)
            {
                HeroesState.InitializeForTesting();
            }

            if (op.BuildingsMaxLevel)
            {
                _baseState.InitializeForTesting();
            }

            if (op.Research)
            {
                Forges.ApplyResearchForTesting(Config.Forge.Recipes);
                TrainingCamps.ApplyResearchForTesting(Config.TrainingCamp.Recipes.Values);
            }
        }

        /// <summary>
        /// Stores the time given by the operation as is, with no comparison against the stored
        /// value, so an older time can replace a newer one.
        /// </summary>
        private void ApplyAllianceChatSeen(AllianceChatSeenOperation op)
        {
            LastAllianceChatSeenTime = op.LastChatSeenTime;
        }

        /// <summary>
        /// Lets sub-states queue events into the same pending list as this class's own reward
        /// methods.
        /// </summary>
        public void PushEvent(GameProgressEvent evt)
        {
            _events.Add(evt);
        }

        /// <summary>
        /// Hands the whole pending list to the caller and starts a new empty one. Events pushed
        /// afterwards never appear in the returned list.
        /// </summary>
        public IList<GameProgressEvent> PopEvents()
        {
            var t = _events;
            _events = new List<GameProgressEvent>();
            return t;
        }

        /// <summary>
        /// Unlike a level that is completed or failed, a retreat does not notify the current map
        /// event handler.
        /// </summary>
        public void ApplyMapRetreat(GameLogic.Map.LevelId levelId)
        {
            _mapState.RetreatFromLevel(levelId);
        }

        /// <summary>
        /// Only records the before and after levels as an event; no state in this class changes.
        /// </summary>
        public void ApplySanctuaryLevelChange(SanctuaryLevels before, SanctuaryLevels after)
        {
            _events.Add(new SanctuaryLevelHasChangedEvent(before, after));
        }

        /// <summary>
        /// Sums the weights, draws a number with random.Range(total), and walks the list
        /// subtracting each weight until the remainder goes below zero. For example, weights {3, 1,
        /// 2} give a total of 6; a draw of 3 becomes 0 after the first weight and -1 after the
        /// second, so index 1 is returned. For a non-negative draw, a zero weight can never be the
        /// one that crosses below zero.
        /// </summary>
        public static int GetWeightedRandomIndex(Random random, List<int> weights)
        {
            var total = 0;
            for (var i = 0; i < weights.Count; i++)
            {
                total += weights[i];
            }

            var randomNumber = random.Range(total);

            for (var i = 0; i < weights.Count; i++)
            {
                randomNumber -= weights[i];
                if (randomNumber < 0)
                {
                    return i;
                }
            }

            // Reached when the subtractions never go below zero. For example, with an empty list
            // or all-zero weights, total is 0 and a non-negative draw stays non-negative.
            throw new InvalidConfigException("Failed to compute a random weighted index: " + randomNumber + "/" + total);
        }

        /// <summary>
        /// Draws from this progress's own Random, the one set in the constructor, instead of a
        /// caller-supplied generator.
        /// </summary>
        public int GetWeightedRandomIndex(List<int> weights)
        {
            return GetWeightedRandomIndex(Random, weights);
        }
    }

    /// <summary>
    /// Base type for everything queued in the pending event list. Each concrete event reports its
    /// kind through EvenType.
    /// </summary>
    public abstract class GameProgressEvent
    {
        public abstract GameProgressEventType EvenType { get; }
    }
}
