/*
 * Base for every mission kind: it holds the shared NO state and declares the per-kind display,
 * progress and hashing members. It also supplies two factories and a guarded update path. NY
 * rebuilds a mission from saved data and AY builds a fresh one from the model. VY adds the type
 * name and state to each subclass's IO hash so NY can read them back, and DY and GY pass race
 * reports and non-race checks on to YY and ZY only while NO equals CTO.Z.
 */
namespace A
{
    public abstract class IUO
    {
        /// <summary>
        /// Public and written both by subclasses and by NY after construction, so on reload NY's
        /// value replaces anything a load constructor set.
        /// </summary>
        public CTO NO;

        protected abstract MissionType TO
        {
            get;
        }

        public abstract TUO QO
        {
            get;
        }

        public abstract bool MO
        {
            get;
        }

        public abstract int EO
        {
            get;
        }

        public static IUO NY(DZY data, FJO model)
        {
            IUO mission;
            // Enum.Parse needs the exact member name that VY writes; any other text makes it throw
            // ArgumentException.
            MissionType missionType = (MissionType)System.Enum.Parse(typeof(MissionType), data.WY("type").LO);
            switch (missionType)
            {
                case MissionType.FinishRaces:
                    mission = new BUO(data);
                    break;
                case MissionType.WinStreak:
                    mission = new ATO(data, model.SO.Values);
                    break;
                case MissionType.ConnectRopes:
                    mission = new MUO(data);
                    break;
                case MissionType.TravelDistance:
                    mission = new OTO(data);
                    break;
                case MissionType.WinRacesWithDifferentCharacters:
                    mission = new NTO(data);
                    break;
                case MissionType.CollectCoins:
                    mission = new QUO(data);
                    break;
                case MissionType.UnlockTier:
                    mission = new ZTO(data, model);
                    break;
                case MissionType.UnlockCharacters:
                    mission = new YTO(data);
                    break;
                case MissionType.WinRacesWithCharacter:
                    mission = new PTO(data);
                    break;
                // A parsed type with no case here falls back to BUO, which reads BUO's keys from
                // the data.
                default:
                    mission = new BUO(data);
                    break;
            }
            // Cast straight from the saved int, with no range check.
            mission.NO = (CTO)data.WY("state").WO;
            return mission;
        }

        public static IUO AY(MissionType type, FJO dataModel, KQO playerChar)
        {
            switch (type)
            {
                case MissionType.FinishRaces:
                    return new BUO(dataModel.XO);
                case MissionType.WinStreak:
                    return new ATO(dataModel.XO, dataModel.SO.Values, playerChar);
                case MissionType.WinRacesWithDifferentCharacters:
                    return new NTO(dataModel.XO);
                case MissionType.ConnectRopes:
                    return new MUO(dataModel.XO);
                case MissionType.TravelDistance:
                    return new OTO(dataModel.XO);
                case MissionType.CollectCoins:
                    return new QUO(dataModel.XO, dataModel.SO.Values, playerChar);
                case MissionType.UnlockTier:
                    return new ZTO(dataModel.SO.Values, playerChar);
                case MissionType.UnlockCharacters:
                    return new YTO(playerChar, dataModel);
                case MissionType.WinRacesWithCharacter:
                    return new PTO(dataModel.XO, playerChar);
                default:
                    return new BUO(dataModel.XO);
            }
        }

        public VTO VY(bool binary)
        {
            VTO hash = this.IO(binary);
            // The type is stored by name so NY can parse it; AddKeyed makes the hash keyed, so the
            // order in which these keys join the subclass keys does not matter.
            hash.SO("type", System.Enum.GetName(typeof(MissionType), TO));
            hash.SO("state", (int)NO);
            return hash;
        }

        public abstract int BO(NMO p0);

        public abstract TUO CY();

        public abstract string OY();

        protected abstract VTO IO(bool p0);

        public bool DY(KQO playerChar, JQO oppChar, EJO result)
        {
            // Once NO has left CTO.Z, further reports are ignored and false comes back without
            // calling YY.
            if (NO != CTO.Z)
            {
                return false;
            }
            return YY(playerChar, oppChar, result);
        }

        /// <summary>
        /// Receives each race report; subclasses move their counters here and set NO when their
        /// goal is met.
        /// </summary>
        protected abstract bool YY(KQO p0, JQO p1, EJO p2);

        public bool GY(KQO playerChar)
        {
            if (NO != CTO.Z)
            {
                return false;
            }
            return ZY(playerChar);
        }

        /// <summary>
        /// Receives checks made outside races; most subclasses return false here.
        /// </summary>
        protected abstract bool ZY(KQO p0);
    }
}
