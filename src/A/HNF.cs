/*
 * The player's whole game state: the resource counters, one field per sub-state, the config and
 * the current time. The config constructor sets both times from the server time and calls GI with
 * isNew true, which creates every sub-state. GI with isNew false creates nothing and reinitializes
 * the sub-states already held in the fields against a config. WI moves time forward. EI applies
 * one operation through the ApplyOperation switch, then shows it to the tutorials and the
 * statistics. Resource changes and XI append events to a pending list that OI hands out and
 * replaces.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Inbox;
using GameLogic.Map;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// The player's whole game state: resources, every sub-state and the config it runs against.
    /// Operations are applied here and handed on to the sub-state that owns them; the current
    /// tutorial sees every operation after it has been applied.
    /// </summary>
    public sealed class HNF : WNF
    {
        /// <summary>
        /// Fields tagged [Json] are stored with the state. GI creates them only when isNew is true;
        /// otherwise it calls into them as they already are.
        /// </summary>
        [Json] private ProfileState _profileState;
        [Json] private HeroesState _heroesState;
        [Json] private ProgressionState _progressionState;
        [Json] private StatisticsState _statisticsState;
        [Json] private BPF _baseState;
        [Json] private MapState _mapState;
        [Json] private CVF _battlingLogic;
        [Json] private ShopLogic _shop;
        [Json] private TrainingCamps _trainingCamps;
        [Json] private InventoryState _inventoryState;
        [Json] private MissionsState _missionsState;
        [Json] private Forges _forges;
        [Json] private QuestsState _questsState;
        [Json] private PvpState _pvpState;
        [Json] private TutorialsState _tutorialsState;
        [Json] private InboxState _inboxState;
        [Json] private TimedResourceState _pveEnergy;
        [Json] private TimedResourceState _pvpEnergy;
        [Json] private TimedResourceState _allianceEnergy;
        [Json] private TimedResourceState _videoAds;
        /// <summary>
        /// Backs TI. A new state starts it at 0, and it is tagged [Json], so ids keep counting up
        /// across stored and restored states.
        /// </summary>
        [Json] private long _nextUniqueId;

        /// <summary>
        /// Pending events are not tagged [Json], so they are not stored with the state. Resource
        /// changes and XI fill the list, EI passes the whole pending list on, and OI drains it.
        /// </summary>
        private List<GNF> _events = new List<GNF>();

        /// <summary>
        /// Not tagged [Json] and set only in GI, so it stays null until GI runs; WF, TF and the
        /// timed resources depend on it.
        /// </summary>
        public XNF Config { get; private set; }

        /// <summary>
        /// The state's clock. Only the config constructor and WI set it.
        /// </summary>
        [Json] public long Time { get; private set; }
        [Json] public long StartTime { get; private set; }
        [Json] public UUF Random { get; private set; }
        [Json] public int Gems { get; private set; }
        [Json] public int Food { get; private set; }
        [Json] public int Iron { get; private set; }
        [Json] public int Recruits { get; private set; }
        /// <summary>
        /// A new state starts at -1, not 0 (see GI).
        /// </summary>
        [Json] public int Trophies { get; private set; }
        [Json] public long LastAllianceChatSeenTime { get; private set; }

        /// <summary>
        /// Age of the account, in the units of Time.
        /// </summary>
        public long UF => Time - StartTime;

        /// <summary>
        /// Each sub-state is exposed twice, by its class and by an interface. Both properties
        /// return the same field.
        /// </summary>
        public ProfileState ProfileState => _profileState;
        public DJI QA => _profileState;

        public HeroesState HeroesState => _heroesState;
        public LMF AF => _heroesState;

        public StatisticsState StatisticsState => _statisticsState;
        public ERI NA => _statisticsState;

        public ProgressionState ProgressionState => _progressionState;
        public KEI DA => _progressionState;

        /// <summary>
        /// The base state is exposed only through its interface; no property of its own class type
        /// exists.
        /// </summary>
        public RZF VA => _baseState;

        public MapState MapState => _mapState;
        public EII BA => _mapState;

        public CVF XF => _battlingLogic;
        public XVF ZA => _battlingLogic;

        public ShopLogic LF => _shop;
        public BEI FF => _shop;

        public Forges Forges => _forges;
        public KFI MA => _forges;

        public TrainingCamps TrainingCamps => _trainingCamps;
        public TRI KF => _trainingCamps;

        public InventoryState InventoryState => _inventoryState;
        public QFI IF => _inventoryState;

        public MissionsState MissionsState => _missionsState;
        public WII JF => _missionsState;

        public QuestsState QuestsState => _questsState;
        public TEI EF => _questsState;

        public PvpState QF => _pvpState;
        public LEI SF => _pvpState;

        public TutorialsState TutorialsState => _tutorialsState;
        public KHI PA => _tutorialsState;

        public InboxState InboxState => _inboxState;
        public HFI YF => _inboxState;

        /// <summary>
        /// Energies and video ads: CF player-versus-level energy, RF player-versus-player energy,
        /// HF alliance energy, GF video ads.
        /// </summary>
        public ONF CF => _pveEnergy;
        public ONF RF => _pvpEnergy;
        public ONF HF => _allianceEnergy;
        public ONF GF => _videoAds;

        /// <summary>
        /// The events running now, if any: WF the monthly hero, TF the summon event.
        /// </summary>
        public INF WF => Config.Events.Z(Time);
        public INF TF => Config.Events.I(Time);

        /// <summary>
        /// Creates no sub-states and sets no config. GI must run before the state is used, and with
        /// isNew false the fields must already hold sub-states.
        /// </summary>
        public HNF()
        {
        }

        /// <summary>
        /// Time and StartTime are set to the same server time, so UF starts at 0.
        /// </summary>
        public HNF(XNF config, long serverTime, UUF random)
        {
            Time = serverTime;
            StartTime = serverTime;
            Random = random;
            // Runs after Time is set, so the sub-states see the server time while they initialize.
            GI(config, true);
        }

        /// <summary>
        /// Takes a config: on a new state every sub-state is created and the starting resources are
        /// set; every sub-state then re-reads the config.
        /// </summary>
        public void GI(XNF config, bool isNew)
        {
            // Only a new state gets starting resources and fresh sub-states. An existing state
            // keeps its fields and only re-reads the config below.
            if (isNew)
            {
                Gems = config.InitialGemAmount;
                Food = config.Base.InitialFoodAmount;
                Iron = config.Base.InitialIronAmount;
                Recruits = config.Base.InitialRecruitsAmount;
                // Trophies start at -1. For example, a first II(5) brings them to 4.
                Trophies = -1;

                _profileState = new ProfileState();
                _heroesState = new HeroesState();
                _progressionState = new ProgressionState();
                _statisticsState = new StatisticsState();
                _baseState = new BPF();
                _mapState = new MapState();
                _battlingLogic = new CVF();
                _shop = new ShopLogic();
                _forges = new Forges();
                _trainingCamps = new TrainingCamps();
                _inventoryState = new InventoryState();
                _missionsState = new MissionsState();
                _questsState = new QuestsState();
                _pvpState = new PvpState();
                _tutorialsState = new TutorialsState();
                _inboxState = new InboxState();
                _pveEnergy = new TimedResourceState();
                _pvpEnergy = new TimedResourceState();
                _allianceEnergy = new TimedResourceState();
                _videoAds = new TimedResourceState();
            }

            // Assigned after the sub-states exist and before any of them initializes, so every
            // Initialize call below can read the new config through this.
            Config = config;

            // The calls run in this fixed order. _forges and _trainingCamps receive _baseState
            // before _baseState.KF has run on it.
            _battlingLogic.RA(this, isNew);
            _shop.Init(this, isNew);
            _profileState.Initialize(this, isNew);
            _progressionState.Initialize(this, isNew);
            _statisticsState.Init(this, isNew);
            _heroesState.Initialize(this, isNew);
            _forges.JA(this, _baseState, isNew);
            _trainingCamps.JA(this, _baseState, isNew);
            _baseState.KF(this, isNew);
            _mapState.Initialize(this, isNew);
            _inventoryState.Initialize(this, isNew);
            _missionsState.Initialize(this, isNew);
            _questsState.Initialize(this, isNew);
            // The only sub-state initialized without a reference to this state.
            _pvpState.Initialize(isNew);
            _tutorialsState.Initialize(this, isNew);
            _inboxState.Initialize(this, isNew);
            // Each timed resource gets its type, this state and its own section of the config.
            _pveEnergy.Initialize(TimedResourceType.PveEnergy, this, Config.PveEnergy, isNew);
            _pvpEnergy.Initialize(TimedResourceType.PvpEnergy, this, Config.PvpEnergy, isNew);
            _allianceEnergy.Initialize(TimedResourceType.AllianceEnergy, this, Config.Alliance.AllianceEnergy, isNew);
            _videoAds.Initialize(TimedResourceType.VideoAds, this, Config.VideoAds, isNew);
        }

        /// <summary>
        /// Moves the state to the time: finished buildings complete, the energies and video ads
        /// refill, the shop's rotations and the missions move on.
        /// </summary>
        public void WI(long time)
        {
            // Time is set first, so every update below reads the new time. The base state is
            // updated before the timed resources, the missions and the shop.
            Time = time;
            _baseState.AF();
            _pveEnergy.Update();
            _pvpEnergy.Update();
            _allianceEnergy.Update();
            _videoAds.Update();
            _missionsState.Update();
            _shop.UpdateRotations();
        }

        /// <summary>
        /// Gems have no cap. A zero amount returns early and raises no event, and unlike food, iron
        /// and recruits, the missions are not told. Example: with 10 gems, PF(-3) leaves 7 and
        /// records the change -3 with the total 7.
        /// </summary>
        public void PF(int amount)
        {
            if (amount == 0)
            {
                return;
            }

            Gems += amount;
            _events.Add(new GemsChangedEvent(amount, Gems));
        }

        /// <summary>
        /// Food, iron and recruits are capped by the base's storage; a negative amount spends.
        /// Unless silently, the missions are told of the change.
        /// </summary>
        public void ZF(int amount, bool silently)
        {
            // A zero amount returns early, so it raises no event and tells no mission.
            if (amount == 0)
            {
                return;
            }

            var oldFood = Food;
            // The new total is clamped only from above, by the base's food storage. Example: with
            // 900 food and a cap of 1000, ZF(300) leaves 1000 food.
            Food = Math.Min(Food + amount, _baseState.XA(ResourceType.Food));
            // The event records the change that actually happened, not the amount asked for: 100
            // in the example above. At the cap, a positive amount still adds an event, with a
            // change of 0.
            _events.Add(new ENF(Food - oldFood, Food));
            if (!silently)
            {
                // The missions get the same actual change as the event.
                _missionsState.WA(new ResourceMissionEvent(ResourceType.Food, Food - oldFood));
            }
        }

        /// <summary>
        /// Works like ZF, with iron and the base's iron cap.
        /// </summary>
        public void VF(int amount, bool silently)
        {
            if (amount == 0)
            {
                return;
            }

            var oldIron = Iron;
            Iron = Math.Min(Iron + amount, _baseState.XA(ResourceType.Iron));
            _events.Add(new IronChangedEvent(Iron - oldIron, Iron));
            if (!silently)
            {
                _missionsState.WA(new ResourceMissionEvent(ResourceType.Iron, Iron - oldIron));
            }
        }

        /// <summary>
        /// Works like ZF, with recruits and the base's recruits cap.
        /// </summary>
        public void BF(int amount, bool silently)
        {
            if (amount == 0)
            {
                return;
            }

            var oldRecruits = Recruits;
            Recruits = Math.Min(Recruits + amount, _baseState.XA(ResourceType.Recruits));
            _events.Add(new RecruitsChangedEvent(Recruits - oldRecruits, Recruits));
            if (!silently)
            {
                _missionsState.WA(new ResourceMissionEvent(ResourceType.Recruits, Recruits - oldRecruits));
            }
        }

        /// <summary>
        /// Energy rewards (a negative amount spends): MF player-versus-level, KI player-versus-player,
        /// AI alliance energy.
        /// </summary>
        public void MF(int amount)
        {
            // A zero amount is skipped here. No event is added; the energy's ChangeAmount handles
            // the rest.
            if (amount == 0)
            {
                return;
            }

            _pveEnergy.ChangeAmount(amount);
        }

        public void KI(int amount)
        {
            if (amount == 0)
            {
                return;
            }

            _pvpEnergy.ChangeAmount(amount);
        }

        public void AI(int amount)
        {
            if (amount == 0)
            {
                return;
            }

            _allianceEnergy.ChangeAmount(amount);
        }

        /// <summary>
        /// A video ad was watched.
        /// </summary>
        public void FI()
        {
            // Always takes exactly one from the video ads, with no zero check.
            _videoAds.ChangeAmount(-1);
        }

        /// <summary>
        /// Has no zero check: a zero amount still adds an event and updates the statistics. The
        /// event gets the new total first and the amount second, the reverse of the gem event.
        /// </summary>
        public void II(int amount)
        {
            Trophies += amount;
            _events.Add(new EPF(Trophies, amount));
            // The statistics are given the new total, so a negative amount can lower the current
            // trophies but is still passed on.
            _statisticsState.UpdateHighestTrophies(Trophies);
        }

        /// <summary>
        /// Item rewards go to the inventory.
        /// </summary>
        public void JI(string itemId, int amount)
        {
            if (amount == 0)
            {
                return;
            }

            // A zero amount never reaches the inventory.
            _inventoryState.IA(itemId, amount);
        }

        public void NF(int amount)
        {
            if (amount == 0)
            {
                return;
            }

            // A zero amount never reaches the progression state.
            _progressionState.AddXp(amount);
        }

        /// <summary>
        /// A won map level: the current level moves the player on.
        /// </summary>
        public void QI(LevelId levelId)
        {
            _mapState.LevelCompleted(levelId);
        }

        /// <summary>
        /// An outpost won from another player.
        /// </summary>
        public void RI(LevelId levelId)
        {
            _mapState.OutpostTaken(levelId);
        }

        /// <summary>
        /// Reports a finished battle with its outcome.
        /// </summary>
        public void DI(BattleState battle, VZF result)
        {
            // The battle and its outcome are wrapped in one event and queued through XI.
            XI(new ZZF(battle, result));
        }

        public void XI(GNF a)
        {
            // Queues any event as given, with no filtering; it is handed out by the next OI.
            _events.Add(a);
        }

        /// <summary>
        /// Unique ids for things the state creates (heroes and the like), as decimal strings.
        /// </summary>
        public string TI()
        {
            // The id is the counter's value before the increment. Example: with the counter at 41,
            // the call returns "41" and leaves 42.
            var result = _nextUniqueId.ToString("D");
            _nextUniqueId++;
            return result;
        }

        /// <summary>
        /// Applies one player operation and lets the current tutorial see it and its result; the
        /// statistics are kept up after it.
        /// </summary>
        public OperationResult EI(OperationBase operation)
        {
            // If applying the operation throws, the exception leaves before the tutorials or the
            // statistics see the operation.
            var result = ApplyOperation(operation);
            // The tutorials get the full pending event list. That list includes events queued
            // earlier and not yet drained by OI, not only the ones from this operation.
            _tutorialsState.NA(operation, result, _events);
            // The statistics run after the tutorials and get the same list.
            _statisticsState.Update(operation, _events);
            return result;
        }

        /// <summary>
        /// The events raised since the last call; the list starts empty again.
        /// </summary>
        public List<GNF> OI()
        {
            // The list is swapped rather than cleared, so the caller keeps the returned events and
            // later events go into a fresh list.
            var events = _events;
            _events = new List<GNF>();
            return events;
        }

        /// <summary>
        /// Each case casts the operation to the class its OperationType implies. An operation whose
        /// class does not match its type throws InvalidCastException. Most cases return Ok after
        /// the handler.
        /// </summary>
        private OperationResult ApplyOperation(OperationBase operation)
        {
            switch (operation.OperationType)
            {
                case OperationType.BuyResource:
                    _shop.RefillResource((BuyResourceOperation)operation);
                    return OperationResult.Ok;
                case OperationType.PurchaseProduct:
                    _shop.Purchase((PurchaseProductOperation)operation);
                    return OperationResult.Ok;
                case OperationType.PlayFreeLottery:
                    _shop.ClaimFreeMagicLottery();
                    return OperationResult.Ok;
                case OperationType.ResetPromoTimer:
                    _shop.RestartLotteryPromotion();
                    return OperationResult.Ok;
                case OperationType.MarkRotatingProductsAsSeen:
                    _shop.AcknowledgeSlotRotations();
                    return OperationResult.Ok;
                case OperationType.StartLimitedOffer:
                    _shop.ShowLimitedOffer((StartLimitedOfferOperation)operation);
                    return OperationResult.Ok;
                case OperationType.UseRefillItem:
                    _inventoryState.UseRefillItem((UseRefillItemOperation)operation);
                    return OperationResult.Ok;
                case OperationType.UpdateProfileName:
                    _profileState.UpdateName((UpdateProfileNameOperation)operation);
                    return OperationResult.Ok;
                case OperationType.UpdateProfileAvatar:
                    _profileState.UpdateAvatar((UpdateProfileAvatarOperation)operation);
                    return OperationResult.Ok;
                case OperationType.BlockPlayer:
                    _profileState.BlockPlayer((BlockPlayerOperation)operation);
                    return OperationResult.Ok;
                case OperationType.UnblockPlayer:
                    _profileState.UnblockPlayer((UnblockPlayerOperation)operation);
                    return OperationResult.Ok;
                case OperationType.UpdateActiveTutorialStep:
                    _tutorialsState.UA((UpdateActiveTutorialStepOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartTutorialFlow:
                    _tutorialsState.SA((StartTutorialFlowOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartProvinceStory:
                    _tutorialsState.TA((StartProvinceStoryOperation)operation);
                    return OperationResult.Ok;
                case OperationType.CompleteSimpleTutorial:
                    _tutorialsState.OA((CompleteSimpleTutorialOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartPveBattle:
                    _battlingLogic.YA((LVF)operation);
                    return OperationResult.Ok;
                case OperationType.StartTitanBattle:
                    _battlingLogic.SA((QVF)operation);
                    return OperationResult.Ok;
                case OperationType.RematchPvpRaid:
                    _battlingLogic.GA();
                    return OperationResult.Ok;
                case OperationType.RequestOpponent:
                    _battlingLogic.WA((NVF)operation);
                    return OperationResult.Ok;
                case OperationType.StartPvpBattle:
                    _battlingLogic.TA((ZVF)operation);
                    return OperationResult.Ok;
                case OperationType.FinishBattle:
                    // One of three cases that return the handler's own result instead of Ok; the
                    // other two are CollectResources and RelocateBuilding.
                    return _battlingLogic.OA((VVF)operation);
                case OperationType.StartQuestBattle:
                    _battlingLogic.UA((DVF)operation);
                    return OperationResult.Ok;
                case OperationType.UpdateTeams:
                    _heroesState.SetTeams((BVF)operation);
                    return OperationResult.Ok;
                case OperationType.LevelUpHero:
                    _heroesState.LevelUp((MVF)operation);
                    return OperationResult.Ok;
                case OperationType.AscendHero:
                    _heroesState.Ascend((KBF)operation);
                    return OperationResult.Ok;
                case OperationType.LevelUpTroop:
                    _baseState.UF((ABF)operation);
                    return OperationResult.Ok;
                case OperationType.ChangeHeroFavoriteStatus:
                    // The hero id and the new favorite value are unpacked here and passed to the
                    // heroes state as plain arguments.
                    var favorite = (FBF)operation;
                    _heroesState.SetFavorite(favorite.OwnedHeroId, favorite.ChangeValue);
                    return OperationResult.Ok;
                case OperationType.CreateBuilding:
                    _baseState.FF((CreateBuildingOperation)operation);
                    return OperationResult.Ok;
                case OperationType.UpgradeBuilding:
                    _baseState.JF((UpgradeBuildingOperation)operation);
                    return OperationResult.Ok;
                case OperationType.SkipBuildingTimer:
                    _baseState.EF((SkipBuildingTimerOperation)operation);
                    return OperationResult.Ok;
                case OperationType.CollectResources:
                    return _baseState.CF((CollectResourcesOperation)operation);
                case OperationType.RelocateBuilding:
                    return _baseState.RF((RelocateBuildingOperation)operation);
                case OperationType.ConvertToAdvancedBuilding:
                    _baseState.OF((ConvertToAdvancedBuildingOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ConvertFromAdvancedBuilding:
                    _baseState.XF((ConvertFromAdvancedBuildingOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ViewVideoAd:
                    _baseState.TF();
                    return OperationResult.Ok;
                case OperationType.StartForgeResearch:
                    _forges.StartResearch((StartForgeResearchOperation)operation);
                    return OperationResult.Ok;
                case OperationType.FinishForgeResearch:
                    _forges.CompleteResearch((FinishForgeResearchOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartForgeCrafting:
                    _forges.StartCrafting((StartForgeCraftingOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ChangeForgeCraftingAmount:
                    _forges.ChangeCraftingAmount((ChangeForgeCraftingAmountOperation)operation);
                    return OperationResult.Ok;
                case OperationType.SkipForgeTimer:
                    _forges.SkipTimer((SkipForgeTimerOperation)operation);
                    return OperationResult.Ok;
                case OperationType.CancelForgeActivity:
                    _forges.CancelActivity((CancelForgeActivityOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartTrainingCampResearch:
                    _trainingCamps.StartResearch((TrainingCampStartResearchOperation)operation);
                    return OperationResult.Ok;
                case OperationType.FinishTrainingCampResearch:
                    _trainingCamps.CompleteResearch((TrainingCampCollectResearchOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartTrainingCampTraining:
                    _trainingCamps.StartTraining((TrainingCampStartTrainingOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ChangeTrainingCampTrainingAmount:
                    _trainingCamps.ChangeTrainingAmount((TrainingCampChangeTrainingAmountOperation)operation);
                    return OperationResult.Ok;
                case OperationType.SkipTrainingCampTimer:
                    _trainingCamps.SkipTimer((TrainingCampSkipTimerOperation)operation);
                    return OperationResult.Ok;
                case OperationType.CancelTrainingCampActivity:
                    _trainingCamps.CancelTraining((TrainingCampCancelActivityOperation)operation);
                    return OperationResult.Ok;
                case OperationType.CollectMissionRewards:
                    _missionsState.CollectReward((CollectMissionRewardsOperation)operation);
                    return OperationResult.Ok;
                case OperationType.CollectWantedMissionRewards:
                    _missionsState.CollectWantedMissionReward((CollectWantedMissionRewardsOperation)operation);
                    return OperationResult.Ok;
                case OperationType.SkipWantedMissionCooldown:
                    _missionsState.SkipMissionCooldown((SkipWantedMissionCooldownOperation)operation);
                    return OperationResult.Ok;
                case OperationType.StartQuestLine:
                    _questsState.StartQuestLines((StartQuestLineOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ConcludeQuestLine:
                    _questsState.ConcludeQuestLines((ConcludeQuestLineOperation)operation);
                    return OperationResult.Ok;
                case OperationType.RemoveOldQuestLines:
                    _questsState.RemoveOldQuestLines((RemoveOldQuestLinesOperation)operation);
                    return OperationResult.Ok;
                case OperationType.ApplyPendingOperations:
                    // Each contained operation is applied in list order through its own Z, called
                    // with this state. The whole batch then returns Ok.
                    foreach (var subOperation in ((ApplyPendingOperationsOperation)operation).Operations)
                    {
                        subOperation.Z(this);
                    }
                    return OperationResult.Ok;
                case OperationType.ReadMail:
                    _inboxState.FA((ReadMail)operation);
                    return OperationResult.Ok;
                case OperationType.ApplyMail:
                    _inboxState.IA((ApplyMail)operation);
                    return OperationResult.Ok;
                case OperationType.DeleteMail:
                    _inboxState.JA((DeleteMail)operation);
                    return OperationResult.Ok;
                case OperationType.AllianceChatSeen:
                    // Handled directly on this state: the seen time is copied from the operation,
                    // and no sub-state is involved.
                    LastAllianceChatSeenTime = ((XPF)operation).LastChatSeenTime;
                    return OperationResult.Ok;
            }
            // Reached by any OperationType without a case above. The message includes the type.
            throw new InvalidOperationException("Unsupported operation type " + operation.OperationType);
        }

        /// <summary>
        /// Picks an index with a chance proportional to its weight.
        /// </summary>
        public static int NI(UUF random, List<int> weights)
        {
            // Sums all weights. Example: weights [2, 0, 3] give a total of 5.
            var total = 0;
            for (var i = 0; i < weights.Count; i++)
            {
                total += weights[i];
            }

            // The draw is compared against running sums of the weights in the loop below.
            var randomNumber = random.EA(total);

            for (var i = 0; i < weights.Count; i++)
            {
                // For [2, 0, 3], a draw of 1 gives 1 - 2 = -1, so index 0. A draw of 2 gives 0,
                // then 0, then -3, so index 2. A zero weight can never make the number drop below
                // zero first, so its index is never returned.
                randomNumber -= weights[i];
                if (randomNumber < 0)
                {
                    return i;
                }
            }

            // Reached when the loop ends without going below zero: a draw at or above the total,
            // or an empty list.
            throw new InvalidOperationException("Failed to compute a random weighted index: " + randomNumber + "/" + total);
        }

        public int NI(List<int> weights)
        {
            // Draws with the state's own Random.
            return NI(Random, weights);
        }
    }
}
