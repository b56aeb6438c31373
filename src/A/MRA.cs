/*
 * Fills one row with two numbers, a title, a description and an icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class MRA : MonoBehaviour
    {
        public ACA I;
        public Image Z;
        public ACA NR;
        public ACA RR;
        public ACA AR;
        public Image VR;
        public MOY WR;

        public Color JR;
        public Color OR;

        public Sprite GR;
        public Sprite UR;

        public void MR(int first, int second, string title, string description, Sprite icon, bool highlighted)
        {
            Z.sprite = icon;
            I.GA = first.ToString();
            NR.GA = second.ToString();
            RR.GA = title;
            AR.GA = description;

            // Only a highlighted call sets WR's colors; a call without highlight leaves whatever
            // colors WR already has and only swaps VR to UR.
            if (highlighted)
            {
                WR.color = JR;
                WR.ZO = OR;
            }

            VR.sprite = (highlighted ? GR : UR);
        }
    }
}
