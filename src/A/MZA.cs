/*
 * Dialog shown when forge research, crafting or training camp research completes. PFF fills the
 * title, icon and label for the given dialog type, and only crafting shows an amount and the ZI
 * object. OMA then checks the current guided step in RC: with no step it calls FA.AWF, and for the
 * two forge collection steps it shows an up arrow on the first WA entry. Confirming that arrow
 * calls FA.KWF and then RC.EIJ(false).
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class MZA : ORA, ZWF
    {
        public enum DialogType
        {
            ForgeResearchDone,
            CraftingDone,
            TrainingCampResearchDone
        }

        [SerializeField, UsedImplicitly]
        private LHA VP;

        [SerializeField, UsedImplicitly]
        private AYA KS;

        [UsedImplicitly, SerializeField]
        private AYA MFA;

        [SerializeField, UsedImplicitly]
        private AYA KIA;

        [SerializeField, UsedImplicitly]
        private Image AIA;

        [SerializeField, UsedImplicitly]
        private GameObject ZI;

        [SXF]
        private UXA FA;

        [SXF]
        private CTF RC;

        public override string TrackingId
        {
            get
            {
                return "ResearchFinished";
            }
        }

        public override LHA Frame
        {
            get
            {
                return this.VP;
            }
        }

        public override void GMA()
        {
            KHJ();
        }

        public void PFF(string itemKey, int amount, OWA client, DialogType dialogType)
        {
            switch (dialogType)
            {
                // Both research cases use the same label; they differ in the title key source (KJ
                // or GJ) and the icon table (MA or EF).
                case DialogType.ForgeResearchDone:
                    this.KS.VF(EQF.RA(JQF.KJ(itemKey)));
                    this.AIA.sprite = client.MA.I[itemKey].I();
                    this.KIA.VF(EQF.RA("forge.researchachieved.label"));
                    this.MFA.gameObject.SetActive(false);
                    this.ZI.SetActive(false);
                    break;
                case DialogType.CraftingDone:
                    this.KS.VF(EQF.RA(JQF.KJ(itemKey)));
                    this.AIA.sprite = client.MA.I[itemKey].I();
                    this.KIA.VF(EQF.RA("forge.crafteditem.label"));
                    // Only crafting shows the count, for example amount 3 gives "x 3".
                    this.MFA.KI("x " + amount);
                    this.ZI.SetActive(true);
                    break;
                case DialogType.TrainingCampResearchDone:
                    this.KS.VF(EQF.RA(JQF.GJ(itemKey)));
                    this.AIA.sprite = client.EF.I[itemKey].I();
                    this.KIA.VF(EQF.RA("forge.researchachieved.label"));
                    this.MFA.gameObject.SetActive(false);
                    this.ZI.SetActive(false);
                    break;
            }
        }

        public void OMA()
        {
            if (this.RC.PFJ == null)
            {
                this.FA.AWF();
                return;
            }

            var stepId = this.RC.PFJ.Id;
            // Any other step id leaves the dialog without an arrow.
            switch (stepId)
            {
                case "forge_collect":
                case "collect_forge_research":
                    // WA must hold at least one entry here.
                    var target = this.WA[0].ZFF;
                    this.FA.BSF(target, new Action(this.OnArrowConfirmed), ArrowPosition.Up);
                    break;
            }
        }

        private void OnArrowConfirmed()
        {
            this.FA.KWF();
            this.RC.EIJ(false);
        }

    }
}
