/*
 * Toggles a lid open or closed on each interaction, playing the matching clip and setting the
 * Animator's Open bool. Interactions are ignored while either transition state on layer 0 is still
 * running.
 */
using UnityEngine;

public class ToiletScript : Interactable
{
    public AudioClip openClip;
    public AudioClip closeClip;
    Animator anim;
    bool isOpen;

    AudioSource source;

    void Start()
    {
        anim = GetComponent<Animator>();

        source = GetComponent<AudioSource>();
    }

    public override void OnInteract()
    {
        if(AnimPlaying("ToiletOpening") || AnimPlaying("ToiletClosing"))
            {
                return;
            }
        
        isOpen = !isOpen;

        source.PlayOneShot(isOpen ? openClip : closeClip);

        anim.SetBool("Open", isOpen);
    }
    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }

    /// <summary>
    /// A state counts as playing while its name matches and normalizedTime is below 1. For example,
    /// 0.4 means 40% through its first pass, so the input is dropped.
    /// </summary>
    bool AnimPlaying(string stateName)
    {
        AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);
        return stateInfo.IsName(stateName) && stateInfo.normalizedTime < 1.0f;
    }
}
