/*
 * One mission row. UO copies a mission's text, its progress and a number from data into labels,
 * then TO applies the colours and visibility for the row's state. The claim button shows only in
 * CTO.CO, and claimed rows swap CO and AO for DO.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class QCY : MonoBehaviour
	{
		public YNY Z;
		public YNY I;
		public GameObject CO;
		public YNY OO;
		public YNY YO;
		public YNY ZO;
		public Button PO;
		public Transform NO;
		public GameObject AO;
		public MOY VO;
		public GameObject DO;
		public Color GO;
		public Color SO;
		public Color LO;
		public Color RO;
		public Color HO;
		public Color WO;
		public Color KO;
		public Color JO;
		private bool showsProgress;
		private CTO state;

		public CTO State
		{
			get { return state; }
			private set
			{
				state = value;
			}
		}

		public void UO(IUO mission, NMO data)
		{
			I.PY(mission.CY());
			Z.PY(mission.QO);
			showsProgress = mission.MO;
			if (showsProgress)
			{
				// Progress is capped at the goal, so 7 against a goal of 5 shows 5 of 5.
				OO.AY = Mathf.Min(mission.BO(data), mission.EO).QY();
				YO.AY = mission.EO.QY();
			}
			else
			{
				// Without progress tracking, the row shows 0 of 1 in CTO.Z and 1 of 1 in any other
				// state.
				OO.AY = mission.NO == CTO.Z ? "0" : "1";
				YO.AY = "1";
			}

			ZO.AY = data.IY.ToString();
			// The state is first set to a value other than the new one so that TO always applies
			// visuals, even when the new state equals the old one.
			State = mission.NO == CTO.Z ? CTO.CO : CTO.Z;
			TO(mission.NO);
		}

		public void TO(CTO newState)
		{
			if (State == newState) return;
			State = newState;
			PO.gameObject.SetActive(newState == CTO.CO);
			bool isCompleted = newState == CTO.CO;
			bool isClaimed = newState == CTO.OO;
			VO.color = isCompleted ? LO : (isClaimed ? HO : GO);
			VO.ZO = isCompleted ? RO : (isClaimed ? WO : SO);
			Z.color = isClaimed ? JO : (isCompleted ? Color.white : KO);
			DO.SetActive(isClaimed);
			CO.SetActive(!isClaimed);
			AO.SetActive(!isClaimed);
		}
	}
}
