/*
 * Moves the player to a point behind a camera fade. It fades out, disables control, teleports,
 * optionally swaps the ambience, waits, fades back in and restores control.
 */
using System.Collections;
using UnityEngine;

public class TeleportInteraction : Interactable
{
    [Header("Teleport")]
    public Transform teleportPoint;
    public float teleportTime = 1f;
    public float fadeTime = 0.5f;

    [Header("Sounds")]
    public AudioClip optionalSound;
    public bool changeAmbience;
    public AudioClip newAmbience;
    public float ambienceVolume;

    private GameObject player;
    private CharacterController character;
    private AudioSource source;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        character = player.GetComponent<CharacterController>();
        source = GetComponent<AudioSource>();
    }

    public override void OnInteract()
    {
        if (optionalSound)
        {
            source.PlayOneShot(optionalSound);
        }
        // The two CameraFade calls use mirrored ranges: 0 to 1 here and 1 to 0 later.
        UI.instance.CameraFade(fadeTime, 0f, 1f);
        StartCoroutine(Routine());
    }

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }

    IEnumerator Routine()
    {
        PlayerControllerManager.instance.DisablePlayerScript();

        // Waits out the fade so the jump happens only once the fade has finished.
        yield return new WaitForSeconds(fadeTime);

        // The CharacterController would otherwise overwrite a direct position change, so it is
        // switched off around the move.
        character.enabled = false;
        player.transform.position = teleportPoint.position;
        character.enabled = true;

        if (changeAmbience)
        {
            AudioManager.instance.SwapTrack(newAmbience, ambienceVolume);
        }

        // The player is without control for fadeTime, then teleportTime, then fadeTime. With 0.5,
        // 1 and 0.5, that is 2 seconds.
        yield return new WaitForSeconds(teleportTime);

        UI.instance.CameraFade(fadeTime, 1f, 0f);

        yield return new WaitForSeconds(fadeTime);

        PlayerControllerManager.instance.EnablePlayerScript();
    }
}
