/*
 * An "EditProfile" screen that drives an MFF panel. GMA resolves IG, fills it with the account and
 * config, and shows it; QMA hides it and YMA refreshes the name. The panel calls back into PFF for
 * the name, avatar sprite, alliance name and avatar changes.
 */
#region using

using JetBrains.Annotations;
using UnityEngine;

#endregion

namespace A
{
    public sealed class PFF : XTA
    {
        [UsedImplicitly, SerializeField]
        private MFF IG;

        [SXF]
        private ALA account;

        [SXF]
        private OWA config;

        [SXF]
        private ServerConnection service;

        [SXF]
        private TQA allianceService;

        public string AXI
        {
            get
            {
                return account.RXF.QA.Name;
            }
        }

        public override string LA
        {
            get
            {
                return "EditProfile";
            }
        }

        public override GameObject XMA
        {
            get
            {
                return IG.gameObject;
            }
        }

        public override bool LMA
        {
            get
            {
                return true;
            }
        }

        public override bool HMA
        {
            get
            {
                return true;
            }
        }

        public override void GMA()
        {
            this.NHF(ref IG);
            IG.EF(this, account, config);
            XMA.SetActive(true);
        }

        public override void QMA()
        {
            XMA.SetActive(false);
        }

        public override void YMA()
        {
            IG.RF();
        }

        public void ZNF()
        {
            WW.YWF(null);
        }

        public Sprite PFI()
        {
            var avatarId = account.RXF.QA.AvatarId;
            return config.AF.KA(avatarId);
        }

        /// <summary>
        /// Stores the avatar first, so CF and WF read the new Id; then the alliance service is told
        /// through YZF.
        /// </summary>
        public void FXI(string avatarId)
        {
            account.DXF(avatarId);
            IG.CF();
            IG.WF();
            allianceService.YZF();
        }

        public string IXI()
        {
            // Shows the alliance name when JZF is true, otherwise "-".
            return allianceService.JZF ? allianceService.CurrentAlliance.Name : "-";
        }

        public void JXI()
        {
            WW.OUF();
        }
    }
}
