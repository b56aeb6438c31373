/*
 * Keeps a row of tab buttons in step with one selected tab. AA binds the serialized buttons to tab
 * types by position. FA stores the selection, restyles every button and passes event Z to GVN.I,
 * and IA looks a button up by tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace A
{
	public sealed class LYF : MonoBehaviour
	{
		[SerializeField]
		[JetBrains.Annotations.UsedImplicitly]
		private OYF[] I;

		public TabType CurrentTab { get; private set; }
		public event Action<TabType> Z;

		public void AA(List<TabType> tabTypes)
		{
			if (I.Length != tabTypes.Count)
			{
				Debug.LogError("Layout has incorrect amount of buttons, button count should be: " + tabTypes.Count);
				return;
			}

			for (int i = 0; i < tabTypes.Count; i++)
			{
				I[i].BJF(this, tabTypes[i]);
			}
		}

		public void FA(TabType currentTab)
		{
			CurrentTab = currentTab;
			foreach (OYF clientTabButton in I)
			{
				clientTabButton.TMI(currentTab);
			}
			GVN.I(Z, currentTab);
		}

		public OYF IA(TabType tab)
		{
			// First throws if no button was bound to that tab.
			return I.First(button => button.WMI == tab);
		}
	}
}
