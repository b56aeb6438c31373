/*
 * Holds named UI animation settings in a ScriptableObject asset; each entry is a duration from 0
 * to 1 and a curve.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
  public sealed class UYA : ScriptableObject {
    [Serializable]
    public class AnimationData
    {
      [Range(0f, 1f)]
      public float Duration;
      public AnimationCurve AnimationCurve;
    }

    public static UYA GA {
      get {
        // Loads the asset named UiAnimations from a Resources folder on first access and caches
        // it; if loading returns null, the next access tries again.
        if (_instance == null) {
          _instance = Resources.Load<UYA>("UiAnimations");
        }

        return _instance;
      }
    }

    private static UYA _instance;

    [UsedImplicitlyAttribute, SerializeField]
    public AnimationData Z;

    [SerializeField, UsedImplicitlyAttribute]
    public AnimationData KA;

    [UsedImplicitlyAttribute, SerializeField, Header("Dialog Reveal")]
    public AnimationData AA;

    [Range(0f, 1f)]
    public float FA;

    [Header("Info Box Reveal"), UsedImplicitlyAttribute, SerializeField]
    public AnimationData IA;

    [Header("Base Building Dropdown"), SerializeField, UsedImplicitlyAttribute]
    public AnimationData JA;

    [Range(0f, 1f)]
    public float EA;

    /// <summary>
    /// CYA.NA multiplies CA.Duration by 0.7 to set the length of its depletion flash.
    /// </summary>
    [SerializeField, UsedImplicitlyAttribute, Header("Common")]
    public AnimationData CA;

    [UsedImplicitlyAttribute, SerializeField]
    public AnimationData RA;

    [UsedImplicitlyAttribute, SerializeField]
    public AnimationData HA;
  }
}
