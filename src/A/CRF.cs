/*
 * Fills a featured-lottery promo panel from the shop's featured rotation slot and links its
 * buttons to the owning ERF. NA stores the owner, game data and shop, then Refresh draws the
 * offer. OnEnable routes the buttons to the owner's ZNF and QPI handlers, and Update calls ZNF
 * once the slot's timer runs low. OnEnable reads owner, so NA has to run before the object is
 * enabled; ERF.GMA calls NA first and then activates the object.
 */
#region Using Directives

using GameLogic;
using GameLogic.Battle;
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace A
{
  public sealed class CRF : MonoBehaviour
  {
    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private XHA I;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private XHA Z;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private XHA KA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private AYA AA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private AYA FA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private MyText IA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Image JA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Image EA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private RectTransform CA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Image RA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Image HA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Image GA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private AYA YA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Image SA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Image WA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Image TA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Image UA;

    // Dependencies.
    // ReSharper disable once NotNullMemberIsNotInitialized
    private ERF owner;

    // ReSharper disable once NotNullMemberIsNotInitialized
    private OWA gameData;

    // ReSharper disable once NotNullMemberIsNotInitialized
    private BEI shop;

    // Unit promo data.
    // ReSharper disable once NotNullMemberIsNotInitialized
    private TNF featuredTimer;

    // ReSharper disable once UnusedMember.Local
    [SerializeField, Range(0, 4)]
    [UsedImplicitly]
    private int DA;

    /// <summary>
    /// Must run before this object is enabled, because OnEnable and Update use the fields set here.
    /// </summary>
    public void NA(ERF view, OWA data, BEI offers)
    {
      owner = view;
      gameData = data;
      shop = offers;

      // The cast requires the featured lottery slot to hold a LotteryProduct; any other entry type
      // throws InvalidCastException before anything is drawn.
      Refresh((LotteryProduct)offers.GetRotationState(ProductRotationSlot.LotteryFeatured).EA);
    }

    /* MonoBehaviour. */

    [UsedImplicitly]
    private void OnEnable()
    {
      I.LF = owner.ZNF;
      Z.LF = owner.ZNF;

      KA.LF = owner.QPI;

      // UMA(false) is applied to Z on every enable; GRF makes the same call with its unlocked
      // flag.
      Z.UMA(false);

      MXF.Z(this, THA.PA(CA, UYA.GA.AA));
    }

    [UsedImplicitly]
    private void Update()
    {
      // Calls ZNF on every frame, not once, for as long as the timer's UA stays at 1 or below and
      // this component is enabled.
      if (featuredTimer.UA <= 1)
        owner.ZNF();
    }

    /* Methods. */
    private void Refresh(LotteryProduct offer)
    {
      // The event check picks between two looks: a tinted RA with GA shown, or a white RA with HA
      // shown.
      bool eventPromo = offer.AssociatedEvent == EventId.Easter2017;

      RA.color = eventPromo
          ? new Color(0.53f, 1.0f, 0.0f)
          : Color.white;

      HA.gameObject.SetActive(!eventPromo);
      GA.gameObject.SetActive(eventPromo);

      // Comes from the same rotation slot as the offer, and Update polls it each frame.
      featuredTimer = shop.GetRotationState(ProductRotationSlot.LotteryFeatured).CA;

      AA.VF(featuredTimer, 2);

      string unitId = offer.FeaturedEntity.Id;
      HeroConfig unit = gameData.PA.Battle.Heroes[unitId];

      // Subview.
      string promoId = JQF.JJ(unitId);

      FA.VF(EQF.RA(promoId));
      SA.sprite = gameData.VA.AA.JA(unitId).CA();
      Vector2 imageSize = WA.GetComponent<Image>().sprite.rect.size;
      // Width scales with unit rarity and height keeps the sprite's own value, so a 40×40 sprite
      // with rarity 3 gives a 120×40 size.
      WA.GetComponent<RectTransform>().sizeDelta = Vector2.Scale(imageSize, new Vector2(unit.Rarity, 1));

      // These two tints and the JA and EA colours below all come from tables keyed by the unit's
      // element.
      ETA.ElementPromoData promoData =  gameData.KF.IA[unit.Element];
      TA.color = promoData.TintColor;
      UA.color = promoData.PlainBackgroundColor;

      YA.VF(JQF.TJ(offer.Id), JQF.WF(promoId));
      IA.VF(JQF.UJ(offer.Id));
      JA.color = gameData.VA.I[unit.Element].KA;
      EA.color = gameData.VA.I[unit.Element].AA;
    }
  }
}
