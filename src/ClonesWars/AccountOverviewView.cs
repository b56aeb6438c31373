/*
 * Fills the account overview widgets from an AccountOverview. The four numeric values go to their
 * labels as decimal text, the name as is, and the avatar sprite comes from assets by AvatarId.
 */
using Networking.Main;
using UnityEngine.UI;

namespace A
{
    public sealed class AccountOverviewView : Service
    {
        public AYA GemsLabel;
        public AYA StrongholdLevelLabel;
        public AYA XpLevelLabel;
        public AYA TrophiesLabel;
        public AYA NameLabel;
        public Image AvatarImage;
        [SXF]
        private OWA assets;

        public void CFF(AccountOverview overview)
        {
            KHJ();
            // Format "D" writes an integer as plain decimal digits with no group separators, so
            // 12500 becomes "12500".
            GemsLabel.KI(overview.Gems.ToString("D"));
            StrongholdLevelLabel.KI(overview.StrongholdLevel.ToString("D"));
            XpLevelLabel.KI(overview.XpLevel.ToString("D"));
            TrophiesLabel.KI(overview.Trophies.ToString("D"));
            NameLabel.KI(overview.Name);
            AvatarImage.sprite = assets.AF.KA(overview.AvatarId);
        }
    }
}
