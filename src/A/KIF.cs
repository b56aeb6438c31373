/*
 * Runs a rename flow. NFF labels the confirm button with the free rename count or gem cost and
 * resets the field to the current name. Each edit disables the buttons and sends the trimmed text
 * to the server check. OnNameChecked turns the reply into one of four statuses that SetStatus maps
 * onto the widgets. Confirming renames for free while free renames remain, otherwise it spends
 * gems through FA before ApplyRename stores validatedName.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Fabric.Crashlytics;

namespace A
{
	public sealed class KIF : ORA
	{
		[
			UsedImplicitly,
			SerializeField
		]
		private LHA VP;
		[
			UsedImplicitly,
			SerializeField
		]
		private DFF ESA;
		[
			UsedImplicitly,
			SerializeField
		]
		private AYA CSA;
		[
			UsedImplicitly,
			SerializeField
		]
		private ZHA HSA;
		[
			SerializeField,
			UsedImplicitly
		]
		private XHA GSA;
		[
			SerializeField,
			UsedImplicitly
		]
		private XHA YSA;
		[
			SerializeField,
			UsedImplicitly
		]
		private GameObject SSA;
		[
			UsedImplicitly,
			SerializeField
		]
		private GameObject WSA;
		[SXF]
		private ALA AA;
		[SXF]
		private ServerConnection IA;
		[SXF]
		private TQA LS;
		[SXF]
		private UXA FA;
		private BJI renameInfo;
		private string validatedName;
		
		public KIF ()
		{
		}
		
		public override string TrackingId {
			get { return "NameChange"; }
		}
		
		public override LHA Frame {
			get { return VP; }
		}
		
		public override bool HMA {
			get { return true; }
		}
		
		private DJI CurrentPlayer {
			get { return AA.RXF.QA; }
		}
		
		private string EnteredName {
			get { return MyText.RJ (ESA.AF.Trim ()); }
		}
		
		public void NFF (BJI info)
		{
			KHJ ();
			renameInfo = info;
			int num = CurrentPlayer.FreeRenames;
			CSA.gameObject.SetActive (num > 0);
			CSA.VF ("editprofile.freerename", num);
			// With a free rename the label is just the confirm text. Otherwise it also carries a
			// gem icon and the cost as plain digits.
			if (num > 0) {
				HSA.IIF (new object[] {
					"common.confirm"
				});
			} else {
				var cost = renameInfo.RenameCost;
				HSA.IIF (new object[] {
					"common.confirm",
					HHA.FA (IconType.Gems),
					CQF.Z (cost.I.ToString ("D"))
				});
			}
			ResetName ();
		}
		
		[UsedImplicitly]
		private void OnEnable ()
		{
			ESA.PA = OnNameEdited;
			HSA.LF = OnConfirmClicked;
			YSA.LF = OnInvalidInfoClicked;
			GSA.LF = OnCloseClicked;
			MXF.I (this, RefreshInput);
		}
		
		private void OnNameEdited (string text)
		{
			// Both buttons stay disabled until a reply arrives. OnNameChecked re-enables GSA, and
			// SetStatus decides HSA.
			HSA.UMA (false);
			GSA.UMA (false);
			text = MyText.RJ (text.Trim ());
			switch (text) {
				// These fixed inputs cause a Crashlytics crash, a logged error or an XUF.GA call
				// instead of a server check.
				case "$$debugcrash":
					JLA.SDF ("Triggering a manual crash.");
					Fabric.Crashlytics.Crashlytics.Crash ();
					break;
				case "$$debugerror":
					Debug.LogError ("This is a debug error.");
					ResetName ();
					FA.PUF ("inappropriate");
					break;
				case "$$debugexception":
					ResetName ();
					FA.PUF ("inappropriate");
					XUF.GA (false, "NameChangeDialog.cs:87");
					break;
				default:
					IA.LEJ (text, OnNameChecked);
					SetStatus (Status.Validating);
					break;
			}
		}
		
		private void ResetName ()
		{
			ESA.AF = CurrentPlayer.Name;
			SetStatus (Status.SameName);
		}
		
		private void OnNameChecked (Networking.Main.CheckPlayerNameResponse response)
		{
			GSA.UMA (true);
			// A check is sent on every edit, so any reply whose name no longer matches the field
			// is dropped as stale.
			if (response.Name != EnteredName) {
				return;
			}
			if (string.IsNullOrEmpty (response.Error) && !string.IsNullOrEmpty (response.Name.Trim ())) {
				validatedName = response.Name;
				// A valid reply equal to the current name becomes SameName, which leaves confirm
				// disabled but still shows WSA.
				Status status = ((!(response.Name == CurrentPlayer.Name)) ? Status.Valid : Status.SameName);
				SetStatus (status);
			} else {
				SetStatus (Status.Invalid);
				FA.PUF (response.Error);
			}
		}
		
		private void SetStatus (Status status)
		{
			// Confirm is enabled only for Valid. WSA shows for Valid and SameName, YSA for
			// Invalid, and SSA while Validating.
			HSA.UMA (status == Status.Valid);
			WSA.SetActive (status == Status.Valid || status == Status.SameName);
			YSA.gameObject.SetActive (status == Status.Invalid);
			SSA.SetActive (status == Status.Validating);
		}
		
		private void OnConfirmClicked ()
		{
			// Free renames take priority over gems. With none left and CurrentPlayer.CA false,
			// FA.STF runs and nothing is spent.
			if (CurrentPlayer.FreeRenames > 0) {
				ApplyRename ();
			} else if (!CurrentPlayer.CA) {
				FA.STF ();
			} else {
				FA.QUF (renameInfo.RenameCost.I, OnGemsSpent);
			}
		}
		
		private void ApplyRename ()
		{
			AA.QXF (validatedName);
			LS.YZF ();
			FA.YWF ();
		}
		
		private void OnInvalidInfoClicked ()
		{
			FA.QHF (EQF.RA (string.Empty), EQF.RA ("commanderinfo.invalidname.message.inappropriate"), YSA.ZFF, 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, null);
		}
		
		private void OnCloseClicked ()
		{
			FA.YWF ();
		}
		
		private void RefreshInput ()
		{
			ESA.SF (EnteredName);
		}
		
		private void OnGemsSpent ()
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget ("collect_valuable");
			ApplyRename ();
		}
		
		private enum Status
		{
			Valid,
			Invalid,
			Validating,
			SameName
		}
	}
}
