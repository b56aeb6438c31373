/*
 * Lists missions in QCY rows and lets the player claim completed ones, either one at a time or all
 * together through the request button. XV stores the collaborators, fills the rows and sets the
 * timer. Update reads playerData every frame, so XV has to run before it. Claims run as
 * coroutines. While a claim plays, isAnimating blocks other claims and the close, back and RV
 * paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class ICY : CIO
	{
		public Button ZO;
		public Button VO;
		public Button EN;
		public CanvasGroup IN;
		public List<QCY> CA;
		public YNY OA;
		public Animator YA;
		public YNY ZA;
		private NMO playerData;
		private KBO rewardAnimator;
		private MKO soundPlayer;
		private NXO rewardConfig;
		private bool isAnimating;
		private Action onMissionsRefreshed;
		/// <summary>
		/// Starts at -1 so the first Update always differs from it and reaches UpdateTimer.
		/// </summary>
		private int lastTimeLeft = -1;

		private Color activeColor = new Color32(27, 169, 0, 255);
		private Color inactiveColor = new Color32(110, 110, 110, 255);


		[UsedImplicitly]
		private void OnEnable()
		{
			AddListeners();
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			RemoveListeners();
		}

		[UsedImplicitly]
		private void Update()
		{
			int timeLeft = playerData.CA();
			// Only a change in the value goes further. For example, going from 1 to 0 hides the
			// timer and enables the request button, and if EY is empty, ZA also gets the request
			// label key.
			if (timeLeft == lastTimeLeft) return;

			if (playerData.EY.Count <= 0 && lastTimeLeft > 0 && timeLeft <= 0)
			{
				ZA.PY("missions.request.label");			
			}
			UpdateTimer(timeLeft);
			lastTimeLeft = timeLeft;
		}

		private void UpdateTimer(int timeLeft)
		{
			if (timeLeft <= 0)
			{
				OA.gameObject.SetActive(false);
				EN.GetComponent<MOY>().color = activeColor;
				EN.interactable = true;
			}
			else if (lastTimeLeft <= 0)
			{
				// Runs only when the value turns positive from zero or below, as on the first call
				// after lastTimeLeft = -1. Later positive ticks only rewrite the label.
				OA.gameObject.SetActive(true);
				EN.GetComponent<MOY>().color = inactiveColor;
				EN.interactable = false;
			}
			OA.PY("missions.newin.label", "[#ffffff]" + timeLeft.FY());
		}

		private void AddListeners()
		{
			ZO.onClick.AddListener(OnCloseClicked);
			VO.onClick.AddListener(OnBackClicked);
			EN.onClick.AddListener(OnRequestClicked);;
			for (int i = 0; i < CA.Count; i++)
			{
				// The copy gives each click handler its own index, because the loop variable
				// itself is shared across iterations.
				int tempIndex = i;
				QCY temp = CA[tempIndex];
				temp.PO.onClick.AddListener(() =>
				{
					if (isAnimating) return;
					StartCoroutine(ClaimRoutine(tempIndex));
				});
			}
		}

		private IEnumerator ClaimAllRoutine()
		{
			for (int i = 0; i < CA.Count; i++)
			{
				QCY temp = CA[i];
				if (temp.State == CTO.CO)
				{
					// Waiting on each claim makes the rewards play one after another rather than
					// together.
					yield return StartCoroutine(ClaimRoutine(i));
				}
			}
			// The first two clips of YA's controller set the pacing. With a 1.5 s first clip, the
			// sound plays three times, 0.5 s apart.
			var animationTime = YA.runtimeAnimatorController.animationClips[0].length;
			var hideTime = YA.runtimeAnimatorController.animationClips[1].length;
			YA.SetTrigger("Animate");
			for (int i = 0; i < 3; i++)
			{
				NZ.JO(SoundType.SpeechInOut);
				yield return WZY.CO(this, animationTime / 3);
			}
			if (playerData.VN())
			{
				RefreshMissions();
				JYY.Z(onMissionsRefreshed);
			}
			yield return WZY.CO(this, hideTime / 2);
			NZ.JO(SoundType.SpeechInOut);
		}

		private IEnumerator ClaimRoutine(int index)
		{
			// Nothing happens, not even isAnimating, unless DN accepts the index. After the reward
			// animation, the row moves to CTO.OO.
			if (playerData.DN(index))
			{
				isAnimating = true;
				QCY temp = CA[index];
				soundPlayer.JO(SoundType.LevelUp);
				yield return rewardAnimator.SO(rewardConfig.OO, temp.ZO, temp.NO, 0.5f, 1f, false);
				temp.TO(CTO.OO);
				isAnimating = false;
			}
		}

		private void RemoveListeners()
		{
			ZO.onClick.RemoveAllListeners();
			VO.onClick.RemoveAllListeners();
			EN.onClick.RemoveAllListeners();
			foreach (QCY questButton in CA)
			{
				questButton.PO.onClick.RemoveAllListeners();
			}			
		}


		public void XV(NMO data, KBO animator, NXO rewards, MKO sounds, Action onRefresh)
		{
			soundPlayer = sounds;
			playerData = data;
			rewardAnimator = animator;
			rewardConfig = rewards;
			onMissionsRefreshed = onRefresh;
			RefreshMissions();
			UpdateTimer(playerData.CA());
		}

		private void RefreshMissions()
		{
			int count = playerData.EY.Count;
			// An empty list gives VN one chance. If it returns true, EY is counted again;
			// otherwise the panel shows the no-missions label.
			if (count == 0)
			{
				if (playerData.VN())
				{
					count = playerData.EY.Count;
				}
				else
				{
					ZA.PY("missions.noneavailable.label");
				}
			}

			ZA.gameObject.SetActive(count == 0);
			IN.alpha = count > 0 ? 1 : 0;
			IN.interactable = count > 0;
			// Only the first count rows are filled; any later rows keep what they last showed.
			for (int i = 0; i < count; i++)
			{
				CA[i].UO(playerData.EY[i], playerData);
			}
		}

		public override void RV()
		{
			if (isAnimating) return;
			DD();
		}

		private void OnCloseClicked()
		{
			if (isAnimating) return;
			DD();
		}

		private void OnBackClicked()
		{
			if (isAnimating) return;
			DD();
		}

		private void OnRequestClicked()
		{
			if (isAnimating) return;
			soundPlayer.JO(SoundType.Tap);
			StartCoroutine(ClaimAllRoutine());
		}
	}
}
