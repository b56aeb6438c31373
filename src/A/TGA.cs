/*
 * Panel that wires its four buttons each time it is enabled. One button starts an action through
 * VOF.SA when VOF.EA holds and gameState.RXF.GF.AA() is above zero, and otherwise shows a
 * not-available notice. The other three show tooltips anchored at the tapped button. TrackingId
 * and Frame expose the panel's tracking name and its frame.
 */
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{    
    public sealed class TGA : ORA
    {
        [SerializeField]
        [UsedImplicitly]
        private LHA CF;

        [SerializeField]
        [UsedImplicitly]
        private XHA BH;

        [SerializeField]
        [UsedImplicitly]
        private XHA MH;

        [UsedImplicitly]
        [SerializeField]
        private XHA KG;

        [SerializeField]
        [UsedImplicitly]
        private XHA AG;

        [SXF]
        private UXA ui;

        [SXF]
        private OWA content;

        [SXF]
        private ALA gameState;

        public override string TrackingId
        {
            get
            {
                return "MysticVision";
            }
        }

        public override LHA Frame
        {
            get
            {
                return CF;
            }
        }
        
        [UsedImplicitly]
        private void OnEnable()
        {
            // ui.YWF(null) runs first in both branches. The action needs VOF.EA and a GF.AA()
            // count above zero, so a count of 0 shows the "mysticvision.notavailable" notice
            // instead.
            BH.LF = () =>
            {
                ui.YWF(null);

                if (VOF.EA && gameState.RXF.GF.AA() > 0)
                {
                    VOF.SA(() => gameState.SLF());
                }
                else
                {
                    ui.NSF(EQF.RA("mysticvision.notavailable"), 0);
                }
            };
            
            MH.LF = () =>
            {
                ui.QHF(EQF.RA("items.name.lottery_basic"), EQF.RA("items.description.lottery_basic"),
                    MH.ZFF, 0, TextAnchor.MiddleCenter);
            };

            // The potion's rarity is read once per enable and captured by the KG handler, which
            // passes it to the tooltip; the other two tooltips pass 0.
            var potionRarity = content.PA.Inventory.Items["battle_healing_potion"].Rarity;
            
            KG.LF = () =>
            {
                ui.QHF(EQF.RA(JQF.KJ("battle_healing_potion")), content.XF("battle_healing_potion"),
                    KG.ZFF, potionRarity, TextAnchor.MiddleCenter);
            };
            
            AG.LF = () =>
            {
                ui.QHF(EQF.RA("resources.name.gems"), EQF.RA("resources.description.gems"), 
                    AG.ZFF, 0, TextAnchor.MiddleCenter);
            };
        }
    }
}
