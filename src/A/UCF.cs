/*
 * Fills one province entry, switching between a detailed layout and a one-line summary. The caller
 * passes the province and its zero-based position, which is shown one-based. The owned flag
 * chooses the sprites, the badge and the selection marker. FormerlySerializedAs lets Unity load
 * inspector values that were saved under the short field names.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace A
{
    public sealed class UCF : MonoBehaviour
    {
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("I")] private RectTransform selectionMarker;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("Z")] private GameObject detailsPanel;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("KA")] private BGA actionButton;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("AA")] private GameObject ownedBadge;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("FA")] private Image backgroundImage;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("IA")] private AYA nameLabel;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("JA")] private GameObject summaryPanel;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("EA")] private AYA titleLabel;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("CA")] private AYA numberLabel;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("RA")] private Sprite ownedBackground;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("HA")] private Sprite otherBackground;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("GA")] private Image iconImage;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("YA")] private Sprite ownedIcon;
        [SerializeField] [UsedImplicitly] [FormerlySerializedAs("SA")] private Sprite otherIcon;

        public void WA(ProvinceData province, int index, bool detailed, bool owned, System.Action onAction)
        {
            // Exactly one of the two panels is visible. Only the active panel has its labels
            // refreshed below, so the hidden one keeps whatever text it last had.
            detailsPanel.SetActive(detailed);
            summaryPanel.SetActive(!detailed);
            var name = new EQF(JQF.PI(province.Id));
            // The title comes from the key map.province.title, with the one-based number and the
            // province name as arguments; index 0 gives number 1.
            var title = EQF.JA("map.province.title", (index + 1).ToString(), name);
            if (detailed)
            {
                nameLabel.VF(name);
                // The callback is replaced only in detailed mode, so a summary call leaves any
                // earlier callback on the button.
                actionButton.LF = onAction;
                backgroundImage.sprite = owned ? ownedBackground : otherBackground;
                ownedBadge.SetActive(owned);
                iconImage.sprite = owned ? ownedIcon : otherIcon;
                numberLabel.KI((index + 1).ToString());
            }
            else
            {
                titleLabel.VF(title);
            }
            // The marker follows the owned flag in both modes.
            selectionMarker.gameObject.SetActive(owned);
        }
    }
}
