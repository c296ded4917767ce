using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Starts an NPC's dialogue on interaction unless one is already running. It can optionally stop
/// time and turn the NPC toward the player first.
/// </summary>
public class NPCDialogue : Interactable
{
    public NPCController npcController;
    public UnityEvent faceDefaultEvent;

    [Header("NPC Info")]
    public bool facePlayer = true;

    [Header("Text Info")]
    [SerializeField] private string[] characterNames;
    [SerializeField] private string[] dialogueLines;
    [SerializeField] private AudioClip[] audioClips;

    [SerializeField] private bool pauseGame = false;

    public override void OnInteract()
    {
        if (DialogueManager.instance.IsDialogueActive)
        {
            return;
        }

        if (pauseGame)
        {
            // This class never sets Time.timeScale back.
            Time.timeScale = 0f;
        }

        if (facePlayer)
        {
            npcController.SetFacingPlayer(true);
        }

        // faceDefaultEvent goes to the dialogue only when the NPC was turned toward the player.
        DialogueManager.instance.StartDialogue(characterNames, dialogueLines, audioClips, facePlayer ? faceDefaultEvent : null);
        print("Starting dialogue from " + gameObject.name);
    }

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }
}
