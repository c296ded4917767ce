/*
 * Holds one inventory entry's icon, name and description. UpdateSlot fills it, and a click selects
 * that item in InventoryUI and opens its details panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySlot : MonoBehaviour
{
    public Image icon;

    Sprite slotSprite;
    string item;
    string info;

    public void UpdateSlot(Sprite newIcon, string itemName, string itemInfo)
    {
        icon.sprite = newIcon;
        // Hides the Image when no sprite is given, so an empty slot shows no blank graphic.
        icon.enabled = newIcon != null;

        slotSprite = newIcon;
        item = itemName;
        info = itemInfo;
    }

    public void SlotClicked()
    {
        InventoryUI.instance.ChangeSelectedItem(item);
        InventoryUI.instance.HandleInfoUI(slotSprite, item, info, true);
    }
}
