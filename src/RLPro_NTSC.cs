/*
 * Holds the volume settings for an NTSC-style screen effect that runs after the post-processing
 * stack and is drawn by RLPRO_SRP_NTSC_Renderer; the Range attributes bound the inspector sliders.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(RLPRO_SRP_NTSC_Renderer), PostProcessEvent.AfterStack, "Retro Look Pro/NTSC", false)]
public sealed class RLPro_NTSC : PostProcessEffectSettings
{
    [Tooltip("Brightness."), Range(1, 40)]
    public FloatParameter brightness = new FloatParameter { value = 39.1f };
    [Tooltip("Blur size."), Range(0.01f, 2.0f)]
    public FloatParameter blur = new FloatParameter { value = 0.83f };
    [Tooltip("Floating lines speed"), Range(0f, 10f)]
    public FloatParameter lineSpeed = new FloatParameter { value = 0.01f };
    [Space]
    [Tooltip("Mask texture")]
    public TextureParameter mask = new TextureParameter { value = null };
    public maskChannelModeParameter maskChannel = new maskChannelModeParameter { value = RetroLookPro.Enums.MaskChannel.Red };
}
