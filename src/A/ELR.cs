/*
 * Renders one room card for the carousel. LC binds a room: a create card only toggles its
 * overlays. A regular room fills its labels, tier sprite and colour, owner picture and a fixed set
 * of ILR rows ranked by time. NJ scales the card's content with scroll progress. Update refreshes
 * the countdown label each time the remaining time changes, until RJ releases the card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JetBrains.Annotations;
using UnityEngine.UI;
using Prime31;

namespace A
{
	public sealed class ELR : MonoBehaviour, GWA<PBR>
	{
		public ACA FA;

		public ACA KA;

		public RawImage LA;

		public Texture NV;

		public ACA RV;

		public ACA AV;

		public Color VV;

		public Image WV;

		public Image CV;

		public Button SR;

		public Transform JV;

		public GameObject OV;

		public GameObject GV;

		public List<ILR> UV;

		private long roomStartTime;

		private long roomEndTime;

		private OHR session;

		private SPR config;

		private bool isCreateCard;

		private int height;

		private int spacing;

		private static Predicate<GBR> withoutTimeFilter;

		private static Predicate<GBR> withoutTimeRemoval;

		private static Comparison<GBR> nameComparison;

		private static Comparison<GBR> timeComparison;

		private float lastScale = -1f;

		private int lastSecondsLeft = -1;

		/// <summary>
		/// Starts true, so Update stays idle until LC binds a room.
		/// </summary>
		private bool isReleased = true;

		public int MinSize
		{
			get
			{
				return 720;
			}
		}

		public int MaxSize
		{
			get
			{
				return 1200;
			}
		}

		public int Height
		{
			get
			{
				return this.height;
			}
			private set
			{
				this.height = value;
			}
		}

		public int Spacing
		{
			get
			{
				return this.spacing;
			}
			private set
			{
				this.spacing = value;
			}
		}

		public float ScaleDuration
		{
			get
			{
				return 0.15f;
			}
		}

		public void LC(PBR room)
		{
			this.session = PVA.NR<OHR>();
			this.config = PVA.NR<SPR>();
			this.isReleased = false;
			this.OV.SetActive(room.KR);
			// A room in state NR shows GV and makes the card's button non-interactable.
			bool flag = room.DR == TournamentRoomState.NR;
			this.GV.SetActive(flag);
			((Selectable)this.SR).interactable = !flag;
			// Create cards return here, leaving isReleased false but isCreateCard true, so Update
			// still does nothing for them.
			if (room.KR)
			{
				this.isCreateCard = true;
				return;
			}
			this.isCreateCard = false;
			this.FA.JA(ZXR.WV(room.NR.I));
			VXR tier;
			try
			{
				// A missing tier entry for room.RR is logged with the room state and then
				// rethrown, so binding stops before the labels below are set.
				tier = this.config.NR.MR[room.RR].GA;
			}
			catch (KeyNotFoundException exception)
			{
				SBR.XA("Failed to find a tier configuration for " + room.RR + ". RoomState: " + room.DR);
				throw exception;
			}
			this.WV.sprite = tier.Z;
			this.CV.color = tier.NR;
			this.KA.GA = room.OwnerName;
			this.roomStartTime = room.WR;
			this.roomEndTime = room.JR;
			// The owner picture is replaced on success; on failure it falls back to the NV
			// texture.
			CNA userImage = PVA.NR<FacebookLoginHelper>().GetUserImage(room.AR);
			userImage.TR(new Action<Texture2D>(this.OnOwnerImageLoaded), new Action(this.OnOwnerImageFailed));
			// The count is read before reordering, but the reorder only removes entries and
			// re-appends the same ones, so the count stays correct.
			this.RV.GA = room.UR.Count.ToString();
			List<GBR> entries = room.UR;
			List<GBR> source = entries;
			if (ELR.withoutTimeFilter == null)
			{
				ELR.withoutTimeFilter = new Predicate<GBR>(ELR.HasNoTime);
			}
			// Entries are split by whether their time is about zero. Timed entries stay in room.UR
			// and are sorted ascending, and untimed ones are sorted by name and appended. Times
			// 61.0, 0 ("b") and 65.2 end up as 61.0, 65.2, "b". This reorders room.UR itself.
			List<GBR> withoutTime = source.FindAll(ELR.withoutTimeFilter);
			List<GBR> target = entries;
			if (ELR.withoutTimeRemoval == null)
			{
				ELR.withoutTimeRemoval = new Predicate<GBR>(ELR.HasNoTimeForRemoval);
			}
			target.RemoveAll(ELR.withoutTimeRemoval);
			if (withoutTime.Count > 0)
			{
				List<GBR> byName = withoutTime;
				if (ELR.nameComparison == null)
				{
					ELR.nameComparison = new Comparison<GBR>(ELR.CompareByName);
				}
				byName.Sort(ELR.nameComparison);
			}
			if (entries.Count > 0)
			{
				List<GBR> byTime = entries;
				if (ELR.timeComparison == null)
				{
					ELR.timeComparison = new Comparison<GBR>(ELR.CompareByTime);
				}
				byTime.Sort(ELR.timeComparison);
			}
			entries.AddRange(withoutTime);
			// Every fixed row is filled, with ranks starting at 1. Rows beyond the entry count get
			// null and show placeholders.
			for (int i = 0; i < this.UV.Count; i++)
			{
				bool hasEntry = entries.Count > i;
				ILR row = this.UV[i];
				GBR entry;
				if (hasEntry)
				{
					entry = entries[i];
				}
				else
				{
					entry = null;
				}
				row.RR(entry, i + 1);
			}
		}

		public void NJ(float progress)
		{
			// Changes under 0.001 are ignored, so the transform is not rewritten when progress
			// holds still.
			if (Math.Abs(this.lastScale - progress) < 0.001f)
			{
				return;
			}
			this.lastScale = progress;
			// Progress 0 gives scale 0.6, 0.5 gives 0.8 and 1 gives full size.
			this.JV.localScale = Vector3.one * Mathf.Lerp(0.6f, 1f, progress);
		}

		public void RJ()
		{
			this.isReleased = true;
		}

		[UsedImplicitly]
		private void Update()
		{
			if (this.isCreateCard || this.isReleased)
			{
				return;
			}
			// The label is rebuilt only when the value changes. At zero it switches to the ended
			// text in colour VV.
			if (this.GetSecondsLeft() != this.lastSecondsLeft)
			{
				this.lastSecondsLeft = this.GetSecondsLeft();
				bool flag = this.lastSecondsLeft == 0;
				this.AV.color = flag ? this.VV : Color.white;
				this.AV.JA(flag ? new SXR("friendlytournaments.ended") : ZXR.BR(ZXR.ZA(this.lastSecondsLeft)));
			}
		}

		private int GetSecondsLeft()
		{
			// Negative differences clamp to 0. An end of 1000 with JJ() at 940 gives 60; with JJ()
			// at 1200 it gives 0.
			return (int)Math.Max(0L, this.roomEndTime - this.session.JJ());
		}

		private void OnOwnerImageLoaded(Texture2D image)
		{
			this.LA.texture = image;
		}

		private void OnOwnerImageFailed()
		{
			this.LA.texture = this.NV;
		}

		private static bool HasNoTime(GBR entry)
		{
			return Mathf.Approximately(entry.RR, 0f);
		}

		private static bool HasNoTimeForRemoval(GBR entry)
		{
			return Mathf.Approximately(entry.RR, 0f);
		}

		private static int CompareByName(GBR left, GBR right)
		{
			return string.Compare(left.IR, right.IR, StringComparison.Ordinal);
		}

		private static int CompareByTime(GBR left, GBR right)
		{
			// LC removes zero times before sorting, so both branches reduce to comparing left.RR
			// with right.RR, which gives ascending order.
			return left.RR.CompareTo((!Mathf.Approximately(left.RR, 0f)) ? ((!Mathf.Approximately(right.RR, 0f)) ? right.RR : 1000f) : (-1f));
		}
	}
}
