namespace DALMELIO.Presentation.ViewModels.MPA
{
    /// <summary>
    /// What kind of change an UpdateDataInfo reports to the MPA data table: a camera parameter, the
    /// image, a light channel, or an ROI of one of the image measures.
    /// </summary>
    public enum MPAUpdateDataType
    {
        None,
        Exposure,
        Gain,
        Gamma,
        Image,
        ImageSize,
        ImageDepth,
        Light,
        AddChannel,
        RemoveChannel,
        ChannelValueChange,
        SimilarityROIChanged,
        GrayScaleROIChanged,
        SharpnessROIChanged,
        SimilarityRemoved,
        GrayScaleRemoved,
        SharpnessRemoved,
    }
}
