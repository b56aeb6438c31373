/*
 * Sets a goal of one more than the player's VZ, capped by the number of dataModel.LO entries whose
 * FY holds, and checks it only through ZY on non-race checks, because race reports never advance
 * it. BO reads progress from the hud argument rather than from a stored counter, so only the
 * target is saved.
 */
namespace A
{
    using System;
    using System.Linq;

    public sealed class YTO : IUO
    {
        private int targetCharacters;

        protected override MissionType TO
        {
            get
            {
                return MissionType.UnlockCharacters;
            }
        }

        public override TUO QO
        {
            get
            {
                return new TUO("missions.title.unlockcharacters");
            }
        }

        public override bool MO
        {
            get
            {
                return true;
            }
        }

        public YTO(DZY data)
        {
            // Only the target is restored here; NY sets NO afterwards from the saved state.
            data.WY(ref targetCharacters, "targetCharacters", null);
        }

        public YTO(KQO playerChar, FJO dataModel)
        {
            // Counts the entries with FY set, using LINQ's Count over the values.
            int availableCharacters = dataModel.LO.Values.Count((SJO character) => character.FY);
            // Example: with 4 qualifying entries, VZ 4 gives target 4 and sets NO at once, while
            // VZ 2 gives target 3.
            if (playerChar.VZ >= availableCharacters)
            {
                targetCharacters = playerChar.VZ;
                // Setting NO here makes DY and GY ignore the mission from the moment AY creates
                // it.
                NO = CTO.CO;
                return;
            }
            targetCharacters = playerChar.VZ + 1;
        }

        public override int BO(NMO hud)
        {
            // Progress comes from the hud's BY, not from this mission's state.
            return hud.BY;
        }

        public override int EO
        {
            get
            {
                return targetCharacters;
            }
        }

        protected override VTO IO(bool binary)
        {
            VTO hash = new VTO(VTO.HashType.CO, binary, false);
            hash.SO("targetCharacters", targetCharacters);
            return hash;
        }

        public override TUO CY()
        {
            return new TUO("missions.description.unlockcharacters", targetCharacters);
        }

        public override string OY()
        {
            return "UnlockCharacters_" + targetCharacters;
        }

        protected override bool YY(KQO playerChar, JQO opponentChar, EJO result)
        {
            // Race reports never move this mission; it returns false on every call.
            return false;
        }

        protected override bool ZY(KQO playerChar)
        {
            // Example: target 3 and VZ 3 set NO and report a change.
            if (playerChar.VZ >= targetCharacters)
            {
                NO = CTO.CO;
                return true;
            }
            return false;
        }
    }
}
