/*
 * Operation with no data of its own; it only reports the CollectWatchtowerResources operation
 * type.
 */
using GameLogic;

namespace GameLogicSupport.Operations
{
    public sealed class CollectWatchtowerResourcesOperation : A.OperationBase
    {
        public override OperationType OperationType
        {
            get { return OperationType.CollectWatchtowerResources; }
        }
    }
}
