/*
 * Extension methods that call an Action of zero to four arguments only when it is not null, so
 * optional callbacks need no null check at each call site. Because the delegate arrives as a
 * parameter, it cannot become null between the check and the call.
 */
using System;
using JetBrains.Annotations;

namespace Quanta.Client.Mono
{
    internal static class FunctionExtensions
    {
        public static void SafeInvoke(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void SafeInvoke<A>(this Action<A> action, A obj)
        {
            if (action != null)
            {
                action(obj);
            }
        }

        public static void SafeInvoke<A, T1>(this Action<A, T1> action, A obj, T1 arg1)
        {
            if (action != null)
            {
                action(obj, arg1);
            }
        }

        public static void SafeInvoke<A, T1, T2>(this Action<A, T1, T2> action, A obj, T1 arg1, T2 arg2)
        {
            if (action != null)
            {
                action(obj, arg1, arg2);
            }
        }

        public static void SafeInvoke<A, T1, T2, T3>(this Action<A, T1, T2, T3> action, A obj, T1 arg1, T2 arg2, T3 arg3)
        {
            if (action != null)
            {
                action(obj, arg1, arg2, arg3);
            }
        }
    }
}
