/*
 * Every frame, adds a low-pass and a distortion filter to each scene audio source that has
 * neither, so sources created later are caught on the next frame.
 */
using UnityEngine;

public class LowQualitySound : MonoBehaviour
{
    [Header("Low Pass Filter")]
    [Range(10f, 22000f)]
    public float cutoffFrequency = 3000f;
    [Header("Distortion Filter")]
    [Range(0f, 1f)]
    public float distortionLevel = 0.5f;

    void Update()
    {
        AudioSource[] allAudio = FindObjectsOfType<AudioSource>();

        foreach (AudioSource a in allAudio)
        {
            // A source that already has either filter is left alone. Inspector values changed
            // later reach only sources filtered afterwards.
            if (a.GetComponent<AudioLowPassFilter>() == null && a.GetComponent<AudioDistortionFilter>() == null)
            {
                AudioLowPassFilter lowpass = a.gameObject.AddComponent<AudioLowPassFilter>();
                lowpass.cutoffFrequency = cutoffFrequency;

                AudioDistortionFilter distortion = a.gameObject.AddComponent<AudioDistortionFilter>();
                distortion.distortionLevel = distortionLevel;
            }
        }
    }
}
