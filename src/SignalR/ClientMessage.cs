/*
 * Immutable value describing one outgoing hub method call: the target hub, method name, arguments,
 * call index, and the callbacks for a result, a failure and progress reports. CallIdx is a UInt64,
 * the same type as the InvocationId read from result, failure and progress messages.
 */
using System;

namespace SignalR
{
    public struct ClientMessage
    {
        public readonly Hub Hub;
        public readonly string Method;
        public readonly object[] Args;
        public readonly UInt64 CallIdx;
        public readonly OnMethodResultDelegate ResultCallback;
        public readonly OnMethodFailedDelegate ResultErrorCallback;
        public readonly OnMethodProgressDelegate ProgressCallback;

        /// <summary>
        /// Assigns every field straight from the parameters. Args and the delegates are stored as
        /// references, so later edits to the passed array show through Args.
        /// </summary>
        public ClientMessage(Hub hub, string method, object[] args, ulong callIdx, OnMethodResultDelegate resultCallback, OnMethodFailedDelegate resultErrorCallback, OnMethodProgressDelegate progressCallback)
        {
            Hub = hub; Method = method;

            ResultCallback = resultCallback;
            ResultErrorCallback = resultErrorCallback;
            ProgressCallback = progressCallback;
            Args = args;
            CallIdx = callIdx;
        }
    }
}
