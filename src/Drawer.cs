/*
 * Slides a drawer between its starting local position and a set open local position whenever the
 * player interacts with it. An eased coroutine performs the slide and blocks further input until
 * it has finished.
 */
using System.Collections;
using UnityEngine;

public class Drawer : Interactable
{
    [Header("Open Parameters")]
    public float openTime = 0.5f;
    /// <summary>
    /// Given in the parent's local space, because the drawer moves through transform.localPosition.
    /// </summary>
    public Vector3 openPosition;
    Vector3 closedPosition;
    bool isOpen;

    [Header("Sounds")]
    public AudioClip openSound;

    bool canOpen = true;


    void Start()
    {
        closedPosition = transform.localPosition;
    }

    public override void OnInteract()
    {
        // isOpen is flipped only when the slide ends, so while canOpen is false the target cannot
        // change.
        if (canOpen)
            StartCoroutine(OpenDrawer(isOpen ? closedPosition : openPosition));
    }

    public override void OnFocus()
    {
        if (canOpen)
            InteractionPrompt.instance.interactPrompt();
        else
            InteractionPrompt.instance.clearPrompt();
    }

    IEnumerator OpenDrawer(Vector3 targetPos)
    {
        canOpen = false;
        
        if (openSound)
            AudioSource.PlayClipAtPoint(openSound, transform.position);

        float currentTime = 0f;
        Vector3 currentPos = transform.localPosition;

        while (currentTime < openTime)
        {
            // SmoothStep easing; with openTime 0.5, halfway through the slide is reached at 0.25
            // s.
            float t = Mathf.SmoothStep(0, 1, currentTime / openTime);
            transform.localPosition = Vector3.Lerp(currentPos, targetPos, t);
            currentTime += Time.deltaTime;
            yield return null;
        }
        transform.localPosition = targetPos;

        canOpen = true;
        isOpen = !isOpen;

    }
}
