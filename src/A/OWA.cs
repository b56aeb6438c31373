/*
 * Keeps no state of its own: every property, the event and each call forward to the
 * ClientConfiguration assigned in the inspector (AA), so values read here are whatever AA holds at
 * that moment. AA must be assigned before any member is used, or the access throws.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Game data service: the logic config and the per-area client configuration assets, read
	/// through the scene's ClientConfiguration.
	/// </summary>
	public sealed class OWA : Service
	{
		[SerializeField]
		[UsedImplicitly]
		private ClientConfiguration AA;

		/// <summary>
		/// Handlers go straight onto AA's ConfigUpdated event, so removing one needs the same
		/// delegate that was added.
		/// </summary>
		public event Action XA
		{
			add { this.AA.ConfigUpdated += value; }
			remove { this.AA.ConfigUpdated -= value; }
		}

		public XNF PA
		{
			get { return this.AA.Logic; }
		}

		public LDF LA
		{
			get { return this.AA.Config; }
		}

		public int GA
		{
			get { return this.AA.ConfigId; }
		}

		public UTA QA
		{
			get { return this.AA.LogicTranslations; }
		}

		public BaseConfigurationData ZA
		{
			get { return this.AA.BaseConfig; }
		}

		public VSA VA
		{
			get { return this.AA.BattleConfig; }
		}

		public MapClientConfiguration BA
		{
			get { return this.AA.MapConfig; }
		}

		public InventoryClientConfiguration MA
		{
			get { return this.AA.InventoryConfig; }
		}

		public ETA KF
		{
			get { return this.AA.ShopConfig; }
		}

		public ITA AF
		{
			get { return this.AA.ProfileConfig; }
		}

		public OTA IF
		{
			get { return this.AA.TutorialConfig; }
		}

		public CTA JF
		{
			get { return this.AA.SocialConfig; }
		}

		public STA EF
		{
			get { return this.AA.TrainingCampConfig; }
		}

		public SymbolConfigurationData CF
		{
			get { return this.AA.AllianceConfig; }
		}

		public JTA RF
		{
			get { return this.AA.QuestsConfig; }
		}

		public void YA(DDF config, bool save)
		{
			this.AA.UpdateConfig(config, save);
		}

		public EQF XF(string itemId)
		{
			return this.AA.CreateItemDescription(itemId);
		}

		/// <summary>
		/// Returns AA's Preload enumerator without running it; nothing is loaded until the caller
		/// iterates it, for example as a coroutine.
		/// </summary>
		public IEnumerator UF()
		{
			return this.AA.Preload();
		}
	}
}
