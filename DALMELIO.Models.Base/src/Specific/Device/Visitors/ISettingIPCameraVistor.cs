namespace DALMELIO.Models.Base.Specific.Device.Visitors
{
    /// <summary>
    /// Marks a 3D camera visitor that is opened from its IP setting rather than from a camera
    /// found by a search, so it may open without camera info.
    /// </summary>
    public interface ISettingIPCameraVistor
    {
    }
}
