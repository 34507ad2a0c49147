/*
 * Image effect mode enums for antialiasing, bloom blending, HDR bloom, lens flare style and tweak
 * level.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum AAMode : int
    {
        /// <summary>
        /// Values are fixed at 0–6, so each name keeps its number if the order changes.
        /// </summary>
        FXAA2 = 0,
        FXAA3Console = 1,
        FXAA1PresetA = 2,
        FXAA1PresetB = 3,
        NFAA = 4,
        SSAA = 5,
        DLAA = 6
    }
    public enum BloomScreenBlendMode : int
    {
        Screen,
        Add,
    }
    public enum HDRBloomMode : int
    {
        Auto,
        On,
        Off,
    }
    public enum LensflareStyle34 : int
    {
        Ghosting,
        Anamorphic,
        Combined,
    }
    public enum TweakMode34 : int
    {
        Basic,
        Complex,
    }
}
