// Stand-in for the frame-grabber maker's .NET SDK (DALSA.SaperaLT.SapClassBasic): the camera
// (acquisition device) with its features, the image buffers and the transfer from camera to
// buffers, written from DALMELIO.Dalsa's calls. Objects are made against a server location; no
// server is installed here, so Create fails for each of them, and an object that is not created
// reads and writes no feature, has no image memory and transfers nothing.
using System;

namespace DALSA.SaperaLT.SapClassBasic
{
    public enum SapFormat { Mono8 }

    /// <summary>Base of the SDK objects: made in two steps, constructor then Create.</summary>
    public abstract class SapResource : IDisposable
    {
        public bool Initialized { get; protected set; }

        /// <summary>Allocates the object on its server; there is none here.</summary>
        public virtual bool Create()
        {
            Initialized = false;
            return false;
        }

        public virtual bool Destroy()
        {
            Initialized = false;
            return true;
        }

        public void Dispose()
        {
            Destroy();
        }
    }

    /// <summary>A camera reached through a server; its settings are named features.</summary>
    public class SapAcqDevice : SapResource
    {
        public SapAcqDevice(SapLocation location, bool readOnly)
        {
        }

        public bool GetFeatureValue(string featureName, out string value)
        {
            value = string.Empty;
            return false;
        }

        public bool GetFeatureValue(string featureName, out double value)
        {
            value = 0;
            return false;
        }

        public bool GetFeatureValue(string featureName, out int value)
        {
            value = 0;
            return false;
        }

        public bool SetFeatureValue(string featureName, string value)
        {
            return false;
        }

        public bool SetFeatureValue(string featureName, double value)
        {
            return false;
        }

        public bool SetFeatureValue(string featureName, int value)
        {
            return false;
        }

        /// <summary>Fills feature with the range and step of the named feature.</summary>
        public bool GetFeatureInfo(string featureName, SapFeature feature)
        {
            return false;
        }
    }

    /// <summary>Range and step of one camera feature, filled by SapAcqDevice.GetFeatureInfo.</summary>
    public class SapFeature : SapResource
    {
        public SapFeature(SapLocation location)
        {
        }

        public bool GetValueMin(out double value)
        {
            value = 0;
            return false;
        }

        public bool GetValueMax(out double value)
        {
            value = 0;
            return false;
        }

        public bool GetValueIncrement(ref double value)
        {
            return false;
        }

        public bool GetValueMin(out int value)
        {
            value = 0;
            return false;
        }

        public bool GetValueMax(out int value)
        {
            value = 0;
            return false;
        }

        public bool GetValueMin(ref long value)
        {
            return false;
        }

        public bool GetValueMax(ref long value)
        {
            return false;
        }

        public bool GetValueIncrement(ref long value)
        {
            return false;
        }
    }

    /// <summary>Image memory the transfer writes frames into.</summary>
    public class SapBuffer : SapResource
    {
        public enum MemoryType { ScatterGather, ScatterGatherPhysical }

        protected SapBuffer(int count, SapAcqDevice device, MemoryType memoryType)
        {
        }

        public int Width { get; protected set; }

        public int Height { get; protected set; }

        public int Pitch { get; protected set; }

        public SapFormat Format { get; protected set; }

        public float FrameRate { get; set; }

        /// <summary>Whether the server at location can allocate memory of this type; no server is installed.</summary>
        public static bool IsBufferTypeSupported(SapLocation location, MemoryType memoryType)
        {
            return false;
        }

        /// <summary>Address of the current buffer's pixels; a buffer not created has none.</summary>
        public bool GetAddress(out IntPtr address)
        {
            address = IntPtr.Zero;
            return Initialized;
        }
    }

    /// <summary>Buffers plus a trash buffer that takes frames arriving while all others are full.</summary>
    public class SapBufferWithTrash : SapBuffer
    {
        public SapBufferWithTrash(int count, SapAcqDevice device, MemoryType memoryType)
            : base(count, device, memoryType)
        {
        }
    }

    public class SapXferPair
    {
        public enum XferEventType { EndOfFrame }

        public enum CycleMode { SynchronousWithTrash }

        public XferEventType EventType { get; set; }

        public CycleMode Cycle { get; set; }
    }

    public class SapXferNotifyEventArgs : EventArgs
    {
        internal SapXferNotifyEventArgs(bool trash)
        {
            Trash = trash;
        }

        /// <summary>Whether the frame went to the trash buffer.</summary>
        public bool Trash { get; }
    }

    public delegate void SapXferNotifyHandler(object sender, SapXferNotifyEventArgs args);

    public class SapXferFrameRateInfo
    {
        public bool IsBufferFrameRateAvailable { get; internal set; }

        public float BufferFrameRate { get; internal set; }

        public bool IsLiveFrameRateAvailable { get; internal set; }

        public bool IsLiveFrameRateStalled { get; internal set; }

        public float LiveFrameRate { get; internal set; }
    }

    /// <summary>Moves frames from a camera into buffers and notifies after each.</summary>
    public class SapAcqDeviceToBuf : SapResource
    {
        public SapAcqDeviceToBuf(SapAcqDevice device, SapBuffer buffers)
        {
            Pairs = new[] { new SapXferPair() };
        }

        public SapXferPair[] Pairs { get; }

        /// <summary>Raised after each frame; never here, as no transfer runs.</summary>
        public event SapXferNotifyHandler XferNotify { add { } remove { } }

        public object XferNotifyContext { get; set; }

        public SapXferFrameRateInfo FrameRateStatistics { get; } = new SapXferFrameRateInfo();

        /// <summary>Starts continuous transfer; a transfer that is not created cannot start.</summary>
        public bool Grab()
        {
            return Initialized;
        }

        /// <summary>Transfers one frame.</summary>
        public bool Snap()
        {
            return Initialized;
        }

        /// <summary>Stops transfer after the current frame.</summary>
        public bool Freeze()
        {
            return Initialized;
        }

        /// <summary>Whether new frame rate figures were measured since the last call: no frames, none.</summary>
        public bool UpdateFrameRateStatistics()
        {
            return false;
        }
    }
}
