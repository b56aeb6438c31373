using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Data of one hero cell in a hero grid: the hero (null for an empty slot), the teams it is in
    /// and how its card shows. KA is called on a tap and AA by the info button, each with the cell's
    /// name.
    /// </summary>
    public sealed class EJF : TQF
    {
        public TMF I;
        public List<int> Z;
        public Action<string> KA;
        public Action<string> AA;
        public bool IA;
        public bool EA;
        public bool FA = true;
        public bool CA;
        public bool GA;
        public bool HA;

        public RectTransform Prefab { get; set; }

        /// <summary>
        /// Cells take the size of their prefab.
        /// </summary>
        public int NA
        {
            get { return (int)Prefab.rect.width; }
        }

        public int PA
        {
            get { return (int)Prefab.rect.height; }
        }

        public int ZA
        {
            get { return 5; }
        }

        public int VA
        {
            get { return 20; }
        }

        public int BA
        {
            get { return 5; }
        }

        public int MA
        {
            get { return 5; }
        }

        public int KF
        {
            get { return 20; }
        }

        public int AF
        {
            get { return 5; }
        }
    }
}
