// Stand-in for the camera vendor's .NET layer (CLIDelegate.dll, namespace Melnonex.LConv): the
// stream source of a camera and the frames it delivers. Written from ThridLibray's calls. A camera
// that is not there delivers no frame: grabbing does not start and getFrame times out.
using System;
using System.Collections.Generic;

namespace Melnonex.LConv
{
    /// <summary>Values in the order of ThridLibray's GrabStrategyEnum, from which callers cast.</summary>
    public enum GrabStrategy { Sequential, LatestImage, UpcomingImage, Undefined }

    public delegate void GrabbingDelegate(ref CLC_Frame frame);

    public class CLC_StreamSource : IDisposable
    {
        public CLC_StreamSource(CLC_Camera camera, uint channel) { }
        public bool attachGrabbing(GrabbingDelegate handler) { return false; }
        public bool detachGrabbing(GrabbingDelegate handler) { return false; }
        public bool startGrabbing(uint maxImages, GrabStrategy strategy) { return false; }
        public bool stopGrabbing() { return false; }
        public bool isGrabbing() { return false; }
        public bool getFrame(out CLC_Frame frame, uint timeoutMs) { frame = null; return false; }
        public bool getStatisticsInfo(IntPtr info) { return false; }
        public bool resetStatisticsInfo() { return false; }
        public bool clearFrameBuffer() { return false; }
        public bool setBufferCount(uint count) { return false; }
        public bool setInterPacketTimeout(uint timeout) { return false; }
        public bool setSingleResendMaxPacketNum(uint count) { return false; }
        public bool setMaxLostPacketNum(uint count) { return false; }
        public void Dispose() { }
    }

    /// <summary>One grabbed frame; never created here, since no frame is ever grabbed.</summary>
    public class CLC_Frame : IDisposable
    {
        internal CLC_Frame() { }
        public bool valid() { return false; }
        public IntPtr getImage() { return IntPtr.Zero; }
        public uint getImageSize() { return 0; }
        public uint getImageWidth() { return 0; }
        public uint getImageHeight() { return 0; }
        public int getImagePixelFormat() { return 0; }
        public ulong getBlockId() { return 0; }
        public ulong getImageTimeStamp() { return 0; }
        public uint getImagePaddingX() { return 0; }
        public uint getImagePaddingY() { return 0; }
        public uint getImageRecvFrameTime() { return 0; }
        public uint getChunkCount() { return 0; }
        public bool getChunkDataByIndex(uint index, out uint chunkID, List<string> paramNames) { chunkID = 0; return false; }
        public unsafe bool getChunkDataByIndex(uint index, uint* chunkID, ref List<string> paramNames) { *chunkID = 0; return false; }
        public void Dispose() { }
    }
}
