/*
 * Picking up enables the flashlight script, optionally activates another object and adds the item
 * to the inventory. It then flies the pickup to the player and deactivates it.
 */
using System.Collections;
using UnityEngine;

public class PickupFlashlight : Interactable
{
    public Flashlight flashlight;
    public GameObject optionalSpawnObject;

    [Header("Item Pickup Stuff")]
    public string itemName;
    public string itemInfo;

    private Transform player;
    private bool pickedUp = false;

    void Start()
    {
        player = FirstPersonController.instance.transform;
    }

    public override void OnInteract()
    {
        if (pickedUp)
            return;
        pickedUp = true;
        flashlight.scriptEnabled = true;
        if (optionalSpawnObject)
            optionalSpawnObject.SetActive(true);
        PlayerInventory.Instance.AddItem(itemName, itemInfo);
        StartCoroutine(MoveToPlayer());
    }

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }

    private IEnumerator MoveToPlayer()
    {
        while (Vector3.Distance(transform.position, player.position) > 0.05f)
        {
            // Moves up to 8 units per second and stops within 0.05 units, so a pickup 4 units away
            // takes about half a second.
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
