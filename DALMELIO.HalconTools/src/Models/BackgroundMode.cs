namespace DALMELIO.HalconTools.Models
{
    /// <summary>
    /// Where the record creator takes its background from: a platform image, a Halcon image or
    /// another Halcon record.
    /// </summary>
    public enum BackgroundMode
    {
        VPImageMode,
        HImageMode,
        RecordMode
    }
}
