using DarkTonic.MasterAudio;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace A {
	// a super simple gameobject toggle
	public class QPA : MonoBehaviour {
		// popup hide callback button
		[FormerlySerializedAs("I"), UsedImplicitly, SerializeField] private LRA backButton;

		// main view
		[FormerlySerializedAs("Z"), UsedImplicitly, SerializeField] private GameObject view;
		/// <summary>
		/// outerZone receives the onShow callback and the title each time SA runs.
		/// </summary>
		[FormerlySerializedAs("KA"), UsedImplicitly, SerializeField] private ZHA outerZone;

		[UsedImplicitly, SerializeField] protected RectTransform AA;

		// main scroll view
		[UsedImplicitly, SerializeField] protected RectTransform FA;
		[UsedImplicitly, SerializeField] protected ScrollRect IA;

		private System.Action clickHandling;

		[UsedImplicitly]
		protected virtual void OnEnable() {
			// The back button picks up whatever YA stored before this enable. A later YA call only
			// takes effect on the next enable.
			backButton.TF = clickHandling;
		}

		// for hooking the click handling outside of the view
		protected void YA(System.Action onBackButton) {
			clickHandling = onBackButton;
		}

		/// <summary>
		/// Shows the view, then hands onShow and the title to outerZone.
		/// </summary>
		public void SA(EQF title, System.Action onShow) {
			view.SetActive(true);
			outerZone.LF = onShow;
			outerZone.IIF(title);
		}

		public void WA() {
			view.SetActive(false);
		}
	}
}
