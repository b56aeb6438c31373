/*
 * Builds the server reply to a social login. AccountOverview extends the shared player summary
 * with gem count and stronghold level, and SocialLoginResponse carries a result code plus,
 * optionally, one such overview. The constructor taking an overview always sets the result to
 * NeedConfirmation, which keeps the overview and that result paired.
 */
using A;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace Networking.Main
{
    public class AccountOverview : ClientPlayerData
    {
        [Json]
        public int Gems;
        [Json]
        public int StrongholdLevel;

        [UsedImplicitlyAttribute]
        public AccountOverview()
        {
        }

        [PublicAPI]
        public AccountOverview(string id, string name, string avatarId, int xpLevel, int trophies, int defenseTeamPower, int gems, int strongholdLevel)
            : base(id, name, avatarId, xpLevel, trophies, defenseTeamPower)
        {
            Gems = gems;
            StrongholdLevel = strongholdLevel;
        }
    }

    public class SocialLoginResponse : ServerToClientMessage
    {
        // Which outcome to expect from this login.
        [Json]
        public SocialLoginResult Result;
        // When Result==NeedConfirmation - the progress of an alternative account, not yet activated.
        [Json(Optional = true)]
        public AccountOverview OtherAccount;

        [UsedImplicitlyAttribute]
        public SocialLoginResponse()
        {
        }

        /// <summary>
        /// For results that need no other account, OtherAccount stays null.
        /// </summary>
        [PublicAPI]
        public SocialLoginResponse(SocialLoginResult result)
        {
            Result = result;
        }

        [PublicAPI]
        public SocialLoginResponse(AccountOverview otherAccount)
        {
            Result = SocialLoginResult.NeedConfirmation;
            OtherAccount = otherAccount;
        }
    }
}
