/*
 * Keeps the day-claim view, battle button and route image in step with game database events. Awake
 * passes OnInjected and two setters to QFN.ND. OnInjected needs both references, subscribes four
 * handlers and, when QD is true, runs UpdateDayClaim at once with FN. OnDestroy removes the
 * handlers only when the database was set.
 */
namespace A
{
  using JetBrains.Annotations;
  using UnityEngine;
  using UnityEngine.UI;

  public sealed class UCD : MonoBehaviour
  {
    public UQD dayClaim;
    public LGD battleButton;
    public Image image;

    private FZD gameDataBase;
    private USD projectDatabase;
    private GID lastGameState;

    [UsedImplicitly]
    private void Awake()
    {
      QFN.ND(this.OnInjected, new FDN[] { FDN.VD<FZD>(this.SetGameDataBase), FDN.VD<USD>(this.SetProjectDatabase) });
    }

    private void OnInjected()
    {
      this.gameDataBase.GD += this.UpdateDayClaim;
      this.gameDataBase.GD += this.UpdateBattleButton;

      if (this.gameDataBase.QD)
      {
        this.UpdateDayClaim(this.gameDataBase.FN);
      }

      this.gameDataBase.TD.JN += this.SetPreviousPosition;
      this.gameDataBase.CD += this.RefreshBattleButton;
    }

    [UsedImplicitly]
    private void OnDestroy()
    {
      if (this.gameDataBase == null)
      {
        return;
      }

      this.gameDataBase.GD -= this.UpdateDayClaim;
      this.gameDataBase.GD -= this.UpdateBattleButton;
      this.gameDataBase.TD.JN -= this.SetPreviousPosition;
      this.gameDataBase.CD -= this.RefreshBattleButton;
    }

    private void UpdateDayClaim(GID ngs)
    {
      var isClickablePhase = ngs.QV != LID.I;
      var isAccessibleRoute = this.projectDatabase.UE;

      this.dayClaim.gameObject.SetActive(isClickablePhase && isAccessibleRoute);
      this.dayClaim.AN(ngs.QV == LID.Z);

      // The image stays hidden unless some entry in gameDataBase.I has a non-null sprite, and then
      // the first such sprite is shown.
      this.image.gameObject.SetActive(false);

      foreach (var route in this.gameDataBase.I)
      {
        if (route.I != null)
        {
          this.image.sprite = route.I;
          this.image.gameObject.SetActive(true);

          break;
        }
      }
    }

    private void UpdateBattleButton(GID ngs)
    {
      // The ngs argument is not read; the state comes from DN. restoredState is true whenever DN
      // differs from the state seen on the previous call.
      var restoredState = this.lastGameState != this.gameDataBase.DN;
      this.lastGameState = this.gameDataBase.DN;

      var hideBattleButton = this.lastGameState == this.gameDataBase.ED
                             || this.lastGameState == this.gameDataBase.RD
                             || this.lastGameState == this.gameDataBase.JD;

      // The button is active only for ED, RD or JD. Example: a newly reached ED gives LN(true,
      // true, true), and a repeated RD gives LN(false, false, false).
      this.battleButton.gameObject.SetActive(hideBattleButton);

      if (hideBattleButton)
      {
        this.battleButton.LN(
          this.lastGameState == this.gameDataBase.ED,
          this.lastGameState != this.gameDataBase.RD,
          restoredState
        );
      }
    }

    private void SetGameDataBase(FZD fzd)
    {
      this.gameDataBase = fzd;
    }

    private void SetProjectDatabase(USD usd)
    {
      this.projectDatabase = usd;
    }

    private void SetPreviousPosition(int position)
    {
      this.battleButton.PreviousPosition = position;
    }

    private void RefreshBattleButton()
    {
      this.battleButton.QN();
    }
  }
}
