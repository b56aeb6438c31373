/*
 * Fills a fixed list of AVA views from catalogue entries, one entry per view, in order.
 */
#region Using Directives

using System.Collections.Generic;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

#endregion

namespace A
{
  public sealed class RRF : MonoBehaviour
  {
    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private List<AVA> I;

    public void Z(List<CatalogueEntity> items, OWA gameData, UXA context)
    {
      for (int index = 0; index < I.Count; index++)
      {
        AVA view = I[index];
        // Views beyond items.Count are hidden, and items beyond I.Count are not shown.
        bool active = index < items.Count;

        view.gameObject.SetActive(active);
// ReSharper disable once ConditionIsAlwaysTrueOrFalse
        if (!active)
          continue;

        view.XA(items[index], gameData, context);
      }
    }
  }
}
