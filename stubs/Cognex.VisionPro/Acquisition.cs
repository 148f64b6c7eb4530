// Stand-in for the outside vision library (Cognex.VisionPro): image acquisition, that is the frame
// grabbers (cameras), their acquisition FIFOs and GigE feature access, written from their callers.
// There is no camera: the frame grabber list is always empty, so no FIFO is ever created; the
// parameter objects only hold the values written to them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro
{
    public enum CogAcqFifoPixelFormatConstants
    {
        Format8Grey,
        Format16Grey,
        Format3Plane,
        Format32RGB
    }

    public enum CogAcqTriggerModelConstants
    {
        Manual,
        Auto,
        Semi,
        Slave,
        FreeRun
    }

    public delegate void CogCompleteEventHandler(object sender, CogCompleteEventArgs e);

    /// <summary>Sent when an acquisition started with StartAcquire (or by a trigger) has completed.</summary>
    public class CogCompleteEventArgs : EventArgs
    {
        public CogCompleteEventArgs(int ticket, int triggerNumber)
        {
            Ticket = ticket;
            TriggerNumber = triggerNumber;
        }

        public int Ticket { get; }
        public int TriggerNumber { get; }
    }

    public interface ICogAcqExposure
    {
        double Exposure { get; set; }
        double MinExposure { get; }
    }

    public interface ICogAcqContrast
    {
        double Contrast { get; set; }
    }

    public interface ICogAcqBrightness
    {
        double Brightness { get; set; }
    }

    public interface ICogAcqTrigger
    {
        bool TriggerEnabled { get; set; }
        CogAcqTriggerModelConstants TriggerModel { get; set; }
    }

    public interface ICogAcqROI
    {
        void SetROIXYWidthHeight(int x, int y, int width, int height);
        void GetROIXYWidthHeight(out int x, out int y, out int width, out int height);
    }

    /// <summary>GenICam feature access of a GigE camera, by feature name.</summary>
    public interface ICogGigEAccess
    {
        string CurrentIPAddress { get; }
        string GetFeature(string name);
        void SetFeature(string name, string value);
        double GetDoubleFeature(string name);
        void SetDoubleFeature(string name, double value);
        uint GetIntegerFeature(string name);
        void SetIntegerFeature(string name, uint value);
        string[] GetValidEnumValues(string name);
        string[] GetAvailableFeatures(string featureType);
        bool IsReadable(string name);
        bool IsWriteable(string name);
        bool IsReserved(string name);
    }

    /// <summary>A camera (frame grabber).</summary>
    public interface ICogFrameGrabber
    {
        string Name { get; }
        string SerialNumber { get; }
        int Index { get; }
        CogStringCollection AvailableVideoFormats { get; }
        ICogGigEAccess OwnedGigEAccess { get; }
        ICogAcqFifo CreateAcqFifo(string videoFormat, CogAcqFifoPixelFormatConstants pixelFormat, int cameraPort, bool autoPrepare);
        void Disconnect(bool force);
    }

    /// <summary>The acquisition FIFO of a camera: acquires images, by trigger or on request.</summary>
    public interface ICogAcqFifo
    {
        event CogCompleteEventHandler Complete;
        ICogFrameGrabber FrameGrabber { get; }
        int CameraPort { get; }
        double Timeout { get; set; }
        ICogAcqExposure OwnedExposureParams { get; }
        ICogAcqContrast OwnedContrastParams { get; }
        ICogAcqBrightness OwnedBrightnessParams { get; }
        ICogAcqTrigger OwnedTriggerParams { get; }
        ICogAcqROI OwnedROIParams { get; }
        void Flush();
        void GetFifoState(out int numPending, out int numReady, out bool busy);
        ICogImage Acquire(out int triggerNumber);
        int StartAcquire();
        ICogImage CompleteAcquire(int ticket, out int completedTicket, out int triggerNumber);
    }

    /// <summary>The cameras found on this computer: none.</summary>
    public class CogFrameGrabbers : IEnumerable, IDisposable
    {
        private static readonly List<ICogFrameGrabber> Found = new List<ICogFrameGrabber>();

        /// <summary>Looks for cameras again; none is found.</summary>
        public static void Refresh()
        {
            Found.Clear();
        }

        public int Count => Found.Count;

        public ICogFrameGrabber this[int index] => Found[index];

        public IEnumerator GetEnumerator() => Found.GetEnumerator();

        public void Dispose()
        {
        }
    }

    /// <summary>Acquires an image from its FIFO when run; with no camera there is no FIFO and the run fails.</summary>
    [Serializable]
    public class CogAcqFifoTool : CogToolBase
    {
        [NonSerialized]
        private ICogAcqFifo _operator;

        public CogAcqFifoTool() { }
        protected CogAcqFifoTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogAcqFifo Operator { get => _operator; set => _operator = value; }
        public ICogImage OutputImage { get; private set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            OutputImage = null;
            if (_operator == null) throw new CogException("No acquisition FIFO.");
            OutputImage = _operator.Acquire(out int _);
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }
}
