/*
 * Holds an arrow that swings between a point and an offset, a hand that endlessly fades in, sweeps
 * and fades out, and the tutorial step controller CTF. CTF keeps stepIndex into the list WFJ picks
 * for the current tutorial type and resets it from saved progress on every progress update. It
 * moves the index through AdvanceStep, which reports each move to playerService.FLF. After a move,
 * GIJ asks SIJ to open the step's screen; if SIJ opens nothing, the current navigator activity
 * gets OMA instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using Networking.Main;
using UnityEngine;
using UnityEngine.UI;
using Crashlytics = Fabric.Crashlytics.Crashlytics;
namespace A
{
	public sealed class FTF : MonoBehaviour
	{
		/// <summary>
		/// Scales the value fed to the sine in Update, which sets how fast the arrow swings.
		/// </summary>
		[UsedImplicitly][SerializeField]
		private float I;

		[UsedImplicitly][SerializeField]
		private float Z;

		[UsedImplicitly][SerializeField]
		private Image KA;

		private RectTransform rectTransform;

		private Vector2 startPosition;

		private Vector2 endPosition;

		private ArrowPosition arrowPosition;

		[UsedImplicitly]
		private void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
		}

		[UsedImplicitly]
		private void Update()
		{
			float time = (float)(XLF.HA.YA * I);
			rectTransform.localPosition = Vector2.Lerp(startPosition, endPosition, MathMx.KA(Mathf.Sin(time), -1f, 1f));
		}

		/// <summary>
		/// Left uses the sprite unrotated, and the other directions rotate it. TopRight moves by
		/// (0.5, 0.5) * Z, a diagonal of about 0.71 * Z, so Z = 40 gives roughly 28. Any other
		/// direction hides the arrow and returns before the alpha setup.
		/// </summary>
		public void EA(Vector2 position, ArrowPosition direction)
		{
			startPosition = position;
			arrowPosition = direction;
			switch (direction)
			{
			case ArrowPosition.Down:
				endPosition = position + Vector2.down * Z;
				KA.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
				break;
			case ArrowPosition.Up:
				endPosition = position + Vector2.up * Z;
				KA.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
				break;
			case ArrowPosition.Left:
				endPosition = position + Vector2.left * Z;
				KA.transform.localEulerAngles = Vector3.zero;
				break;
			case ArrowPosition.Right:
				endPosition = position + Vector2.right * Z;
				KA.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
				break;
			case ArrowPosition.TopRight:
				endPosition = position + new Vector2(0.5f, 0.5f) * Z;
				KA.transform.localEulerAngles = new Vector3(0f, 0f, 225f);
				break;
			default:
				base.gameObject.SetActive(value: false);
				return;
			}
			ChameleonUtil.IA(this, 0.3f, new Action<float>(SetAlpha));
		}

		private void SetAlpha(float r)
		{
			ChameleonUtil.JA(KA, r);
		}
	}
	public sealed class JTF : MonoBehaviour
	{
		[UsedImplicitly][SerializeField]
		private Image I;

		public void Z(Vector2 from, Vector2 to, HandOrientation orientation)
		{
			// Right mirrors the hand with an x scale of -1, and every other orientation keeps it
			// as drawn.
			I.rectTransform.localScale = new Vector3((orientation == HandOrientation.Right) ? (-1) : 1, 1f, 1f);
			MXF.Z(this, Animate(from, to));
		}

		private IEnumerator Animate(Vector2 from, Vector2 to)
		{
			TaskObject.Current.XA(delegate
			{
				ChameleonUtil.JA(I, 0f);
			});
			RectTransform hand = GetComponent<RectTransform>();
			// Each pass puts the hand back at from. It then yields a 0.2 step setting alpha to r,
			// a 0.6 step moving it from start to end, and a 0.2 step setting alpha to 1 - r, with
			// OLA yields of 0.1, 0.1 and 1.2 between them.
			while (true)
			{
				hand.localPosition = from;
				yield return TaskObject.LA(0.2f, delegate(float r)
				{
					ChameleonUtil.JA(I, r);
				});
				yield return new OLA(0.1f);
				yield return TaskObject.LA(0.6f, delegate(float r)
				{
					hand.localPosition = Vector2.Lerp(from, to, r);
				});
				yield return new OLA(0.1f);
				yield return TaskObject.LA(0.2f, delegate(float r)
				{
					ChameleonUtil.JA(I, 1f - r);
				});
				yield return new OLA(1.2f);
			}
		}
	}

	public sealed class CTF : Service
	{
		[SXF]
		private OWA gameConfig;

		[SXF]
		private ALA playerService;

		[SXF]
		private UXA navigator;

		[SXF]
		private ServerConnection account;

		[SXF]
		private EOF onboardingService;

		[SXF]
		private UOF profileService;

		private ZWF currentActivity;

		private bool activityHandled;

		public event Action NPA;

		/// <summary>
		/// An index into the list from WFJ(). A value of -1 means no step, and moving past the end
		/// makes PFJ null, which ends the advancing loops.
		/// </summary>
		private int stepIndex = -1;

		/// <summary>
		/// Returns null when the config is missing, LLA.FNF is set, playerService.LIJ is false, no
		/// tutorial is active, or stepIndex is outside the list. Checking for None before calling
		/// WFJ keeps WFJ from throwing.
		/// </summary>
		public TutorialStep PFJ
		{ get {
			if (gameConfig == null || LLA.FNF || !playerService.LIJ)
			{
				return null;
			}
			if (playerService.RXF.PA.CurrentTutorialType == TutorialType.None)
			{
				return null;
			}
			List<TutorialStep> list = WFJ();
			return (this.stepIndex >= 0 && this.stepIndex < list.Count) ? list[this.stepIndex] : null;
		} }

		public int ZFJ
		{ get {
			if (gameConfig == null || LLA.FNF || !playerService.LIJ || playerService.RXF.PA.CurrentTutorialType != TutorialType.Onboarding)
			{
				return -1;
			}
			return this.stepIndex;
		} }

		public int VFJ(string stepId)
		{
			List<TutorialStep> list = WFJ();
			for (int i = 0; i < list.Count; i++)
			{
				if (stepId == list[i].Id)
				{
					return i;
				}
			}
			return -1;
		}

		private void SetActivity(ZWF activity)
		{
			currentActivity = activity;
			activityHandled = false;
		}

		/// <summary>
		/// Expects a current step. Walks back to the nearest step with its own music: if steps 0 to
		/// 2 are X, SameAsPrevious, SameAsPrevious and the index is 2, it returns X. It returns
		/// None if every step back to 0 inherits.
		/// </summary>
		public PlaylistType MFJ()
		{
			if (PFJ.Music != PlaylistType.SameAsPrevious)
			{
				return PFJ.Music;
			}
			List<TutorialStep> list = WFJ();
			for (int num = stepIndex; num >= 0; num--)
			{
				if (list[num].Music != PlaylistType.SameAsPrevious)
				{
					return list[num].Music;
				}
			}
			return PlaylistType.None;
		}

		/// <summary>
		/// Throws CNF for a province story whose province is empty or has no entry in ZC, and for
		/// None or any other unlisted type.
		/// </summary>
		public List<TutorialStep> WFJ()
		{
			switch (playerService.RXF.PA.CurrentTutorialType)
			{
			case TutorialType.Onboarding:
				return gameConfig.IF.FC;
			case TutorialType.Forge:
				return gameConfig.IF.RC;
			case TutorialType.TrainingCamp:
				return gameConfig.IF.HC;
			case TutorialType.BattleItems:
				return gameConfig.IF.YC;
			case TutorialType.Troops:
				return gameConfig.IF.WC;
			case TutorialType.ProvinceStory:
			{
				string text = playerService.RXF.PA.EA;
				ProvinceStorySteps value;
				if (!string.IsNullOrEmpty(text) && gameConfig.IF.ZC.TryGetValue(text, out value))
				{
					return value.Steps;
				}
				throw new CNF("No tutorial steps for province " + text);
			}
			default:
				throw new CNF("No tutorial steps tutorial " + playerService.RXF.PA.CurrentTutorialType);
			}
		}

		protected override void Initialize()
		{
			playerService.SL += OnProgressUpdated;
			navigator.GX += OnActivityChanged;
			base.Initialize();
		}

		private void OnProgressUpdated(WNF progress, UpdateProgressReason reason)
		{
			SyncStepFromProgress();
		}

		/// <summary>
		/// KIJ, AIJ and JLF each pass their tutorial's start to playerService and then set
		/// stepIndex to 0.
		/// </summary>
		public void KIJ()
		{
			playerService.ILF("tap_item_slot_to_edit", TutorialType.BattleItems);
			stepIndex = 0;
		}

		public void AIJ()
		{
			playerService.ILF("troops_start", TutorialType.Troops);
			stepIndex = 0;
		}

		public void JLF(string province)
		{
			playerService.JLF(province);
			stepIndex = 0;
		}

		/// <summary>
		/// With no saved step id, this starts onboarding at dialog_1_1 when FA(Onboarding) holds,
		/// and otherwise clears the index. With an id, the index becomes that id's position in
		/// WFJ(). An id missing from the list logs an error and leaves the index at -1.
		/// </summary>
		private void SyncStepFromProgress()
		{
			string text = playerService.RXF.PA.CurrentTutorialStep;
			if (string.IsNullOrEmpty(text))
			{
				if (playerService.RXF.PA.FA(TutorialType.Onboarding))
				{
					playerService.ILF("dialog_1_1", TutorialType.Onboarding);
					stepIndex = 0;
				}
				else
				{
					stepIndex = -1;
				}
				return;
			}
			List<TutorialStep> list = WFJ();
			stepIndex = -1;
			for (int i = 0; i < list.Count; i++)
			{
				TutorialStep tutorialStep = list[i];
				if (tutorialStep.Id == text)
				{
					stepIndex = i;
					Crashlytics.SetKeyValue("Tutorial", playerService.RXF.PA.CurrentTutorialType + "/" + text);
					return;
				}
			}
			Debug.LogError("Unknown tutorial step " + text);
			OnUnknownStep();
		}

		private void OnUnknownStep()
		{
		}

		/// <summary>
		/// When expectedStepId differs from the current step, the mismatch goes to JLA.YDF and
		/// nothing advances. A null expectedStepId, or no current step, always advances.
		/// </summary>
		public void JIJ(string expectedStepId = null)
		{
			if (expectedStepId != null && PFJ != null && PFJ.Id != expectedStepId)
			{
				JLA.YDF("Expected tutorial step " + expectedStepId + " but found " + PFJ.Id + " instead");
			}
			else
			{
				navigator.KWF();
				EIJ();
			}
		}

		/// <summary>
		/// With skipNext the index advances twice through the recursive call, and GIJ then runs
		/// once for the step reached.
		/// </summary>
		public void EIJ(bool skipNext = false)
		{
			AdvanceStep(resetInternal: false);
			if (skipNext)
			{
				EIJ();
			}
			else
			{
				GIJ();
			}
		}

		public void CIJ(string stepId)
		{
			// Loops until the step with stepId is reached. An id not found ahead in the list runs
			// the tutorial to its end.
			do
			{
				AdvanceStep(resetInternal: true);
			}
			while (PFJ != null && PFJ.Id != stepId);
			GIJ();
		}

		public void SFJ()
		{
			// Advances at least once, then keeps going while the new step is a Story step. A
			// checkpoint stops it, except in province stories, where checkpoints are passed as
			// well.
			do
			{
				AdvanceStep(resetInternal: true);
			}
			while (PFJ != null && PFJ.Type == TutorialStepType.Story && (!PFJ.IsCheckpoint || playerService.RXF.PA.CurrentTutorialType == TutorialType.ProvinceStory));
			GIJ();
		}

		/// <summary>
		/// When there was no step before the increment, only the index moves. Otherwise FLF
		/// receives the type name (plus _ and the province for province stories), the old id, the
		/// new id or an empty one, whether the new step is a checkpoint or the end, and
		/// resetInternal. For example, leaving the last Forge step reports Forge, its id, an empty
		/// id and true, then calls navigator.VYF.
		/// </summary>
		private void AdvanceStep(bool resetInternal)
		{
			TutorialStep tutorialStep = PFJ;
			stepIndex++;
			TutorialStep tutorialStep2 = PFJ;
			TutorialType currentTutorialType = playerService.RXF.PA.CurrentTutorialType;
			if (tutorialStep == null)
			{
				return;
			}
			bool arg = tutorialStep2 == null || tutorialStep2.IsCheckpoint;
			string text = currentTutorialType.ToString();
			if (currentTutorialType == TutorialType.ProvinceStory)
			{
				text = text + "_" + playerService.RXF.PA.EA;
			}
			playerService.FLF(text, tutorialStep.Id, tutorialStep2?.Id ?? string.Empty, arg, resetInternal);
			if (tutorialStep2 != null)
			{
				return;
			}
			switch (currentTutorialType)
			{
			case TutorialType.ProvinceStory:
				navigator.DYF();
				break;
			case TutorialType.Onboarding:
				CompleteOnboarding();
				break;
			case TutorialType.Forge:
			case TutorialType.TrainingCamp:
				navigator.VYF();
				break;
			}
		}

		public void HIJ()
		{
			EIJ();
		}

		public void GIJ()
		{
			// Setting activityHandled makes the callback from OnActivityChanged skip this
			// activity.
			if (!SIJ() && currentActivity != null)
			{
				currentActivity.OMA();
				activityHandled = true;
			}
			GVN.I(NPA);
		}

		public void YIJ()
		{
			// Moves back recursively until it reaches a checkpoint or has no step. From index 5
			// with a checkpoint at 3, it passes 4 and stops at 3, then SIJ reopens that step. With
			// no earlier checkpoint the index falls to -1.
			if (PFJ != null && !PFJ.IsCheckpoint)
			{
				stepIndex--;
				YIJ();
			}
			else
			{
				SIJ();
			}
		}

		/// <summary>
		/// Returns true when it asked the navigator to show something. Several types return false
		/// while an activity is current, so GIJ calls OMA on that activity instead. Story and
		/// onboarding battle steps pass HIJ, which advances through EIJ.
		/// </summary>
		public bool SIJ()
		{
			TutorialStep tutorialStep = PFJ;
			if (tutorialStep == null)
			{
				return false;
			}
			switch (tutorialStep.Type)
			{
			case TutorialStepType.Story:
				navigator.YSF(PFJ, HIJ);
				return true;
			case TutorialStepType.Base:
				return navigator.KSF();
			case TutorialStepType.OnBoardingBattle:
				if (currentActivity != null)
				{
					return false;
				}
				navigator.KWF();
				navigator.RYF(HIJ, PFJ.LevelId);
				return true;
			case TutorialStepType.PveBattle:
				return false;
			case TutorialStepType.Map:
				if (currentActivity != null)
				{
					return false;
				}
				navigator.DYF();
				return true;
			case TutorialStepType.Profile:
				navigator.SSF();
				return true;
			case TutorialStepType.HeroMenu:
				if (currentActivity != null)
				{
					return false;
				}
				navigator.DYF(null, false, navigator.RGF);
				return true;
			case TutorialStepType.ForgeMenu:
				if (currentActivity != null)
				{
					return false;
				}
				navigator.BYF(OpenForge);
				return true;
			case TutorialStepType.TrainingMenu:
				if (currentActivity != null)
				{
					return false;
				}
				navigator.BYF(OpenTraining);
				return true;
			case TutorialStepType.TeamEdit:
				if (currentActivity != null)
				{
					return false;
				}
				navigator.BGF(TeamEditType.PveBattlePreparation, PFJ.LevelId);
				return true;
			case TutorialStepType.Menu:
				// Menu steps open something only for start_team_edit, using the first map level's
				// I.
				if (tutorialStep.Id == "start_team_edit")
				{
					navigator.EGF(gameConfig.PA.Map.Levels[0].I);
					return true;
				}
				return false;
			default:
				Debug.LogError("No activity to start for tutorial step: " + tutorialStep.Id);
				return false;
			}
		}

		/// <summary>
		/// Records the activity with activityHandled cleared. The callback given to MXF.I then
		/// calls OMA only if GIJ has not already done so for this activity.
		/// </summary>
		private void OnActivityChanged(XTA change)
		{
			SetActivity(change.VMA);
			if (change.VMA != null)
			{
				MXF.I(this, delegate
				{
					if (!activityHandled)
					{
						change.VMA.OMA();
					}
				});
			}
		}

		private void CompleteOnboarding()
		{
			onboardingService.BEJ();
			profileService.VCJ(account.PlayerId);
		}

		private void OpenForge()
		{
			navigator.UYF("area2_b1");
		}

		private void OpenTraining()
		{
			navigator.OYF("area1_a1");
		}
	}
}
