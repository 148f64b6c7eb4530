/*
 * Event data carrying a 3D camera's new laser status, fixed when the object is created.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class Camera3DLaserStatusChangedEventArgs : EventArgs
    {
        public Camera3DLaserStatusChangedEventArgs(Camera3DLaserStatusEnum status)
        {
            Status = status;
        }
        public Camera3DLaserStatusEnum Status { get; }
    }
}
