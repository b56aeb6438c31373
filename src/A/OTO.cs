/*
 * Adds result.VO from each race report to an integer total and moves NO to CTO.CO once the total
 * reaches the target taken from definition.NO. Both numbers are written by IO and read back by the
 * load constructor under the same keys.
 */
namespace A
{
    public sealed class OTO : IUO
    {
        private int currentDistance;

        private int targetDistance;

        protected override MissionType TO
        {
            get
            {
                return MissionType.TravelDistance;
            }
        }

        public override TUO QO
        {
            get
            {
                return new TUO("missions.title.traveldistance");
            }
        }

        public override bool MO
        {
            get
            {
                return true;
            }
        }

        public OTO(DZY data)
        {
            data.WY(ref targetDistance, "targetDistance", null);
            // These keys match the ones IO writes; keep both sides in step.
            data.WY(ref this.currentDistance, "currentDistance", null);
        }

        public OTO(NXO definition)
        {
            targetDistance = definition.NO;
            currentDistance = 0;
        }

        public override int BO(NMO hud)
        {
            return this.currentDistance;
        }

        public override int EO
        {
            get
            {
                return targetDistance;
            }
        }

        protected override VTO IO(bool binary)
        {
            VTO hash = new VTO(VTO.HashType.CO, binary, false);
            hash.SO("targetDistance", targetDistance);
            hash.SO("currentDistance", currentDistance);
            return hash;
        }

        public override TUO CY()
        {
            return new TUO("missions.description.traveldistance", targetDistance);
        }

        public override string OY()
        {
            return "TravelDistance_" + targetDistance;
        }

        protected override bool YY(KQO playerChar, JQO opponentChar, EJO result)
        {
            // Progress is judged on the float before it is truncated.
            bool progressed = result.VO > 0f;
            // The cast truncates toward zero: 2.9 adds 2, and 0.5 adds 0 yet still reports
            // progress. Fractions are dropped, not carried to the next report.
            currentDistance += (int)result.VO;
            // Example: target 100, total 98, VO 2.9 gives 100, which meets the target.
            if (currentDistance >= targetDistance)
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
