/*
 * Rings a bell on every interaction. Only the first ring sends the hotel owner walking to a point,
 * with an event to raise on arrival.
 */
using UnityEngine;
using UnityEngine.Events;

public class ReceptionBell : Interactable
{
    public AudioClip bellSound;
    public HotelKiller hotelOwner;
    public Transform walkPoint;
    public UnityEvent eventWhenReached;

    private bool triggered;

    public override void OnInteract()
    {
        // A missing clip only skips the sound; the walk still starts.
        if (bellSound)
        {
            AudioSource.PlayClipAtPoint(bellSound, transform.position);
        }
        if (!triggered)
        {
            triggered = true;
            hotelOwner.WalkTo(walkPoint, eventWhenReached);
        }
    }

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }
}
