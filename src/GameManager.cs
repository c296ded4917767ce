/*
 * Holds game-wide state: the current checkpoint, the objective text and whether a cutscene is
 * playing. It also runs the respawn sequence. Awake publishes the instance, so other components
 * can reach it from their own Start. When FirstPersonController raises OnRespawn, the screen fades
 * out, the player is moved to the checkpoint, listeners of RespawnKiller are told, and the view
 * fades back in.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    [Header("Checkpoint")]
    public GameObject player;
    public Transform currentCheckpoint;

    [Header("Objective")]
    public string currentObjective;

    [Header("Other")]
    public bool cutscenePlaying;

    public static GameManager instance;
    /// <summary>
    /// Static event raised after the player has been moved to the checkpoint; it is null-safe when
    /// there are no listeners.
    /// </summary>
    public static Action RespawnKiller;

    /// <summary>
    /// Taken from player in Start, so player must be assigned in the inspector.
    /// </summary>
    private CharacterController playerChar;


    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        playerChar = player.GetComponent<CharacterController>();
    }

    private void OnEnable()
    {
        FirstPersonController.OnRespawn += RespawnPlayer;
    }

    private void OnDisable()
    {
        FirstPersonController.OnRespawn -= RespawnPlayer;
    }

    public void SetCheckpoint(Transform checkpoint)
    {
        currentCheckpoint = checkpoint;
    }
    void RespawnPlayer()
    {        
        UI.instance.CameraFade(0.5f, 0, 1);
        StartCoroutine(RespawnRoutine());
    }

    IEnumerator RespawnRoutine()
    {
        PlayerControllerManager.instance.DisablePlayerScript();
        
        yield return new WaitForSeconds(0.5f);

        // The controller is switched off so the move to the checkpoint is not undone by the
        // CharacterController.
        playerChar.enabled = false;
        player.transform.position = currentCheckpoint.position;
        playerChar.enabled = true;

        RespawnKiller?.Invoke();
        
        // The screen stays black for 3 s. The fade back takes 1 s, but control returns after 0.5
        // s, while the fade is still running.
        yield return new WaitForSeconds(3f);

        UI.instance.CameraFade(1, 1, 0);

        yield return new WaitForSeconds(0.5f);

        PlayerControllerManager.instance.EnablePlayerScript();
    }

    public void EndCutscene()
    {
        cutscenePlaying = false;
    }

}
