/*
 * Moves the object in a straight line from its starting position to that position plus
 * TargetPosOffset over TravelDuration seconds, then jumps back and repeats.
 */
using UnityEngine;

public class EmissiveSphere : MonoBehaviour
{
    public Vector3 TargetPosOffset;
    public float TravelDuration;

    Vector3 initialPos;

    float travelTimer;

    void Awake()
    {
        initialPos = transform.position;
    }

    void Update()
    {
        // For example, with TravelDuration 2 and 0.5 seconds elapsed, the object sits a quarter of
        // the way along the offset.
        transform.position = Vector3.Lerp(initialPos, initialPos + TargetPosOffset, travelTimer/TravelDuration);
        travelTimer += Time.deltaTime;
        if(travelTimer > TravelDuration) 
        {
            travelTimer = 0f;
        }

    }

}
