/*
 * Adds an item to the inventory once and optionally activates another object. It then flies the
 * pickup into the player and deactivates it. pickedUp blocks repeat pickups and hides the prompt.
 */
using System.Collections;
using UnityEngine;

public class PickupItem : Interactable
{
    public string itemName;
    public string itemInfo;
    public GameObject optionalSpawnObject;

    private Transform player;
    private bool pickedUp = false;

    void Start()
    {
        player = FirstPersonController.instance.transform;
    }

    public override void OnInteract()
    {
        if (!pickedUp)
        {
            pickedUp = true;
            PlayerInventory.Instance.AddItem(itemName, itemInfo);
            if (optionalSpawnObject)
                optionalSpawnObject.SetActive(true);
            StartCoroutine(MoveToPlayer());
        }
    }
    public override void OnFocus()
    {
        if (!pickedUp)
            InteractionPrompt.instance.interactPrompt();
    }

    private IEnumerator MoveToPlayer()
    {
        // Switches the object to layer 8 before the flight.
        gameObject.layer = 8;
        // Chases the player's current position each frame, so it follows a walking player until
        // within 0.05 units.
        while (Vector3.Distance(transform.position, player.position) > 0.05f)
        {
            transform.position = Vector3.MoveTowards(transform.position, player.position, 8f * Time.deltaTime);

            yield return null;
        }

        Deactivate();
    }
    void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
