/*
 * Item queries: an int per string, the RefillItemConfig for a RefillType, and the LFI entries of
 * an ItemType.
 */
using System.Collections.Generic;
using GameLogic.Items;
using GameLogic.Shop;

namespace A {
  public interface QFI {
    int Z(string p0);

    RefillItemConfig KA(RefillType p0);

    List<LFI> AA(ItemType p0);
  }
}
