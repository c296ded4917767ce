/*
 * Pulls this object a fraction of the way toward a target each frame, so it trails behind it.
 */
using UnityEngine;
using UnityEngine.Playables;

public class FogMove : MonoBehaviour
{
    [SerializeField] float speed = 1;
    [SerializeField] GameObject goFollow;

    void Update()
    {
        // Covers speed × deltaTime of the remaining gap per frame; once that product reaches 1,
        // the object lands right on the target.
        transform.position = Vector3.Lerp(transform.position, goFollow.transform.position, speed * Time.deltaTime);
    }
}
