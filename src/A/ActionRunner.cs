/*
 * Implements TQO by handing the given action straight to JYY.Z.
 */
namespace A
{
    using System;

    public sealed class ActionRunner : TQO
    {
        public void Run(Action action)
        {
            JYY.Z(action);
        }
    }
}
