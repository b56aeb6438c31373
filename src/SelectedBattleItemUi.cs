using System;
using JetBrains.Annotations;
using UnityEngine;

[Serializable]
public class SelectedBattleItemUi : MonoBehaviour {
    [UsedImplicitly, SerializeField] private SimpleButtonView _unequipButton;
    [UsedImplicitly, SerializeField] private LabeledItemCountUi _itemCountUi;
    [UsedImplicitly, SerializeField] private PhatTextView _description;
    
    // Gameobjects
    [UsedImplicitly, SerializeField] private GameObject _itemEquippedObjects;
    [UsedImplicitly, SerializeField] private GameObject _emptyIndicator;

    private Action _onUnequip;

    public bool ItemEquipped { get; private set; }
    
    
    public void Set(string itemName, ItemBase item, int quantityEquipped, int quantityCollected, Action onUnequip) {
        // Setup
        _itemCountUi.Set(itemName, 0, 0);
        // Set passes zero counts, so this line must follow it to show the real numbers.
        _itemCountUi.SetItemQuantity(quantityEquipped, quantityCollected);
        _description.Set(item);
        
        // Reassigned on every Set, so repeated calls leave the button with one handler.
        _unequipButton.Action = OnUnEquip;
        _itemEquippedObjects.SetActive(true);
        _emptyIndicator.SetActive(false);

        // Only the latest callback is kept.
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
        // The panel is already shown empty before the queued callback runs, so the callback sees
        // ItemEquipped false and can call Set again to refill it.
        ActionQueueHandler.EnqueueAction(_onUnequip);
    }
}
