/*
 * Animation settings with single-target and multi-target variants. Each variant has its own
 * AnimationRoot and delay, and single adds sideways and outwards delays. Flags anchor the multi
 * part to caster or target, or make the caster its source, and another chooses one instance for
 * many targets. The rest are warmup animation and duration, muzzle flash, a tint gradient name and
 * sound names.
 */
namespace A {
  public interface MSA {
    AnimationRoot SingleAnimation {
      get;
    }

    AnimationRoot MultiAnimation {
      get;
    }

    bool MultiPartAnchoredToCaster {
      get;
    }

    bool MultiPartAnchoredToTarget {
      get;
    }

    bool MultiPartCasterAsSource {
      get;
    }

    bool UseSingleInstanceForMultiTargets {
      get;
    }

    AnimationRoot WarmupAnimation {
      get;
    }

    bool ShowMuzzleFlash {
      get;
    }

    float WarmupDuration {
      get;
    }

    float SingleDelay {
      get;
    }

    float SingleSidewaysDelay {
      get;
    }

    float SingleOutwardsDelay {
      get;
    }

    float MultiDelay {
      get;
    }

    string TintGradient {
      get;
    }

    string Sound {
      get;
    }

    string SingleTargetHitSound {
      get;
    }
  }
}
