using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Identifies a 3D camera by index and IP address.
    /// </summary>
    public interface IVPCamera3DInfo
    {
        /// <summary>
        /// The position of the camera in the list.
        /// </summary>
        int Index { get; }
        /// <summary>
        /// The address of the camera.
        /// </summary>
        string IP { get; }
    }
}
