/*
 * Keeps the reverb zone on this object off except while the player is inside this object's trigger
 * collider.
 */
using UnityEngine;

public class ReverbZoneTrigger : MonoBehaviour
{
    AudioReverbZone zone;
    void Start()
    {
        zone = GetComponent<AudioReverbZone>();
        zone.enabled = false;
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            zone.enabled = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            zone.enabled = false;
        }
    }
}
