/*
 * Abstract base for platform services. Subclasses supply dialogs, URL opening, setup and teardown,
 * while the base converts routes to URLs, forwards push tokens and raises PurchaseDone.
 */
namespace A
{
  using System;
  using System.Collections;
  using JetBrains.Annotations;
  using UnityEngine;

  public abstract class MCD : MonoBehaviour
  {
    [CanBeNull]
    protected UPD UserDataBase;
    [CanBeNull]
    protected FZD GameDataBase;
    private Action OnPurchaseDone;

    public abstract void ShowDialog(EventType sheetState, [NotNull] IHD route, [CanBeNull] string adid, [NotNull] DialogImage image);

    public abstract void OpenUrl([NotNull] string url, long expiredDate);

    public abstract void Initialize();

    public abstract void Release();

    /// <summary>
    /// Wraps the private delegate, so outside this class it is only invoked through
    /// RaisePurchaseDone and FFN.I.
    /// </summary>
    public event Action PurchaseDone
    {
      add { this.OnPurchaseDone += value; }
      remove { this.OnPurchaseDone -= value; }
    }

    public void OpenUrl([NotNull] IHD route, long expiredDate)
    {
      this.OpenUrl(OHD.NN(route), expiredDate);
    }

    protected void HandlePushToken(string token)
    {
      if (PRD.VN)
      {
        Debug.Log("Got PushNotificationToken: " + token);
      }

      this.StartCoroutine(this.SendPushToken(token));
    }

    /// <summary>
    /// Polls UserDataBase.MD once per frame and sends the token with OHD.HD only after MD turns
    /// true.
    /// </summary>
    private IEnumerator SendPushToken(string pushToken)
    {
      while (!this.UserDataBase.MD)
      {
        yield return null;
      }

      this.UserDataBase.FN(pushToken, OHD.HD.ToString());
    }

    protected void RaisePurchaseDone()
    {
      FFN.I(this.OnPurchaseDone);
    }

    public enum EventType
    {
      Primary,
      Secondary
    }
  }
}
