/*
 * MonoBehaviour shortcuts: Delay starts a coroutine from NLF.KA on the behaviour, with or without
 * a time, and Start2 hands the behaviour, an enumerator and tags to TaskManager.CA.
 */
using UnityEngine;
using System.Collections;

namespace A {
    internal static class MonoBehaviourMx {
        public static void Delay(this MonoBehaviour b, System.Action a) {
            b.StartCoroutine(NLF.KA(a));
        }
        
        public static void Delay(this MonoBehaviour b, float time, System.Action a) {
            b.StartCoroutine(NLF.KA(time, a));
        }
        
        public static TaskObject Start2(this MonoBehaviour routine, string func, IEnumerator ie, params TaskTag[] param) {
            return TaskManager.CA(func, routine, ie, param);
        }

        public static TaskObject Start2(this MonoBehaviour routine, IEnumerator ie, params TaskTag[] param) {
            // Passes null where the other overload passes func.
            return TaskManager.CA(null, routine, ie, param);
        }
    }
}
