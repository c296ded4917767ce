/*
 * Moves the player along a ladder as a scripted sequence. Interacting picks a direction from the
 * end point nearer in height. A coroutine then disables player control, glides the player through
 * the end points in order, and restores control. While a climb runs, isClimbing blocks a second
 * climb and hides the prompt.
 */
using System.Collections;
using UnityEngine;

public class Ladder : Interactable
{
    private enum Direction
    {
        Up,
        Down
    }

    [Header("Settings")]
    public float moveSpeed = 2f;

    [Header("Points")]
    public Transform bottomPoint;
    public Transform topPoint;
    public Transform offPoint;

    public GameObject player;
    private bool isClimbing;

    public override void OnInteract()
    {
        if (!isClimbing)
        {
            // Being nearest the top means the player is up there, so they climb down. Otherwise
            // they climb up.
            Direction direction = ClosestPoint(player) == topPoint ? Direction.Down : Direction.Up;
            StartCoroutine(Climb(direction));
        }
    }

    public override void OnFocus()
    {
        if (!isClimbing)
            InteractionPrompt.instance.interactPrompt();
        else
            InteractionPrompt.instance.clearPrompt();
    }

    public Transform ClosestPoint(GameObject player)
    {
        // Only height is compared. With the player at y 5, the bottom at 0 and the top at 4, the
        // distances are 5 against 1, so the top wins. A tie also returns the top.
        float disBot = Mathf.Abs(player.transform.position.y - bottomPoint.position.y);
        float disTop = Mathf.Abs(player.transform.position.y - topPoint.position.y);

        if (disBot < disTop)
        {
            return bottomPoint;
        }
        else
        {
            return topPoint;
        }
    }

    IEnumerator Climb(Direction direction)
    {
        isClimbing = true;

        PlayerControllerManager.instance.DisablePlayerScript();
        GameManager.instance.cutscenePlaying = true;

        if (direction == Direction.Up)
        {
            // Climbing up first snaps to the bottom, then climbs, then steps onto offPoint.
            // Climbing down has no off step and ends at the bottom.
            yield return MovePlayerTo(bottomPoint.position);
            yield return MovePlayerTo(topPoint.position);
            yield return MovePlayerTo(offPoint.position);
        }
        if (direction == Direction.Down)
        {
            yield return MovePlayerTo(topPoint.position);
            yield return MovePlayerTo(bottomPoint.position);
        }

        PlayerControllerManager.instance.EnablePlayerScript();
        GameManager.instance.cutscenePlaying = false;

        isClimbing = false;
    }

    IEnumerator MovePlayerTo(Vector3 targetPos)
    {
        float currentTime = 0f;
        Vector3 startPos = player.transform.position;
        // Duration scales with distance: 4 units at moveSpeed 2 takes 2 seconds. moveSpeed must be
        // positive.
        float duration = Vector3.Distance(startPos, targetPos) / moveSpeed;

        while (currentTime < duration)
        {
            float t = Mathf.SmoothStep(0f, 1f, currentTime / duration);
            player.transform.position = Vector3.Lerp(startPos, targetPos, t);

            currentTime += Time.deltaTime;
            yield return null;
        }

        // The loop exits on elapsed time and may stop short of the target, so this snaps onto it
        // exactly. A zero distance skips the loop entirely.
        player.transform.position = targetPos;
    }
}
