using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(RLPRO_SRP_VHSRewind), PostProcessEvent.AfterStack, "Retro Look Pro/VHS Tape Rewind", false)]
public sealed class RLProVHSRewind : PostProcessEffectSettings
{
    [Tooltip("Fade adjustment."), Range(0, 1)]
    public FloatParameter fade = new FloatParameter { value = 1.0f };
    [Tooltip("Intencity adjustment."), Range(0, 5)]
    public FloatParameter intencity = new FloatParameter { value = 0.57f };
    }

public sealed class RLPRO_SRP_VHSRewind : PostProcessEffectRenderer<RLProVHSRewind>
{
    #if UNITY_PIPELINE_POST_PROCESSING
    static readonly int intencity = Shader.PropertyToID("intencity");
    static readonly int fade = Shader.PropertyToID("fade");
    public override void Render(PostProcessRenderContext context)
    {
        var sheet = context.propertySheets.Get(Shader.Find("RetroLookPro/VHS_Tape_Rewind"));
        sheet.properties.SetFloat(fade, settings.fade);
        sheet.properties.SetFloat(intencity, settings.intencity);
        RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination, sheet, 0);
    }
    #endif
}
