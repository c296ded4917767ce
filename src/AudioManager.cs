/*
 * Holds the global volume multiplier that UI applies to the volume slider, and the looping
 * ambience source. SwapTrack makes that source loop a new clip at the given volume.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [Header("Volume")]
    public float globalVolumeMult = 1f;

    [Header("Ambience")]
    public AudioSource ambienceSource;

    public static AudioManager instance;

    void Awake()
    {
        instance = this;
    }

    public void SwapTrack(AudioClip clip, float volume)
    {
        ambienceSource.clip = clip;
        ambienceSource.volume = volume;
        ambienceSource.loop = true;
        ambienceSource.Play();
    }
}
