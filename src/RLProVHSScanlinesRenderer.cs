using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(RLProVHSScanlinesRenderer), PostProcessEvent.AfterStack, "Retro Look Pro/VHS Scanlines", false)]
public sealed class RLProVHSScanlines : PostProcessEffectSettings
{
}

public sealed class RLProVHSScanlinesRenderer : PostProcessEffectRenderer<RLProVHSScanlines>
{
#if UNITY_PIPELINE_POST_PROCESSING
    static readonly int _Mask = Shader.PropertyToID("_Mask");
    static readonly int _FadeMultiplier = Shader.PropertyToID("_FadeMultiplier");
    private int pass;
    private float T;
    void ParamSwitch(PropertySheet mat, bool paramValue, string paramName) { if (paramValue == true) { mat.EnableKeyword(paramName); } else { mat.DisableKeyword(paramName); } }
#endif
}
