/*
 * An exit door that needs a named key, with unlock and exit done as separate interactions. While
 * locked, having the key consumes it and plays the unlock sound, and not having it runs a dialogue
 * that can pause the game. Once unlocked, an interaction fades the camera out, teleports the
 * player to a set point, optionally swaps the ambient track, and fades back in before returning
 * control.
 */
using System.Collections;
using UnityEngine;

public class FrontDoorExit : Interactable
{
    [Header("Key")]
    public string keyName = "Front Door Key";
    public AudioClip unlockSound;

    [Header("Dialogue")]
    [SerializeField] string[] characterNames;
    [SerializeField] string[] dialogueLines;
    [SerializeField] AudioClip[] audioClips;
    [SerializeField] bool pauseGame;

    [Header("Teleport")]
    public Transform teleportPoint;
    public float teleportTime = 1f;
    public float fadeTime = 0.5f;

    [Header("Sounds")]
    public AudioClip optionalSound;
    public bool changeAmbience;
    public AudioClip newAmbience;
    public float ambienceVolume;

    bool locked = true;
    GameObject player;
    CharacterController character;
    AudioSource source;
    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        character = player.GetComponent<CharacterController>();
        source = GetComponent<AudioSource>();
    }

    public override void OnInteract()
    {
        // This check runs before the unlock branch below, so the interaction that unlocks the door
        // does not also exit through it.
        if (!locked)
        {
            if (optionalSound)
                source.PlayOneShot(optionalSound);
            
            UI.instance.CameraFade(fadeTime, 0, 1);
            StartCoroutine(Routine());
        }
            

        if (locked && PlayerInventory.Instance.HasItem(keyName))
        {
            locked = false;
            source.PlayOneShot(unlockSound);
            PlayerInventory.Instance.RemoveItem(keyName);
        }
        else if (locked && !PlayerInventory.Instance.HasItem(keyName))
        {
            // Returning early keeps an ongoing dialogue from being restarted by repeated presses.
            if (DialogueManager.instance.IsDialogueActive)
                return;

            // timeScale 0 freezes scaled time until something outside this component changes it
            // back.
            if (pauseGame)
                Time.timeScale = 0;
            
            DialogueManager.instance.StartDialogue(characterNames, dialogueLines, audioClips);
            print("Starting dialogue from " + gameObject.name);
        }

    }

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }

    IEnumerator Routine()
    {
        // Fade in -> Teleport -> Fade out

        PlayerControllerManager.instance.DisablePlayerScript();

        // Waiting fadeTime lets the fade to black finish before the player is moved.
        yield return new WaitForSeconds(fadeTime);

        // The CharacterController is switched off around the position change so the controller
        // does not override the move.
        character.enabled = false;
        player.transform.position = teleportPoint.transform.position;
        character.enabled = true;

        if (changeAmbience)
            AudioManager.instance.SwapTrack(newAmbience, ambienceVolume);
        

        // In total, with fadeTime 0.5 and teleportTime 1, the player is without control for about
        // 2 s.
        yield return new WaitForSeconds(teleportTime);

        UI.instance.CameraFade(fadeTime, 1, 0);

        yield return new WaitForSeconds(fadeTime);

        PlayerControllerManager.instance.EnablePlayerScript();
    }
}
