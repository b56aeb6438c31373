/*
 * Shows the details of one tournament room: its event, track, owner, the local player's time, a
 * ranked list of entries and a countdown. OA stores the services on its first call and then
 * refreshes; GA only refreshes. Refresh reads the room from dialogs.ReboundPromoPrefab.IY() and
 * does nothing unless the room's NA flag is set. Update redraws the countdown when it changes, and
 * at zero it recomputes which play button is shown.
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
	public sealed class TLR : MonoBehaviour
	{
		public Button I;

		public Button Z;

		public Button NR;

		public Button RR;

		public ACA AR;

		public Image VR;

		public ACA WR;

		public ACA JR;

		public RawImage OR;

		public ACA GR;

		public Color UR;

		public ACA MR;

		public DLR DR;

		public GameObject IR;

		public GameObject QR;

		public GameObject ER;

		public GameObject TR;

		private ZER roomService;

		private FTR sounds;

		private TER dialogs;

		private SPR config;

		private OHR session;

		private FacebookLoginHelper facebook;

		private List<GameObject> entryRows = new List<GameObject>();

		private int lastSecondsLeft = -1;

		private long roomEndTime;

		private bool initialized;

		private static Predicate<GBR> localPlayerFilter;

		private static Predicate<GBR> withoutTimeFilter;

		private static Predicate<GBR> withoutTimeRemoval;

		private static Comparison<GBR> timeComparison;

		private static Comparison<GBR> nameComparison;

		[UsedImplicitly]
		private void OnEnable()
		{
			this.I.onClick.AddListener(new UnityAction(this.OnCloseClicked));
			this.Z.onClick.AddListener(new UnityAction(this.OnPlayClicked));
			this.NR.onClick.AddListener(new UnityAction(this.OnRetryClicked));
			this.RR.onClick.AddListener(new UnityAction(this.OnInviteClicked));
			this.UpdatePlayButtons();
			// The invite button's visibility follows the current room's Z flag, and ER follows a
			// config switch.
			this.RR.gameObject.SetActive(this.dialogs.ReboundPromoPrefab.IY().Z);
			this.ER.SetActive(this.config.NR.ZR.VR);
		}

		private void UpdatePlayButtons()
		{
			// With YY set, both play buttons are hidden. Otherwise a fee of 0 shows Z, and a
			// positive fee shows NR, with the fee written to AR either way.
			bool yJ = this.dialogs.ReboundPromoPrefab.YY;
			int cJ = this.roomService.EntryFee;
			this.AR.GA = cJ.ToString();
			this.Z.gameObject.SetActive(!yJ && cJ == 0);
			this.NR.gameObject.SetActive(!yJ && cJ > 0);
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			this.I.onClick.RemoveAllListeners();
			this.Z.onClick.RemoveAllListeners();
			this.NR.onClick.RemoveAllListeners();
			this.RR.onClick.RemoveAllListeners();
		}

		[UsedImplicitly]
		private void Update()
		{
			// lastSecondsLeft starts at -1, so the first frame always draws the label.
			if (this.GetSecondsLeft() != this.lastSecondsLeft)
			{
				this.lastSecondsLeft = this.GetSecondsLeft();
				bool flag = this.lastSecondsLeft == 0;
				this.GR.color = flag ? this.UR : Color.white;
				this.GR.JA(flag ? new LocalizedText("friendlytournaments.ended") : ZXR.BR(ZXR.ZA(this.lastSecondsLeft)));
				// The play buttons are rechecked only on the change to zero; the value then stays
				// 0, so this runs once per room end.
				if (flag)
				{
					this.UpdatePlayButtons();
				}
			}
		}

		public void OA(ZER roomService, FTR sounds, TER dialogs, SPR config, OHR session, FacebookLoginHelper facebook)
		{
			if (!this.initialized)
			{
				this.roomService = roomService;
				this.sounds = sounds;
				this.dialogs = dialogs;
				this.config = config;
				this.session = session;
				this.facebook = facebook;
				this.initialized = true;
			}
			// Every call refreshes, even when the services were already stored.
			this.Refresh();
		}

		public void GA()
		{
			this.Refresh();
		}

		private void Refresh()
		{
			PBR room = this.dialogs.ReboundPromoPrefab.IY();
			if (!room.NA)
			{
				return;
			}
			this.WR.JA(ZXR.WV(room.NR.I));
			this.VR.sprite = this.config.NR.MR[room.RR].GV;
			this.JR.GA = room.OwnerName;
			CNA userImage = this.facebook.GetUserImage(room.AR);
			userImage.attach(new Action<Texture2D>(this.OnOwnerImageLoaded), null);
			List<GBR> entries = room.UR;
			List<GBR> source = entries;
			if (TLR.localPlayerFilter == null)
			{
				TLR.localPlayerFilter = new Predicate<GBR>(TLR.IsLocalPlayer);
			}
			GBR ownEntry = source.Find(TLR.localPlayerFilter);
			// The local player's entry, found by its MR flag, supplies the time label. No entry,
			// or a zero time, shows the placeholder.
			this.MR.GA = (ownEntry == null || Mathf.Approximately(ownEntry.RR, 0f)) ? "--:--.---" : ZXR.XA(ownEntry.RR);
			this.roomEndTime = room.JR;
			// ShowEntries reorders room.UR itself.
			this.ShowEntries(entries);
		}

		private void ClearEntryRows()
		{
			foreach (GameObject row in this.entryRows)
			{
				UnityEngine.Object.Destroy(row);
			}
			this.entryRows.Clear();
		}

		private void ShowEntries(List<GBR> entries)
		{
			this.ClearEntryRows();
			// With no entries, the old rows are still cleared, SFR.RR is applied to the invite
			// button and the container is left at its previous size.
			if (entries.Count == 0)
			{
				SFR.RR(this.RR);
				return;
			}
			SFR.NR(this.RR);
			List<GBR> source = entries;
			if (TLR.withoutTimeFilter == null)
			{
				TLR.withoutTimeFilter = new Predicate<GBR>(TLR.HasNoTime);
			}
			// Timed entries are sorted ascending and untimed ones by ordinal name, then appended.
			// Times 72.5, 0 ("a") and 70.1 give 70.1, 72.5, "a".
			List<GBR> withoutTime = source.FindAll(TLR.withoutTimeFilter);
			List<GBR> target = entries;
			if (TLR.withoutTimeRemoval == null)
			{
				TLR.withoutTimeRemoval = new Predicate<GBR>(TLR.HasNoTimeForRemoval);
			}
			target.RemoveAll(TLR.withoutTimeRemoval);
			List<GBR> byTime = entries;
			if (TLR.timeComparison == null)
			{
				TLR.timeComparison = new Comparison<GBR>(TLR.CompareByTime);
			}
			byTime.Sort(TLR.timeComparison);
			if (withoutTime.Count > 0)
			{
				List<GBR> byName = withoutTime;
				if (TLR.nameComparison == null)
				{
					TLR.nameComparison = new Comparison<GBR>(TLR.CompareByName);
				}
				byName.Sort(TLR.nameComparison);
			}
			entries.AddRange(withoutTime);
			for (int i = 0; i < entries.Count; i++)
			{
				GBR entry = entries[i];
				// Ranks start at 1, and each row gets the car sprite looked up from the entry's AR
				// and QR.
				this.AddEntryRow(i + 1, this.GetCarSprite(entry.AR, entry.QR), entry.I, entry.IR, entry.RR, entry.MR);
			}
			RectTransform component = this.IR.GetComponent<RectTransform>();
			float spacing = ((HorizontalOrVerticalLayoutGroup)this.IR.GetComponent<VerticalLayoutGroup>()).spacing;
			float rowHeight = ((float)this.DR.GetComponent<LayoutElement>().preferredHeight) + spacing;
			// The height covers at least 8 rows. Preferred height 100 and spacing 4 give 104 × 8 −
			// 4 = 828 for up to eight entries.
			int rowCount = Math.Max(8, entries.Count);
			component.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rowHeight * (float)rowCount - spacing);
			// After rebuilding, the list is moved back to the zero anchored position.
			this.IR.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
		}

		private void AddEntryRow(int rank, Sprite carSprite, string playerId, string playerName, float time, bool isLocalPlayer)
		{
			DLR row = UnityEngine.Object.Instantiate<DLR>(this.DR);
			row.transform.SetParent(this.IR.transform);
			row.transform.localScale = Vector3.one;
			row.OR(rank, carSprite, playerId, playerName, time, isLocalPlayer);
			this.entryRows.Add(row.gameObject);
		}

		private Sprite GetCarSprite(string carId, bool variant)
		{
			return this.config.NR.DR.AR(carId).KA(variant);
		}

		private int GetSecondsLeft()
		{
			// Clamped at 0, so a room past its end shows 0 rather than a negative count: an end of
			// 500 with JJ() at 520 gives 0.
			return (int)Math.Max(0L, this.roomEndTime - this.session.JJ());
		}

		private void OnCloseClicked()
		{
			this.sounds.BR(SoundType.Tap, null);
			this.dialogs.ShowReboundPromo();
		}

		private void OnPlayClicked()
		{
			this.sounds.BR(SoundType.Tap, null);
			this.roomService.GenerateRoom();
		}

		private void OnRetryClicked()
		{
			this.sounds.BR(SoundType.Tap, null);
			// Retry calls the same GenerateRoom as play. The two differ only in which button
			// UpdatePlayButtons shows, based on the entry fee.
			this.roomService.GenerateRoom();
		}

		private void OnInviteClicked()
		{
			this.sounds.BR(SoundType.Tap, null);
			this.facebook.InviteFriends(new Action(this.OnInviteSent));
		}

		private void OnOwnerImageLoaded(Texture2D image)
		{
			this.OR.texture = image;
		}

		private static bool IsLocalPlayer(GBR entry)
		{
			return entry.MR;
		}

		private static bool HasNoTime(GBR entry)
		{
			return Mathf.Approximately(entry.RR, 0f);
		}

		private static bool HasNoTimeForRemoval(GBR entry)
		{
			return Mathf.Approximately(entry.RR, 0f);
		}

		private static int CompareByTime(GBR left, GBR right)
		{
			return left.RR.CompareTo(right.RR);
		}

		private static int CompareByName(GBR left, GBR right)
		{
			return string.Compare(left.IR, right.IR, StringComparison.Ordinal);
		}

		private void OnInviteSent()
		{
			this.dialogs.ShowDialog("FacebookInvite2", new LocalizedText("facebook.invite.sent"), new LocalizedText("facebook.invite.sent.message"), DialogImage.ART6, new NLR.LKR[0]);
			WFR.BR(EventCategory.Facebook, "Invite", null, null);
			NQR.AR("Facebook", "Friendly Tournament Invite", null, null, null);
		}
	}
}
