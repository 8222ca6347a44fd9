namespace Funly.SkyStudio
{
    /// <summary>
    /// Common interface for blending sky features together. There will be blend for each
    /// major section of the sky profile.
    /// </summary>
    public interface IFeatureBlender
    {
        void Blend(ProfileBlendingState state, BlendingHelper helper);
    }

    /// <summary>
    /// Contribute to the sky profile and shaping what the sky looks like for a specific time of day.
    /// </summary>
    public interface ISkyModule
    {
        void UpdateForTimeOfDay(SkyProfile skyProfile, float timeOfDay);
    }

    /// <summary>
    /// Linear is 0 and is therefore the curve an unset field holds.
    /// </summary>
    public enum InterpolationCurve
    {
        Linear,
        EaseInEaseOut,
    }

    /// <summary>
    /// Auto is 0, so it applies whenever no direction is assigned.
    /// </summary>
    public enum InterpolationDirection
    {
        Auto,
        Foward,
        Reverse,
        ShortestPath
    }

    /// <summary>
    /// None is 0, so an unset blending mode reads as None.
    /// </summary>
    public enum ProfileFeatureBlendingMode
    {
        None,
        Normal,
        FadeFeatureOut,
        FadeFeatureIn,
    }
}
