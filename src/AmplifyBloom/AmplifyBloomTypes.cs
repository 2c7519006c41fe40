/*
 * Declares the option sets for a bloom post-effect: aperture shapes, which stage to show on screen
 * for debugging, glare and star presets, threshold texture size, precision and upscale quality. It
 * also declares log levels and a one-method interface for items that can be destroyed. No
 * behaviour lives here.
 */
namespace AmplifyBloom
{
    public enum ApertureShape
    {
        Square,
        Hexagon,
        Octagon
    }

    public enum DebugToScreenEnum
    {
        None,
        Bloom,
        MainThreshold,
        FeaturesThreshold,
        TemporalFilter,
        BokehFilter,
        LensFlare,
        LensGlare,
        LensDirt,
        LensStarburst
    }

    public enum DemoUIElementAction
    {
        Press,
        Slide
    }

    /// <summary>
    /// No values are set explicitly, so members count up from zero in declared order, with Custom
    /// last at 9.
    /// </summary>
    public enum GlareLibType
    {
        CheapLens,
        CrossScreen,
        CrossScreenSpectral,
        SnowCross,
        SnowCrossSpectral,
        SunnyCross,
        SunnyCrossSpectral,
        VerticalSlits,
        HorizontalSlits,
        Custom
    }

    /// <summary>
    /// An implementer exposes only Destroy.
    /// </summary>
    interface IAmplifyItem
    {
        void Destroy();
    }

    public enum LogType
    {
        Normal,
        Warning,
        Error
    }

    public enum MainThresholdSizeEnum
    {
        Full,
        Half,
        Quarter
    }

    public enum PrecisionModes
    {
        Low,
        High
    }

    public enum StarLibType
    {
        Cross,
        Cross_Filter,
        Snow_Cross,
        Vertical,
        Sunny_Cross
    }

    public enum UpscaleQualityEnum
    {
        Realistic,
        Natural
    }
}
