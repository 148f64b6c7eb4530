namespace DVPCameraType
{
    /// <summary>
    /// Result code of an SDK call.
    /// </summary>
    public enum dvpStatus
    {
        DVP_STATUS_OK = 0,
    }
}
