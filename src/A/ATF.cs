/*
 * Shows one tutorial story step: a background under PNA, an optional speaking character under ZNA
 * with a mood-dependent head, text handed to VNA, and continue and skip buttons. ECF loads the
 * step and must run before OnEnable, which reads currentStep and tutorialController to wire the
 * buttons and then either fades in from black or calls ShowStep. Update drives the fade and ends
 * it in ShowStep or FinishStep. FinishStep returns control through tutorialController.YFJ. EWF
 * drops the character and background so the next ECF rebuilds both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using Networking.Main;
using UnityEngine;
using UnityEngine.UI;
using Crashlytics = Fabric.Crashlytics.Crashlytics;
namespace A
{
	public sealed class ATF : Service
	{
		[UsedImplicitly][SerializeField]
		private RectTransform PNA;

		[UsedImplicitly][SerializeField]
		private Image RR;

		[UsedImplicitly][SerializeField]
		private RectTransform ZNA;

		[UsedImplicitly][SerializeField]
		private BWF VNA;

		[UsedImplicitly][SerializeField]
		private XHA BNA;

		[UsedImplicitly][SerializeField]
		private XHA MNA;

		[UsedImplicitly][SerializeField]
		private XHA MA;

		[UsedImplicitly][SerializeField]
		private RectTransform KPA;

		[UsedImplicitly][SerializeField]
		private Image APA;

		[SXF]
		private ALA playerService;

		private OTA storyAssets;

		private VWF tutorialController;

		private EQF dialogText;

		private EQF characterName;

		private TextAnchor nameAnchor;

		private TutorialStep currentStep;

		private HTA characterAssets;

		private OYA characterHead;

		private StoryBackground? currentBackground;

		private StoryCharacter currentCharacter;

		private Animator characterAnimator;

		private double animatorTime;

		private bool characterChanged;

		private bool reloadCharacter;

		private double shownAt;

		/// <summary>
		/// NaN means no fade is running. Otherwise it is the alpha that APA's black overlay moves
		/// toward: reaching 0 leads to ShowStep and reaching 1 leads to FinishStep.
		/// </summary>
		private float fadeTarget = float.NaN;

		/// <summary>
		/// Width times 16 over height times 9, so a 1920x1080 screen gives 30720 / 9720, about
		/// 3.16. Start scales PNA by this value on all axes.
		/// </summary>
		public static float TFJ
		{ get {
			return (float)(Screen.width * 16) / (float)(Screen.height * 9);
		} }

		[UsedImplicitly]
		public void Start()
		{
			PNA.localScale = Vector3.one * TFJ;
		}

		public void ECF(VWF controller, OWA config, TutorialStep step, KHI progress, bool reload)
		{
			KHJ();
			tutorialController = controller;
			currentStep = step;
			reloadCharacter = reload;
			shownAt = XLF.HA.YA;
			// Province story steps look up their text with the province EA as well as the step id,
			// and every other tutorial uses the step id alone.
			string text = (progress.CurrentTutorialType == TutorialType.ProvinceStory) ? JQF.ZJ(progress.EA, step.Id) : JQF.PJ(step.Id);
			bool flag = step.Id == "dialog_6_1" || step.Id == "onboarding_final_story";
			// Only these two step ids build the dialog with the player's name as a second
			// argument.
			dialogText = ((!flag) ? EQF.RA(text) : new EQF(text, playerService.RXF.QA.Name));
			storyAssets = config.IF;
			StoryBackground storyBackground = step.Background;
			StoryBackground? gPA = currentBackground;
			// The background is rebuilt only when it differs from the one shown, so consecutive
			// steps that share a background keep their instance. When IR returns null the new
			// value is still recorded, but PNA is left as it was.
			if (storyBackground != gPA || !gPA.HasValue)
			{
				currentBackground = storyBackground;
				RectTransform rectTransform = storyAssets.IR(storyBackground);
				if (rectTransform != null)
				{
					ChameleonUtil.GA(PNA);
					RectTransform rectTransform2 = UnityEngine.Object.Instantiate(rectTransform);
					rectTransform2.SetParent(PNA, worldPositionStays: false);
					RR.gameObject.SetActive(value: false);
					PNA.gameObject.SetActive(value: true);
				}
			}
			// On reload, this walks from the current step through the run of Story steps that
			// follows it, stops at the first step of another type, and asks storyAssets for each
			// step's character and background. The returned values are not used here.
			if (reload && progress.CurrentTutorialType != TutorialType.None)
			{
				List<TutorialStep> list = controller.WFJ();
				int num = list.FindIndex((TutorialStep s) => s.Id == step.Id);
				if (num >= 0)
				{
					for (int i = num; i < list.Count; i++)
					{
						TutorialStep tutorialStep = list[i];
						if (tutorialStep.Type != TutorialStepType.Story)
						{
							break;
						}
						storyAssets.AR(tutorialStep.Character);
						storyAssets.IR(tutorialStep.Background);
					}
				}
			}
			StoryCharacter character = step.Character;
			// A reload forces this to true even for the same character. That rebuilds the
			// character instance below and also makes OnEnable and ShowStep run the wide-to-narrow
			// panel animation.
			characterChanged = (currentCharacter != character || reloadCharacter);
			currentCharacter = character;
			bool flag2 = character != StoryCharacter.Nobody;
			ZNA.gameObject.SetActive(flag2);
			if (flag2)
			{
				nameAnchor = (step.CharacterIsOnLeft ? TextAnchor.UpperRight : TextAnchor.UpperLeft);
				characterName = EQF.RA(JQF.NJ(character));
			}
			else
			{
				nameAnchor = TextAnchor.MiddleCenter;
				characterName = null;
			}
			VNA.WA(dialogText, characterName, nameAnchor);
			if (characterChanged)
			{
				if (ZNA.childCount > 0)
				{
					ChameleonUtil.GA(ZNA);
					characterAnimator = null;
				}
				HTA hTA = storyAssets.AR(character);
				characterAssets = hTA;
				if (hTA.I != null)
				{
					RectTransform rectTransform3 = UnityEngine.Object.Instantiate(hTA.I);
					rectTransform3.SetParent(ZNA, worldPositionStays: false);
					rectTransform3.localPosition = Vector2.zero;
					rectTransform3.anchorMax = new Vector2(0.5f, 0f);
					rectTransform3.anchorMin = new Vector2(0.5f, 0f);
					rectTransform3.anchoredPosition = hTA.Z;
					characterAnimator = rectTransform3.GetComponent<Animator>();
					characterHead = ChameleonUtil.RA<OYA>(ZNA.gameObject, "CharacterHead");
					ApplyMood();
				}
			}
			// A character on the right is mirrored by a negative x scale and anchored bottom-right
			// instead of bottom-left. Both sides sit 180 units below the anchor.
			ZNA.localScale = (step.CharacterIsOnLeft ? Vector3.one : new Vector3(-1f, 1f, 1f));
			ZNA.anchorMin = ((!step.CharacterIsOnLeft) ? new Vector2(1f, 0f) : Vector2.zero);
			ZNA.anchorMax = ((!step.CharacterIsOnLeft) ? new Vector2(1f, 0f) : Vector2.zero);
			ZNA.anchoredPosition = new Vector2(0f, -180f);
			MA.gameObject.SetActive(!step.DisableSkipButton);
		}

		/// <summary>
		/// storyAssets stays null until ECF has run, so an earlier call does nothing. Resetting
		/// currentCharacter to Nobody and currentBackground to null makes the next ECF treat both
		/// as changed.
		/// </summary>
		public void EWF()
		{
			if (!(storyAssets == null))
			{
				ChameleonUtil.GA(ZNA);
				characterAnimator = null;
				characterAssets = null;
				characterHead = null;
				currentCharacter = StoryCharacter.Nobody;
				ChameleonUtil.GA(PNA);
				currentBackground = null;
				storyAssets.JR();
			}
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			if (characterAnimator != null)
			{
				characterAnimator.SetTime(animatorTime);
			}
			BNA.LF = OnContinueClicked;
			MNA.LF = OnContinueClicked;
			MA.LF = tutorialController.SFJ;
			// When the character changed, the panel starts 3000 wide so that ShowStep can narrow
			// it to 640. Otherwise it is 640 from the start.
			KPA.sizeDelta = new Vector2((!characterChanged) ? 640 : 3000, 0f);
			if (currentStep.FadeIn)
			{
				StartFade(0f);
			}
			else
			{
				ShowStep();
			}
		}

		private void StartFade(float r)
		{
			// r is the target alpha and the overlay starts at 1 - r. StartFade(0) therefore goes
			// from opaque black to clear, and StartFade(1) goes from clear to black.
			APA.enabled = true;
			APA.color = new Color(0f, 0f, 0f, 1f - r);
			fadeTarget = r;
		}

		private void StopFade()
		{
			APA.enabled = false;
			fadeTarget = float.NaN;
		}

		[UsedImplicitly]
		private void Update()
		{
			if (characterAnimator != null)
			{
				animatorTime = characterAnimator.GetTime();
			}
			if (!float.IsNaN(fadeTarget))
			{
				// Alpha moves by at most 1 per unscaled second, so a full fade takes one second
				// whatever the time scale is.
				float num = Mathf.MoveTowards(APA.color.a, fadeTarget, 1f * Time.unscaledDeltaTime);
				APA.color = new Color(0f, 0f, 0f, num);
				if (Mathf.Approximately(fadeTarget, num))
				{
					if (num <= 0f)
					{
						ShowStep();
					}
					else
					{
						FinishStep();
					}
				}
			}
		}

		private void OnContinueClicked()
		{
			// Both continue buttons route here. Clicks that arrive while XLF.HA.YA is within 0.3
			// of the value stored by ECF are dropped.
			if (!(Math.Abs(XLF.HA.YA - shownAt) < 0.3f))
			{
				if (currentStep.FadeOut)
				{
					StartFade(1f);
				}
				else
				{
					FinishStep();
				}
			}
		}

		private void ShowStep()
		{
			StopFade();
			VNA.UA();
			// Only a newly shown, visible character gets the 0.3-long shrink of the panel from
			// 3000 to 640 before VNA.TA runs. Otherwise the width is set to 640 and TA is called
			// at once.
			if (currentStep.Character != StoryCharacter.Nobody && characterChanged)
			{
				MXF.Z(this, ShrinkTextPanel(VNA.TA));
			}
			else
			{
				KPA.sizeDelta = new Vector2(640f, 0f);
				VNA.TA();
			}
		}

		private void FinishStep()
		{
			StopFade();
			tutorialController.YFJ();
			ApplyMood();
		}

		private IEnumerator ShrinkTextPanel(Action onDone)
		{
			yield return TaskObject.LA(0.3f, delegate(float r)
			{
				KPA.sizeDelta = new Vector2(Mathf.Lerp(3000f, 640f, r), 0f);
			});
			GVN.I(onDone);
		}

		/// <summary>
		/// Picks the head from characterAssets by the step's mood. A missing asset for that mood,
		/// or a mood outside these five, leaves the current head in place. Nothing happens when no
		/// head was found.
		/// </summary>
		private void ApplyMood()
		{
			if (!(characterHead == null))
			{
				switch (currentStep.CharacterMood)
				{
				case StoryCharacterMood.Angry:
					if (characterAssets.AA != null)
					{
						characterHead.I = characterAssets.AA;
					}
					break;
				case StoryCharacterMood.Serious:
					if (characterAssets.FA != null)
					{
						characterHead.I = characterAssets.FA;
					}
					break;
				case StoryCharacterMood.Happy:
					if (characterAssets.JA != null)
					{
						characterHead.I = characterAssets.JA;
					}
					break;
				case StoryCharacterMood.Smiling:
					if (characterAssets.IA != null)
					{
						characterHead.I = characterAssets.IA;
					}
					break;
				case StoryCharacterMood.Default:
					if (characterAssets.KA != null)
					{
						characterHead.I = characterAssets.KA;
					}
					break;
				}
			}
		}
	}
}
