/*
 * Window that owns the commander panel IG and holds its decisions: the chosen avatar, the pending
 * name and whether that name is valid. GMA opens it, seeding the avatar from stored state and
 * calling IG.YA before activating the panel, so the panel's OnEnable finds its references. Names
 * typed in the panel arrive through OAJ and go to the server. Replies in OnNameChecked update
 * validity, log the result and may show an error. LAJ commits the name and any changed avatar
 * through AA, then calls RC.EIJ(false).
 */
using System;
using System.Collections.Generic;
using Fabric.Answers;
using JetBrains.Annotations;
using Networking.Main;
using UnityEngine;

namespace A
{
	public sealed class WWF : XTA
	{
		[UsedImplicitly, SerializeField] private OWF IG;

		[SXF] private GooglePlusSocialLoginHelper HOA;
		[SXF] private UOF JA;
		[SXF] private ALA AA;
		[SXF] private ServerConnection IA;
		[SXF] private OWA KA;
		[SXF] private CTF RC;

		private bool isNameValid;
		private string pendingName;
		private string selectedAvatarId;
		private bool hasLoggedFirstValid;

		public override string LA
		{
			get
			{
				return "CommanderInfo";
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
				return true;
			}
		}

		public override bool HMA
		{
			get
			{
				return true;
			}
		}

		public string TAJ
		{
			get
			{
				return selectedAvatarId;
			}
		}
		public string UAJ
		{
			get
			{
				return ZXF.I<ZDF>(KA.LA.CommanderNames).Name;
			}
		}
		public override void GMA()
		{
			NHF(ref IG);
			selectedAvatarId = AA.RXF.QA.AvatarId;
			
			IG.YA(this, KA , AA , HOA);

			// Reset on each opening, so the FirstValid event is logged once per opening.
			hasLoggedFirstValid = false;

			XMA.SetActive(true);
		}

		public override void QMA()
		{
			XMA.SetActive(false);
		}

		public Sprite PFI()
		{
			return KA.AF.KA(selectedAvatarId);
		}

		public void FXI(string avatarId)
		{
			selectedAvatarId = avatarId;

			IG.WA();
			IG.UA();
		}

		public void OAJ(string playerName)
		{
			isNameValid = false;

			// An empty name is reported invalid without sending a server request.
			bool isValidating = !string.IsNullOrEmpty(playerName);
			IG.TA(isNameValid, isValidating);

			if (!isValidating)
				return;

			IA.LEJ(playerName, OnNameChecked);
		}

		public void XAJ(string playerName)
		{
			// Accepts a name with no server check, as the panel does for the generated name.
			isNameValid = true;
			pendingName = playerName;
			IG.TA(true, false);
		}

		private void OnNameChecked(CheckPlayerNameResponse response)
		{
			// A reply for a name other than the current field text is stale and dropped, so only
			// the latest edit decides validity.
			if (response.Name != IG.GA)
				return;

			// The name is valid only when there is no error and the name is not blank after
			// trimming.
			isNameValid = string.IsNullOrEmpty(response.Error) && !string.IsNullOrEmpty(response.Name.Trim());
			IG.TA(isNameValid, false);

			pendingName = response.Name;
			
			if (isNameValid)
			{
				Answers.LogCustom("Tutorial Name Validation",
					new Dictionary<string, object> { { "ValidationResult", "Valid" }});

				if (!hasLoggedFirstValid)
				{
					Answers.LogCustom("Tutorial Name Validation",
						new Dictionary<string, object> { { "ValidationResult", "FirstValid" }});
					hasLoggedFirstValid = true;
				}
			}

			if (!isNameValid && Status == LTA.KA)
			{
				var OkButton = new EHA("common.ok", OnErrorDismissed, ZHA.ButtonStyle.Normal);
				WW.PUF(response.Error, OkButton);
				Answers.LogCustom("Tutorial Name Validation",
					new Dictionary<string, object> { { "ValidationResult", "Invalid" }});
			}
			
			// The panel's FA element is shown only while the name is invalid.
			IG.XA(!isNameValid);
		}

		public void LAJ()
		{	
			if (!isNameValid && Status == LTA.KA)
			{
				WW.PUF("inappropriate");
				return;
			}

			AA.QXF(pendingName);
			// The avatar is written only when it differs from the stored one.
			if (selectedAvatarId != AA.RXF.QA.AvatarId)
			{
				AA.DXF(selectedAvatarId);
			}

			RC.EIJ(false);
		}

		public void TXI(RectTransform location)
		{
			WW.QHF(
				EQF.RA(""), 
				EQF.RA("commanderinfo.invalidname.message.inappropriate"), location);
		}

		private void OnErrorDismissed()
		{
			WW.YWF();
			IG.SA();
		}
	}
}
