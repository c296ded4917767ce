/*
 * A hinged door that unlocks only when the player interacts from inside a chosen area. From
 * anywhere else it plays a locked sound and a dialogue. Once unlocked, each interaction swings it
 * between closed and open rotations computed at start. While a swing runs, canOpen blocks input
 * and the prompt.
 */
using System.Collections;
using UnityEngine;

public class LockedFromSide : Interactable
{
    [Header("Door Parameters")]
    public float rotation = 90f;
    public Vector3 rotationAxis = Vector3.up;
    public float duration = 1f;
    private bool canOpen = true;

    [Space(15)]
    public bool locked;
    public Collider unlockArea;

    [Header("Sounds")]
    public AudioClip openSound;
    public AudioClip lockedSound;
    public AudioClip unlockSound;

    [Header("Locked Text")]
    public string[] names;
    public string[] lines;
    public AudioClip[] clips;

    private GameObject player;
    private Quaternion closedRotation;
    private Quaternion openRotation;
    private bool isOpen = false;

    void Start()
    {
        // Made a trigger so the area only marks a region and never blocks movement.
        unlockArea.isTrigger = true;

        player = GameObject.FindGameObjectWithTag("Player");
        closedRotation = transform.rotation;
        // The open rotation is relative to the starting pose: axis up with rotation 90 turns the
        // door 90 degrees about its own up axis.
        openRotation = closedRotation * Quaternion.Euler(rotationAxis * rotation);
    }

    public override void OnInteract()
    {
        if (canOpen && locked)
        {
            // Unlocking only plays a sound, so a further interaction is needed to open the door.
            if (PlayerInArea(unlockArea, player))
            {
                Unlock();
            }
            else
            {
                if (lockedSound)
                {
                    AudioSource.PlayClipAtPoint(lockedSound, transform.position);
                }
                DialogueManager.instance.StartDialogue(names, lines, clips, null);
            }
            // Returning here keeps the same press from falling through and opening the door it
            // just unlocked.
            return;
        }

        if (canOpen && !locked)
        {
            StartCoroutine(OpenDoor(isOpen ? closedRotation : openRotation, duration));

            // Flipped when the swing starts, so isOpen names the target state rather than the
            // finished one.
            isOpen = !isOpen;
        }
    }

    public override void OnFocus()
    {
        if (canOpen == true)
        {
            InteractionPrompt.instance.interactPrompt();
        }
        else
        {
            InteractionPrompt.instance.clearPrompt();
        }
    }

    bool PlayerInArea(Collider area, GameObject player)
    {
        // Tests the collider's axis-aligned bounds, so a rotated collider covers a somewhat larger
        // box than its shape.
        if (area.bounds.Contains(player.transform.position) == true)
            return true;

        return false;
    }

    IEnumerator OpenDoor(Quaternion targetRotation, float openTime)
    {
        canOpen = false;
        AudioSource.PlayClipAtPoint(openSound, transform.position);

        float currentTime = 0f;

        Quaternion currentRotation = transform.rotation;

        while (currentTime < openTime)
        {
            // SmoothStep eases in and out; halfway through the duration the door is halfway
            // between its start and target rotations.
            float t = Mathf.SmoothStep(0f, 1f, currentTime / openTime);
            transform.rotation = Quaternion.Slerp(currentRotation, targetRotation, t);

            currentTime += Time.deltaTime;
            yield return null;
        }

        transform.rotation = targetRotation;

        canOpen = true;
    }

    public void Unlock()
    {
        if (locked == true)
        {
            AudioSource.PlayClipAtPoint(unlockSound, transform.position);
            locked = false;
        }
    }
}
