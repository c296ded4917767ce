/*
 * Spins the object each frame by RotationSpeed degrees per second around each local axis, so the
 * rate does not depend on frame rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public Vector3 RotationSpeed;

    void Update()
    {
        transform.Rotate(RotationSpeed * Time.deltaTime);
    }
}
