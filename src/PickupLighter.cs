/*
 * Picking up enables the Lighter script so its key starts working, and adds the item to the
 * inventory. It then flies the pickup to the player before deactivating it.
 */
using System.Collections;
using UnityEngine;

public class PickupLighter : Interactable
{
    public Lighter lighterScript;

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
        lighterScript.scriptEnabled = true;
        PlayerInventory.Instance.AddItem(itemName, itemInfo);
        StartCoroutine(MoveToPlayer());
    }

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }

    private IEnumerator MoveToPlayer()
    {
        // Moves at 8 units per second toward the player's current position and stops within 0.05
        // units.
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
