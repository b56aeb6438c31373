using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Dialog screen: shows a dialog's content in its frame with a title and a row of buttons. A
	/// button with no action of its own closes the dialog.
	/// </summary>
	public sealed class PXA : XTA
	{
		[SerializeField, UsedImplicitly] private RectTransform contentRoot;
		[SerializeField, UsedImplicitly] private RectTransform buttonRow;
		[SerializeField, UsedImplicitly] private ZHA buttonTemplate;

		private ORA content;
		private DialogType type;

		public override string LA
		{
			get { return content != null ? "Dialog" + content.TrackingId : "Dialog"; }
		}

		public override bool HMA
		{
			get { return content != null && content.HMA; }
		}

		public override GameObject XMA
		{
			get { return gameObject; }
		}

		public override bool LMA
		{
			get { return false; }
		}

		/// <summary>
		/// Lays the frame out over the dialog root and puts the content, title and buttons in it.
		/// The frame stays hidden until it is shown as a screen.
		/// </summary>
		public void NFF(RectTransform root, ORA content, EQF title, DialogType type, params EHA[] buttons)
		{
			this.content = content;
			this.type = type;

			// The frame takes the place of the dialog root beside it.
			RectTransform rect = GetComponent<RectTransform>();
			if (rect != null)
			{
				ZOF.AA(rect, root, root.parent);
			}

			content.transform.SetParent(contentRoot != null ? contentRoot : transform, false);

			// The content's frame shows the title, and a close button unless the dialog waits
			// for a decision; contents may set their own close action when they are shown.
			LHA frame = content.Frame;
			if (frame != null)
			{
				frame.UF = title;
				frame.OF = type != DialogType.DecisionNeeded;
				frame.WA = Close;
			}

			if (buttonTemplate != null)
			{
				foreach (EHA data in buttons)
				{
					ZHA button = Object.Instantiate(buttonTemplate, buttonRow, false);
					button.gameObject.SetActive(true);
					button.IIF(data.Contents);
					button.WIF = data.ButtonStyle;
					System.Action onClick = data.OnClick;
					button.LF = onClick ?? Close;
					content.WA.Add(button);
				}
			}

			gameObject.SetActive(false);
		}

		public override void GMA()
		{
			gameObject.SetActive(true);
			content.GMA();
		}

		public override void YMA()
		{
			content.YMA();
		}

		public override void QMA()
		{
			Destroy(gameObject);
		}

		/// <summary>
		/// The back button closes a dialog unless it waits for a decision, which only its buttons
		/// can give.
		/// </summary>
		public override bool DMA()
		{
			if (type != DialogType.DecisionNeeded)
			{
				Close();
			}

			return true;
		}

		private void Close()
		{
			WW.YWF();
		}
	}
}
