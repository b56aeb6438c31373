/*
 * Server reply listing active quest lines; the second constructor stores the given list reference
 * itself, so later changes to that list show in the reply.
 */
using System.Collections.Generic;
using A;
using GameLogicSupport.Json;
using JetBrains.Annotations;


namespace Networking.Main
{
    public class GetActiveQuestsResponse : ServerToClientMessage
    {
		[Json]
		public List<ActiveQuestLine> ActiveQuestLines;

        [UsedImplicitlyAttribute]
        public GetActiveQuestsResponse()
        {
        }

        [PublicAPI]
        public GetActiveQuestsResponse(List<ActiveQuestLine> activeQuestLines)
        {
            ActiveQuestLines = activeQuestLines;
        }
    }
}
