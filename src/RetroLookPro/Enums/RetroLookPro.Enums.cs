/*
 * Declares three blend modes, the mask channels and the warp modes, and wraps each set as an
 * overridable post-processing volume parameter.
 */
using UnityEngine.Rendering.PostProcessing;

namespace RetroLookPro.Enums
{
    public enum BlendingMode { Normal, Add, AlphaBlended };
    public enum MaskChannel { Red, Green, Blue, Alpha };
    public enum WarpMode { Ideal };
}

[System.Serializable]
public sealed class BlendModeParameter : ParameterOverride<RetroLookPro.Enums.BlendingMode>
{
}

[System.Serializable]
public sealed class maskChannelModeParameter : ParameterOverride<RetroLookPro.Enums.MaskChannel>
{
}

[System.Serializable]
public sealed class WarpModeParameter : ParameterOverride<RetroLookPro.Enums.WarpMode>
{
}
