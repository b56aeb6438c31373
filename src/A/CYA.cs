/*
 * Drives a bar whose maximum and value come from a TitanBattle. Changes can flash the fill image,
 * and NA fades an optional depletion flash and plays a sound. PA is a static helper that turns a
 * 1–100 input into a titan lives count from the alliance settings, rounded up.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

namespace A {
  public sealed class CYA : VRA {
    protected override void UA() {
      _effect = transform.Find("FillArea/Fill/Flash").GetComponent<UnityEngine.UI.Image>();
      var flashTransform = transform.Find("DepletionFlash");
      if (flashTransform != null) {
        _depletionEffect = flashTransform.GetComponent<UnityEngine.UI.RawImage>();
      }

      base.UA();
    }

    public void DA(TitanBattle a) {
      maxValue = a.MaxHealth;
      // Nothing shown clears this flag, so once DA has run, OA and NA skip their effects.
      _isAutoSlide = true;
      value = a.PA;
    }

    protected override void OA(float previous, float current) {
      // Prevent playing effect on first update - we don't really have a previous_ value.
      if (_isAutoSlide) {
      } else if (!_isInitialized) {
        _isInitialized = true;
      } else {
        // For a lambda argument x the image gets (1 - x) * 2, e.g. 2 at 0, 1 at 0.5 and 0 at 1,
        // over a 0.5 task.
        MXF.Z(this, TaskObject.LA(0.5f, _ => {
          ChameleonUtil.JA(_effect, (1f - _) * 2f);
        }));
      }
    }

    private void NA() {
      if (!gameObject.activeInHierarchy) {
      } else if (_isAutoSlide) {
      } else {
        var animationData = UYA.GA.CA;
        if (_depletionEffect != null) {
          MXF.Z(_depletionEffect, TaskObject.LA(animationData.Duration * 0.7f, _ => {
            ChameleonUtil.JA(_depletionEffect, 1f - _);
          }));
        }

        MasterAudio.PlaySoundAndForget("boss_death", 1f, null, 0.1f, null);
      }
    }

    #region Helpers

    public static int PA(int a) {
      AllianceConfig settings = CLF.HA<OWA>().PA.Alliance;
      return Mathf.CeilToInt(MathMx.I(a, 1, 100, settings.TitanLivesMin, settings.TitanLivesMax));
    }

    #endregion

    private Image _effect;
    private RawImage _depletionEffect;
    private int _minHealth;
    private bool _isAutoSlide;
    private bool _isInitialized;
  }
}
