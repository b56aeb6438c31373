#region Using Directives

using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;

#endregion

namespace A
{
  public sealed class ERF : XTA
  {
// ReSharper restore RedundantExtendsListEntry
    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private CRF IG;

    // Dependencies.
    [SXF]
    // ReSharper disable once NotNullMemberIsNotInitialized
    private ALA session;

    [SXF]
    // ReSharper disable once NotNullMemberIsNotInitialized
    private OWA gameData;

    public override string LA
    {
      get { return "Promo"; }
    }

    public override GameObject XMA
    {
      get { return IG.gameObject; }
    }

    public override bool LMA
    {
      get { return false; }
    }

    public override void GMA()
    {
      // IG is resolved here before any use. XMA, and with it QMA, reads IG, so QMA needs a prior
      // GMA call.
      this.NHF(ref IG);

      BEI shop = session.RXF.FF;

      // The panel is filled before it is activated, so its OnEnable already has an owner to wire
      // its buttons to.
      IG.NA(this, gameData, shop);

      XMA.SetActive(true);
    }

    public override void QMA()
    {
      XMA.SetActive(false);
    }

    /* Events. */

    // ReSharper disable once UnusedMember.Local
    [UsedImplicitly]
    public void ZNF()
    {
      WW.VYF(null);
    }

    // ReSharper disable once UnusedMember.Local
    [UsedImplicitly]
    public void QPI()
    {
      // The flag stays set until the callback below runs. If BYF never invokes it, the flag stays
      // true.
      WW.AutomaticallySwitchingActivities = true;

      WW.BYF(() =>
      {
        BEI shop = session.RXF.FF;

        // The cast assumes the featured lottery slot holds a LotteryProduct. Any other entry type makes it
        // throw an InvalidCastException.
        LotteryProduct featuredEventOffer = (LotteryProduct)shop.GetRotationState(ProductRotationSlot.LotteryFeatured).EA;

        WW.ISF(featuredEventOffer);
        WW.AutomaticallySwitchingActivities = false;
      });
    }
  }
}
