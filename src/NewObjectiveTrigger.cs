/*
 * Sets the game's current objective the first time any collider, not only the player, enters this
 * trigger, then never again.
 */
using UnityEngine;

public class NewObjectiveTrigger : MonoBehaviour
{
    public string newObjective;
    private bool hasChanged;

    private void OnTriggerEnter(Collider other)
    {
        if (!hasChanged)
        {
            hasChanged = true;
            GameManager.instance.currentObjective = newObjective;
        }
    }
}
