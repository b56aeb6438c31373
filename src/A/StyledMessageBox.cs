/*
 * Backs the tutorial UI with three components. PWF fills a message box and toggles its continue
 * button and icon. VWF is an activity that hands a story or default tutorial step to its view and
 * reports finishing through a callback. BWF is a speech bubble whose text is set with alpha zero,
 * faded in by tag, and widened when the text grows tall.
 */
using System;
using System.Collections.Generic;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class PWF : MonoBehaviour
	{
		[UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private AYA I;

		[SerializeField]
		[UsedImplicitlyAttribute]
		private Image Z;

		[SerializeField]
		[UsedImplicitlyAttribute]
		private XHA KA;

		[UsedImplicitlyAttribute]
		[SerializeField]
		private Image AA;

		[SerializeField]
		[UsedImplicitlyAttribute]
		private VerticalLayoutGroup FA;

		[SerializeField]
		[UsedImplicitlyAttribute]
		private HorizontalLayoutGroup IA;

		/// <summary>
		/// The continue button and AA show only when onContinue is non-null, which also raises the
		/// bottom padding from 60 to 95. A null icon hides the image but leaves its previous
		/// sprite.
		/// </summary>
		public void JA(EQF text, TextAnchor alignment, Sprite icon, TextAnchor textAlignment, Action onContinue)
		{
			bool hasContinueButton = onContinue != null;
			KA.gameObject.SetActive(hasContinueButton);
			AA.gameObject.SetActive(hasContinueButton);
			I.VF(text);
			KA.LF = onContinue;
			FA.childAlignment = alignment;
			I.TF = textAlignment;
			IA.padding.bottom = ((!hasContinueButton) ? 60 : 95);
			bool hasIcon = icon != null;
			if (hasIcon)
			{
				Z.sprite = icon;
			}
			Z.gameObject.SetActive(hasIcon);
		}
	}
	public sealed class VWF : XTA
	{
		[SerializeField]
		[UsedImplicitlyAttribute]
		private ATF IG;

		private Action onFinished;

		private string stepId;

		[SXF]
		private ALA gameSession;

		[SXF]
		private OWA storyService;

		[SXF]
		private CTF tutorialSteps;

		/// <summary>
		/// A step id of "Intro" yields "StoryIntro".
		/// </summary>
		public override string LA => "Story" + stepId;

		public override GameObject XMA => IG.gameObject;

		public override bool LMA => true;

		public void ECF(Action onFinished, TutorialStep step, bool immediate)
		{
			// NHF receives IG by reference before any use of it.
			NHF(ref IG);
			this.onFinished = onFinished;
			stepId = step.Id;
			// Story steps and plain (Default) steps set up the view; for other types, only the
			// callback and the id are stored.
			if (step.Type == TutorialStepType.Default || step.Type == TutorialStepType.Story)
			{
				IG.ECF(this, storyService, step, gameSession.RXF.PA, immediate);
			}
		}

		public override void GMA()
		{
			XMA.SetActive(value: true);
			WW.AWF();
		}

		public override void QMA()
		{
			XMA.SetActive(value: false);
		}

		public void YFJ()
		{
			// The stored callback is passed to GVN.I.
			GVN.I(onFinished);
		}

		public void SFJ()
		{
			tutorialSteps.SFJ();
		}

		public List<TutorialStep> WFJ()
		{
			return tutorialSteps.WFJ();
		}

		public void EWF()
		{
			// Runs only with a view present, gameSession.LIJ true and the onboarding check
			// passing.
			if (!(IG == null) && gameSession.LIJ && gameSession.RXF.PA.IA(TutorialType.Onboarding))
			{
				IG.EWF();
			}
		}
	}
	public sealed class BWF : MonoBehaviour, ILayoutController
	{
		[UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private MyText FA;

		[UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private GameObject IA;

		[UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private AYA JA;

		[SerializeField]
		[UsedImplicitlyAttribute]
		private CanvasGroup EA;

		[SerializeField]
		[UsedImplicitlyAttribute]
		private VerticalLayoutGroup CA;

		[UsedImplicitlyAttribute]
		[SerializeField]
		private LayoutElement RA;

		[SerializeField]
		[UsedImplicitlyAttribute]
		private LayoutElement HA;

		[UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private RectTransform GA;

		[UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private float YA = 1f;

		private TaskTag fadeTag = new TaskTag("speech_fade");

		public void WA(EQF text, EQF speakerName, TextAnchor alignment)
		{
			CA.childAlignment = alignment;
			// MiddleCenter keeps centred text; any other alignment lays the text out MiddleLeft.
			JA.TF = ((alignment != TextAnchor.MiddleCenter) ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter);
			JA.VF(text);
			IA.SetActive(speakerName != null);
			if (speakerName != null)
			{
				FA.VF(speakerName);
			}
			// Alpha starts at zero, so the bubble stays invisible until TA fades it in.
			EA.alpha = 0f;
		}

		public void TA()
		{
			MXF.Z(this, TaskObject.LA(YA, SetAlpha), fadeTag);
		}

		public void UA()
		{
			// Cancelling by tag stops a running fade before alpha is forced to zero.
			TaskManager.GA(fadeTag);
			EA.alpha = 0f;
		}

		/// <summary>
		/// If the text makes the bubble at least 270 tall while it is narrower than 960, the bubble
		/// is widened and the check scheduled again. For example, text 200 tall plus 100 gives 300,
		/// so the width goes from 740 to 960 and the next pass sets the height. Text 100 tall just
		/// sets the height to 200.
		/// </summary>
		private void UpdateLayoutSize()
		{
			float height = JA.preferredHeight + 100f;
			if (height >= 270f && RA.preferredWidth < 960f)
			{
				RA.preferredWidth = 960f;
				MXF.I(this, UpdateLayoutSize);
			}
			else
			{
				RA.preferredHeight = height;
			}
		}

		[UsedImplicitlyAttribute]
		private void OnEnable()
		{
			// The speaker frame is sized to the name's preferred width plus 50.
			GA.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, FA.preferredWidth + 50f);
		}

		[UsedImplicitlyAttribute]
		private void OnDisable()
		{
			// Resets to 740x270 so the next showing starts at the narrow size.
			RA.preferredWidth = 740f;
			RA.preferredHeight = 270f;
		}

		public void SetLayoutHorizontal()
		{
			UpdateLayoutSize();
		}

		public void SetLayoutVertical()
		{
			UpdateLayoutSize();
		}

		private void SetAlpha(float alpha)
		{
			EA.alpha = alpha;
		}
	}
}
