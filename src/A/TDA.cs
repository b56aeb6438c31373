/*
 * Fills and refreshes the titan panel. IA takes the battle state, colours, config and timers. With
 * no battle it hides AA and resets FA. Otherwise it shows AA with an escape countdown and shows
 * the cooldown countdown FA only when the escape has passed or YA is zero or less. EA is called on
 * each timer tick to advance whichever of the two is active.
 */
namespace A {
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public sealed class TDA : MonoBehaviour
{
    public void IA(TitanBattle titanState, Sprite icon, Color color, VSA gameConfig, AllianceConfig allianceSettings, WNF timeSource, UQA features, Action<string> primaryAction, Action<string> secondaryAction)
    {
        if (titanState == null)
        {
            this.AA.gameObject.SetActive(false);
            this.FA.IA();
            return;
        }

        // The cooldown applies when YA is zero or below, or when EscapeTime is at or before the
        // current time.
        var showCooldown = titanState.YA <= 0 || !(titanState.EscapeTime > timeSource.Time);
        this.FA.gameObject.SetActive(showCooldown);

        if (showCooldown)
        {
            // The remaining seconds are escape time plus the cooldown hours converted to seconds,
            // minus now. For example, escape 1000, 8 hours and now 5000 give 1000 + 28800 − 5000 =
            // 24800.
            this.FA.FA(CreateTimer(timeSource, titanState.EscapeTime + allianceSettings.TitanCooldownHours * 3600 - timeSource.Time));
        }

        this.AA.gameObject.SetActive(true);

        // The escape countdown is zero or negative when showCooldown came from a past EscapeTime.
        this.AA.TA(titanState, icon, color, gameConfig.FA.JA(titanState.EnemyConfigId).Z, CreateTimer(timeSource, titanState.EscapeTime - timeSource.Time), features, primaryAction, secondaryAction);
    }

    static RHA CreateTimer(WNF timeSource, long seconds)
    {
        // Each call makes a fresh RHA, and its environment is set before StartTimer so it counts
        // against timeSource.
        var timer = new RHA();
        timer.SetEnvironment(timeSource);
        timer.StartTimer(seconds);
        return timer;
    }

    public void EA()
    {
        if (this.AA.gameObject.activeInHierarchy)
        {
            this.AA.WA();
        }

        // FA is refreshed only when it is active in the hierarchy and its AA flag is true.
        if (this.FA.gameObject.activeInHierarchy && this.FA.AA)
        {
            this.FA.IA();
        }
    }

    [UsedImplicitly]
    [SerializeField]
    ScrollRect I;

    [UsedImplicitly]
    [SerializeField]
    RectTransform Z;

    [UsedImplicitly]
    [SerializeField]
    RectTransform KA;

    [UsedImplicitly]
    [SerializeField]
    ADA AA;

    [UsedImplicitly]
    [SerializeField]
    TitanCountdown FA;
}
}
