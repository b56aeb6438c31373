/*
 * Simple dialog that writes its message through the AYA label's VF and passes its size to the
 * frame. The tracking id is "Simple" plus SimpleDialogId, or just "Simple" when that is null.
 */
namespace A
{
  using JetBrains.Annotations;
  using UnityEngine;
  using UnityEngine.UI;

  internal sealed class MGA : ORA
  {
    public static int TY;

    public static int UY;

    public static int OY;

    [SerializeField]
    [UsedImplicitly]
    private LHA CF;

    [UsedImplicitly]
    [SerializeField]
    private AYA RF;

    public EQF HRF
    {
      set { RF.VF(value); }
    }

    public string SimpleDialogId
    {
      private get; set;
    }

    public override string TrackingId { get { return "Simple" + SimpleDialogId; } }

    public override LHA Frame { get { return CF; } }

    public LHA.DialogSize GRF { set { CF.XF = value; } }
  }
}
