namespace A
{
  using JetBrains.Annotations;
  using Networking.Main;
  using UnityEngine;
  using UnityEngine.UI;

  public sealed class IYA : ORA
  {
    [SerializeField]
    [UsedImplicitly]
    private LHA CF;

    [SerializeField]
    [UsedImplicitly]
    private AccountOverviewView LY;

    [SerializeField]
    [UsedImplicitly]
    private AccountOverviewView QY;

    [SerializeField]
    [UsedImplicitly]
    private ZHA DY;

    [UsedImplicitly]
    [SerializeField]
    private ZHA NY;

    public override string TrackingId { get { return "SwitchAccounts"; } }

    public override LHA Frame { get { return CF; } }

    /// <summary>
    /// Fills in both account panels and connects the buttons; the cancel handler passes cancel to
    /// GVN.I, then calls NY.UMA(false).
    /// </summary>
    public void PFF(AccountOverview currentAccount, AccountOverview otherAccount, System.Action connect, System.Action cancel)
    {
      LY.CFF(currentAccount);
      QY.CFF(otherAccount);

      DY.LF = connect;
      NY.LF = () =>
              {
                GVN.I(cancel);
                NY.UMA(false);
              };
    }
  }
}
