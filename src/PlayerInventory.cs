/*
 * Keeps the items the player holds, in pickup order, each with its info text. An item already held
 * is not added again. AddItem raises ItemAdded and removing a held item raises ItemRemoved, both
 * with the item and its info, so InventoryUI can rebuild its grid. WrongItem reports an item that
 * does nothing on its target and plays the wrong-item clip; the inventory stays open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInventory : MonoBehaviour
{
    [Header("Wrong Item")]
    public AudioSource audioSource;
    public AudioClip wrongItemSound;

    public static PlayerInventory Instance;

    public static Action<string, string> ItemAdded;
    public static Action<string, string> ItemRemoved;

    List<string> items = new List<string>();
    Dictionary<string, string> itemInfo = new Dictionary<string, string>();

    void Awake()
    {
        Instance = this;
    }

    public void AddItem(string name, string info)
    {
        if (items.Contains(name))
            return;

        items.Add(name);
        itemInfo[name] = info;
        ItemAdded?.Invoke(name, info);
    }

    public bool HasItem(string name)
    {
        return items.Contains(name);
    }

    public void RemoveItem(string name)
    {
        if (!items.Contains(name))
            return;

        string info = itemInfo[name];
        items.Remove(name);
        itemInfo.Remove(name);
        ItemRemoved?.Invoke(name, info);
    }

    public List<string> GetAllItems()
    {
        return items;
    }

    public string GetInfo(string name)
    {
        return itemInfo[name];
    }

    public void WrongItem(GameObject target)
    {
        print("Wrong item used on " + target.name);
        if (wrongItemSound)
            audioSource.PlayOneShot(wrongItemSound);
    }
}
