/*
 * Plays its timeline on the first interaction only, and stops showing the prompt afterwards. With
 * disablePlayerScript, it sets GameManager.cutscenePlaying and turns off the player controller for
 * the timeline's duration. enabledPlayerScriptWhenFinished decides whether control and the flag
 * are restored when the wait ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

using Cinemachine;

public class CutsceneInteraction : Interactable
{
    [Header("Cutscene Parameters")]
    public PlayableDirector timeline;
    public bool disablePlayerScript;
    public bool enabledPlayerScriptWhenFinished;
    private bool cutscenePlayed;

    public override void OnInteract()
    {  
        if(!cutscenePlayed)
        {
            StartCoroutine(PlayTimelineRoutine(timeline));
            print("Playing Cutscene from " + gameObject.name);
            // Set immediately, so interacting again during playback does not restart the timeline.
            cutscenePlayed = true;
        }
    }

    public override void OnFocus()
    {
        if(!cutscenePlayed)
        {
            InteractionPrompt.instance.interactPrompt();
        }
    }

    IEnumerator PlayTimelineRoutine(PlayableDirector playableDirector)
    {
        
        if(disablePlayerScript)
        {
            GameManager.instance.cutscenePlaying = true;
        }
        playableDirector.Play();
        if(disablePlayerScript)
        {
            PlayerControllerManager.instance.DisablePlayerScript();
        }
        yield return new WaitForSeconds((float)playableDirector.duration);
        // When this is false, cutscenePlaying stays true after the coroutine ends, so UI keeps its
        // pause and inventory keys blocked.
        if(enabledPlayerScriptWhenFinished)
        {
            PlayerControllerManager.instance.EnablePlayerScript();
            GameManager.instance.cutscenePlaying = false;
        }
    }
}
