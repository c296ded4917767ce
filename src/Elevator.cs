/*
 * Moves an elevator car to one of three set positions. Any request starts the door-close
 * animation, waits until doorsClosed is true, then eases the car to the target in step with
 * physics updates and opens the doors again. The moving flag turns away any request made while a
 * trip is under way.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;

public class Elevator : MonoBehaviour
{
    [Header("Floor Positions")]
    public Vector3 floor1Position;
    public Vector3 floor2Position;
    public Vector3 floor3Position;

    [Header("Speed")]
    public float elevatorSpeed = 5f;

    Animator anim;
    bool doorsClosed = true;
    bool moving;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void ToggleClosedEvent()
    {
        // FloorRoutine waits on doorsClosed, and this method is the only code that changes it;
        // each call flips it.
        doorsClosed = !doorsClosed;
    }

    public void MoveToFloor(Vector3 floor)
    {
        if (!moving)
        {
            // Unity's Vector3 inequality is approximate, so a car already within a tiny distance
            // of the target counts as arrived and no trip starts.
            if (transform.position != floor)
            {
                StartCoroutine(FloorRoutine(floor, elevatorSpeed));
            }
        }
    }

    public void CallElevator(Vector3 floor)
    {
        if (!moving)
        {
            if (transform.position != floor)
            {
                // Called trips always use a speed of 2 rather than elevatorSpeed; for floors 8
                // units apart that means 4 s, against 1.6 s at the default speed of 5.
                StartCoroutine(FloorRoutine(floor, 2f));
            }
        }
    }

    IEnumerator FloorRoutine(Vector3 floor, float speed)
    {
        moving = true;
        anim.SetTrigger("Close");

        yield return new WaitUntil(() => doorsClosed);

        // Waiting for a fixed update lines the start of the motion up with the physics step.
        yield return new WaitForFixedUpdate();

        Vector3 startPos = transform.position;
        float distance = Vector3.Distance(startPos, floor);
        float duration = distance / speed;

        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            float lerpValue = Mathf.SmoothStep(0, 1, elapsedTime / duration);
            transform.position = Vector3.Lerp(startPos, floor, lerpValue);
            // The car advances by fixed time steps and yields to the next fixed update, so it
            // moves at the physics rate and not the frame rate.
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        transform.position = floor;
        anim.SetTrigger("Open");
        moving = false;
    }
}
