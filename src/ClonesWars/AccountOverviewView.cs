using Networking.Main;
using UnityEngine.UI;

namespace ClonesWars
{
    public sealed class AccountOverviewView : BaseBehaviour
    {
        public TextLabel GemsLabel;
        public TextLabel StrongholdLevelLabel;
        public TextLabel XpLevelLabel;
        public TextLabel TrophiesLabel;
        public TextLabel NameLabel;
        public Image AvatarImage;
        [Inject]
        private GameAssets assets;

        /// <summary>
        /// Initialises first so injected assets are ready before the avatar lookup.
        /// </summary>
        public void Show(AccountOverview overview)
        {
            EnsureInitialized();
            // "D" prints whole numbers with no group separators.
            GemsLabel.SetText(overview.Gems.ToString("D"));
            StrongholdLevelLabel.SetText(overview.StrongholdLevel.ToString("D"));
            XpLevelLabel.SetText(overview.XpLevel.ToString("D"));
            TrophiesLabel.SetText(overview.Trophies.ToString("D"));
            NameLabel.SetText(overview.Name);
            AvatarImage.sprite = assets.Avatars.GetSprite(overview.AvatarId);
        }
    }
}
