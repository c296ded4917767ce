/*
 * Makes this object follow another object's position and rotation in LateUpdate, after the target
 * has moved that frame. It either snaps to the target or approaches it with frame-rate-independent
 * exponential smoothing.
 */
using UnityEngine;
using UnityEngine.Playables;

public class ItemMove : MonoBehaviour
{
    [Header("Move")]
    public bool useSmoothMovement;
    public float moveSpeed = 1f;
    public float rotateSpeed = 1f;
    public GameObject followObject;


    private void LateUpdate()
    {
        if (useSmoothMovement)
        {
            // t = 1 − e^(−moveSpeed·dt) gives the same total approach whatever the frame rate;
            // moveSpeed 10 at 60 fps gives t ≈ 0.154 per frame. Rotation uses rotateSpeed alike.
            float t = 1f - Mathf.Exp(-moveSpeed * Time.deltaTime);
            float r = 1f - Mathf.Exp(-rotateSpeed * Time.deltaTime);

            transform.position = Vector3.Lerp(transform.position, followObject.transform.position, t);
            transform.rotation = Quaternion.Slerp(transform.rotation, followObject.transform.rotation, r);
        }
        else
        {
            transform.position = followObject.transform.position;
            transform.rotation = followObject.transform.rotation;
        }
    }
}
