/*
 * Activity manager that keeps a stack of DER activities, with the top as the current screen. Every
 * screen and dialog change goes through SwitchToActivity, PushActivity or ResumeParent. Switching
 * empties the stack, pushing hibernates the activities below, and resuming pops the top and
 * reactivates the one beneath. Each change sets Status, calls the lifecycle methods, logs the move
 * and raises ActivitySwitched. Dialog helpers build a fresh YER from GenericDialogPrefab,
 * configure it, then push it. Update maps the Escape key onto these operations, and the
 * serialization callbacks keep the stack order through Unity serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using P31.Meter.LoadScripts;
using P31.Meter.AnalyticsEvents;

namespace A
{
	# pragma warning disable 1591
	public sealed class TER : MonoBehaviour, ISerializationCallbackReceiver
	# pragma warning restore 1591
	{
		/// <summary>
		/// Holds the stack bottom-first, and only between OnBeforeSerialize and OnAfterDeserialize.
		/// </summary>
		private DER[] serializedStack;
		public UnityEngine.Camera MainCamera;
		public RectTransform MainCameraBounds;
		public PFR CurrencyManager;
		public PER BootActivityPrefab;
		public ReconnectView BootRestartActivityPrefab;
		public QuickRaceTierSelectionView CharacterScreenPrefab;
		public BER CharacterSelectionActivityPrefab;
		public RacerSelectionView FriendlyTournamentCharacterSelectionActivityPrefab;
		public JoinRaceView HomeScreenPrefab;
		public NTR LeaderboardActivityPrefab;
		public ResultsView LoadingActivityPrefab;
		public BTR LotteryTicketActivityPrefab;
		public ShopView ShopActivityPrefab;
		public UTR AchievementsActivityPrefab;
		public UnityEngine.GameObject GenericDialogPrefab;
		public DER FriendlyTournamentCharacterSelectionFeature;
		public MTR MainMenuActivity;
		public XLV ReboundPromoPrefab;
		public LLV CoinPromoPrefab;
		public ZER FriendlyTournamentActivityPrefab;
		public JTR ReceivedInvitationRoomPrefab;
		public ATR GameOverDialogPrefab;
		public OTR MissionsDialogPrefab;
		private OHR connection;
		public System.Collections.Generic.Stack<DER> Stack = new System.Collections.Generic.Stack<DER>();
		private bool automaticallySwitchingActivities;
		public event Action<DER> ActivitySwitched;
		public bool AutomaticallySwitchingActivities { get { return automaticallySwitchingActivities; } set { automaticallySwitchingActivities = value; } }
		public bool HasCurrentActivity() { return Stack.Count > 0; }
		/// <summary>
		/// Stack.Peek throws on an empty stack, so GetCurrentActivity and Update need at least one
		/// entry.
		/// </summary>
		public DER GetCurrentActivity() { return Stack.Peek(); }
		/// <summary>
		/// Stack enumerates from top to bottom, so this returns the topmost activity whose KW is
		/// true, or null when there is none.
		/// </summary>
		public DER GetCurrentDialog() { return Stack.FirstOrDefault(a => a.KW); }
		/// <summary>
		/// Returns true when the stack is empty. Otherwise the top decides: FW true, XW false or HW
		/// false each allow resuming.
		/// </summary>
		public bool CanResumeGame()
		{
			if (Stack.Count == 0)
			{
				return true;
			}
			var d = Stack.Peek();
			return d.FW
			       || !d.XW
			       || !d.HW;
		}

		/// <summary>
		/// Passes OnAwake and an OHR dependency handler to Registry.Add; the handler stores the
		/// connection that StartRestart and several dialog helpers use.
		/// </summary>
		[UsedImplicitly] private void Awake() { Registry.Add<TER>(this, OnAwake, Dependency.Required<OHR>(OnConnectionReceived)); }

		[UsedImplicitly] private void Update()
		{
			// Escape is ignored while AutomaticallySwitchingActivities is set, and also whenever
			// the top activity's SW is false; YER returns its isActive flag there.
			if (AutomaticallySwitchingActivities) { return; }
			if (Input.GetKeyUp(KeyCode.Escape) && GetCurrentActivity().SW)
			{
				var currentDialog = GetCurrentActivity() as YER;
				// The named screens are checked first. A YER on top then gets NotifyPressBackKey,
				// and otherwise the top is popped only when at least one activity lies beneath it.
				if (GetCurrentActivity() == MainMenuActivity)
				{
					ShowDialog(
						"Exit",
						new LocalizedText("dialog.exit.title"), // title
						new LocalizedText("dialog.exit.message"), // message
						DialogImage.LeaveGame,
						new NLR.LKR(new LocalizedText("button.cancel"), null, ButtonColor.Gray),
						new NLR.LKR(new LocalizedText("button.yes"), Application.Quit, ButtonColor.Red)
					);
				}
				else if (GetCurrentActivity() == ReboundPromoPrefab ||
				         GetCurrentActivity() == CharacterScreenPrefab ||
				         GetCurrentActivity() == ReceivedInvitationRoomPrefab)
				{
					ShowMainMenu();
				}
				else if (GetCurrentActivity() == GameOverDialogPrefab) { GameOverDialogPrefab.OJ(); }
				else if (GetCurrentActivity() == CoinPromoPrefab) { ShowReboundPromo(); }
				else if (GetCurrentActivity() == FriendlyTournamentActivityPrefab)
				{
					FriendlyTournamentActivityPrefab.HandleBackKey();
				}
				else if (GetCurrentActivity() == LeaderboardActivityPrefab)
				{
					LeaderboardActivityPrefab.LeaveIfSure(!LeaderboardActivityPrefab.ShowBird);
				}
				else if (GetCurrentActivity() == AchievementsActivityPrefab)
				{
					AchievementsActivityPrefab.OJ();
				}
				else if (currentDialog != null) { currentDialog.NotifyPressBackKey(); }
				else if (Stack.Count > 1)
				{
					ResumeParent();
				}
			}
		}

		private void OnAwake()
		{
			SwitchToActivity(BootActivityPrefab);
		}
		
		public void StartReconnect(bool triggeredByHiddenRealtimeConnectionException)
		{
			// This overload passes error code 0, which skips the warning log.
			StartReconnect(0, triggeredByHiddenRealtimeConnectionException);
		}

		public void StartReconnect(int errorCode, bool triggeredByHiddenRealtimeConnectionException)
		{
			if (errorCode != 0)
			{
				Debug.LogWarning("StartReconnect. ErrorCode: " + errorCode);
			}
			// BeginReconnect runs before the switch, and therefore before the view's NC.
			BootRestartActivityPrefab.BeginReconnect(errorCode, triggeredByHiddenRealtimeConnectionException);
			SwitchToActivity(BootRestartActivityPrefab);
		}

		public void StartRestart()
		{
			// Outside the "Gameplay" scene, and with SBR.CA false, the lottery ticket screen
			// replaces the stack; otherwise the main menu does.
			if (!connection.IsSceneActive("Gameplay") && !SBR.CA)
				{ SwitchToActivity(LotteryTicketActivityPrefab); }
			else {ShowMainMenu();}

		}
		
		public void ShowMainMenu() {SwitchToActivity(MainMenuActivity);}

		public void ShowReboundPromo() { SwitchToActivity(ReboundPromoPrefab); }
		public void ShowCoinPromoScreen() { SwitchToActivity(CoinPromoPrefab); }
		public void ShowFriendlyTournament() { SwitchToActivity(FriendlyTournamentActivityPrefab); }
		public void ShowReceivedInvitationRoom() { SwitchToActivity(ReceivedInvitationRoomPrefab); }

		public void ShowGameOverDialog(bool shouldPlayIntro = false)
		{
			SwitchToActivity(GameOverDialogPrefab);
			if (shouldPlayIntro)
			{
				// NU runs after the switch, and so after the dialog's NC.
				GameOverDialogPrefab.NU();
			}
		}

		public void ShowMissions()
		{
			// Missions, character selection, shop, the tournament feature and achievements are
			// pushed over the current screen. The Show methods that call SwitchToActivity replace
			// the whole stack instead.
			PushActivity(MissionsDialogPrefab);
		}
		public void ShowCharacterScreen() {SwitchToActivity(CharacterScreenPrefab);}
		public void ShowCharacterSelection()
		{
			PushActivity(CharacterSelectionActivityPrefab);
		}
		public void ShowFriendlyTournamentCharacterSelection() { PushActivity(FriendlyTournamentCharacterSelectionActivityPrefab); }
		public void ShowHomeScreen() { SwitchToActivity(HomeScreenPrefab); }

		public void ShowLeaderboard(bool showAds)
		{
			// The ads flag, like the reward calculation in ShowLoading, is set before the switch,
			// so it is already in place when NC runs.
			LeaderboardActivityPrefab.SetShowAds(showAds);
			SwitchToActivity(LeaderboardActivityPrefab);
		}

		public void ShowLotteryTicket() { SwitchToActivity(LotteryTicketActivityPrefab); }

		public void ShowLoading(PlayerSessionData scene, XPResult subScene, float progress)
		{
			LoadingActivityPrefab.CalculateRewards(scene, subScene, progress);
			SwitchToActivity(LoadingActivityPrefab);
		}

		public void ShowShop(ShopView.ShopSection section)
		{
			PushActivity(ShopActivityPrefab);
			// The tab is opened after the push, once the shop's NC has run.
			ShopActivityPrefab.OpenShopTab(section);
		}

		public void ShowFriendlyTournamentFeature() { PushActivity(FriendlyTournamentCharacterSelectionFeature); }
		
		public void OpenAchievements() { PushActivity(AchievementsActivityPrefab); }
		
		/// <summary>
		/// Open a dialog where the content will be filled in from Localization data.
		/// </summary>
		public void ShowDialog(string name, LocalizedText title, LocalizedText message, DialogImage image,
			params NLR.LKR[] buttons)
		{
			ShowDialog(name, title, message, image, DialogType.Normal, null, buttons);
		}
		
		public void ShowDialog(
			string name,
			LocalizedText title,
			LocalizedText message,
			DialogImage image,
			DialogType type,
			Action onClose = null,
			params NLR.LKR[] buttons)
		{
			// A call with no buttons gets a single red OK button whose action is null.
			if (buttons.Length == 0)
			{
				buttons = new[] {new NLR.LKR(new LocalizedText("button.ok"), null, ButtonColor.Red)};
			}
			var dialog = CreateDialog();
			dialog.Config(name, MainCameraBounds, title, message, image, type, onClose, buttons);
			PushActivity(dialog);
		}

		/// <summary>
		/// Dialog that contains a speech bubble and some localized text
		/// </summary>
		public void ShowMessageDialog(string name, LocalizedText message, bool withIcon, bool completable, Action onClose)
		{
			var dialog = CreateDialog();
			dialog.OpenMessageDialog(name,
				MainCameraBounds,
				message,
				withIcon,
				completable,
				onClose);
			PushActivity(dialog);
		}

		public void ShowPurchaseCompleted(AppStoreProduct product, string transactionId, SPR data, IHR session)
		{
			var dialog = CreateDialog();
			// This is read before the promo pop below. A purchase made while "Shop" or "Gameplay"
			// is on top passes true, which makes the YER not completable.
			var isAddFree = GetCurrentActivity().BW == "Shop" || GetCurrentActivity().BW == "Gameplay";
			dialog.Config(MainCameraBounds,
				product,
				transactionId,
				data,
				CurrencyManager,
				session,
				isAddFree);
			// A promo screen on top is popped first, so the purchase dialog lands on the activity
			// beneath it.
			if (GetCurrentActivity().BW.Contains("Promo"))
			{
				ResumeParent();
			}
			LeaderboardActivityPrefab.OnPurchaseCompleted();
			PushActivity(dialog);
			CurrencyManager.UpdateCurrency(1f);
		}
		
		public void ShowDailyReward(int reward)
		{
			var dialog = CreateDialog();
			dialog.Config(MainCameraBounds, reward, connection);
			PushActivity(dialog);
		}

		public void ShowTournamentResult(int position, int reward, Action onContinue, Action onClose)
		{
			var dialog = CreateDialog();
			dialog.Config(MainCameraBounds, position, reward, onContinue, onClose);
			PushActivity(dialog);
		}
		
		public void ShowLevelUp(int level, int reward, Action onClose)
		{
			var dialog = CreateDialog();
			dialog.Config(MainCameraBounds, level, reward, onClose);
			PushActivity(dialog);
		}
		
		public void ShowLotteryTicketResult(GTR ticket, float amount, bool highlight)
		{
			var dialog = CreateDialog();
			dialog.Config(MainCameraBounds, ticket, amount, highlight);
			PushActivity(dialog);
		}
		
		public void OpenEnergyPopup(HPR energy, QSR offer)
		{
			var dialog = CreateDialog();
			dialog.OpenEnergyPopup(MainCameraBounds, connection, energy, offer);
			PushActivity(dialog);
		}

		public void ShowMissionsDialog(JBR missions, Action onClose)
		{
			var dialog = CreateDialog();
			dialog.OpenMissionsPopup(MainCameraBounds, connection, CurrencyManager, missions, onClose);
			PushActivity(dialog);
		}
		
		public void ShowCharacterPromo(GSR promo, SPR data)
		{
			var dialog = CreateDialog();
			dialog.OpenCharacterPromo(MainCameraBounds, promo, data);
			PushActivity(dialog);
		}

		public void ShowCoinPromo(SPR data, MSR promo)
		{
			var dialog = CreateDialog();
			dialog.ShowCoinPromo(MainCameraBounds, connection, data, promo);
			PushActivity(dialog);
		}
		
		public void OpenAdBoostDialog(WSR boost, MPR ads)
		{
			var dialog = CreateDialog();
			dialog.OpenAdDialog(MainCameraBounds, boost, ads);
			PushActivity(dialog);
		}
		
		public void ShowBuyDuplicateCharacterDialog(string characterName, SPR data)
		{
			var dialog = CreateDialog();
			dialog.OpenBuyDuplicate(MainCameraBounds, characterName, data, connection);
			PushActivity(dialog);
		}

		private YER CreateDialog()
		{
			// Each dialog is a new instance parented under this manager; YER.VC destroys it again
			// when it is popped.
			var instance = Instantiate(GenericDialogPrefab);
			instance.transform.SetParent(transform);
			return instance.GetComponent<YER>();
		}

		private void SwitchToActivity(DER activity)
		{
			try
			{
				// Example: with the main menu at the bottom and a dialog on top, VC runs on the
				// dialog and then on the menu. previous ends as the menu, so the log reads
				// "Switch", then the menu's BW, then the new activity's BW.
				var previous = Stack.Count > 0 ? Stack.Peek() : null;
				while (Stack.Count > 0)
				{
					previous = Stack.Peek();
					previous.Status = IER.Destroying;
					previous.VC();
					Stack.Pop();
				}
				LogOperation("Switch", previous, activity);
				Stack.Push(activity);
				activity.Status = IER.Creating;
				activity.NC();
				GVN.I(ActivitySwitched, activity);
			}
			catch (Exception e)
			{
				// Any exception during the change goes to Crash instead of propagating to the
				// caller.
				Crash("Failed to switch to activity " + ActivityToName(activity) + ".", e);
			}
		}

		private void Crash(string message, Exception exception)
		{
			// While OER.Quitting is set the failure is only logged; otherwise it is logged and
			// CrashMe.Crash is called.
			if (OER.Quitting)
			{
				Debug.LogException(new Exception(message + ". Ignored because quitting.", exception));
			}
			else
			{
				Debug.LogException(new Exception(message + ". Crashing.", exception));
				CrashMe.Crash();
			}
		}

		/// <summary>
		/// Add the activity to the top of the stack. Hibernate the activities below it.
		/// </summary>
		private void PushActivity(DER activity)
		{
			try
			{
				DER previous = null;
				if (Stack.Count > 0)
				{
					previous = Stack.Peek();
					// This runs before the push, so only activities already in the stack are
					// hibernated. activity.KW decides what the one just below receives.
					HibernateActivities(activity.KW);
				}
				LogOperation("Push", previous, activity);
				Stack.Push(activity);
				activity.Status = IER.Creating;
				activity.NC();
				GVN.I(ActivitySwitched, activity);
			}
			catch (Exception e)
			{
				Crash("Failed to push activity " + ActivityToName(activity), e);
			}
		}

		private void HibernateActivities(bool hide)
		{
			// Walks from top to bottom. Each activity gets RC(!hide), and once an activity with KW
			// true has been passed, every one below it gets RC(false). Example: pushing with KW
			// false over a KW-true dialog on top of a menu gives the dialog RC(true) and the menu
			// RC(false).
			foreach (var activity in Stack)
			{
				activity.RC(!hide);
				activity.Status = IER.Hibernating;
				hide |= activity.KW;
			}
		}

		private void LogOperation(string operation, DER previous, DER next)
		{
			var msg = ActivityToName(next);
			WFR.RecordActivityScreen(msg);
			SBR.YA(operation + ": " + ActivityToName(previous) + " -> " + msg);
			CrashMe.LeaveBreadcrumb("A.DER", msg);
		}

		private static string ActivityToName(DER activity)
		{
			return activity == null ? "N/A" : activity.BW;
		}

		public void ResumeIfInStack(DER activity)
		{
			// ResumeIfInStack removes the given activity and every activity above it, then
			// reactivates the one below. An activity that is not in the stack is only logged.
			if (!Stack.Contains(activity))
			{
				SBR.XA($"Tried to resume the parent of {activity.BW} but this activity was not in the stack");
				return;
			}
			// Each ResumeParent pops one entry, so the loop stops with activity on top and the
			// final call pops it.
			while (Stack.Count > 0 && Stack.Peek() != activity)
			{
				ResumeParent();
			}
			if (Stack.Count == 0)
			{
				SBR.XA($"Tried to resume the parent of {activity.BW} but that activity had no parent!");
				return;
			}
			ResumeParent();
		}

		/// <summary>
		/// Resume the previous activity.
		/// </summary>
		public void ResumeParent()
		{
			try
			{
				DER previous = null;
				if (Stack.Count > 0)
				{
					previous = Stack.Pop();
					previous.Status = IER.Destroying;
					previous.VC();
					// The remaining activities are all marked Hibernating, using the same RC rules
					// as a push with hide false. Then only the new top is set to Creating and gets
					// AC.
					HibernateActivities(false);
				}
				DER next = null;
				if (Stack.Count > 0)
				{
					next = Stack.Peek();
					next.Status = IER.Creating;
					next.AC();
					GVN.I(ActivitySwitched, next);
				}
				// Popping the last activity leaves next null, which is logged as "N/A".
				LogOperation("Pop", previous, next);
			}
			catch (Exception e)
			{
				Crash("Failed to resume parent activity.", e);
			}
		}

		public void OnBeforeSerialize()
		{
			// ToArray lists the top first, and reversing stores the array bottom-first. The Stack
			// constructor in OnAfterDeserialize pushes in that order, so bottom A and top B come
			// back with B on top again.
			serializedStack = Stack.ToArray();
			Array.Reverse(serializedStack);
		}

		public void OnAfterDeserialize()
		{
			if (serializedStack != null)
			{
				// Runs only when OnBeforeSerialize stored an array; the field is cleared
				// afterwards so it is not applied twice.
				Stack = new System.Collections.Generic.Stack<DER>(serializedStack);
				serializedStack = null;
			}
		}
		
		public void ShowNotEnoughCurrencyMessage(ShopView.ShopSection shopSection)
		{
			var icon = DialogImage.None;
			LocalizedText title = null;
			LocalizedText message = null;
			// Sections other than Currency and Cosmetics leave the title and message null and the
			// icon as None.
			switch (shopSection)
			{
				case ShopView.ShopSection.Currency:
					title = new LocalizedText("dialog.nocash.title");
					icon = DialogImage.Cash;
					message = new LocalizedText("dialog.nocash.message");
					break;
				case ShopView.ShopSection.Cosmetics:
					title = new LocalizedText("dialog.nocoins.title");
					icon = DialogImage.Leaf;
					message = new LocalizedText("dialog.nocoins.message");
					break;
			}
			// Pressing the button pushes the shop, opened on the same section.
			ShowDialog("NotEnoughCurrency", title, message, icon, DialogType.Normal, null,
				new NLR.LKR(new LocalizedText("shop.open.button"), () => ShowShop(shopSection), ButtonColor.Red));
		}

		private void OnConnectionReceived(OHR receivedConnection)
		{
			// This connection is used by StartRestart, ShowDailyReward and the dialog helpers that
			// pass OHR on.
			connection = receivedConnection;
		}
	}
}
