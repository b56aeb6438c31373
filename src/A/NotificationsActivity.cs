/*
 * Runs the prompt that asks the player to turn on notifications, with UGA as the activity and OGA
 * as its view. ECF records whether this is the first prompt. GMA then has OGA pick its texts and
 * add a walking character before the view is shown, and the view's buttons call back into UGA.
 * Accepting sets JRF.DA, hands EnableNotifications to WW.YWF and logs a Fabric Answers event;
 * closing or tapping the dimmer logs a dismiss event. Both paths end the activity through Finish.
 */
using System;
using System.Collections.Generic;
using Fabric.Answers;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class UGA : XTA, ZWF
	{
	    [SerializeField]
		[UsedImplicitly]
	    private OGA IG;

		[SXF]
		private POF notifications;

		[SXF]
		private CTF flow;
		
		[SXF]
		private OWA content;

		private bool dialogHandled;

		private bool isFirstPrompt;

		public override string LA
		{
			get
			{
				return "GetNotifications";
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

		/// <summary>
		/// RA runs before SetActive because OGA.OnEnable wires its buttons to the activity that RA
		/// stores; ECF must be called before this for the first-prompt texts to appear.
		/// </summary>
		public override void GMA()
        {
            NHF(ref IG);
		    IG.RA(this, isFirstPrompt, content);
			XMA.SetActive(true);
		}

		public override void QMA()
        {
			XMA.SetActive(false);
		}

		public void ECF(bool isFirst)
		{
		    isFirstPrompt = isFirst;
		}

		/// <summary>
		/// dismissedWithDimmer picks the logged Action: true comes from the dimmer and false from
		/// the close button. Unlike RCF, this passes no callback to WW.YWF.
		/// </summary>
		public void CCF(bool dismissedWithDimmer) {
			WW.YWF(null);

		    var action = dismissedWithDimmer ? "DismissWithDimmer" : "DismissWithClose";
		    var eventId = isFirstPrompt ? "First Notifications Prompt" : "Notifications Prompt";
		    Answers.LogCustom(eventId, new Dictionary<string, object>{{"Action", action}});
            
			Finish();
		}

		public void RCF()
        {
            // EnableNotifications is handed to WW.YWF rather than called here, so
            // notifications.DRJ(true) runs only when WW invokes it.
            JRF.DA = true;
			WW.YWF(EnableNotifications);

            var eventId = isFirstPrompt ? "First Notifications Prompt" : "Notifications Prompt";
            Answers.LogCustom(eventId, new Dictionary<string, object>{{"Action", "GetNotifications"}});
			
			Finish();
		}
		
		public void OMA()
		{
            // Acts only in status LTA.KA. With no current flow entry, or one whose Id is
            // "notifications_dialog", it calls WW.AWF; other ids are ignored.
            if (Status != LTA.KA) return;
            if (flow.PFJ == null)
            {
                WW.AWF();
                return;
            }

            var key = flow.PFJ.Id;
            switch(key)
            {
                case "notifications_dialog":
                    WW.AWF();
                    dialogHandled = true;
                    break;
                    
                default: 
                    break;
            }
		}

		/// <summary>
		/// Shared ending for both buttons, run after each has logged its analytics event.
		/// </summary>
		private void Finish()
		{
			WW.KWF();
		    flow.EIJ(false);
		}
		
		private void EnableNotifications()
		{
			notifications.DRJ(true);
		}
	}

    
    public sealed class OGA : MonoBehaviour
    {
        [SerializeField]
        [UsedImplicitly]
        private RectTransform Z;

        [UsedImplicitly]
        [SerializeField]
        private XHA KA;

        [SerializeField]
        [UsedImplicitly]
        private XHA AA;

        [SerializeField]
        [UsedImplicitly]
        private ZHA FA;

        [UsedImplicitly]
        [SerializeField]
        private MyText IA;

        [SerializeField]
        [UsedImplicitly]
        private AYA JA;

        [SerializeField]
        [UsedImplicitly]
        private RectTransform EA;
        
        private UGA activity;

        /// <summary>
        /// With isFirst set, both keys get the ".first" suffix, for example
        /// "notifications.dialog.title.first". The text key is resolved through EQF.RA, while the
        /// title key goes to VF as it is.
        /// </summary>
        public void RA(UGA owner, bool isFirst, OWA content)
        {
            activity = owner;
            
            var title = "notifications.dialog.title";
            var text = "notifications.dialog.nevermiss";
            if (isFirst)
            {
                title += ".first";
                text += ".first";
            }

            IA.VF(title);
            JA.VF(EQF.RA(text));
            
            var template = content.VA.FA.JA("dragon_walking_mage").Z;
            // A new walker is created on every RA call; OnDisable clears EA through ChameleonUtil.GA(EA), so
            // repeated shows don't pile them up.
            var walker = Instantiate(template, EA, false);
            // Instantiate with false keeps local rather than world placement under EA, and the
            // scale is then reset to one.
            walker.localScale = Vector3.one;
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // These handlers use activity, so RA must have run before the view becomes active.
            KA.LF = OnCloseClicked;
            AA.LF = OnDimmerClicked;
            FA.LF = activity.RCF;
            
            AA.UMA(false);

            MXF.Z(this, THA.PA(Z, UYA.GA.AA));
        }
        
        [UsedImplicitly]
        private void OnDisable()
        {
            ChameleonUtil.GA(EA);
        }

        private void OnCloseClicked()
        {
            activity.CCF(false);
        }

        private void OnDimmerClicked()
        {
            activity.CCF(true);
        }
    }
}
