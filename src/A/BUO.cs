/*
 * Counts every race report that reaches it, whatever the opponent or result, and moves NO to
 * CTO.CO once the count reaches the target taken from definition.YO. Both numbers are written by
 * IO and read back by the load constructor under the same keys.
 */
namespace A
{
    public sealed class BUO : IUO
    {
        private int completedRaces;

        private int racesToComplete;

        protected override MissionType TO
        {
            get
            {
                return MissionType.FinishRaces;
            }
        }

        public override TUO QO
        {
            get
            {
                return new TUO("missions.title.finishraces");
            }
        }

        public override bool MO
        {
            get
            {
                return true;
            }
        }

        public BUO(DZY data)
        {
            // These keys match the ones IO writes; renaming only one side breaks reloading.
            data.WY(ref racesToComplete, "racesToComplete", null);
            data.WY(ref completedRaces, "completedRaces", null);
        }

        public BUO(NXO definition)
        {
            this.racesToComplete = definition.YO;
            // A fresh mission starts from zero finished races.
            this.completedRaces = 0;
        }

        public override int BO(NMO hud)
        {
            return this.completedRaces;
        }

        public override int EO
        {
            get
            {
                return this.racesToComplete;
            }
        }

        protected override VTO IO(bool binary)
        {
            VTO hash = new VTO(VTO.HashType.CO, binary, false);
            hash.SO("racesToComplete", racesToComplete);
            hash.SO("completedRaces", completedRaces);
            return hash;
        }

        public override TUO CY()
        {
            return new TUO("missions.description.finishraces", racesToComplete);
        }

        public override string OY()
        {
            // Example: a target of 5 gives "FinishRaces_5".
            return "FinishRaces_" + racesToComplete;
        }

        protected override bool YY(KQO playerChar, JQO opponentChar, EJO result)
        {
            // IUO.DY calls this only while NO is CTO.Z, so counting stops at the call that meets
            // the target; with target 3 that is the third call.
            this.completedRaces++;
            if (completedRaces >= racesToComplete)
            {
                NO = CTO.CO;
            }
            // The counter moved on every call, so this reports a change each time.
            return true;
        }

        protected override bool ZY(KQO playerChar)
        {
            return false;
        }
    }
}
