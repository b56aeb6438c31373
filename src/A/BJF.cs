using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class BJF : MonoBehaviour, AEF
	{
		public RectTransform CA
		{
			get
			{
				// Looked up once on first access and reused afterwards.
				return this.cachedRectTransform ?? (this.cachedRectTransform = base.GetComponent<RectTransform>());
			}
		}

		public GameObject RA
		{
			get
			{
				return base.gameObject;
			}
		}

		public Sprite SA
		{
			get
			{
				return this.I.sprite;
			}
		}

		public Sprite WA
		{
			get
			{
				return this.FA.KR;
			}
		}

		public void HA(KEF heroSelectionData)
		{
			// Recorded before any asynchronous load, so a late callback can tell whether this slot
			// has since been rebound to another entity.
			this.currentEntityId = heroSelectionData.I;
			switch (heroSelectionData.Z)
			{
			case EntityType.Hero:
			{
				this.I.gameObject.SetActive(true);
				this.AA.SetActive(true);
				this.FA.gameObject.SetActive(false);
				if (heroSelectionData.KA != null)
				{
					this.I.sprite = heroSelectionData.KA;
				}
				else
				{
					// Cleared so the previous entity's portrait does not stay visible while the
					// new one loads.
					this.I.sprite = null;
					heroSelectionData.AA(heroSelectionData.I, delegate(Sprite o)
					{
						// The slot may have been recycled for another entry before the load
						// finished; the stale result is dropped.
						if (this.currentEntityId != heroSelectionData.I)
						{
							return;
						}
						this.I.sprite = o;
						// Cached on the entry so the next bind of the same entry skips the load.
						heroSelectionData.KA = o;
					});
				}
				break;
			}
			case EntityType.Troop:
				this.I.gameObject.SetActive(false);
				this.AA.SetActive(false);
				this.FA.gameObject.SetActive(true);
				this.FA.AR(heroSelectionData.KA);
				break;
			}
			this.Z.color = heroSelectionData.FA;
			if (this.KA != null)
			{
				this.KA.color = heroSelectionData.IA;
			}
		}

		public void GA(float centerLerpPercent)
		{
			// Vector3.Lerp clamps its factor, so 1 gives full size and 0 or less gives half size;
			// 0.5 gives 0.75.
			this.IA.localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one, centerLerpPercent);
			ChameleonUtil.JA(this.Z, centerLerpPercent);
			if (this.KA != null)
			{
				// The second tint follows at 80% of the closeness, so it stays fainter than Z.
				ChameleonUtil.JA(this.KA, centerLerpPercent * 0.8f);
			}
			// Mid-grey with full alpha: off-centre portraits are dimmed to half brightness rather
			// than made transparent.
			Color color = Color.white * 0.5f;
			color.a = 1f;
			this.I.color = Color.Lerp(color, Color.white, centerLerpPercent);
		}

		public void YA()
		{
			this.I.sprite = null;
			this.FA.AR(null);
		}

		[SerializeField]
		[UsedImplicitly]
		private Image I;

		[SerializeField]
		[UsedImplicitly]
		private Image Z;

		[SerializeField]
		[UsedImplicitly]
		private Image KA;

		[SerializeField]
		[UsedImplicitly]
		private GameObject AA;

		[SerializeField]
		[UsedImplicitly]
		private TYA FA;

		[SerializeField]
		[UsedImplicitly]
		private RectTransform IA;

		private RectTransform cachedRectTransform;

		private string currentEntityId;
	}
}
