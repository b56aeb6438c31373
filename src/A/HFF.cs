/*
 * Declares four void methods. MKF and KAF take a string plus Action callbacks, and MKF's second
 * callback receives a string. AAF also takes a long and a Unity RectTransform.
 */
using System;
using UnityEngine;

namespace A {
  public interface HFF {
    void MKF(string p0, Action p1, Action<string> p2);

    void KAF(string p0, Action p1, Action p2);

    void AAF(string p0, string p1, string p2, long p3, RectTransform p4);

    void FAF();
  }
}
