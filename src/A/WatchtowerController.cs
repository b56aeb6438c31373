/*
 * Opens and closes the watchtower menu and carries out resource collection for it. Opening clears
 * the cached watchtower model, binds the menu to this controller and shows it; closing hides the
 * menu. Collection first checks EF on the watchtower, flies positive food and iron amounts toward
 * the menu's target icons, then passes the watchtower to WW.IWF.
 */
using JetBrains.Annotations;
using GameLogic;
using UnityEngine;

namespace A
{
	public sealed class WatchtowerController : XTA
	{
		[SerializeField, UsedImplicitly] private WatchtowerMenu _menu;

		private UHI _watchtower;

		[SXF] private ALA _environment;

		[SXF] private OWA _definitions;

		public override string LA => "Watchtower";
		public override GameObject XMA => _menu.gameObject;
		public override bool LMA => true;

		public WNF GameModel => _environment.RXF;

		public UHI Watchtower
		{
			get
			{
				// Fetched from GameModel.VA.DA() on first use and cached; GMA resets it so every
				// opening fetches it again.
				if (_watchtower == null)
				{
					_watchtower = GameModel.VA.DA();
				}

				return _watchtower;
			}
		}

		public OWA Definitions => _definitions;
		
		public override void GMA()
		{
			_watchtower = null;
			this.NHF<WatchtowerMenu>(ref _menu);
			_menu.Setup(this);
			
			_menu.gameObject.SetActive(true);
		}

		public override void QMA()
		{
			_menu.gameObject.SetActive(false);
		}

		public void CollectResources()
		{
			if (!Watchtower.EF())
			{
				return;
			}

			FlyResource(ResourceType.Food);
			FlyResource(ResourceType.Iron);
			WW.IWF(Watchtower, null);
		}

		private void FlyResource(ResourceType type)
		{
			int amount = Watchtower.RF(type);

			// Amounts of zero or below start no flying animation.
			if (amount > 0)
			{
				switch (type)
				{
					case ResourceType.Food:
						WW.YHF(type, amount, null, _menu.FoodTarget, 0.5f, 1f, null);
						break;
					case ResourceType.Iron:
						WW.YHF(type, amount, null, _menu.IronTarget, 0.5f, 1f, null);
						break;
				}
			}
		}

		public bool CanCollect()
		{
			// Fails and shows the out-of-storage message only when both amounts are zero; one
			// non-zero amount is enough to allow collection.
			if (Watchtower.RF(ResourceType.Food) == 0 && Watchtower.RF(ResourceType.Iron) == 0)
			{
				WW.NSF(EQF.RA("base.outofstorage.both"), 500, false);
				return false;
			}

			return true;
		}
		
		public void ShowInfo()
		{
			WW.YWF(null);
		}

		public void SelectPlayer(string research)
		{
			WW.PGF(research, false);
		}
	}
}
