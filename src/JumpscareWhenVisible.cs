/*
 * Plays a set of scare sounds the first time this object's renderer becomes visible to any camera,
 * then never again.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class JumpscareWhenVisible : MonoBehaviour
{
    public AudioClip[] jumpscareClips;
    AudioSource source;
    bool triggered;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void OnBecameVisible()
    {
        if (!triggered)
        {
            triggered = true;
            // PlayOneShot does not stop earlier shots, so all clips start together and overlap.
            foreach (AudioClip clip in jumpscareClips)
            {
                source.PlayOneShot(clip);
            }
            
        }
    }
}
