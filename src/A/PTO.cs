/*
 * Counts race reports in which opponentChar.Z is 1 and result.CO.CO equals one fixed identifier,
 * and moves NO to CTO.CO once the count reaches targetWins. The identifier is chosen when the
 * mission is created and saved with the counts, so a reload keeps the same character and CY can
 * name it in the description.
 */
namespace A
{
    public sealed class PTO : IUO
    {
        private readonly int targetWins;

        /// <summary>
        /// Readonly, so it is set only in the constructors.
        /// </summary>
        private readonly string characterIdentifier;

        private int currentWins;

        protected override MissionType TO
        {
            get
            {
                return MissionType.WinRacesWithCharacter;
            }
        }

        public override TUO QO
        {
            get
            {
                return new TUO("missions.title.winwithcharacter");
            }
        }

        public override bool MO
        {
            get
            {
                return true;
            }
        }

        public PTO(DZY data)
        {
            data.WY(ref targetWins, "targetWins", null);
            data.WY(ref this.currentWins, "currentWins", null);
            data.WY(ref characterIdentifier, "characterIdentifier", null);
        }

        public PTO(NXO definition, KQO playerChar)
        {
            // currentWins is not assigned here and keeps the int default of 0.
            targetWins = definition.DO;
            // Taken from the player once at creation; later changes to the player do not update
            // it.
            characterIdentifier = playerChar.DZ[playerChar.UY.CO(playerChar.VZ)];
        }

        public override int BO(NMO hud)
        {
            return this.currentWins;
        }

        public override int EO
        {
            get
            {
                return targetWins;
            }
        }

        protected override VTO IO(bool binary)
        {
            VTO hash = new VTO(VTO.HashType.CO, binary, false);
            hash.SO("targetWins", targetWins);
            hash.SO("currentWins", currentWins);
            hash.SO("characterIdentifier", characterIdentifier);
            return hash;
        }

        public override TUO CY()
        {
            // The result of UUO.PZ goes through UUO.OY and is formatted with targetWins into the
            // description.
            string name = UUO.PZ(characterIdentifier);
            return UUO.JO(UUO.CY("missions.description.winwithcharacter", new object[]
            {
                targetWins,
                UUO.OY(name, null)
            }));
        }

        public override string OY()
        {
            // The key carries the target but not the identifier, so two such missions with the
            // same target but different identifiers give the same string.
            return "WinRaceWithCharacter_" + targetWins;
        }

        protected override bool YY(KQO playerChar, JQO opponentChar, EJO result)
        {
            // String != compares ordinally and is case-sensitive.
            if (opponentChar.Z != 1 || characterIdentifier != result.CO.CO)
            {
                return false;
            }
            currentWins++;
            // Example: with target 2, the second matching report sets NO.
            if (currentWins >= targetWins)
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
