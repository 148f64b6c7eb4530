// Stand-in for the Lmi3d.GoSdk.Messages data messages of the LMI Gocator SDK, written from the calls
// in DALMELIO.LMI. The stand-in system never delivers any of them.
using System;
using Lmi3d.Zen;

namespace Lmi3d.GoSdk.Messages
{
    public enum GoDataMessageType
    {
        Stamp,
        FrameInterval,
        UniformSurface,
        SurfaceIntensity,
    }

    public class GoDataSet : KObject
    {
        private readonly KObject[] _items;

        public GoDataSet(params KObject[] items)
        {
            _items = items;
        }

        public long Count => _items.Length;

        public KObject Get(long index) => _items[index];
    }

    public abstract class GoDataMsg : KObject
    {
        public abstract GoDataMessageType MessageType { get; }
    }

    public class GoStamp
    {
        public ulong FrameIndex { get; set; }
        public ulong Timestamp { get; set; }
        public long Encoder { get; set; }
    }

    public class GoStampMsg : GoDataMsg
    {
        private readonly GoStamp[] _stamps;

        public GoStampMsg(params GoStamp[] stamps)
        {
            _stamps = stamps;
        }

        public override GoDataMessageType MessageType => GoDataMessageType.Stamp;
        public long Count => _stamps.Length;
        public GoStamp Get(long index) => _stamps[index];
    }

    public class GoUniformSurfaceMsg : GoDataMsg
    {
        public override GoDataMessageType MessageType => GoDataMessageType.UniformSurface;
        public long Width { get; set; }
        public long Length { get; set; }
        public IntPtr Data { get; set; }
        public int XResolution { get; set; }
        public int YResolution { get; set; }
        public int ZResolution { get; set; }
        public int XOffset { get; set; }
        public int YOffset { get; set; }
        public int ZOffset { get; set; }
    }

    public class GoSurfaceIntensityMsg : GoDataMsg
    {
        public override GoDataMessageType MessageType => GoDataMessageType.SurfaceIntensity;
        public long Width { get; set; }
        public long Length { get; set; }
        public IntPtr Data { get; set; }
    }
}
