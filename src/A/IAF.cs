/*
 * Fills a player row with a name, and shows an alliance label and an optional icon only when the
 * player has an alliance. It then activates the row, and FA hides it again. Both AA overloads do
 * the same work: one reads the name and alliance from an HBF, and the other takes them directly.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class IAF : MonoBehaviour
	{
		[SerializeField]
		[UsedImplicitly]
		private Image allianceIcon;

		[UsedImplicitly]
		[SerializeField]
		private AYA nameLabel;
		[UsedImplicitly]
		[SerializeField]
		private AYA allianceLabel;

		public void AA(HBF player, [CanBeNull] OWA assets = null)
		{
			this.nameLabel.KI(player.Name);
			bool hasAlliance = player.AllianceMembership != null;
			if (hasAlliance)
			{
				this.allianceLabel.KI(player.AllianceMembership.Name);
				// The icon field may be unassigned and assets may be null. Without assets the icon
				// is still shown but keeps its previous sprite.
				if (this.allianceIcon != null && assets != null)
				{
					this.allianceIcon.sprite = assets.CF.Z(player.AllianceMembership.SymbolId);
				}
			}
			// With no alliance the label is hidden, but its text is left as it was.
			this.allianceLabel.gameObject.SetActive(hasAlliance);
			if (this.allianceIcon != null)
			{
				this.allianceIcon.gameObject.SetActive(hasAlliance);
			}
			base.gameObject.SetActive(true);
		}
		public void AA(string playerName, PlayerAllianceData alliance, [CanBeNull] OWA assets = null)
		{
			this.nameLabel.KI(playerName);
			bool hasAlliance = alliance != null;
			if (hasAlliance)
			{
				this.allianceLabel.KI(alliance.Name);
				if (this.allianceIcon != null && assets != null)
				{
					this.allianceIcon.sprite = assets.CF.Z(alliance.SymbolId);
				}
			}
			this.allianceLabel.gameObject.SetActive(hasAlliance);
			if (this.allianceIcon != null)
			{
				this.allianceIcon.gameObject.SetActive(hasAlliance);
			}
			base.gameObject.SetActive(true);
		}

		public void FA()
		{
			base.gameObject.SetActive(false);
		}
	}
}
