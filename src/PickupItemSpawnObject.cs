/*
 * Adds an item and activates a spawned object, then flies itself to the player before
 * deactivating. Its collider is solid while it rests and becomes a trigger for the flight, so it
 * passes through the player instead of pushing against them.
 */
using System.Collections;
using UnityEngine;

public class PickupItemSpawnObject : Interactable
{
    public string itemName;
    public string itemInfo;
    public GameObject spawnObject;

    private Transform player;
    private Collider collide;
    private bool pickedUp = false;

    void Start()
    {
        player = FirstPersonController.instance.transform;
        collide = GetComponent<Collider>();
        collide.isTrigger = false;
    }

    public override void OnInteract()
    {
        if (pickedUp)
            return;
        pickedUp = true;
        PlayerInventory.Instance.AddItem(itemName, itemInfo);
        // spawnObject is used without a null check, so it must be assigned.
        spawnObject.SetActive(true);
        StartCoroutine(MoveToPlayer());
    }

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }
    private IEnumerator MoveToPlayer()
    {
        collide.isTrigger = true;
        while (Vector3.Distance(transform.position, player.position) > 0.05f)
        {
            transform.position = Vector3.MoveTowards(transform.position, player.position, 8f * Time.deltaTime);

            yield return null;
        }

        gameObject.SetActive(false);
    }
}
