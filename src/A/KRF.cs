using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// Lists the languages the game has texts in, one flag button each; a tap switches the texts
	/// to that language and closes the dialog.
	/// </summary>
	public sealed class KRF : ORA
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
				return "Languages";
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
				LanguageType chosen = language;
				XHA button = UnityEngine.Object.Instantiate(this.buttonPrefab, this.content, false);
				button.GetComponentInChildren<Image>().sprite = HHA.LanguageIcon(language);
				button.LF = delegate
				{
					JQF.VA = chosen;
					JRF.HF();
					this.WW.YWF(null);
				};
			}
		}
	}
}
