/*
 * Shows the controls screen the first time an object tagged Player enters this trigger, freezing
 * time and player control until other code restores them.
 */
using UnityEngine;
using Cinemachine;

public class ShowControls : MonoBehaviour
{
    public GameObject controlsScreen;

    bool triggered;

    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player") && !triggered)
        {
            // Set before anything else, so later entries into the trigger are ignored.
            triggered = true;

            Time.timeScale = 0f;
            PlayerControllerManager.instance.TogglePlayerScript(false);
            controlsScreen.SetActive(true);
        }
    }
}
