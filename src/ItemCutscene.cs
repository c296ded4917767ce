/*
 * Plays a timeline cutscene when the player uses a required item on this object, and runs a
 * dialogue when the item is missing. With the inventory UI enabled, the item is chosen there, and
 * the result comes back through InventoryUI.UseAction into Interaction. Otherwise the cutscene
 * plays at once. The playback coroutine can take control from the player for the director's
 * duration, set the game-wide cutscene flag, and give control back at the end.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

public class ItemCutscene : Interactable
{
    [Header("Item")]
    public string itemNeeded;
    public bool removeItem;

    [Header("Dialogue")]
    public string[] characterNames;
    public string[] dialogueLines;
    public AudioClip[] audioLines;

    [Header("Cutscene")]
    public PlayableDirector cutscene;
    public bool disablePlayerScript;
    public bool enabledPlayerScriptWhenFinished;

    /// <summary>
    /// Once true, any later item use through the inventory UI is treated as a wrong item.
    /// </summary>
    bool cutscenePlayed;

    DialogueManager dialogue;
    PlayerInventory inventory;
    private void OnEnable()
    {
        InventoryUI.UseAction += Interaction;
    }

    private void OnDisable()
    {
        InventoryUI.UseAction -= Interaction;
    }

    private void Start()
    {
        dialogue = DialogueManager.instance;
        inventory = PlayerInventory.Instance;
    }
    public override void OnInteract()
    {
        if (inventory.HasItem(itemNeeded))
        {
            if (UI.instance.useInventoryUI)
                UI.instance.InteractInventory(gameObject);
            else
                PlayCutscene();
        }
        else
        {
            dialogue.StartDialogue(characterNames, dialogueLines, audioLines);
        }
    }

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }

    /// <summary>
    /// Every instance gets every use event, so the InventoryObject check keeps a use aimed at
    /// another object from triggering this one.
    /// </summary>
    private void Interaction(string itemUsed)
    {
        if (gameObject == UI.instance.InventoryObject())
        {
            if (itemUsed == itemNeeded && !cutscenePlayed)
            {
                PlayCutscene();
            }
            else
            {
                inventory.WrongItem(gameObject);
            }
        }
    }

    void PlayCutscene()
    {
        // EnablePlayerScript is passed as the completion callback; it runs only if
        // enabledPlayerScriptWhenFinished is set.
        StartCoroutine(PlayTimelineRoutine(cutscene, PlayerControllerManager.instance.EnablePlayerScript));

        print("Playing Cutscene from " + gameObject.name);

        if (removeItem)
            inventory.RemoveItem(itemNeeded);

        cutscenePlayed = true;
    }

    IEnumerator PlayTimelineRoutine(PlayableDirector playableDirector, Action onComplete)
    {
        playableDirector.Play();

        UI.instance.DisableInventory();

        if (disablePlayerScript)
        {
            // A brief realtime wait pushes the control lockout at least a frame after Play starts.
            yield return new WaitForSecondsRealtime(0.001f);
            PlayerControllerManager.instance.DisablePlayerScript();
            GameManager.instance.cutscenePlaying = true;
        }

        // Waits the director's length in scaled time; for example, a 4.5 s timeline waits 4.5 s,
        // and longer if time is slowed.
        yield return new WaitForSeconds((float)playableDirector.duration);

        if (enabledPlayerScriptWhenFinished)
        {
            onComplete?.Invoke();
            GameManager.instance.cutscenePlaying = false;
        }
    }

}
