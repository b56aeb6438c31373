using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Missions screen view: one button per mission track (name and progress; pressing a finished
    /// one hands the claim to the controller), and the campaign part with the current province,
    /// its progress and the button that opens the current level.
    /// </summary>
    public sealed class BCF : MonoBehaviour
    {
        [UsedImplicitly]
        [SerializeField]
        private ZHA missionTemplate;

        [UsedImplicitly]
        [SerializeField]
        private RectTransform missionContent;

        [UsedImplicitly]
        [SerializeField]
        private XHA closeButton;

        [UsedImplicitly]
        [SerializeField]
        private GameObject campaign;

        [UsedImplicitly]
        [SerializeField]
        private AYA provinceText;

        [UsedImplicitly]
        [SerializeField]
        private AYA progressText;

        [UsedImplicitly]
        [SerializeField]
        private XHA levelButton;

        private PCF controller;

        private readonly List<KeyValuePair<TII, ZHA>> rows = new List<KeyValuePair<TII, ZHA>>();

        public XHA BNI => levelButton;

        public void ECF(PCF a)
        {
            controller = a;
            closeButton.LF = controller.ZNF;
            levelButton.LF = controller.ONI;
            MNI();
        }

        /// <summary>
        /// Rebuilds the rows from the controller's sorted list, finished missions first.
        /// </summary>
        public void MNI()
        {
            foreach (var row in rows)
            {
                Destroy(row.Value.gameObject);
            }
            rows.Clear();
            missionTemplate.gameObject.SetActive(false);

            foreach (var pair in controller.YNI())
            {
                var mission = pair.Value;
                var row = Instantiate(missionTemplate, missionContent);
                row.gameObject.SetActive(true);
                row.IIF(EQF.RA(JQF.LJ(mission.Definition.Id)), new EQF("common.value_and_max", mission.AA, mission.FA));
                row.LF = () => controller.GNI(mission);
                rows.Add(new KeyValuePair<TII, ZHA>(mission, row));
            }

            // Once every province is done there is no current level to open.
            var allProvincesDone = controller.WNI(controller.TNI());
            campaign.SetActive(!allProvincesDone);
            if (!allProvincesDone)
            {
                provinceText.VF(EQF.RA(JQF.PI(controller.SNI().ProvinceId)));
                progressText.KI(controller.UNI());
            }
        }

        /// <summary>
        /// The button of the first finished mission, or null when none can be claimed.
        /// </summary>
        public RectTransform API()
        {
            foreach (var row in rows)
            {
                if (row.Key.IA)
                {
                    return row.Value.ZFF;
                }
            }
            return null;
        }
    }
}
