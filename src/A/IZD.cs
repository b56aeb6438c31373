using UnityEngine;

namespace A
{
    public sealed class IZD : GID
    {
        public enum ShopSection
        {
            I,
            Z
        }

        public static string DN;

        public EQD ND;

        public override string PV {
            get {
                return "Shop";
            }
        }

        public override GameObject SV {
            get {
                return ND.gameObject;
            }
        }

        public override bool CV {
            get {
                return true;
            }
        }

        public override bool GV {
            get {
                return true;
            }
        }

        public override bool LV {
            get {
                return true;
            }
        }

        public override LID QV {
            get {
                return LID.I;
            }
        }

        public override void DB()
        {
            ND.BN(this);
            ND.gameObject.SetActive(true);

            ACD.RD(EventCategory.Shop, "Open");
        }

        public override void BB()
        {
            ND.gameObject.SetActive(false);
        }

        /// <summary>
        /// Injects a demand to open the specified section in the shop
        /// </summary>
        public void UW(ShopSection section)
        {
            // The section is captured in a lambda handed to KFN.I instead of calling ND.YN
            // directly.
            KFN.I(this, () => ND.YN(section, false));
        }
    }
}
