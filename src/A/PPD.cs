/*
 * Holds an upgrade level and turns the levels beyond the first into extra defense and offense
 * points, limited so no stat goes past 10. Points that one stat cannot take are moved to the other
 * before the final caps apply.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	[Serializable]
    [Renamable]
	public sealed class PPD
	{
		public int I;

		public static PPD Z = new PPD();

        public PPD()
        {
            I = 0;
        }

		public PPD(HFN data)
		{
			data.UN(ref I, "upgradeLevel");
		}

		public bool FD
		{
			get { return I > 0; }
		}

		public bool DD
		{
			get { return YD(I); }
		}

		public int ND
		{
			// Level 0 gives 0; level 3 gives 2, since the first level adds no points.
			get { return FD ? I - 1 : I; }
		}

		public bool VD
		{
			get { return I == 1; }
		}

		public FPD BD(bool includeDetails)
		{
			var hash = new FPD(FPD.HashType.FD, includeDetails);
			hash.XD("upgradeLevel", I);
			return hash;
		}

        /// <summary>
        /// Example: YD 8, TD 3, ND 4. Defense spends 2 and leaves 2, offense spends 4 and leaves 0.
        /// After the swap, defense is 2 and offense is 6, and the caps 2 and 7 keep them there.
        /// </summary>
        public void ED([NotNull] IUD data, out int aDefense, out int aOffense)
        {
            int iDefense;
            aDefense = SpendUntilCap(data.YD, ND, out iDefense);

            int iOffense;
            aOffense = SpendUntilCap(data.TD, ND, out iOffense);

            // Move stats un-usable by attack / defense 
            aDefense = aDefense + iOffense;
            aOffense = aOffense + iDefense;

            var defenseCap = 10 - data.YD;
            var attackCap = 10 - data.TD;

            aDefense = Math.Min(defenseCap, aDefense);
            aOffense = Math.Min(attackCap, aOffense);
        }

		private int SpendUntilCap(int baseVal, int addVal, out int r)
		{
			// Example: base 8, add 4 exceeds 10, so 2 are spent and r is 2.
			var untilCap = baseVal + addVal > 10 ? 10 - baseVal : addVal;
			r = addVal - untilCap;
			return untilCap;
		}

		public static bool YD(int level) =>
            level > 1;
	}

}
