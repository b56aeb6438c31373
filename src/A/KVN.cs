/*
 * Drives a panel shown while waiting for a race match. JV resets the panel and starts a spin that
 * slides arena names across PV one after another. VN marks the match as found and starts
 * ShowOpponents, which fills the opponent slots and then shows the two buttons once the race
 * controller stops loading. After that, Update ends the spin on the matched arena, slides it to
 * the centre and shows the record time. The buttons forward to the race controller.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class KVN : MonoBehaviour
	{
		public Button I;
		public Button Z;
		public MyText BV;
		public RectTransform VV;
		public MyText NV;
		public MyText FV;
		public Image AV;
		public Image[] YV;
		public MyText PV;
		public MyText EV;
		public List<MNA> RV;
		public RectTransform HV;
		/// <summary>
		/// Duration in seconds of one slide of PV, shared by the spin and the reveal.
		/// </summary>
		public float TV = 0.7f;

		private JoinRaceView raceController;
		private AudioSubsystem soundPlayer;
		private float animTime;
		private float waitTime;
		private int arenaIndex;
		private List<string> arenaNames;
		private string matchArena;
		private float recordTime;

		/// <summary>
		/// The state defaults to Spinning, so JV must run before the first Update; otherwise the
		/// spin reads arenaNames and soundPlayer while they are still null.
		/// </summary>
		private State state;

		private enum State
		{
			Spinning,
			Revealing,
			Done
		}

		public AnimationCurve GV;
		public AnimationCurve CV;

		private bool matchFound;

		/// <summary>
		/// Resets every field for a new wait so the panel can be reused. PV starts at x = -750, the
		/// left end of the spin slide.
		/// </summary>
		public void JV(JoinRaceView controller, DXV match, float record)
		{
			matchFound = false;
			raceController = controller;
			soundPlayer = SystemManager.GetSystem<AudioSubsystem>();
			waitTime = 0;
			animTime = 0;
			arenaNames = match.VV.IN.Select(GetArenaName).ToList();
			matchArena = match.ArenaId;
			recordTime = record;
			state = State.Spinning;
			// Starts on a random arena. arenaNames must not be empty, or this index and the later
			// modulo steps fail.
			arenaIndex = Mathf.FloorToInt(Random.value * arenaNames.Count);
			PV.rectTransform.anchoredPosition = new Vector2(-750, 0);
			ShowCurrentArena();
			Z.gameObject.SetActive(false);
			I.gameObject.SetActive(false);
			BV.VF("waitingforrace.waitingopponents.label");
			BV.TF = TextAnchor.MiddleLeft;
			BV.gameObject.SetActive(true);
			VV.gameObject.SetActive(true);
			EV.SI = "--:--.---";
			NV.VF(YZV.NF(match.VV.AN));
			FV.VF(YZV.FF(match.VV.NF));
			AV.sprite = match.VV.FF;
			foreach (var image in YV)
			{
				image.sprite = match.VV.YN;
			}

			foreach (var opponent in RV)
			{
				opponent.gameObject.SetActive(false);
			}
		}

		private void ShowCurrentArena()
		{
			PV.VF(YZV.AF(arenaNames[arenaIndex]));
			soundPlayer.PlaySfx(SoundType.ArenaWhoosh);
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			Z.onClick.AddListener(OnSecondaryClicked);
			I.onClick.AddListener(OnPrimaryClicked);
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			// RemoveAllListeners clears the runtime listeners added in OnEnable, so re-enabling
			// does not register the handlers twice.
			Z.onClick.RemoveAllListeners();
			I.onClick.RemoveAllListeners();
		}

		[UsedImplicitly]
		private void Update()
		{
			switch (state)
			{
				case State.Done:
					break;
				case State.Revealing:
					animTime += Time.deltaTime;
					if (animTime >= TV)
					{
						PV.rectTransform.anchoredPosition = new Vector2(0, 0);
						state = State.Done;
						EV.SI = recordTime > 0 ? YZV.KN(recordTime) : "--:--.---";
					}
					else
					{
						// CV shapes the reveal from -750 to the centre. For example, with TV at
						// 0.7 and animTime at 0.35, the curve is sampled at 0.5.
						var x = Mathf.Lerp(-750, 0, CV.Evaluate(animTime / TV));
						PV.rectTransform.anchoredPosition = new Vector2(x, 0);
					}

					break;

				case State.Spinning:
					waitTime += Time.deltaTime;
					animTime += Time.deltaTime;
					if (animTime < TV)
					{
						// Each spin step slides the name from -750 to 750 along GV; when it ends,
						// animTime resets and the next name comes in.
						var x = Mathf.Lerp(-750, 750, GV.Evaluate(animTime / TV));
						PV.rectTransform.anchoredPosition = new Vector2(x, 0);
					}
					else
					{
						animTime = 0;
						if (matchFound)
						{
							// The reveal always swaps in a different name. If the arena just shown
							// is already the match, the spin advances one more step, so the
							// following pass replaces it with the match.
							if (arenaNames[arenaIndex] != matchArena)
							{
								PV.VF(YZV.AF(matchArena));
								soundPlayer.PlaySfx(SoundType.ArenaFound);
								soundPlayer.PlaySfx(SoundType.ArenaWhoosh);
								state = State.Revealing;
							}
							else
							{
								arenaIndex = (arenaIndex + 1) % arenaNames.Count;
								ShowCurrentArena();
							}
						}
						else
						{
							arenaIndex = (arenaIndex + 1) % arenaNames.Count;
							ShowCurrentArena();
						}
					}

					break;
			}
		}

		/// <summary>
		/// The spin only ends at its next step boundary, so the reveal can lag this call by up to
		/// TV seconds.
		/// </summary>
		public void VN(DXV match, RXV info, double requestTime)
		{
			matchFound = true;
			StartCoroutine(ShowOpponents(match, info, requestTime));
		}

		private IEnumerator ShowOpponents(DXV match, RXV info, double requestTime)
		{
			// Only as many opponents as there are slots are shown; for example, 5 in the match and
			// 3 slots fills 3.
			var count = Mathf.Min(match.FV.Count, RV.Count);
			if (count <= 0)
			{
				BV.VF("waitingforrace.noopponents.label");
				BV.TF = TextAnchor.MiddleCenter;
			}
			else
			{
				BV.gameObject.SetActive(false);
			}

			VV.gameObject.SetActive(false);
			for (var i = 0; i < count; i++)
			{
				var data = match.FV[i];
				RV[i].InitSlot(data.QV, data.YV, info.HV[data.NV].KN(data.OV));
				// Each slot appears after a random 0.05 to 0.15 second pause, so they pop in one
				// by one.
				yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.15f));
			}

			// The buttons stay hidden until the race controller has loaded the arena, however long
			// that takes.
			while (raceController.IsLoading)
			{
				yield return null;
			}

			I.gameObject.SetActive(true);
			Z.gameObject.SetActive(true);

			YWV.VV(I);
			// requestTime must come from PreciseClock.Instance.Seconds for this elapsed time to be
			// meaningful.
			var delta = PreciseClock.Instance.Seconds - requestTime;
			AppAnalytics.ReportEvent("Request Race Timing", new Dictionary<string, object>()
			{
				{ "Seconds", delta }
			});
		}

		private static string GetArenaName(IMV arena)
		{
			return arena.I;
		}

		private void OnSecondaryClicked()
		{
			soundPlayer.PlaySfx(SoundType.Tap);
			raceController.CancelRace(true);
		}

		private void OnPrimaryClicked()
		{
			soundPlayer.PlaySfx(SoundType.Tap);
			raceController.HideLoadingScreen();
		}
	}
}
