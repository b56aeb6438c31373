/*
 * Row view for one GDA.CDA entry, used as the row type of the OQF list that GDA builds. IKF binds
 * a row: it hands the entry's Z to GP and gives each of the two XHA fields a closure that passes
 * one of the entry's callbacks, with the entry's id I, to GVN.I.
 */
namespace A {
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public sealed class EDA : MonoBehaviour, LQF<GDA.CDA>
{
    public int MinSize
    {
        get
        {
            return this.minSize;
        }

        private set
        {
            this.minSize = value;
        }
    }

    public int MaxSize
    {
        get
        {
            return this.maxSize;
        }

        private set
        {
            this.maxSize = value;
        }
    }

    /// <summary>
    /// Returns 100 whatever entry is passed, and Spacing is fixed at 10, so these values never
    /// depend on the row's data.
    /// </summary>
    public int FKF(GDA.CDA data) { return 100; }
    public int Spacing { get { return 10; } }

    public float ScaleDuration
    {
        get
        {
            return this.scaleDuration;
        }

        private set
        {
            this.scaleDuration = value;
        }
    }

    public void IKF(GDA.CDA data)
    {
        this.GP.KI(data.Z);

        // Each closure captures this call's data, so calling IKF again with another entry replaces
        // both handlers with ones bound to the new id.
        this.QZ.LF = () =>
        {
            GVN.I(data.KA, data.I);
        };

        this.SF.LF = () =>
        {
            GVN.I(data.AA, data.I);
        };
    }

    public void JKF(float value) { }
    public void EKF() { }

    [UsedImplicitly]
    [SerializeField]
    XHA SF;

    [SerializeField]
    [UsedImplicitly]
    AYA GP;

    [UsedImplicitly]
    [SerializeField]
    XHA QZ;

    int minSize;
    int maxSize;
    float scaleDuration;
}
}
