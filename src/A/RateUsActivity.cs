/*
 * Runs the rate-us prompt, with LGA as the activity and QGA as its view; each choice reaches the
 * UniRate library as a message sent through WW.YWF. ECF sets up the view and must run before GMA
 * shows it, because the view's OnEnable wires its buttons to the stored activity. Closing or the
 * dimmer asks for a reminder, rating sends the rate message, and declining opens a feedback
 * dialog.
 */
using Fabric.Answers;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class LGA : XTA
	{
        [UsedImplicitly]
	    [SerializeField]
        private QGA IG;

	    [SXF]
		private ServerConnection session;

		[SXF]
        private OWA content;

	    [SXF]
        private ALA gameState;
        
		public override string LA 
        {
		    get
            {
				return "RateUsActivity";
			}
		}

		public override GameObject XMA
        {
		    get
            {
		        return IG.gameObject;
		    }
		}

		public override bool LMA
        {
		    get
            {
				return false;
			}
		}

		public override void GMA()
        {
		    XMA.SetActive(true);
        }

		public override void QMA()
        {
			XMA.SetActive(false);
		}
	    
	    public void ECF()
	    {
            NHF(ref IG);
		    IG.CA(this, content);
	    }

		/// <summary>
		/// Dismisses the prompt the same way the close button does, then returns true.
		/// </summary>
		public override bool DMA()
		{
			CCF();
			return true;
		}

		public void CCF()
		{
			WW.YWF(() => UniRate.Instance.SendMessage("UniRateUserWantRemind"));
		}

		public void YCF()
		{
			// The subject reads as active-player feedback when the player has at least one
			// transaction, and as feedback to developers otherwise; both include session.WJJ. The
			// declined message goes to UniRate at once, before the feedback dialog opens.
			var subject = gameState.RXF.FF.Transactions.Count > 0 ? $"Active player feedback (#{session.WJJ})" : $"Feedback to developers (#{session.WJJ})";
			UniRate.Instance.SendMessage("UniRateUserDeclinedPrompt");
			WW.YWF(() => {
				WW.WWF("RatingFeedback", EQF.RA("dialog.feedback.title"),
					EQF.RA("dialog.feedback.message"),
					DialogType.Normal, new EHA("button.feedback", () => WW.YWF(() =>
                    {
                        THA.MA("feedback@studio.example", subject);
                    })));
			});
		}

		public void SCF()
		{
			WW.YWF(() => UniRate.Instance.SendMessage("UniRateUserWantToRate"));
		}
	}

    public sealed class QGA : MonoBehaviour
    {
        [UsedImplicitly]
        [SerializeField]
        private XHA Z;

        [SerializeField]
        [UsedImplicitly]
        private XHA KA;

        [UsedImplicitly]
        [SerializeField]
        private ZHA AA;

        [UsedImplicitly]
        [SerializeField]
        private ZHA FA;

        [UsedImplicitly]
        [SerializeField]
        private RectTransform IA;

        [UsedImplicitly]
        [SerializeField]
        private RectTransform JA;
        
        private LGA activity;

        /// <summary>
        /// Turns off FIF on both ZHA buttons and places a new walker at the anchored centre of JA,
        /// with local placement and unit scale.
        /// </summary>
        public void CA(LGA owner, OWA content)
        {
            activity = owner;

            AA.FIF = false;
            FA.FIF = false;

            var template = content.VA.FA.JA("titan_statue_walking").Z;
            var walker = Instantiate(template, JA, false);
            walker.localScale = Vector3.one;
            walker.anchoredPosition = Vector2.zero;
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // Close and dimmer both ask for a reminder; AA leads to feedback and FA to rating.
            Z.LF = activity.CCF;
            KA.LF = activity.CCF;
            AA.LF = activity.YCF;
            FA.LF = activity.SCF;
            
            KA.UMA(false);

            MXF.Z(this, THA.PA(IA, UYA.GA.AA));
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            ChameleonUtil.GA(JA);
        }
    }
}
