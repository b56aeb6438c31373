/*
 * A tab button bound to a LYF layout. BJF stores the layout and tab and sets LF so that a press
 * calls the layout's FA with this tab, and TMI restyles the button when the layout's event Z
 * reports a selection. OnEnable reads layout, so BJF must run before the button is first enabled.
 */
using P31RestKit;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class OYF : XHA
	{
		[SerializeField, UsedImplicitlyAttribute] private Button SF;
		[UsedImplicitlyAttribute, SerializeField] private Sprite MQA;
		[UsedImplicitlyAttribute, SerializeField] private Sprite KDA;
		[UsedImplicitlyAttribute, SerializeField] private AYA ADA;
		[UsedImplicitlyAttribute, SerializeField] private TextColor FDA;
		[UsedImplicitlyAttribute, SerializeField] private TextColor IDA = TextColor.NormalBlue;
		public TabType WMI => assignedTab;
		protected override Button Button => SF;
		private TabType assignedTab;
		private LYF layout;

		public void BJF(LYF layoutController, TabType tabType)
		{
			layout = layoutController;
			assignedTab = tabType;
			LF = () => { layoutController.FA(assignedTab); };
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			layout.Z += TMI;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			layout.Z -= TMI;
		}

		public void TMI(TabType currentTab)
		{
			// The selected tab gets sprite MQA and text color FDA; every other tab gets KDA and
			// IDA.
			bool currentTabIsThis = currentTab == assignedTab;
			GetComponent<Image>().sprite = currentTabIsThis ? MQA : KDA;
			ADA.PF = currentTabIsThis ? FDA : IDA;
		}
	}
}
