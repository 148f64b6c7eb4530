// Stand-in for the 3D line-laser camera vendor's .NET layer (Mv3dLp.Net.dll): the device-info,
// image, exception and parameter holders, written from the calls of DALMELIO.DorderixRobot3D. With no camera present
// nothing ever fills them.
using System;
using System.Collections.Generic;

namespace MvCamCtrl.NET
{
    public enum MV3D_LP_PARAM_TYPE : uint
    {
        MV3D_LP_PARAM_TYPE_BOOL = 1,
        MV3D_LP_PARAM_TYPE_INT,
        MV3D_LP_PARAM_TYPE_FLOAT,
        MV3D_LP_PARAM_TYPE_ENUM,
        MV3D_LP_PARAM_TYPE_STRING,
    }

    public enum MV3D_LP_EXCEPTION_TYPE : uint
    {
        MV3D_LP_EXCEPTION_DEV_DISCONNECT = 1,
        MV3D_LP_EXCEPTION_STATUS_VIEW_CHANGED,
        MV3D_LP_EXCEPTION_UNKOWN,
    }

    public class MV3D_LP_DEVICE_INFO : IDisposable
    {
        public string chSerialNumber { get; set; }
        public string chModelName { get; set; }
        public string chCurrentIp { get; set; }
        public string chManufacturerName { get; set; }
        public string chDeviceVersion { get; set; }
        public void Dispose() { }
    }

    public class MV3D_LP_DEVICE_INFO_VECTOR : List<MV3D_LP_DEVICE_INFO>, IDisposable
    {
        public MV3D_LP_DEVICE_INFO_VECTOR(int capacity) : base(capacity) { }
        public void Dispose() { }
    }

    public class MV3D_LP_IMAGE_DATA
    {
        public uint nWidth { get; set; }
        public uint nHeight { get; set; }
        public float fXScale { get; set; }
        public float fYScale { get; set; }
        public float fZScale { get; set; }
        public IntPtr pData { get; set; }
        public IntPtr pIntensityData { get; set; }
        public uint nIntensityDataLen { get; set; }
    }

    public class MV3D_LP_EXCEPTION_INFO
    {
        public uint enExceptionType { get; set; }
        public string chExceptionDesc { get; set; }
    }

    public class MV3D_LP_INTPARAM : IDisposable
    {
        public long nCurValue { get; set; }
        public long nMin { get; set; }
        public long nMax { get; set; }
        public long nInc { get; set; }
        public void Dispose() { }
    }

    public class MV3D_LP_FLOATPARAM : IDisposable
    {
        public float fCurValue { get; set; }
        public float fMin { get; set; }
        public float fMax { get; set; }
        public void Dispose() { }
    }

    public class MV3D_LP_ENUMPARAM : IDisposable
    {
        public uint nCurValue { get; set; }
        public void Dispose() { }
    }

    public class MV3D_LP_STRINGPARAM : IDisposable
    {
        public string chCurValue { get; set; }
        public uint nMaxLength { get; set; }
        public void Dispose() { }
    }

    /// <summary>One parameter, of the kind named by enParamType.</summary>
    public class MV3D_LP_PARAM : IDisposable
    {
        public uint enParamType { get; set; }
        public int boolparam { get; set; }
        public MV3D_LP_INTPARAM intparam { get; set; }
        public MV3D_LP_FLOATPARAM floatparam { get; set; }
        public MV3D_LP_ENUMPARAM enumparam { get; set; }
        public MV3D_LP_STRINGPARAM stringparam { get; set; }
        public void Dispose() { }
    }
}
