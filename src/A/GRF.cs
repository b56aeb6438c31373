/*
 * Sets up one quest-stage button from a stage config and its progress flags. BJF derives every
 * visual from whether the stage is locked, unlocked or cleared. It fills up to NOA.Count element
 * icons from the passed set and stores a click action that reports the stage index.
 * GetElementSprite maps each of five elements to its serialized sprite.
 */
#region Using Directives

using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

#endregion

namespace A
{
  public sealed class GRF : XHA
  {
    #region Fields
    //The Button itself
    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Button SF;

    protected override Button Button
    {
      get { return SF; }
    }

    [CanBeNull]
    [UsedImplicitly, SerializeField]
    private UVA TOA;

    [CanBeNull]
    [UsedImplicitly, SerializeField]
    private AYA UOA;

    [CanBeNull]
    [UsedImplicitly, SerializeField]
    private GameObject OOA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Sprite XOA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Sprite LOA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Color QOA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private GameObject DOA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private List<Image> NOA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Sprite POA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Sprite ZOA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Sprite VOA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Sprite BOA;

    [UsedImplicitly, SerializeField]
    [CanBeNull]
    private Sprite MOA;

    #endregion

    public void BJF(QuestEntryConfig stage, bool unlocked, bool cleared, int index, System.Action<int> onClick, bool marked, HashSet<ElementType> elements)
    {
      // The stage number shown is one-based, so index 0 appears as 1 in the level label.
      int zOrdering = index + 1;

      UMA(unlocked);

      // A cleared stage stays visible but cannot be clicked, and its energy cost and element icons
      // are hidden.
      Button.enabled = !cleared;

      Button.image.sprite = cleared
          ? XOA
          : LOA;
      Button.image.color = unlocked
          ? Color.white
          : QOA;

      // A cleared stage shows the cleared text in green; any other stage shows the level label
      // with its number in the normal colour.
      UOA.VF(cleared
          ? EQF.RA("quests.cleared")
          : new EQF("level.label", zOrdering));
      UOA.PF = cleared
          ? TextColor.Green
          : TextColor.Normal;

      TOA.BJF(ResourceType.PveEnergy, stage.Level.EnergyCost);
      TOA.gameObject.SetActive(!cleared);

      DOA.SetActive(!unlocked);
      OOA.SetActive(marked);

      // The list holds the set's elements in the set's enumeration order, so slot i gets the i-th
      // element in that order.
      List<ElementType> sortedElementType = System.Linq.Enumerable.ToList(elements);

      for (int i = 0; i < NOA.Count; i++)
      {
        Image element = NOA[i];
        // With two elements and three slots, slots 0 and 1 show icons and slot 2 is hidden.
        // Elements beyond the slot count are not shown. Locked or cleared stages hide every slot.
        bool elementActive = i < elements.Count && unlocked && !cleared;

        element.enabled = elementActive;

        if (!elementActive)
            continue;

        element.sprite = GetElementSprite(sortedElementType[i]);
      }

      // The lambda captures index, so each button reports its own stage index to onClick.
      LF = () => GVN.I(onClick, index);
    }

    private Sprite GetElementSprite(ElementType elementType)
    {
      switch (elementType)
      {
        case ElementType.Red:
          return POA;
        case ElementType.Green:
          return ZOA;
        case ElementType.Blue:
          return VOA;
        case ElementType.Purple:
          return BOA;
        case ElementType.Yellow:
          return MOA;
        default:
          // Any element other than the five handled ones falls back to HHA.AA().
          return HHA.AA();
      }
    }
  }
}
