/*
 * Swings the object about its local X axis between its starting rotation and that rotation turned
 * by rotation degrees, easing over duration seconds with a sound on each move. canOpen is cleared
 * while a swing runs, which blocks interactions and the prompt until the swing finishes. With
 * stayOpen, canOpen never becomes true again, so the trapdoor stays where the first swing left it.
 */
using System.Collections;
using UnityEngine;

public class Trapdoor : Interactable
{
    public string interactText;

    public float rotation = 90;

    public float duration = 1f;
    public AudioClip sound;

    public bool stayOpen;


    Quaternion closedRotation;
    Quaternion openRotation;

    bool isOpen;

    bool canOpen = true;

    AudioSource source;

    Collider collide;

    void Start()
    {
        closedRotation = transform.rotation;
        // Multiplying on the right applies the Euler turn in the object's local space.
        openRotation = closedRotation  * Quaternion.Euler(rotation, 0, 0);

        source = GetComponent<AudioSource>();
    }

    public override void OnFocus()
    {
        if (canOpen)
        {
            InteractionPrompt.instance.interactPrompt();
        }
        else
        {
            InteractionPrompt.instance.clearPrompt();
        }
    }

    public override void OnInteract()
    {
        if (canOpen)
        {
            StartCoroutine(OpenDoor(isOpen ? closedRotation : openRotation, duration));
             // The flip comes after the coroutine starts, so the target above was chosen from the
             // old state.
             isOpen = !isOpen;
        }
    }

    IEnumerator OpenDoor(Quaternion targetRotation, float openTime)
    {
        canOpen = false;
        source.PlayOneShot(sound);

        float currentTime = 0;
        Quaternion currentRotation = transform.rotation;

        while (currentTime < openTime)
        {
            // SmoothStep eases both ends. For example, a quarter of the way through the duration
            // gives 0.156, and halfway gives 0.5.
            float t = Mathf.SmoothStep(0, 1, currentTime/openTime);
            transform.rotation = Quaternion.Slerp(currentRotation, targetRotation, t);
            currentTime += Time.deltaTime;
            yield return null;
        }

        // The loop exits before the blend reaches 1, so this snap lands the rotation exactly on
        // the target.
        transform.rotation = targetRotation;
        if(!stayOpen)
        {
            canOpen = true;
        }
    }
}
