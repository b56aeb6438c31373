/*
 * Shows the icon and required amount of one resource, colouring the amount by THA.YA's check
 * against the current game state. Clicking opens a tooltip with the resource's title and
 * description text.
 */
using System;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class UVA : XHA
	{
		#region Fields

		[UsedImplicitly]
		[SerializeField]
		private Button SF;

		[UsedImplicitly]
		[SerializeField]
		private Image TH;

		[UsedImplicitly]
		[SerializeField]
		private AYA AJA;

		[SXF]
		private ALA controller;

		[SXF]
		private UXA ui;

		private ResourceType resourceType;

		private Int32 amount;

		#endregion

		#region Properties

		protected override Button Button
		{
			get
			{
				return SF;
			}
		}

		#endregion

		#region Methods

		public void BJF(ResourceType type, Int32 required)
		{
			KHJ();

			// The type and amount are stored because ShowTooltip reads them later, at click time.
			resourceType = type;
			amount = required;

			TH.sprite = HHA.IA(type);

			AJA.KI(JQF.HI(required));
			AJA.PF = THA.YA(resourceType, amount, controller.RXF) ? TextColor.ResourceAvailable : TextColor.ResourceUnavailable;

			LF = ShowTooltip;
		}

		#endregion

		private void ShowTooltip()
		{
			ui.QHF(
				EQF.RA(JQF.FJ(resourceType)),
				EQF.RA(JQF.IJ(resourceType)),
				ZFF,
				0,
				TextAnchor.MiddleCenter,
				GGA.VerticalPosition.Auto,
				null);
		}
	}
}
