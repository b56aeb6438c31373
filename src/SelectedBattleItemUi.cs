/*
 * Switches a panel between showing one equipped battle item and an empty indicator, with
 * ItemEquipped tracking which state is shown. Set fills in the item's name, counts and
 * description, and stores the caller's unequip callback. OnUnEquip, which Set assigns to the
 * unequip button, empties the panel and then passes that stored callback to I.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using A;

[Serializable]
public class SelectedBattleItemUi : MonoBehaviour {
    [UsedImplicitly, SerializeField] private XHA _unequipButton;
    [UsedImplicitly, SerializeField] private YGA _itemCountUi;
    [UsedImplicitly, SerializeField] private MyText _description;
    
    // Gameobjects
    [UsedImplicitly, SerializeField] private GameObject _itemEquippedObjects;
    [UsedImplicitly, SerializeField] private GameObject _emptyIndicator;

    /// <summary>
    /// Replaced on every Set call; SetEmpty leaves it unchanged.
    /// </summary>
    private Action _onUnequip;

    public bool ItemEquipped { get; private set; }
    
    
    public void Set(string itemName, EQF item, int quantityEquipped, int quantityCollected, Action onUnequip) {
        // Setup
        _itemCountUi.VEF(itemName, 0, 0);
        // VEF passes zero counts, so this line must follow it to show the real numbers.
        _itemCountUi.ACF(quantityEquipped, quantityCollected);
        _description.VF(item);
        
        _unequipButton.LF = OnUnEquip;
        _itemEquippedObjects.SetActive(true);
        _emptyIndicator.SetActive(false);

        _onUnequip = onUnequip;

        ItemEquipped = true;
    }

    public void SetEmpty() {
        _itemEquippedObjects.SetActive(false);
        _emptyIndicator.SetActive(true);
        ItemEquipped = false;
    }
    
    
    private void OnUnEquip() {
        SetEmpty();
        this.I(_onUnequip);
    }
}
