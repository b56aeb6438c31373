/*
 * Runs the main screen: XA binds the view FV, requests friendly and global tournament refreshes,
 * shows the view and may show a hint. Friendly tournaments refresh only when Facebook is logged
 * in, and global ones only once playerData.MN reaches config.BV.ZV.I. Both refresh again on
 * matching notifications and on pause events while Status is ILV.BV. XR either calls
 * roomManager.HN or shows a connect dialog whose button signs in and sets connectRequested. The
 * next state change that finds the user logged in then calls HN and clears the flag.
 */
using Support;
using UnityEngine;

namespace A
{
    using System;

	public sealed class NDV : ALV
	{
		public IBN FV;
		private ELV roomManager;
		private LDV localization;
		private FacebookLoginHelper facebook;
		private QXV config;
		private KCV playerData;
		private KTV notifications;
		private bool connectRequested;

		public NDV()
		{
		}

		public override string PA
		{
			get
			{
				return "MainScreen";
			}
		}

		public override bool RA
		{
			get
			{
				return true;
			}
		}

		public override bool QA
		{
			get
			{
				return true;
			}
		}

		public override bool LA
		{
			get
			{
				return true;
			}
		}

		public override GameObject EA
		{
			get
			{
				return this.FV.gameObject;
			}
		}

		public override YLV DA
		{
			get
			{
				return YLV.Z;
			}
		}

		public override void XA()
		{
			NLV.VV(NLV.Category.Beginning, "Main");
            this.FV.NN(this, this.localization, this.config, this.playerData, this.facebook, this.roomManager);
            this.RefreshFriendlyTournaments(false);
            this.RefreshGlobalTournaments(false);
            this.FV.gameObject.SetActive(true);
            ShowFriendlyTournamentsHint();
        }

		private void RefreshGlobalTournaments(bool disableGO)
		{
            // Despite its name, the value works as a minimum: with ZV.I 100, an MN of 99 returns
            // without a request, and an MN of 100 proceeds.
            int maxCoinBet = config.BV.ZV.I;
            if (playerData.MN < maxCoinBet)
            {
                return;
            }

            roomManager.GV.XY(OnGlobalTournamentsRefreshed, null, false, disableGO);
        }

		public override void KA()
		{
			this.FV.FN();
		}

		public override void ZA()
		{
            FV.gameObject.SetActive(false);
        }

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private void Start()
		{
			this.roomManager = GNN.BV<ELV>();
			this.localization = GNN.BV<LDV>();
			this.facebook = GNN.BV<FacebookLoginHelper>();
			this.config = GNN.BV<QXV>();
			this.playerData = GNN.BV<KCV>();
            notifications = GNN.BV<KTV>();
			this.facebook.OnStateChange += OnFacebookStateChanged;
            notifications.FV += OnNotification;
            GNN.BV<BLV>().XV += OnPause;
		}

		public void DR()
		{
			this.roomManager.XN();
		}

		public void XR()
		{
			// num fills the argument of the dialog message.
			int num = this.config.BV.KV.I;
			if (this.facebook.CurrentState == FacebookLoginHelper.State.LoggedIn)
			{
				this.roomManager.HN();
				return;
			}
            QUV.HUV[] array;
            array = new[] {
                    new QUV.HUV(new PZV("facebook.connect.button"), new Action(ConnectFacebook), ButtonColor.VV)
                };
            this.roomManager.BF("FacebookConnect", new PZV("dialog.friendlytournaments.title"), new PZV("dialog.friendlytournaments.message", new object[]
            {
                num
            }), DialogImage.NV, array);
            DTV.MV(EventCategory.Facebook, "DialogShown");
		}

		public void MR()
		{
			int num = this.config.BV.ZV.I;
			// Uses the same threshold as RefreshGlobalTournaments, so below config.BV.ZV.I nothing
			// happens.
			if (this.playerData.MN >= num)
			{
				this.roomManager.SN();
			}
		}

		private void OnFacebookStateChanged()
		{
			if (base.Status == ILV.BV)
			{
				// FV.FN is passed to roomManager.MV.XY and is also called directly on the next
				// line, so the view updates without waiting on that call.
				this.roomManager.MV.XY(new Action(this.FV.FN), false, false);
				this.FV.FN();
            }
            ShowFriendlyTournamentsHint();
            // connectRequested is cleared only on a logged-in state while Status is ILV.BV; any
            // other change leaves it set for a later state change.
            if (connectRequested && base.Status == ILV.BV)
			{
				if (this.facebook.CurrentState == FacebookLoginHelper.State.LoggedIn)
				{
					this.roomManager.HN();
                    connectRequested = false;
                    DTV.MV(EventCategory.Facebook, "Connected");
				}
			}
		}

        private void ShowFriendlyTournamentsHint()
        {
            // No hint is shown while the room manager is switching activities automatically.
            if (roomManager.AutomaticallySwitchingActivities)
                return;
            // All four must hold: FY true, HI reporting false for FriendlyTournaments2, Facebook
            // not logged in, and MN at least 10. An MN of 9 shows nothing.
            if (playerData.FY && !playerData.HI(@"FriendlyTournaments2") && facebook.CurrentState == FacebookLoginHelper.State.NotLoggedIn && playerData.MN >= 10)
            {
                roomManager.VF(@"FriendlyTournaments2", new PZV("speech.friendlytournaments2"), false, true, MarkHintShown);
            }
        }
        
        private void RefreshFriendlyTournaments(bool ignoreCache)
		{
			// only useful if they are logged in
			if (this.facebook.CurrentState == FacebookLoginHelper.State.LoggedIn)
			{
				this.roomManager.MV.XY(new Action(this.FV.FN), false, ignoreCache);
			}
		}

		private void OnGlobalTournamentsRefreshed(bool refreshed)
		{
			if (refreshed)
			{
				this.FV.AN();
			}
		}

        private void OnNotification(Support.SGNotificationType notificationType)
        {
            if(HMV.AN)UnityEngine.Debug.Log("MainScreen received notification of type " + notificationType);
            switch (notificationType)
            {
                case SGNotificationType.I:
                case SGNotificationType.Z:
                    if (Status == ILV.BV)
                        RefreshFriendlyTournaments(true);
                    break;
                case SGNotificationType.BV:
                case SGNotificationType.VV:
                    if (Status == ILV.BV)
                        RefreshGlobalTournaments(true);
                    break;
            }
        }

        private void OnPause(BLV.PauseLength pauseLength)
        {
            if (Status == ILV.BV)
            {
                // Pause refreshes pass false to both methods, where notification refreshes pass
                // true.
                RefreshFriendlyTournaments(false);
                RefreshGlobalTournaments(false);
            }
        }

		private void ConnectFacebook()
		{
            DTV.MV(EventCategory.Facebook, "Connect", "FriendlyTournament");
            WOV.SV("Facebook Connect", null);
            this.facebook.SignIn();
            // Set after SignIn; OnFacebookStateChanged checks it to call HN once the user is
            // logged in.
            connectRequested = true;
        }

        private void MarkHintShown()
        {
            playerData.QI(@"FriendlyTournaments2");
        }
    }
}
