/*
 * Low-level 3D camera handle that connects, disconnects and is destroyed. It holds batch point,
 * exposure, sampling cycle and trigger mode settings. It reads height maps with a default timeout
 * of 20000 and raises events for a lost connection, a laser status change and arrived data.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IVPCamera3DDevice
    {
        bool IsConnected { get; }

        int BatchPoint { get; set; }

        double Exposure { get; set; }

        double SamplingCycle { get; set; }

        int TriggerMode { get; set; }

        event EventHandler ConnectionLost;
        event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;
        event EventHandler<ICamera3DDataArrivedEventArgs> DataArrived;

        void Connect();
        void DisConnect();
        void Destroy();
        IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000);
    }
}
