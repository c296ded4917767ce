/*
 * Fires an inspector-assigned UnityEvent when an object tagged Player enters this trigger. The
 * event fires once only when onlyTriggerOnce is set, and on every entry otherwise.
 */
using UnityEngine;
using UnityEngine.Events;

public class GenericTrigger : MonoBehaviour
{
    public bool onlyTriggerOnce = true;
    public UnityEvent triggerEvent;

    bool triggered;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (!triggered)
            {
                // The latch is set before the event runs, so handlers that cause another entry do
                // not fire it again.
                if (onlyTriggerOnce)
                    triggered = true;

                triggerEvent?.Invoke();
            }
        }
    }
}
