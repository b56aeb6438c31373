/*
 * Shows a scrollable, ranked list of alliance members. EVF hides LP, which JVF shows again, and
 * stores the member list and the selection callback. It then sorts that same list in place, so the
 * caller's list is reordered too, and builds a new OQF list view, which Update advances every
 * frame once it exists. Each row entry carries the member, its avatar sprite from the config
 * provider, its 1-based position and the callback.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class QQA : Service
	{
		public sealed class LQA
		{
			public AllianceMemberData I;

			public int Z;

			public Sprite KA;

			public Action<string> AA;
		}

		[UsedImplicitly]
		[SerializeField]
		private ScrollRect OP;

		[UsedImplicitly]
		[SerializeField]
		private RectTransform OI;

		[SerializeField]
		[UsedImplicitly]
		private RectTransform XP;

		[UsedImplicitly]
		[SerializeField]
		private GameObject LP;

		private OQF<LQA, XQA> listView;

		[SXF]
		private OWA configProvider;

		private List<AllianceMemberData> members;

		private Action<string> onMemberSelected;

		[UsedImplicitly]
		private void Update()
		{
			if (listView != null)
			{
				listView.KF();
			}
		}

		public void JVF()
		{
			LP.SetActive(true);
		}

		public void EVF(List<AllianceMemberData> a, Action<string> b)
		{
			LP.SetActive(false);
			members = a;
			onMemberSelected = b;
			// Every new member list starts in trophies order.
			ShowSorted(AllianceMembersSorting.ByTrophies);
		}

		private void ShowSorted(AllianceMembersSorting a)
		{
			KHJ();
			switch (a)
			{
			case AllianceMembersSorting.ByTrophies:
				members.Sort(CompareByTrophies);
				break;
			case AllianceMembersSorting.ByRank:
				members.Sort(CompareByRank);
				break;
			}
			// Rows are keyed by member id, and positions follow the sorted order: after sorting
			// members with 300 and 500 trophies, the 500 member gets Z = 1.
			List<KeyValuePair<string, LQA>> list = new List<KeyValuePair<string, LQA>>();
			for (int i = 0; i < members.Count; i++)
			{
				AllianceMemberData member = members[i];
				LQA entry = new LQA
				{
					I = member,
					KA = configProvider.AF.KA(member.AvatarId),
					Z = i + 1,
					AA = onMemberSelected
				};
				list.Add(new KeyValuePair<string, LQA>(member.Id, entry));
			}
			listView = new OQF<LQA, XQA>(list, XP, OP, OI, isWrappingItems: false, null);
		}

		private static int CompareByRank(AllianceMemberData a, AllianceMemberData b)
		{
			int result = a.Rank.CompareTo(b.Rank);
			if (result != 0)
			{
				return result;
			}
			return b.Trophies.CompareTo(a.Trophies);
		}

		private static int CompareByTrophies(AllianceMemberData a, AllianceMemberData b)
		{
			// Trophies descend: with a = 500 and b = 300, 300.CompareTo(500) is negative, so a
			// sorts first. Ties fall back to descending Rank, whereas CompareByRank orders Rank
			// ascending.
			int result = b.Trophies.CompareTo(a.Trophies);
			if (result != 0)
			{
				return result;
			}
			return b.Rank.CompareTo(a.Rank);
		}
	}
}
