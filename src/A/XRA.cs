using JetBrains.Annotations;
using Networking.Main;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// One account panel of the account switch dialog: gems, stronghold level, XP level, trophies,
    /// name and avatar.
    /// </summary>
    public sealed class XRA : TLF
    {
        [SerializeField, UsedImplicitly]
        private AYA I;

        [SerializeField, UsedImplicitly]
        private AYA Z;

        [SerializeField, UsedImplicitly]
        private AYA AA;

        [SerializeField, UsedImplicitly]
        private AYA IA;

        [SerializeField, UsedImplicitly]
        private AYA FA;

        [SerializeField, UsedImplicitly]
        private Image KA;

        [SXF(InitializationOptional = true)]
        private OWA assets;

        public void CFF(AccountOverview overview)
        {
            // "D" prints whole numbers with no group separators.
            this.I.KI(overview.Gems.ToString("D"));
            this.Z.KI(overview.StrongholdLevel.ToString("D"));
            this.AA.KI(overview.XpLevel.ToString("D"));
            this.IA.KI(overview.Trophies.ToString("D"));
            this.FA.KI(overview.Name);
            this.KA.sprite = this.assets.AF.KA(overview.AvatarId);
        }
    }
}
