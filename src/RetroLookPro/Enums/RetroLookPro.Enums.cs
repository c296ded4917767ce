/*
 * Declares three blend modes and wraps them as an overridable post-processing volume parameter.
 */
using UnityEngine.Rendering.PostProcessing;

namespace RetroLookPro.Enums
{
    public enum BlendingMode { Normal, Add, AlphaBlended };
}

[System.Serializable]
public sealed class BlendModeParameter : ParameterOverride<RetroLookPro.Enums.BlendingMode>
{
}
