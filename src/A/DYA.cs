/*
 * Fills a wanted-mission rewards frame. PFF sets the description text from a key and adds one
 * cloned reward item per catalogue entry under the reward container, while Frame hands the
 * serialized root back to the ORA base.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
  /// <summary>
  /// Missions frame
  /// </summary>
  public sealed class DYA : ORA
  {
    [UsedImplicitlyAttribute]
    [SerializeField]
    private LHA FrameRoot;
    [SerializeField]
    [UsedImplicitlyAttribute]
    private IFF WantedItem;
    [UsedImplicitlyAttribute]
    [SerializeField]
    private RectTransform WantedReward;
    [UsedImplicitlyAttribute]
    [SerializeField]
    private AYA WantedMissionDescription;

    public override string TrackingId => "WantedMissionRewards";

    public override LHA Frame => FrameRoot;

    public void PFF(string wanteMissionDescriptionKey, List<CatalogueEntity> wantedRewardData)
    {
      WantedMissionDescription.VF(EQF.RA("missions.description." + wanteMissionDescriptionKey));

      foreach (CatalogueEntity wantedReward in wantedRewardData)
      {
        // Each entry gets its own copy of the WantedItem template, and earlier copies are not
        // removed, so calling PFF twice leaves both sets under WantedReward.
        IFF wantedRewards = UnityEngine.Object.Instantiate(WantedItem);
        wantedRewards.transform.SetParent(WantedReward, false);
        wantedRewards.transform.localScale = Vector3.one;
        wantedRewards.BJF(wantedReward.Type, wantedReward.Id, -1);
      }
    }
  }
}
