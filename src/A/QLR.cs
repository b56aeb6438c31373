/*
 * Runs the dialog for creating a friendly tournament. HR must supply the services before the
 * object is enabled, because OnEnable fills the track dropdown and friend list from them. Tracks
 * are sorted, filtered against player.XA and shown in AR. Choosing a track loads its events into
 * VR, and choosing an event stores it. The create button passes the chosen event and the track's
 * CA to tournamentService.TJ, then closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JetBrains.Annotations;
using UnityEngine.Events;
using UnityEngine.UI;
using Prime31;

namespace A
{
	public sealed class QLR : MonoBehaviour
	{
		public Image I;

		public Button Z;

		public Button NR;

		public Button RR;

		public DNA AR;

		public DNA VR;

		public Sprite WR;

		public ACA JR;

		public GameObject OR;

		public MLR GR;

		private SER tournamentService;

		private FTR sounds;

		private SPR config;

		private TER dialogs;

		private OHR player;

		private FacebookLoginHelper facebook;

		/// <summary>
		/// Ids of the tracks shown in AR, in option order, so a dropdown index maps straight to a
		/// track.
		/// </summary>
		private List<string> trackIds = new List<string>();

		private List<TBR> trackEvents = new List<TBR>();

		private QBR selectedTrack;

		private TBR selectedEvent;

		private List<GameObject> friendRows = new List<GameObject>();

		private static Comparison<QBR> trackOrderComparison;

		private static Comparison<FacebookUser> friendNameComparison;

		public void HR(SER tournamentService, TER dialogs, FTR sounds, SPR config, OHR player, FacebookLoginHelper facebook)
		{
			this.tournamentService = tournamentService;
			this.dialogs = dialogs;
			this.sounds = sounds;
			this.config = config;
			this.player = player;
			this.facebook = facebook;
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			this.Z.onClick.AddListener(new UnityAction(this.OnCloseClicked));
			this.NR.onClick.AddListener(new UnityAction(this.OnCreateClicked));
			this.RR.onClick.AddListener(new UnityAction(this.OnInviteClicked));
			// Both lists are populated before the QR handlers are subscribed, so the initial
			// selections come from direct calls.
			this.PopulateTracks();
			this.ShowFriends(this.facebook.Friends);
			this.AR.QR += new Action<int>(this.OnTrackSelected);
			this.VR.QR += new Action<int>(this.OnEventSelected);
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			this.Z.onClick.RemoveAllListeners();
			this.NR.onClick.RemoveAllListeners();
			this.RR.onClick.RemoveAllListeners();
			// Removing a freshly built delegate works because delegates with the same target and
			// method compare equal.
			this.AR.QR -= new Action<int>(this.OnTrackSelected);
			this.VR.QR -= new Action<int>(this.OnEventSelected);
		}

		private void PopulateTracks()
		{
			List<QBR> tracks = Enumerable.ToList<QBR>(this.config.NR.MR.Values);
			this.trackIds.Clear();
			List<QBR> sortable = tracks;
			if (trackOrderComparison == null)
			{
				trackOrderComparison = new Comparison<QBR>(QLR.CompareTrackOrder);
			}
			sortable.Sort(trackOrderComparison);
			foreach (QBR track in tracks)
			{
				// Only tracks whose MA does not exceed player.XA are listed, kept in the AR order
				// set by the sort.
				if (track.MA <= this.player.XA)
				{
					this.trackIds.Add(track.CA);
				}
			}
			List<INA> options = new List<INA>();
			foreach (string trackId in this.trackIds)
			{
				QBR item = this.config.NR.MR[trackId];
				options.Add(new INA
				{
					I = item.GV,
					Z = new SXR(ZXR.AV(trackId))
				});
			}
			this.AR.ER(options);
			// Selecting index 0 reads trackIds[0], so at least one track must pass the filter. The
			// selection cascades into PopulateEvents.
			this.OnTrackSelected(0);
		}

		private void PopulateEvents()
		{
			List<INA> options = new List<INA>();
			foreach (TBR trackEvent in this.trackEvents)
			{
				options.Add(new INA
				{
					I = this.WR,
					Z = new SXR(ZXR.WV(trackEvent.I))
				});
			}
			this.VR.ER(options);
			// Likewise, the selected track needs at least one event, since trackEvents[0] is read.
			this.OnEventSelected(0);
		}

		private void OnTrackSelected(int index)
		{
			this.selectedTrack = this.config.NR.MR[this.trackIds[index]];
			this.I.sprite = this.selectedTrack.GV;
			// Switching tracks rebuilds the event dropdown and resets the selected event to the
			// first one.
			this.trackEvents = this.selectedTrack.JA;
			this.PopulateEvents();
		}

		private void OnEventSelected(int index)
		{
			this.selectedEvent = this.trackEvents[index];
		}

		private void AddFriendRow(string socialId, string name)
		{
			MLR row = UnityEngine.Object.Instantiate<MLR>(this.GR);
			row.transform.SetParent(this.OR.transform);
			row.transform.localScale = Vector3.one;
			row.NR(socialId, name);
			this.friendRows.Add(row.gameObject);
		}

		private void ShowFriends(List<FacebookUser> friends)
		{
			this.ClearFriendRows();
			// A null or empty list shows JR, applies SFR.RR to the invite button and adds no rows.
			// Otherwise JR is hidden and SFR.NR is applied instead.
			bool noFriends = friends == null || friends.Count == 0;
			this.JR.gameObject.SetActive(noFriends);
			if (noFriends)
			{
				SFR.RR(this.RR);
				return;
			}
			SFR.NR(this.RR);
			List<FacebookUser> sortable = friends;
			if (QLR.friendNameComparison == null)
			{
				QLR.friendNameComparison = new Comparison<FacebookUser>(QLR.CompareFriendNames);
			}
			// Sorting reorders facebook.Friends in place, by ordinal name comparison.
			sortable.Sort(QLR.friendNameComparison);
			for (int i = 0; i < friends.Count; i++)
			{
				FacebookUser friend = friends[i];
				this.AddFriendRow(friend.SocialId, friend.Name);
			}
			RectTransform component = this.OR.GetComponent<RectTransform>();
			float spacing = ((HorizontalOrVerticalLayoutGroup)this.OR.GetComponent<VerticalLayoutGroup>()).spacing;
			float rowHeight = ((float)this.GR.GetComponent<LayoutElement>().preferredHeight) + spacing;
			// The container is sized for at least 7 rows. With preferred height 80 and spacing 10,
			// three friends still give 90 × 7 − 10 = 620.
			int rowCount = Math.Max(7, friends.Count);
			component.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rowHeight * (float)rowCount - spacing);
		}

		private void ClearFriendRows()
		{
			foreach (GameObject row in this.friendRows)
			{
				// Unity's Destroy takes effect at the end of the frame, so the tracking list is
				// cleared here instead of waiting on the objects.
				UnityEngine.Object.Destroy(row);
			}
			this.friendRows.Clear();
		}

		private void OnCloseClicked()
		{
			this.sounds.BR(SoundType.Tap, null);
			this.dialogs.IA();
		}

		private void OnCreateClicked()
		{
			this.sounds.BR(SoundType.Tap, null);
			// This relies on an event and a track having been selected, which PopulateTracks does
			// on enable.
			this.tournamentService.TJ(this.selectedEvent, this.selectedTrack.CA);
			this.dialogs.IA();
		}

		private void OnInviteClicked()
		{
			this.sounds.BR(SoundType.Tap, null);
			this.facebook.InviteFriends(new Action(this.OnInviteSent));
		}

		private static int CompareTrackOrder(QBR left, QBR right)
		{
			return left.AR.CompareTo(right.AR);
		}

		private static int CompareFriendNames(FacebookUser left, FacebookUser right)
		{
			return string.Compare(left.Name, right.Name, StringComparison.Ordinal);
		}

		private void OnInviteSent()
		{
			this.dialogs.AV("FacebookInvite1", new SXR("facebook.invite.sent"), new SXR("facebook.invite.sent.message"), DialogImage.AR, new NLR.LKR[0]);
			WFR.BR(EventCategory.Facebook, "Invite", null, null);
			NQR.AR("Facebook", "Friendly Tournament Invite", null, null, null);
		}
	}
}
