/*
 * Contract with one call, RR, that receives an Action callback.
 */
using System;
namespace A {
    public interface SSR {
        void RR(Action callback);
    }
}
