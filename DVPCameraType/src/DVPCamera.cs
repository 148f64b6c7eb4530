using System;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// Managed side of the camera SDK: the native functions the device plugin calls, each returning a
    /// <see cref="dvpStatus"/>. A camera is addressed by the handle that dvpOpenByUserId gives out.
    /// </summary>
    public class DVPCamera
    {
        private const string DllName = "DVPCamera.dll";

        /// <summary>
        /// Frame callback registered with dvpRegisterStreamCallback.
        /// </summary>
        public delegate int dvpStreamCallback(uint handle, dvpStreamEvent _event, IntPtr pContext, ref dvpFrame refFrame, IntPtr pBuffer);

        [DllImport(DllName)]
        public static extern dvpStatus dvpRefresh(ref uint pCount);

        [DllImport(DllName)]
        public static extern dvpStatus dvpEnum(uint index, ref dvpCameraInfo pCameraInfo);

        [DllImport(DllName)]
        public static extern dvpStatus dvpOpenByUserId(string UserId, dvpOpenMode mode, ref uint pHandle);

        [DllImport(DllName)]
        public static extern dvpStatus dvpIsValid(uint handle, [MarshalAs(UnmanagedType.I1)] ref bool pIsValid);

        [DllImport(DllName)]
        public static extern dvpStatus dvpClose(uint handle);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetCameraInfo(uint handle, ref dvpCameraInfo pCameraInfo);

        [DllImport(DllName)]
        public static extern dvpStatus dvpRegisterStreamCallback(uint handle, dvpStreamCallback proc, dvpStreamEvent _event, IntPtr pContext);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetStreamState(uint handle, ref dvpStreamState pState);

        [DllImport(DllName)]
        public static extern dvpStatus dvpStart(uint handle);

        [DllImport(DllName)]
        public static extern dvpStatus dvpStop(uint handle);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetFrame(uint handle, ref dvpFrame pFrame, ref IntPtr pBuffer, uint timeout);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetTriggerState(uint handle, [MarshalAs(UnmanagedType.I1)] ref bool pTriggerState);

        [DllImport(DllName)]
        public static extern dvpStatus dvpSetTriggerState(uint handle, [MarshalAs(UnmanagedType.I1)] bool TriggerState);

        [DllImport(DllName)]
        public static extern dvpStatus dvpSetTriggerSource(uint handle, dvpTriggerSource TriggerSource);

        [DllImport(DllName)]
        public static extern dvpStatus dvpSetTriggerInputType(uint handle, dvpTriggerInputType TriggerInputType);

        [DllImport(DllName)]
        public static extern dvpStatus dvpTriggerFire(uint handle);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetExposureDescr(uint handle, ref dvpDoubleDescr pExposureDescr);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetExposure(uint handle, ref double pExposure);

        [DllImport(DllName)]
        public static extern dvpStatus dvpSetExposure(uint handle, double Exposure);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetAnalogGainDescr(uint handle, ref dvpFloatDescr pAnalogGainDescr);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetAnalogGain(uint handle, ref float pAnalogGain);

        [DllImport(DllName)]
        public static extern dvpStatus dvpSetAnalogGain(uint handle, float AnalogGain);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetGammaDescr(uint handle, ref dvpIntDescr pGammaDescr);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetGamma(uint handle, ref int pGamma);

        [DllImport(DllName)]
        public static extern dvpStatus dvpSetGamma(uint handle, int Gamma);

        [DllImport(DllName)]
        public static extern dvpStatus dvpSetGammaState(uint handle, [MarshalAs(UnmanagedType.I1)] bool bState);

        [DllImport(DllName)]
        public static extern dvpStatus dvpSetAeTarget(uint handle, int AeTarget);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetTargetFormatSelDescr(uint handle, ref dvpSelectionDescr pTargetFormatSelDescr);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetTargetFormatSelDetail(uint handle, uint TargetFormatSel, ref dvpFormatSelection pTargetFormatSelDetail);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetTargetFormatSel(uint handle, ref uint pTargetFormatSel);

        [DllImport(DllName)]
        public static extern dvpStatus dvpSetTargetFormatSel(uint handle, uint TargetFormatSel);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetRoiDescr(uint handle, ref dvpRegionDescr pRoiDescr);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetRoi(uint handle, ref dvpRegion pRoi);

        [DllImport(DllName)]
        public static extern dvpStatus dvpSetRoi(uint handle, dvpRegion Roi);

        [DllImport(DllName)]
        public static extern dvpStatus dvpGetFloatValue(uint handle, string name, ref float pValue, ref dvpFloatDescr pDescr);

        [DllImport(DllName)]
        public static extern dvpStatus dvpSetFloatValue(uint handle, string name, float value);

        /// <summary>
        /// Reads an enum feature; pDescr (may be null) takes up to pSize descriptions of its options.
        /// </summary>
        [DllImport(DllName)]
        public static extern dvpStatus dvpGetEnumValue(uint handle, string name, ref int pValue, [In, Out] dvpEnumDescr[] pDescr, ref uint pSize);

        [DllImport(DllName)]
        public static extern dvpStatus dvpSetEnumValue(uint handle, string name, int value);
    }
}
