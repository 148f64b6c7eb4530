// Stand-in for the camera SDK's image-processing .NET layer (namespace MVSDK_Net: MyCamera and
// IMVDefine): only the members DALMELIO.TalvoDor calls. No camera is ever found, so no handle is created and
// the pixel conversion, which needs one, fails.
using System;

namespace MVSDK_Net
{
    public class IMVDefine
    {
        public const int IMV_OK = 0;
        public const int IMV_INVALID_HANDLE = -1;
        public const int IMV_NO_DEVICE = -2;

        public enum IMV_ECreateHandleMode
        {
            modeByCameraKey = 1,
        }

        /// <summary>Pixel types by their GigE Vision (PFNC) codes.</summary>
        public enum IMV_EPixelType
        {
            gvspPixelMono8 = 0x01080001,
            gvspPixelBGR8 = 0x02180015,
        }

        public enum IMV_EBayerDemosaic
        {
            demosaicNearestNeighbor = 0,
            demosaicBilinear = 1,
            demosaicEdgeSensing = 2,
        }

        public struct IMV_PixelConvertParam
        {
            public uint nWidth;
            public uint nHeight;
            public IMV_EPixelType ePixelFormat;
            public IntPtr pSrcData;
            public uint nSrcDataLen;
            public uint nPaddingX;
            public uint nPaddingY;
            public IMV_EBayerDemosaic eBayerDemosaic;
            public IMV_EPixelType eDstPixelFormat;
            public IntPtr pDstBuf;
            public uint nDstBufSize;
        }
    }

    public class MyCamera
    {
        public int IMV_CreateHandle(IMVDefine.IMV_ECreateHandleMode mode, int index, string cameraKey)
        {
            return IMVDefine.IMV_NO_DEVICE;
        }

        public int IMV_DestroyHandle()
        {
            return IMVDefine.IMV_INVALID_HANDLE;
        }

        public int IMV_PixelConvert(ref IMVDefine.IMV_PixelConvertParam param)
        {
            return IMVDefine.IMV_INVALID_HANDLE;
        }
    }
}
