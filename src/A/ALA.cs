/*
 * Every player action takes one path: a public method builds an operation and hands it to Apply.
 * Apply runs NIJ, calls QIJ.WI when server time is synced and ahead of QIJ.Time, and applies the
 * operation with QIJ.EI. It then passes accepted operations to EJJ with the optional callback and
 * raises what QIJ.OI yields. Raise sorts each event to a typed event, first by its VA kind and
 * then by its runtime type. Update repeats the time step once per new OTF.JA value, and
 * server-pushed operations take the same Apply path, then wait in a list for PQF. Apply does not
 * check QIJ for null, so the public methods need progress to exist.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Forge;
using GameLogic.Inbox;
using GameLogic.Map;
using GameLogic.TrainingCamp;
using GameLogic.Tutorials;
using Networking.Main;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Game progress service: applies the player's operations to the current progress, queues them
	/// for the server and raises the events the progress produced.
	/// </summary>
	public sealed class ALA : NTF
	{
		/// <summary>
		/// Carries RXF and the reason passed to KKF.
		/// </summary>
		public event Action<WNF, UpdateProgressReason> SL;

		/// <summary>
		/// Raised once per second of server time while progress exists.
		/// </summary>
		public event Action WL;

		/// <summary>
		/// Raised for each AEI event; DLF also listens here, but only for the length of one XLF
		/// call.
		/// </summary>
		public event Action<AEI> TL;

		public event Action<GemsChangedEvent> UL;

		public event Action<ENF> OL;

		public event Action<IronChangedEvent> XL;

		/// <summary>
		/// LL, QL, DL, PL, JQ and EQ are chosen by the event's VA kind in Raise and get the plain
		/// GNF; the other GNF-based events are chosen by runtime type.
		/// </summary>
		public event Action<GNF> LL;

		public event Action<GNF> QL;

		public event Action<GNF> DL;

		public event Action<GNF> PL;

		public event Action<BuildingUpgradeFinishedEvent> ML;

		public event Action<EPF> NL;

		public event Action<AII> VL;

		public event Action<BuildingUpgradeStartedEvent> BL;

		public event Action<CPF> ZL;

		public event Action<AZF> KQ;

		public event Action<KZF> AQ;

		public event Action<GNF> JQ;

		public event Action<GNF> EQ;

		public event Action<GMF> CQ;

		public event Action<BuildingUpdatedEvent> RQ;

		public event Action<ShopPendingEvent> HQ;

		public event Action<GemProductReceivedEvent> GQ;

		public event Action<SubscriptionActivatedEvent> YQ;

		public event Action<TroopAddedEvent> SQ;

		public event Action<ZZF> TQ;

		/// <summary>
		/// Raised with no argument for each MissionsUpdated event, before the type switch in Raise
		/// runs for that same event.
		/// </summary>
		public event Action UQ;

		public event Action<XII> OQ;

		public event Action<RPF> XQ;

		/// <summary>
		/// Raised for each operation pushed by the server once it has been applied.
		/// </summary>
		public event Action<PendingOperation> LQ;

		/// <summary>
		/// Pushed operations in arrival order, kept after they are applied; only PQF removes
		/// entries, and only those of the type it is given.
		/// </summary>
		private readonly List<PendingOperation> appliedPendingOperations = new List<PendingOperation>();

		/// <summary>
		/// Update compares OTF.JA against this so the tick work runs once per distinct value rather
		/// than once per frame.
		/// </summary>
		private long lastTickTime;

		/// <summary>
		/// Exposes the base class's QIJ, which can be null; Update and OnPendingOperations check
		/// for that before using it.
		/// </summary>
		public WNF RXF
		{
			get { return this.QIJ; }
		}

		public VisibleProgress VisibleProgress { get; private set; }

		protected override void Awake()
		{
			// Created before base.Awake, so it already exists while the base setup runs.
			this.VisibleProgress = new VisibleProgress(this);
			base.Awake();
		}

		protected override void Initialize()
		{
			// Subscribed before base.Initialize; OnConnectionChanged registers the
			// pushed-operations handler again on each connect.
			this.BPA.YVA += this.OnConnectionChanged;
			base.Initialize();
		}

		protected override void KKF(UpdateProgressReason reason)
		{
			// Events left over from loading the server copy describe no change the player made.
			this.QIJ.OI();
			GVN.I(this.SL, this.RXF, reason);
		}

		protected override void Update()
		{
			// base.Update runs first, even on frames where the rest returns early.
			base.Update();
			// Without progress or synced server time nothing ticks and WL is not raised either.
			if (this.QIJ == null || !OTF.ServerTimeSynced)
			{
				return;
			}
			long now = OTF.JA;
			// With OTF.JA reading 100, 100, 101 over three frames, only the first and third frames
			// get past here.
			if (now == this.lastTickTime)
			{
				return;
			}
			// Recorded before the comparison with QIJ.Time, so a value that is not ahead still
			// counts as handled and WL still fires for it.
			this.lastTickTime = now;
			// QIJ.WI only gets a time later than QIJ.Time, and RaiseEvents runs only on that path;
			// operations applied in between raise their own events through Apply.
			if (now > this.QIJ.Time)
			{
				this.QIJ.WI(now);
				this.RaiseEvents();
			}
			GVN.I(this.WL);
		}

		private void OnConnectionChanged(bool connected)
		{
			// The message router is emptied on every new link, so the handler is added again
			// after each login.
			if (connected)
			{
				this.BPA.TEJ<PendingOperationsNotification>(this.OnPendingOperations);
			}
		}

		private void OnPendingOperations(PendingOperationsNotification notification)
		{
			// Null progress, a null list or an empty list does nothing: no Apply, no record and no
			// LQ.
			if (this.QIJ == null || notification.Operations == null || notification.Operations.Count == 0)
			{
				return;
			}
			// The whole batch goes in as one ApplyPendingOperationsOperation, so it takes the
			// normal Apply path, including EJJ when the result is accepted.
			this.Apply(new ApplyPendingOperationsOperation(notification.Operations));
			// Each operation is recorded and announced after Apply returns, whatever result it
			// gave, so LQ listeners see progress with the batch applied.
			foreach (PendingOperation operation in notification.Operations)
			{
				this.appliedPendingOperations.Add(operation);
				GVN.I(this.LQ, operation);
			}
		}

		/// <summary>
		/// Brings the progress to the current server time, applies the operation and, when the
		/// progress accepted it, queues it for the server. A collect that storage could not take
		/// in full is applied too (what fits is collected). The events it produced are raised
		/// either way.
		/// </summary>
		private OperationResult Apply(OperationBase operation, Action<OperationResponse> callback = null)
		{
			// NIJ runs before anything else in every Apply.
			this.NIJ();
			// Time only moves forward here; when it is unsynced or not ahead, the operation is
			// applied at QIJ.Time as it stands.
			if (OTF.ServerTimeSynced && OTF.JA > this.QIJ.Time)
			{
				this.QIJ.WI(OTF.JA);
			}
			OperationResult result = this.QIJ.EI(operation);
			// Six results count as accepted: Ok, both battle outcomes and the three storage
			// limits; any other result is only logged.
			if (result == OperationResult.Ok || result == OperationResult.BattleVictory || result == OperationResult.BattleDefeat
				|| result == OperationResult.OutOfStorage || result == OperationResult.OutOfIronStorage || result == OperationResult.OutOfFoodStorage)
			{
				// The callback is handed on only here; for a refused operation it is dropped, so
				// callers such as TLF get no callback from this path.
				this.EJJ(operation, callback);
			}
			else
			{
				JLA.YDF("PM: operation " + operation.OperationType + " refused: " + result);
			}
			// Also runs for refused operations, so any events EI queued while refusing are still
			// raised.
			this.RaiseEvents();
			// Most wrappers ignore this result; IWF returns it so a caller can tell a full collect
			// from an out-of-storage one.
			return result;
		}

		private void RaiseEvents()
		{
			// Events are raised in the order QIJ.OI yields them.
			foreach (GNF progressEvent in this.QIJ.OI())
			{
				this.Raise(progressEvent);
			}
		}

		private void Raise(GNF progressEvent)
		{
			// First pass by kind: these six kinds return at once, so their events never reach the
			// type switch.
			switch (progressEvent.VA)
			{
				case GameProgressEventType.RecruitsChanged:
					GVN.I(this.LL, progressEvent);
					return;
				case GameProgressEventType.PveEnergyChanged:
					GVN.I(this.QL, progressEvent);
					return;
				case GameProgressEventType.PvpEnergyChanged:
					GVN.I(this.DL, progressEvent);
					return;
				case GameProgressEventType.AllianceEnergyChanged:
					GVN.I(this.PL, progressEvent);
					return;
				case GameProgressEventType.TrainingCampRecipeResearched:
					GVN.I(this.JQ, progressEvent);
					return;
				case GameProgressEventType.TrainingFinished:
					GVN.I(this.EQ, progressEvent);
					return;
				case GameProgressEventType.MissionsUpdated:
					// A completed mission also reaches OQ below with its rewards.
					GVN.I(this.UQ);
					// break rather than return, so a MissionsUpdated event also goes through the
					// type switch below.
					break;
			}
			// Second pass by runtime type: the first matching case wins, and an event that matches
			// no case and no kind above is raised nowhere.
			switch (progressEvent)
			{
				case AEI levelUp:
					GVN.I(this.TL, levelUp);
					break;
				case GemsChangedEvent gems:
					GVN.I(this.UL, gems);
					break;
				case ENF food:
					GVN.I(this.OL, food);
					break;
				case IronChangedEvent iron:
					GVN.I(this.XL, iron);
					break;
				case BuildingUpgradeFinishedEvent upgradeStarted:
					GVN.I(this.ML, upgradeStarted);
					break;
				case EPF trophies:
					GVN.I(this.NL, trophies);
					break;
				case AII crafted:
					GVN.I(this.VL, crafted);
					break;
				case BuildingUpgradeStartedEvent upgradeFinished:
					GVN.I(this.BL, upgradeFinished);
					break;
				case CPF videoAds:
					GVN.I(this.ZL, videoAds);
					break;
				case AZF conversionStarted:
					GVN.I(this.KQ, conversionStarted);
					break;
				case KZF conversionFinished:
					GVN.I(this.AQ, conversionFinished);
					break;
				case GMF hero:
					GVN.I(this.CQ, hero);
					break;
				case BuildingUpdatedEvent building:
					GVN.I(this.RQ, building);
					break;
				case ShopPendingEvent package:
					GVN.I(this.HQ, package);
					break;
				case GemProductReceivedEvent gemProduct:
					GVN.I(this.GQ, gemProduct);
					break;
				case SubscriptionActivatedEvent subscription:
					GVN.I(this.YQ, subscription);
					break;
				case TroopAddedEvent troop:
					GVN.I(this.SQ, troop);
					break;
				case ZZF battle:
					GVN.I(this.TQ, battle);
					break;
				case XII missionRewards:
					GVN.I(this.OQ, missionRewards);
					break;
				case RPF videoAdRewards:
					GVN.I(this.XQ, videoAdRewards);
					break;
			}
		}

		#region Pending operations
		/// <summary>
		/// True while any applied pushed operation of the type is still held; nothing is removed,
		/// so it can be asked before PQF.
		/// </summary>
		public bool QQF(PendingOperationType type)
		{
			return this.appliedPendingOperations.Exists(operation => operation.OperationType == type);
		}

		/// <summary>
		/// Hands over the applied server operations of the type; they are not returned again.
		/// </summary>
		public List<PendingOperation> PQF(PendingOperationType type)
		{
			// FindAll and RemoveAll use the same test, so exactly the returned operations leave
			// the list; with none of the type the result is an empty list.
			List<PendingOperation> operations = this.appliedPendingOperations.FindAll(operation => operation.OperationType == type);
			this.appliedPendingOperations.RemoveAll(operation => operation.OperationType == type);
			return operations;
		}
		#endregion

		#region Base
		/// <summary>
		/// Each wrapper below builds one operation for Apply and discards its result unless it
		/// returns it.
		/// </summary>
		public void PLF(string buildingId, string slotId)
		{
			this.Apply(new CreateBuildingOperation { ConfigId = buildingId, Slot = slotId });
		}

		public void ZLF(HZF building)
		{
			this.Apply(new UpgradeBuildingOperation { Slot = building.Slot });
		}

		public void VLF(HZF building)
		{
			this.Apply(new SkipBuildingTimerOperation { Slot = building.Slot });
		}

		public OperationResult IWF(HZF building)
		{
			return this.Apply(new CollectResourcesOperation { Slot = building.Slot });
		}

		public void BLF(string sourceSlotId, string targetSlotId)
		{
			this.Apply(new RelocateBuildingOperation { SourceSlot = sourceSlotId, TargetSlot = targetSlotId });
		}

		public void MLF(string advancedBuildingId, string slotId)
		{
			this.Apply(new ConvertToAdvancedBuildingOperation { Slot = slotId, AdvancedBuildingId = advancedBuildingId });
		}

		public void KQF(string slotId)
		{
			this.Apply(new ConvertFromAdvancedBuildingOperation { Slot = slotId });
		}

		public void SLF()
		{
			this.Apply(new ViewVideoAdOperation());
		}
		#endregion

		#region Forge and training camp
		public void FQF(string slotId)
		{
			this.Apply(new FinishForgeResearchOperation { SlotId = slotId });
		}

		public void EQF(string slotId)
		{
			this.Apply(new SkipForgeTimerOperation { SlotId = slotId });
		}

		public void StartForgeResearch(string slotId, string itemId)
		{
			this.Apply(new StartForgeResearchOperation { SlotId = slotId, ItemId = itemId });
		}

		public void StartForgeCrafting(string slotId, string itemId)
		{
			this.Apply(new StartForgeCraftingOperation { SlotId = slotId, ItemId = itemId });
		}

		public void ChangeForgeCraftingAmount(string slotId, CraftingAmountChange change)
		{
			this.Apply(new ChangeForgeCraftingAmountOperation { SlotId = slotId, Change = change });
		}

		public void CancelForgeActivity(string slotId)
		{
			this.Apply(new CancelForgeActivityOperation { SlotId = slotId });
		}

		public void RQF(string slotId, string recipeId)
		{
			this.Apply(new TrainingCampStartResearchOperation { SlotId = slotId, RecipeId = recipeId });
		}

		public void HQF(string slotId)
		{
			this.Apply(new TrainingCampCollectResearchOperation { SlotId = slotId });
		}

		public void GQF(string slotId, string recipeId)
		{
			this.Apply(new TrainingCampStartTrainingOperation { SlotId = slotId, RecipeId = recipeId });
		}

		public void YQF(string slotId, TrainingAmountChange change)
		{
			this.Apply(new TrainingCampChangeTrainingAmountOperation { SlotId = slotId, Change = change });
		}

		public void SQF(string slotId)
		{
			this.Apply(new TrainingCampSkipTimerOperation { SlotId = slotId });
		}

		/// <summary>
		/// Collects what the training camp in the slot has finished.
		/// </summary>
		public void WQF(string slotId)
		{
			// Uses the same collect operation as IWF, with the slot id given directly rather than
			// read from an HZF.
			this.Apply(new CollectResourcesOperation { Slot = slotId });
		}
		#endregion

		#region Heroes and troops
		public void CLF(string ownedHeroId, HashSet<string> sacrificedHeroIds)
		{
			// The set is copied into a new list, so later changes to the caller's set do not reach
			// the operation; list order follows the set's enumeration order.
			this.Apply(new MVF { OwnedHeroIdToLevelUp = ownedHeroId, OwnedHeroIdsToSacrifice = new List<string>(sacrificedHeroIds) });
		}

		public void HLF(string ownedTroopId, HashSet<string> sacrificedTroopIds)
		{
			// The same copy as in CLF, for troops.
			this.Apply(new ABF { OwnedTroopIdToLevelUp = ownedTroopId, OwnedTroopIdsToSacrifice = new List<string>(sacrificedTroopIds) });
		}

		public void RLF(string ownedHeroId)
		{
			this.Apply(new KBF { OwnedHeroIdToAscend = ownedHeroId });
		}

		public void UpdateTeams(List<QMF> teams, int defenseTeamId)
		{
			this.Apply(new BVF { Teams = teams, DefenseTeamId = defenseTeamId });
		}

		public void PIF(string ownedHeroId, bool favorite)
		{
			this.Apply(new FBF { OwnedHeroId = ownedHeroId, ChangeValue = favorite });
		}
		#endregion

		#region Shop
		public void WXF(string productId)
		{
			// A plain purchase: no transaction id and a timestamp of 0.
			this.WXF(productId, (string)null, 0L);
		}

		/// <summary>
		/// Buys a product priced in gems or items.
		/// </summary>
		public void WXF(string productId, HeroDefinition hero, int amount)
		{
			// hero and amount are not passed on, so this sends the same operation as
			// WXF(productId).
			this.WXF(productId, (string)null, 0L);
		}

		/// <summary>
		/// Grants a store purchase; real-money products carry the store's transaction id.
		/// </summary>
		public void WXF(string productId, string transactionId, long expirationTimestamp)
		{
			// The third argument fills the operation's Timestamp field.
			this.Apply(new PurchaseProductOperation { ProductId = productId, TransactionId = transactionId, Timestamp = expirationTimestamp });
		}

		public void TXF()
		{
			this.Apply(new PlayFreeLotteryOperation());
		}

		public void UXF()
		{
			this.Apply(new ResetPromoTimerOperation());
		}

		public void OXF()
		{
			this.Apply(new MarkRotatingProductsAsSeenOperation());
		}

		public void LXF(string productId)
		{
			this.Apply(new StartLimitedOfferOperation { ProductId = productId });
		}

		public void XXF(ResourceType resource, int amount)
		{
			this.Apply(new BuyResourceOperation { Resource = resource, Amount = amount });
		}

		public void SXF(string itemId)
		{
			this.Apply(new UseRefillItemOperation { ItemId = itemId });
		}
		#endregion

		#region Profile and social
		public void QXF(string name)
		{
			this.Apply(new UpdateProfileNameOperation { Name = name });
		}

		public void DXF(string avatarId)
		{
			this.Apply(new UpdateProfileAvatarOperation { AvatarId = avatarId });
		}

		public void XQF(long lastChatSeenTime)
		{
			this.Apply(new XPF { LastChatSeenTime = lastChatSeenTime });
		}

		public void NXF(string accountId, string message, long messageTime, string chatRoom, int allianceId)
		{
			this.Apply(new BlockPlayerOperation
			{
				AccountId = accountId,
				Message = message,
				MessageTime = messageTime,
				ChatRoom = chatRoom,
				AllianceId = allianceId
			});
		}

		public void PXF(string accountId)
		{
			this.Apply(new UnblockPlayerOperation { AccountId = accountId });
		}
		#endregion

		#region Tutorials and quests
		public void ILF(string firstStepId, TutorialType tutorial)
		{
			this.Apply(new StartTutorialFlowOperation { FirstStepId = firstStepId, Tutorial = tutorial });
		}

		public void JLF(string provinceId)
		{
			ProvinceStorySteps story;
			// The first step comes from the province's story in ZC; a province missing there, or
			// one with no steps, gets string.Empty as FirstStepId.
			string firstStepId = this.MPA.IF.ZC.TryGetValue(provinceId, out story) && story.Steps.Count > 0
				? story.Steps[0].Id
				: string.Empty;
			this.Apply(new StartProvinceStoryOperation { ProvinceId = provinceId, FirstStepId = firstStepId });
		}

		public void FLF(string tutorial, string completedStepId, string nextStepId, bool checkpoint, bool skipped)
		{
			this.Apply(new UpdateActiveTutorialStepOperation
			{
				Tutorial = tutorial,
				CompletedStepId = completedStepId,
				NextStepId = nextStepId,
				Checkpoint = checkpoint,
				Skipped = skipped
			});
		}

		public void ELF(SimpleTutorialType tutorial)
		{
			this.Apply(new CompleteSimpleTutorialOperation { Tutorial = tutorial });
		}

		public void MXF(List<int> activeQuestLineIds)
		{
			this.Apply(new StartQuestLineOperation { ActiveQuestLineIds = activeQuestLineIds });
		}

		public void KLF(List<int> activeQuestLineIds)
		{
			this.Apply(new ConcludeQuestLineOperation { ActiveQuestLineIds = activeQuestLineIds });
		}

		public void ALF(List<int> activeQuestLineIds)
		{
			this.Apply(new RemoveOldQuestLinesOperation { ActiveQuestLineIds = activeQuestLineIds });
		}
		#endregion

		#region Missions and mail
		public void ZXF(string trackId)
		{
			this.Apply(new CollectMissionRewardsOperation { TrackId = trackId });
		}

		public void VXF(string missionId)
		{
			this.Apply(new CollectWantedMissionRewardsOperation { MissionId = missionId });
		}

		public void BXF(string missionId)
		{
			this.Apply(new SkipWantedMissionCooldownOperation { MissionId = missionId });
		}

		public void TQF(string mailId)
		{
			this.Apply(new ReadMail { MailId = mailId });
		}

		public void UQF(string mailId)
		{
			this.Apply(new ApplyMail { MailId = mailId });
		}

		public void OQF(string mailId)
		{
			this.Apply(new DeleteMail { MailId = mailId });
		}
		#endregion

		#region Battles
		public IVF GLF(LevelId levelId, int teamId, OVF listener)
		{
			// GLF, OLF, YLF and WLF share this shape. Each starts a battle with its own operation,
			// then wraps QIJ.XF.BattleData cast to its own type with MPA.PA. The explicit cast
			// throws InvalidCastException if the data is of another type.
			this.Apply(new LVF { LevelId = levelId, TeamId = teamId, ConfigHash = this.MPA.GA });
			return new CBF(listener, (IBF)this.QIJ.XF.BattleData, this.MPA.PA);
		}

		public IVF OLF(LevelId levelId, int teamId, OVF listener)
		{
			this.Apply(new ZVF { LevelId = levelId, TeamId = teamId, ConfigHash = this.MPA.GA });
			return new GBF(listener, (RBF)this.QIJ.XF.BattleData, this.MPA.PA);
		}

		public IVF YLF(TitanBattle titan, int teamId, OVF listener)
		{
			this.Apply(new QVF(titan) { TeamId = teamId, ConfigHash = this.MPA.GA });
			return new LBF(listener, (XBF)this.QIJ.XF.BattleData, this.MPA.PA);
		}

		public IVF WLF(LevelId levelId, int teamId, int activeQuestLineId, OVF listener)
		{
			this.Apply(new DVF { LevelId = levelId, TeamId = teamId, ActiveQuestLineId = activeQuestLineId, ConfigHash = this.MPA.GA });
			return new SBF(listener, (YBF)this.QIJ.XF.BattleData, this.MPA.PA);
		}

		/// <summary>
		/// Asks for an opponent for the outpost, or for a raid when levelId is null; the callback
		/// gets the opponent the server picked.
		/// </summary>
		public void TLF(bool reroll, LevelId levelId, Action<HBF> callback)
		{
			// levelId picks where the opponent goes: the outpost entry through XF.HA, or
			// RaidOpponent when levelId is null; all of it runs only if the response callback is
			// invoked.
			this.Apply(new NVF { Reroll = reroll, OutpostId = levelId }, delegate(OperationResponse response)
			{
				// A null response, or one that is not an OpponentDataResponse, gives a null
				// opponent, which is still stored and passed to the callback.
				HBF opponent = OpponentOf(response);
				if (levelId != null)
				{
					this.QIJ.XF.HA(levelId, opponent);
				}
				else
				{
					this.QIJ.XF.RaidOpponent = opponent;
				}
				GVN.I(callback, opponent);
			});
		}

		public void ULF(int revengeIndex, Action<HBF> callback)
		{
			this.Apply(new NVF { Revenge = true, RevengeIndex = revengeIndex }, delegate(OperationResponse response)
			{
				HBF opponent = OpponentOf(response);
				// Revenge opponents always go to RaidOpponent.
				this.QIJ.XF.RaidOpponent = opponent;
				GVN.I(callback, opponent);
			});
		}

		private static HBF OpponentOf(OperationResponse response)
		{
			OpponentDataResponse opponentData = response as OpponentDataResponse;
			return opponentData != null ? opponentData.Data : null;
		}

		public void NLF()
		{
			this.Apply(new PVF());
		}

		/// <summary>
		/// Finishes the current battle with the given result and the actions recorded for it.
		/// </summary>
		public void XLF(VZF result, Action<OperationResponse> callback)
		{
			// The recorded actions and auto-move count are read from the battle state at call
			// time.
			BattleState battleData = this.QIJ.XF.BattleData;
			this.Apply(new VVF { PlayerActions = battleData.I, AutoMovesCount = battleData.Z, AA = result }, callback);
		}

		/// <summary>
		/// Finishes the current battle with the given result and returns the level-up it gave, or
		/// null.
		/// </summary>
		public AEI DLF(VZF result)
		{
			AEI levelUp = null;
			// Captures the level-up raised while XLF runs; if several are raised, the last one
			// wins, and other TL listeners still receive each of them.
			Action<AEI> onLevelUp = delegate(AEI change) { levelUp = change; };
			// This works because Apply raises its events before returning. The handler stays
			// attached only for this call, and finally detaches it even if XLF throws.
			this.TL += onLevelUp;
			try
			{
				this.XLF(result, null);
			}
			finally
			{
				this.TL -= onLevelUp;
			}
			return levelUp;
		}

		/// <summary>
		/// Gives up the current battle: the result is replayed from the actions made so far.
		/// </summary>
		public VZF QLF()
		{
			BattleState battleData = this.QIJ.XF.BattleData;
			// AA is not set here. After Apply it is read back from the operation, so the returned
			// value is whatever applying stored there, or its initial value if nothing did.
			VVF operation = new VVF { PlayerActions = battleData.I, AutoMovesCount = battleData.Z, KA = this.MPA.PA };
			this.Apply(operation);
			return operation.AA;
		}
		#endregion
	}
}
