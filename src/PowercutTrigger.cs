/*
 * Fires the assigned power cut handler once, on the player's first entry into this trigger.
 */
using UnityEngine;

public class PowercutTrigger : MonoBehaviour
{
    public PowercutHandler powercutScript;

    private bool triggered = false;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !triggered)
        {
            triggered = true;
            powercutScript.Powercut();
        }
    }
}
