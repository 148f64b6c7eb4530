namespace DVPCameraType
{
    /// <summary>
    /// Stream (target) format of a format selection; only the formats the plugin offers.
    /// </summary>
    public enum dvpStreamFormat
    {
        FORMAT_Y8,
        FORMAT_RGB24,
    }
}
