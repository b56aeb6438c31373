/*
 * Collects distinct result.CO.CO strings from race reports in which opponentChar.Z is 1, and moves
 * NO to CTO.CO once the number of distinct strings reaches racesToWin. BO shows progress as the
 * list's count, and the list itself is saved so reloading restores exactly which strings were
 * seen.
 */
namespace A
{
    using System.Collections.Generic;

    public sealed class NTO : IUO
    {
        /// <summary>
        /// The field initializer gives the fresh constructor an empty list; YY keeps duplicates
        /// out.
        /// </summary>
        private List<string> differentCharacters = new List<string>();

        private int racesToWin;

        protected override MissionType TO
        {
            get
            {
                return MissionType.WinRacesWithDifferentCharacters;
            }
        }

        public override TUO QO
        {
            get
            {
                return new TUO("missions.title.differentcharacters");
            }
        }

        public override bool MO
        {
            get
            {
                return true;
            }
        }

        public NTO(DZY data)
        {
            data.WY(ref racesToWin, "racesToWin", null);
            // Strings are restored in saved order, which matters for the hash IO builds.
            data = data.WY("characters");
            foreach (DZY current in data.GO)
            {
                differentCharacters.Add(current.LO);
            }
        }

        public NTO(NXO definition)
        {
            racesToWin = definition.VO;
        }

        public override int BO(NMO hud)
        {
            return differentCharacters.Count;
        }

        public override int EO
        {
            get
            {
                return racesToWin;
            }
        }

        protected override VTO IO(bool binary)
        {
            VTO hash = new VTO(VTO.HashType.CO, binary, false);
            hash.SO("racesToWin", racesToWin);
            // A List is not a HashSet, so VTO.GO builds an ordered hash: the same strings in
            // another order give a different RO.
            VTO charactersHash = VTO.GO(differentCharacters, binary);
            hash.SO("characters", charactersHash);
            return hash;
        }

        public override TUO CY()
        {
            return new TUO("missions.description.differentcharacters", racesToWin);
        }

        public override string OY()
        {
            return "WinRacesWithDifferentCharacters_" + racesToWin;
        }

        protected override bool YY(KQO playerChar, JQO opponentChar, EJO result)
        {
            // A repeated string or a report with Z not 1 returns false and changes nothing.
            if (opponentChar.Z != 1 || differentCharacters.Contains(result.CO.CO))
            {
                return false;
            }
            differentCharacters.Add(result.CO.CO);
            // Example: target 3 and reports "x", "y", "x", "z" with Z 1: the second "x" is
            // rejected and "z" makes three, which sets NO.
            if (differentCharacters.Count >= racesToWin)
            {
                NO = CTO.CO;
            }
            return true;
        }

        protected override bool ZY(KQO playerChar)
        {
            return false;
        }
    }
}
