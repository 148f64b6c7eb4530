// Stand-in for the Lmi3d.GoSdk sensor API of the LMI Gocator SDK, written from the calls in
// DALMELIO.LMI. No sensor is ever found: the system lists none and looking one up by address
// throws KException with kERROR_NOT_FOUND, so no GoSensor is ever made and no data arrives.
using System;
using Lmi3d.Zen;
using Lmi3d.Zen.Io;

namespace Lmi3d.GoSdk
{
    public delegate void GoDataHandler(KObject data);

    public static class GoSdkLib
    {
        public static void Construct() { }
    }

    public enum GoState
    {
        Offline,
        Ready,
        Running,
    }

    public enum GoRole
    {
        Main,
        Buddy,
    }

    public class GoTrigger
    {
        public GoTrigger(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    public class GoAddressInfo
    {
        public KIpAddress Address { get; set; }
    }

    public class GoSurfaceGeneration
    {
        public double FixedLengthLength { get; set; }
        public double FixedLengthLengthLimitMin { get; set; }
        public double FixedLengthLengthLimitMax { get; set; }
    }

    public class GoTransform
    {
        public double Speed { get; set; }
    }

    public class GoSetup
    {
        private readonly GoSurfaceGeneration _surfaceGeneration = new GoSurfaceGeneration();
        private double _exposure;

        public double EncoderSpacing { get; set; }
        public double FrameRate { get; set; }
        public double FrameRateLimitMin { get; set; }
        public double FrameRateLimitMax { get; set; }
        public GoTrigger TriggerSource { get; set; } = new GoTrigger(0);
        public long TriggerSourceOptionCount => 0;

        public GoSurfaceGeneration GetSurfaceGeneration() => _surfaceGeneration;
        public GoTrigger GetTriggerSourceOptionAt(long index) => throw new KException(KStatus.ErrorNotFound);
        public double GetExposure(GoRole role) => _exposure;
        public void SetExposure(GoRole role, double value) => _exposure = value;
        public double GetExposureLimitMin(GoRole role) => 0;
        public double GetExposureLimitMax(GoRole role) => 0;
        public double GetSpacingInterval(GoRole role) => 0;
    }

    /// <summary>A sensor; never created by this stand-in, since no sensor is found.</summary>
    public class GoSensor : IDisposable
    {
        private GoSensor() { }

        public GoSetup Setup { get; } = new GoSetup();
        public GoTransform Transform { get; } = new GoTransform();
        public GoState State => GoState.Offline;
        public string Model => string.Empty;
        public KVersion ProtocolVersion => new KVersion(0, 0, 0, 0);
        public KVersion FirmwareVersion => new KVersion(0, 0, 0, 0);

        public GoAddressInfo Address() => new GoAddressInfo();
        public void Connect() => throw new KException(KStatus.ErrorNotFound);
        public bool IsConnected() => false;
        public void LoadedJob(ref string name, ref bool changed) => throw new KException(KStatus.ErrorNotFound);
        public void Trigger() => throw new KException(KStatus.ErrorNotFound);
        public void Stop() { }
        public void Disconnect() { }
        public void CopyFile(string source, string destination) => throw new KException(KStatus.ErrorNotFound);
        public void Dispose() { }
    }

    public class GoSystem : IDisposable
    {
        public long SensorCount => 0;

        public GoSensor GetSensor(long index) => throw new KException(KStatus.ErrorNotFound);
        public GoSensor FindSensorByIpAddress(KIpAddress address) => throw new KException(KStatus.ErrorNotFound);
        public KVersion SdkVersion() => new KVersion(0, 0, 0, 0);
        public void SetDataHandler(GoDataHandler handler) { }
        public void SetHealthHandler(GoDataHandler handler) { }
        public void EnableData(bool enable) { }
        public void Start() => throw new KException(KStatus.ErrorNotFound);
        public void Stop() { }
        public void Disconnect() { }
        public void Dispose() { }
    }
}
