/*
 * Runs a one-time cutscene when the game's current objective equals requiredObjective, and
 * otherwise starts a fixed dialogue through the assigned DialogueManager. On the cutscene path,
 * GameManager.cutscenePlaying is set for the timeline's length, which UI uses to block its pause
 * and inventory keys. When the wait ends, the player controller is enabled or disabled depending
 * on enabledPlayerScriptWhenFinished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using Cinemachine;

public class TentInteraction : Interactable
{
    public string requiredObjective;

    [Header("Dialogue Parameters")]
    [SerializeField] DialogueManager dialogueManager;
    [SerializeField] string[] characterNames;
    [SerializeField] string[] dialogueLines;
    [SerializeField] AudioClip[] audioClips;
    [SerializeField] bool pauseGame;

    [Header("Cutscene Parameters")]
    public PlayableDirector timeline;
    public bool disablePlayerScript;
    public bool enabledPlayerScriptWhenFinished;
    /// <summary>
    /// Set after the first cutscene, so later interactions fall through to the dialogue even while
    /// the objective still matches.
    /// </summary>
    private bool cutscenePlayed;

    public override void OnInteract()
    {  
        if(GameManager.instance.currentObjective == requiredObjective && !cutscenePlayed)
        {
            // The cast gives the conditional a common delegate type, because the two method groups
            // alone have none.
            StartCoroutine(PlayTimelineRoutine
                (timeline, enabledPlayerScriptWhenFinished ? PlayerControllerManager.instance.EnablePlayerScript : 
                (System.Action)PlayerControllerManager.instance.DisablePlayerScript));
            print("Playing Cutscene from " + gameObject.name);
            cutscenePlayed = true;
            // Returning here keeps the same interaction from also starting the dialogue.
            return;
        }

        dialogueManager.StartDialogue(characterNames, dialogueLines, audioClips, null);

        Debug.Log("Starting dialogue with " + string.Join(", ", characterNames));

        if(pauseGame)
        {
            // Freezes game time for the dialogue, and nothing in this class sets it back.
            Time.timeScale = 0f;
        }
    }

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }

    IEnumerator PlayTimelineRoutine(PlayableDirector playableDirector, System.Action onComplete)
    {
        GameManager.instance.cutscenePlaying = true;
        playableDirector.Play();
        if(disablePlayerScript)
        {
            PlayerControllerManager.instance.DisablePlayerScript();
        }
        // Waits in scaled seconds, so the timer does not advance while Time.timeScale is 0.
        yield return new WaitForSeconds((float)playableDirector.duration);
        onComplete();

        GameManager.instance.cutscenePlaying = false;
    }
}
