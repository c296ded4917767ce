/*
 * An object that needs an inventory item. Interacting while holding the item opens the inventory
 * aimed at this object; otherwise a dialogue plays. Using an item broadcasts to every instance
 * through a static event. Each instance acts only when it is the object the inventory was opened
 * for, removing the right item or reporting a wrong one.
 */
using UnityEngine;

public class NeedItemInteraction : Interactable
{
    [Header("Item")]
    public string itemNeeded;

    [Header("Dialogue")]
    public string[] characterNames;
    public string[] dialogueLines;
    public AudioClip[] audioLines;

    private DialogueManager dialogue;
    private PlayerInventory inventory;

    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps disabled objects from
        // reacting to the static event.
        InventoryUI.UseAction += Interaction;
    }
    void OnDisable()
    {
        InventoryUI.UseAction -= Interaction;
    }
    void Start()
    {
        dialogue = DialogueManager.instance;
        inventory = PlayerInventory.Instance;
    }

    public override void OnInteract()
    {
        if (inventory.HasItem(itemNeeded))
        {
            UI.instance.InteractInventory(gameObject);
            return;
        }
        else
        {
            dialogue.StartDialogue(characterNames, dialogueLines, audioLines, null);
        }
    }

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }

    private void Interaction(string itemUsed)
    {
        if (gameObject == UI.instance.InventoryObject())
        {
            if (itemUsed == itemNeeded)
            {
                print("Item used: " + itemUsed);
                UI.instance.DisableInventory();
                inventory.RemoveItem(itemUsed);
                return;
            }
            else
            {
                inventory.WrongItem(gameObject);
            }
        }
    }
}
