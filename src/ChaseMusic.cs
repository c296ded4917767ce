/*
 * Drives chase audio: StartChase waits until HotelKiller reports the player is seen, plays the
 * sting, then starts the music after startDelay; EndChase fades the music and can play a looping
 * end sound that later fades. The playing flag keeps a second start routine from running, and
 * damage events that drop health to zero end the chase and block new starts through canPlay.
 */
using System.Collections;
using UnityEngine;

public class ChaseMusic : MonoBehaviour
{
    [Header("Sting")]
    public AudioClip sting;
    public AudioSource stingSource;
    public float stingVolume;
    public float stingPitch;
    public bool stopWhenMusicStarts;

    [Header("Chase Music")]
    public AudioClip music;
    public AudioSource musicSource;
    public float musicVolume;
    public float musicPitch;
    public float startDelay = 1f;
    public float fadeOutTime = 2f;

    [Header("After Chase")]
    public bool useEndSound;
    public AudioClip endSound;
    public float endVolume = 1f;
    public float endPitch = 1f;
    public float endDelay = 1f;
    public float endLength = 10f;
    public float endFadeTime = 5f;
    public AudioSource endSource;
    /// <summary>
    /// Holds the running end-sound routine so StartChase can stop it; it is only stopped when
    /// useEndSound is set.
    /// </summary>
    Coroutine endHandle;
    /// <summary>
    /// Holds the start routine so EndChase can stop it while it still waits to play.
    /// </summary>
    Coroutine startHandle;
    /// <summary>
    /// Holds the music's fade-out so a new chase can stop it before it silences the new music.
    /// </summary>
    Coroutine fadeHandle;

    [HideInInspector]
    public bool canPlay = true;

    bool playing;

    public static ChaseMusic instance;

    void Awake()
    {
        instance = this; //there should never be more than one

        //sting play
        stingSource.playOnAwake = false;
        stingSource.volume = stingVolume;
        stingSource.pitch = stingPitch;
        stingSource.clip = sting;
        stingSource.loop = false;

        //chase music
        musicSource.playOnAwake = false;
        musicSource.volume = musicVolume;
        musicSource.pitch = musicPitch;
        musicSource.clip = music;

        //end sound
        endSource.playOnAwake = false;
        endSource.clip = endSound;
    }

    void OnEnable()
    {
        FirstPersonController.OnDamage += EndOnDeath;
    }

    void OnDisable()
    {
        FirstPersonController.OnDamage -= EndOnDeath;
    }

    public void StartChase()
    {
        if (HotelKiller.instance.KillerDead())
            return; //killer should no longer be chasing you
        if (canPlay)
        {
            if (endHandle != null && useEndSound)
                StopCoroutine(endHandle);
            endSource.Stop();
            if (fadeHandle != null)
                StopCoroutine(fadeHandle);
            // Only one start routine runs at a time; repeated calls during a chase just keep
            // playing true.
            if (!playing)
                startHandle = StartCoroutine(StartRoutine());
            playing = true;
        }
    }

    public void EndChase()
    {
        playing = false;
        if (startHandle != null)
            StopCoroutine(startHandle);
        fadeHandle = StartCoroutine(FadeOut(musicSource, fadeOutTime));
        if (useEndSound)
            endHandle = StartCoroutine(EndRoutine());
    }

    void EndOnDeath(float currentHealth)
    {
        // Only lethal damage ends the chase, if one is on; StartChase does nothing until
        // HotelKiller's respawn sets canPlay back to true.
        if (currentHealth <= 0)
        {
            canPlay = false;
            if (playing)
                EndChase();
        }
    }

    IEnumerator StartRoutine()
    {
        yield return new WaitUntil(() => HotelKiller.instance.CanSeePlayer()); //wait until killer can see player
        stingSource.Play(); //play sting sound
        musicSource.volume = 0f;
        // Waits in unscaled time, so startDelay still passes when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(startDelay);
        musicSource.volume = musicVolume;
        if (stopWhenMusicStarts)
            stingSource.Stop();
        musicSource.Play(); //play chase music
    }

    IEnumerator FadeOut(AudioSource source, float time)
    {
        float elapsed = 0f;
        float startVolume = source.volume;

        while (elapsed < time)
        {
            elapsed += Time.deltaTime;
            // Example: with time 2 and a start volume of 0.8, the volume is 0.4 once one second
            // has elapsed.
            source.volume = Mathf.Lerp(startVolume, 0f, elapsed / time);
            yield return null;
        }
        // With time zero or less the loop never runs, so the source is silenced here directly.
        source.volume = 0f;
        source.Stop();
    }

    IEnumerator EndRoutine()
    {
        endSource.volume = endVolume;
        endSource.loop = true;
        // Waits in unscaled time; the looping source is heard only after endDelay, then plays for
        // endLength before fading.
        yield return new WaitForSecondsRealtime(endDelay);
        endSource.Play();
        yield return new WaitForSecondsRealtime(endLength);
        yield return StartCoroutine(FadeOut(endSource, endFadeTime));
    }

    public void DestroyChaseMusic()
    {
        Destroy(gameObject);
    }
}
