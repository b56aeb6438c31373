/*
 * Adds result.AO from each race report to a running total and moves NO to CTO.CO once the total
 * reaches the target taken from definition.PO. Both numbers are written by IO and read back by the
 * load constructor under the same keys.
 */
namespace A
{
    public sealed class MUO : IUO
    {
        private int currentRopes;

        private int targetRopes;

        protected override MissionType TO
        {
            get
            {
                return MissionType.ConnectRopes;
            }
        }

        public override TUO QO
        {
            get
            {
                return new TUO("missions.title.connectropes");
            }
        }

        public override bool MO
        {
            get
            {
                return true;
            }
        }

        public MUO(DZY data)
        {
            // These keys match the ones IO writes; keep both sides in step.
            data.WY(ref targetRopes, "targetRopes", null);
            data.WY(ref currentRopes, "currentRopes", null);
        }

        public MUO(NXO definition)
        {
            targetRopes = definition.PO;
            currentRopes = 0;
        }

        public override int BO(NMO hud)
        {
            return currentRopes;
        }

        public override int EO
        {
            get
            {
                return targetRopes;
            }
        }

        protected override VTO IO(bool binary)
        {
            VTO hash = new VTO(VTO.HashType.CO, binary, false);
            hash.SO("targetRopes", targetRopes);
            hash.SO("currentRopes", currentRopes);
            return hash;
        }

        public override TUO CY()
        {
            return new TUO("missions.description.connectropes", targetRopes);
        }

        public override string OY()
        {
            // Example: a target of 10 gives "ConnectRopes_10".
            return "ConnectRopes_" + targetRopes;
        }

        protected override bool YY(KQO playerChar, JQO opponentChar, EJO result)
        {
            // Only a positive amount counts as progress for the return value, but the next line
            // adds any value: zero leaves the total unchanged and a negative amount lowers it.
            bool progressed = result.AO > 0;
            currentRopes += result.AO;
            // Example: target 10, total 7, AO 4 gives 11, which meets the target.
            if (currentRopes >= targetRopes)
            {
                NO = CTO.CO;
            }
            return progressed;
        }

        protected override bool ZY(KQO playerChar)
        {
            return false;
        }
    }
}
