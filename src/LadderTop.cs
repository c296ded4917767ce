/*
 * On player entry, restores player control and pushes the player half a unit along this object's
 * forward axis.
 */
using UnityEngine;

public class LadderTop : MonoBehaviour
{
    void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("Player"))
        {
            PlayerControllerManager.instance.EnablePlayerScript();

            Vector3 pos = c.transform.position;
            pos += transform.forward * 0.5f;
            c.transform.position = pos;
        }
    }
}
