/*
 * Rebuilds the inventory grid from PlayerInventory whenever an item is added or removed, and shows
 * a details panel for a clicked slot. Awake maps sprite names to sprites, and only items whose
 * name matches a sprite's name get a slot. The selection is stored as a name, and UseItem
 * broadcasts it through the static UseAction to whatever listener handles item use.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InventoryUI : MonoBehaviour
{
    [Header("Inventory Slot Parameters")]
    public GameObject slotPrefab;
    public Transform slotParent;
    public Sprite[] icons;

    string selectedItem;
    Dictionary<string, Sprite> iconMap = new Dictionary<string, Sprite>();

    public static System.Action<string> UseAction;

    [Header("Item Info Parameters")]
    public GameObject infoObject;
    public TextMeshProUGUI infoName;
    public TextMeshProUGUI infoText;
    public Image infoIcon;

    public static InventoryUI instance;

    void Awake()
    {
        instance = this;

        foreach(Sprite icon in icons)
        {
            // When two sprites share a name, the first one in icons is kept.
            if (!iconMap.ContainsKey(icon.name))
                iconMap.Add(icon.name, icon);
        }
    }

    void OnEnable()
    {
        // Unsubscribing in OnDisable stops the static events from calling this object while it is
        // disabled or destroyed.
        PlayerInventory.ItemAdded += RefreshUI;
        PlayerInventory.ItemRemoved += RefreshUI;
    }
    void OnDisable()
    {
        PlayerInventory.ItemAdded -= RefreshUI;
        PlayerInventory.ItemRemoved -= RefreshUI;
    }

    /// <summary>
    /// The event arguments are not used. Every call clears the grid and rebuilds it from the full
    /// item list.
    /// </summary>
    void RefreshUI(string newItem, string itemInfo)
    {
        foreach(Transform t in slotParent)
        {
            Destroy(t.gameObject);
        }
        foreach(string item in PlayerInventory.Instance.GetAllItems())
        {
            // An item is skipped unless a sprite with exactly its name exists. For example, an
            // item "Key" needs a sprite named "Key".
            if(iconMap.TryGetValue(item, out var icon))
            {
                string itemInformation = PlayerInventory.Instance.GetInfo(item);
                GameObject go = Instantiate(slotPrefab, slotParent);
                go.GetComponent<InventorySlot>().UpdateSlot(icon, item, itemInformation);
            }
        }
    }

    public void HandleInfoUI(Sprite icon, string name, string info, bool state)
    {
        infoObject.SetActive(state);
        infoIcon.sprite = icon;
        infoName.text = name;
        infoText.text = info;
    }

    public void ChangeSelectedItem(string item) { selectedItem = item; }

    /// <summary>
    /// Does nothing when no listener is attached. UI resets the selection to an empty string, so
    /// using an item with nothing chosen passes "".
    /// </summary>
    public void UseItem() { UseAction?.Invoke(selectedItem); }
}
