/*
 * Switches the player's FirstPersonController on and off for menus, notes, cutscenes, ladders,
 * teleports and the respawn sequence. While the controller is off the player neither moves, looks
 * nor interacts. With no controller assigned, the one in FirstPersonController.instance is used.
 */
using UnityEngine;

public class PlayerControllerManager : MonoBehaviour
{
    [Header("Player")]
    public FirstPersonController playerController;

    public static PlayerControllerManager instance;

    void Awake()
    {
        instance = this;
    }

    public void EnablePlayerScript()
    {
        TogglePlayerScript(true);
    }

    public void DisablePlayerScript()
    {
        TogglePlayerScript(false);
    }

    public void TogglePlayerScript(bool state)
    {
        if (playerController == null)
            playerController = FirstPersonController.instance;
        playerController.enabled = state;
    }
}
