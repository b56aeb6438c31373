using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// Lists the chat rooms, one per language, as flag buttons; a tap moves the chat to that room
	/// and closes the dialog.
	/// </summary>
	public sealed class LFF : ORA
	{
		[SerializeField, UsedImplicitly]
		private LHA CF;
		[SerializeField, UsedImplicitly]
		private RectTransform content;
		[SerializeField, UsedImplicitly]
		private XHA buttonPrefab;
		[SXF]
		private UXA WW;
		public override string TrackingId
		{
			get
			{
				return "ChatRooms";
			}
		}
		public override LHA Frame
		{
			get
			{
				return this.CF;
			}
		}
		public void PFF()
		{
			ChameleonUtil.GA(this.content);
			foreach (LanguageType language in Enum.GetValues(typeof(LanguageType)))
			{
				if (language == LanguageType.Undefined)
				{
					continue;
				}
				string room = language.ToString();
				XHA button = UnityEngine.Object.Instantiate(this.buttonPrefab, this.content, false);
				button.GetComponentInChildren<Image>().sprite = HHA.LanguageIcon(language);
				button.LF = delegate
				{
					JRF.AF = room;
					this.WW.YWF(null);
				};
			}
		}
	}
}
