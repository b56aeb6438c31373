/*
 * Drives a horizontal carousel of tournament room cards. DR stores the room service and sound
 * player on its first call and then applies any selection left pending by a card tap. IR does
 * nothing until DR has run; it filters, extends and sorts a room list, then rebuilds or refreshes
 * the JWA carousel. Update advances the carousel every frame. Tapping the centred card acts on its
 * room, and tapping any other card scrolls it to the centre.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Prime31;

namespace A
{
	public sealed class BLR : MonoBehaviour
	{
		public RectTransform I;

		public RectTransform Z;

		public ScrollRect NR;

		public Button RR;

		public GameObject AR;

		private JWA<PBR, ELR> carousel;

		private FER roomService;

		private FTR sounds;

		private bool initialized;

		private static Comparison<PBR> roomComparison;

		private static Func<PBR, KeyValuePair<string, PBR>> keySelector;

		/// <summary>
		/// Carousel index to pass to carousel.PR on the next DR call. It is recorded when a centred
		/// card's room is handed to roomService.HJ, and -1 means nothing is pending.
		/// </summary>
		private int pendingIndex = -1;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private void OnEnable()
		{
			this.RR.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnCreateClicked));
		}

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private void OnDisable()
		{
			this.RR.onClick.RemoveAllListeners();
		}

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private void Update()
		{
			if (this.carousel != null)
			{
				this.carousel.XR();
			}
		}

		public void DR(FER roomService, FTR sounds)
		{
			if (!this.initialized)
			{
				this.roomService = roomService;
				this.sounds = sounds;
				this.initialized = true;
			}
			if (this.pendingIndex >= 0)
			{
				this.carousel.PR(this.pendingIndex);
				this.pendingIndex = -1;
			}
		}

		public void IR(List<PBR> rooms)
		{
			if (!this.initialized)
			{
				return;
			}
			// IR edits the caller's list in place: hidden rooms are removed, a create card may be
			// appended and the whole list is re-sorted.
			rooms.RemoveAll(new Predicate<PBR>(this.IsHidden));
			// A create card is added only when no room passes IsOwnActiveRoom. Its state depends
			// on whether roomService is already creating a room, and it gets long.MaxValue as its
			// numeric argument.
			if (!rooms.Exists(new Predicate<PBR>(this.IsOwnActiveRoom)))
			{
				List<PBR> withCreateCard = rooms;
				TournamentRoomState state = TournamentRoomState.AR;
				if (this.roomService.CreatingRoom)
				{
					state = TournamentRoomState.VR;
				}
				withCreateCard.Add(new PBR(state, 9223372036854775807L, "Create"));
			}
			else
			{
				this.roomService.LJ();
			}
			List<PBR> sortable = rooms;
			// Comparers are cached in static fields on first use, so later refreshes reuse them.
			if (BLR.roomComparison == null)
			{
				BLR.roomComparison = new Comparison<PBR>(BLR.CompareByOrder);
			}
			sortable.Sort(BLR.roomComparison);
			List<KeyValuePair<string, PBR>> items = new List<KeyValuePair<string, PBR>>();
			List<KeyValuePair<string, PBR>> target = items;
			List<PBR> source = rooms;
			Func<PBR, KeyValuePair<string, PBR>> selector;
			if ((selector = BLR.keySelector) == null)
			{
				selector = (BLR.keySelector = new Func<PBR, KeyValuePair<string, PBR>>(BLR.ToKeyValue));
			}
			target.AddRange(Enumerable.Select<PBR, KeyValuePair<string, PBR>>(source, selector));
			// A new carousel is built, with the scroll reset to the start, only when the card
			// count changes. With the same count, the existing cards are updated from the sorted
			// rooms.
			if (this.carousel == null || items.Count != this.carousel.IR.Count)
			{
				this.carousel = new JWA<PBR, ELR>(items, this.Z, this.NR, this.I, true, new Action<int>(this.BindCard));
				this.NR.horizontalNormalizedPosition = 0f;
			}
			else
			{
				this.carousel.QR(rooms);
			}
		}

		private void BindCard(int index)
		{
			BLR.CardClickHandler handler = new BLR.CardClickHandler();
			handler.Index = index;
			handler.Owner = this;
			BLR.CardClickHandler boundHandler = handler;
			// Old listeners are cleared first, so a card the carousel rebinds holds only one
			// handler, for its current index.
			this.carousel.IR[boundHandler.Index].AR.SR.onClick.RemoveAllListeners();
			this.carousel.IR[boundHandler.Index].AR.SR.onClick.AddListener(new UnityEngine.Events.UnityAction(boundHandler.Invoke));
		}

		private void OnCardClicked(int index)
		{
			this.sounds.BR(SoundType.Tap, null);
			this.SelectCard(index);
		}

		private void SelectCard(int index)
		{
			PBR room = this.carousel.IR[index].Z;
			// A match with carousel.DR means the tapped card is already the selected one, so its
			// room is acted on instead of scrolled to.
			if (this.carousel.DR == index)
			{
				if (room.LR)
				{
					this.roomService.SJ();
				}
				else
				{
					this.roomService.HJ(room);
					this.pendingIndex = index;
				}
			}
			else
			{
				this.ScrollTo(index);
			}
		}

		private void ScrollTo(int index)
		{
			// Stopping running coroutines keeps two scroll animations from competing. The new one
			// is given 0.15 as its duration.
			base.StopAllCoroutines();
			base.StartCoroutine(this.carousel.BR(index, 0.15f));
		}

		public void BR(bool visible)
		{
			this.AR.SetActive(visible);
		}

		private void OnCreateClicked()
		{
			this.sounds.BR(SoundType.Tap, null);
			this.roomService.ZJ();
		}

		private bool IsHidden(PBR room)
		{
			return this.roomService.JO(room);
		}

		private bool IsOwnActiveRoom(PBR room)
		{
			return room.Z && !this.roomService.OO(room);
		}

		private static int CompareByOrder(PBR left, PBR right)
		{
			// The arguments are swapped, so larger OR values sort first: OR 5 comes before OR 3.
			return right.OR.CompareTo(left.OR);
		}

		private static KeyValuePair<string, PBR> ToKeyValue(PBR room)
		{
			return new KeyValuePair<string, PBR>(room.OwnerName, room);
		}

		private sealed class CardClickHandler
		{
			internal int Index;

			internal BLR Owner;

			internal void Invoke()
			{
				this.Owner.OnCardClicked(this.Index);
			}
		}
	}
}
