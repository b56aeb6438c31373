using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// A troop sent from a matched cell: its hits on the front enemies of the column, or the mana
    /// it gave when no enemy stood in the column.
    /// </summary>
    public sealed class DBF
    {
        public readonly NUF I;
        public readonly TroopInformation Z;
        public readonly List<NBF> KA = new List<NBF>();
        public List<TBF> AA = new List<TBF>();

        public DBF(NUF position, TroopInformation troop)
        {
            I = position;
            Z = troop;
        }

        public static DBF RA(NUF position, TroopInformation troop, List<TBF> manaGained)
        {
            return new DBF(position, troop) { AA = manaGained };
        }

        public void EA(NBF hit)
        {
            KA.Add(hit);
        }
    }
}
