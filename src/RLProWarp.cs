/*
 * Holds the volume settings for a screen warp effect that runs after the post-processing stack and
 * is drawn by RLPRO_SRP_Warp_Renderer.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(RLPRO_SRP_Warp_Renderer), PostProcessEvent.AfterStack, "Retro Look Pro/Warp", false)]
public sealed class RLProWarp : PostProcessEffectSettings
{
    [Tooltip("Dark areas adjustment."), Range(0, 1)]
    public FloatParameter fade = new FloatParameter { value = 1.0f };
    [Tooltip("Warp mode.")]
    public WarpModeParameter warpMode = new WarpModeParameter { value = RetroLookPro.Enums.WarpMode.Ideal};
    [Tooltip("Warp picture.")]
    public Vector2Parameter warp = new Vector2Parameter { value = new Vector2(0.03125f, 0.04166f) };
    public FloatParameter scale = new FloatParameter { value = 1.0f };
    [Space]
    [Tooltip("Mask texture")]
    public TextureParameter mask = new TextureParameter { value = null };
    public maskChannelModeParameter maskChannel = new maskChannelModeParameter { value = RetroLookPro.Enums.MaskChannel.Red };
}
