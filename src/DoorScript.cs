/*
 * Rotates a hinged door between its closed pose and a pose turned by a set angle, gated by a lock
 * that a named inventory item can clear. Player interaction goes through OnInteract, which either
 * toggles the door, routes the key through the inventory UI, or plays a locked sound and dialogue.
 * A separate trigger path opens the door for the object tagged Killer and closes it again once
 * that object has moved away. The canOpen flag is shared by both paths, so a door never runs two
 * swing animations at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;

public class DoorScript : Interactable
{
    public bool canInteract = true;
    [Space(15)]
    public bool locked;
    public string keyName;
    public bool removeKey;

    [Header("Door Parameters")]
    public float rotation = 90f;
    public Vector3 rotationAxis = Vector3.up;
    public float duration = 1f;
    public bool openedByKiller = true;

    [Header("Sounds")]
    public AudioClip openSound;
    public AudioClip lockedSound;
    public AudioClip unlockSound;

    [Header("Locked Text")]
    public string[] names;
    public string[] lines;
    public AudioClip[] clips;

    /// <summary>
    /// False while a swing is animating; this blocks new player swings and hides the prompt.
    /// </summary>
    bool canOpen = true;

    Quaternion closedRotation;
    Quaternion openRotation;

    bool isOpen;

    GameObject killer;
    GameObject player;

    /// <summary>
    /// True for the whole open, wait and close sequence run for the killer, so repeated trigger
    /// entries do not start overlapping sequences; player swings wait until it ends.
    /// </summary>
    private bool killerOpening;

    

    /// <summary>
    /// Every door listens to the inventory's use event, and Unlock receives the name of the item
    /// used.
    /// </summary>
    void OnEnable()
    {
        InventoryUI.UseAction += Unlock;
    }

    void OnDisable()
    {
        InventoryUI.UseAction -= Unlock;
    }


    void Start()
    {
        closedRotation = transform.rotation;
        // The open pose is the closed pose turned by rotation degrees about rotationAxis in the
        // door's own frame; for example, up × 90 gives a quarter turn about the door's local Y
        // axis.
        openRotation = closedRotation * Quaternion.Euler(rotationAxis * rotation);

        killer = GameObject.FindGameObjectWithTag("Killer");
        player = GameObject.FindGameObjectWithTag("Player");
    }
    float DistanceTo(GameObject obj)
    {
        return Vector3.Distance(transform.position, obj.transform.position);
    }

    public override void OnFocus()
    {
        if (canInteract)
        {
            if (canOpen)
                InteractionPrompt.instance.interactPrompt();
            else
                InteractionPrompt.instance.clearPrompt();
        }
        else
            InteractionPrompt.instance.clearPrompt();
    }

    public override void OnInteract()
    {
        if (canInteract)
        {
            if (locked)
            {
                // With the inventory UI enabled, the key is not applied here; the inventory is
                // opened on this door, and Unlock later arrives through UseAction. Unlocking does
                // not swing the door, so a further interaction opens it.
                if (canOpen && PlayerInventory.Instance.HasItem(keyName))
                {
                    if (UI.instance.useInventoryUI)
                        UI.instance.InteractInventory(gameObject);
                    else
                        Unlock(keyName);
                }
                else
                {
                    if (lockedSound)
                        AudioSource.PlayClipAtPoint(lockedSound, transform.position);

                    DialogueManager.instance.StartDialogue(names, lines, clips);
                }
            }
            else
            {
                if (canOpen && !killerOpening)
                {
                    // isOpen flips as soon as the animation starts, not when it ends, so the next
                    // target is already chosen while the door is moving.
                    StartCoroutine(OpenDoor(isOpen ? closedRotation : openRotation, duration));
                    isOpen = !isOpen;
                }
            }
        }
    }

    /// <summary>
    /// Swings over openTime rather than the duration field, so callers can pass a shorter time such
    /// as the killer's 0.5 s.
    /// </summary>
    IEnumerator OpenDoor(Quaternion targetRotation, float openTime, bool playSound = true)
    {
        canOpen = false;

        if (openSound && playSound)
            AudioSource.PlayClipAtPoint(openSound, transform.position);

        float currentTime = 0f;
        Quaternion currentRotation = transform.rotation;

        while (currentTime < openTime)
        {
            // SmoothStep eases the swing in and out; halfway through a 1 s swing, t is 0.5.
            float t = Mathf.SmoothStep(0, 1, currentTime / openTime);
            transform.rotation = Quaternion.Slerp(currentRotation, targetRotation, t);
            currentTime += Time.deltaTime;
            yield return null;
        }
        // The loop can end with t just below 1, so the rotation is snapped to the exact target.
        transform.rotation = targetRotation;

        canOpen = true;
    }

    IEnumerator OpenForKiller()
    {
        killerOpening = true;

        // The sound is played here only when the player is within 10 units, and the OpenDoor calls
        // below pass playSound as false so it is not played twice.
        if (DistanceTo(player) < 10f && openSound)
        {
            AudioSource.PlayClipAtPoint(openSound, transform.position);
        }

        yield return OpenDoor(isOpen ? closedRotation : openRotation, 0.5f, false);
        isOpen = !isOpen;

        float timer = 0f;

        // WaitUntil runs the predicate once per frame, so timer gathers frame time; the door
        // closes once the killer is more than 3 units away or after 5 s, whichever comes first.
        yield return new WaitUntil(() =>
        {
            timer += Time.deltaTime;
            return DistanceTo(killer) > 3f || timer > 5f;
        }); // Wait until Killer leaves room or 5 seconds passes

        yield return OpenDoor(isOpen ? closedRotation : openRotation, 0.5f, false);
        isOpen = !isOpen;

        // A short pause before clearing killerOpening keeps the trigger from starting another
        // sequence right as the door shuts.
        yield return new WaitForSeconds(0.1f);

        killerOpening = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Killer") && !isOpen && !killerOpening && openedByKiller && canOpen)
            StartCoroutine(OpenForKiller());

        
    }

    public void Unlock(string itemUsed)
    {
        // Every door hears every use: with the inventory UI on, a use aimed at another object
        // leaves this door locked and its key held.
        if (UI.instance.useInventoryUI && gameObject != UI.instance.InventoryObject())
            return;
        // Through the open inventory only the key unlocks, and closes the inventory; any other
        // item, or none, is passed to WrongItem, and the door stays locked with its key held and
        // the inventory open. The keypad's use arrives with the inventory closed.
        if (UI.instance.useInventoryUI && UI.instance.invOpen)
        {
            if (itemUsed != keyName)
            {
                PlayerInventory.Instance.WrongItem(gameObject);
                return;
            }
            UI.instance.DisableInventory();
        }
        if (unlockSound)
            AudioSource.PlayClipAtPoint(unlockSound, transform.position);

        if (removeKey)
            PlayerInventory.Instance.RemoveItem(keyName);

        locked = false;
        
    }

    /// <summary>
    /// Snaps straight to the open pose, with no animation or sound, and leaves the locked flag as
    /// it is.
    /// </summary>
    public void ForceOpen()
    {
        if (!isOpen)
        {
            isOpen = true;
            transform.rotation = openRotation;
        }
    }

    public void ToggleInteraction()
    {
        canInteract = !canInteract;
    }
}
