using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(RLPRO_SRP_VHSEffect_Renderer), PostProcessEvent.AfterStack, "Retro Look Pro/VHS Effect", false)]
public sealed class RLProVHSEffect : PostProcessEffectSettings
{
}

public sealed class RLPRO_SRP_VHSEffect_Renderer : PostProcessEffectRenderer<RLProVHSEffect>
{
#if UNITY_PIPELINE_POST_PROCESSING
    static readonly int _Mask = Shader.PropertyToID("_Mask");
    static readonly int _FadeMultiplier = Shader.PropertyToID("_FadeMultiplier");
    private float T;
    void ParamSwitch(PropertySheet mat, bool paramValue, string paramName) { if (paramValue == true) { mat.EnableKeyword(paramName); } else { mat.DisableKeyword(paramName); } }
#endif
}
