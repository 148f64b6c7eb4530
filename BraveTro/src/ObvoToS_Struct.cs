/*
 * Declares plain data types for the device wrapper: calibration values, depth ranges, preset
 * selections, hardware timestamps, range image containers in array and pointer form, and a preset
 * parameter block. The Sequential structs keep their fields in declaration order so that
 * marshaling lays them out byte for byte, which means reordering, adding or removing fields
 * changes that layout.
 */
using System;
using System.Runtime.InteropServices;

namespace BraveTro
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct InternalCalibParam
    {
        public double F1;
        public double F2;
        public double C1;
        public double C2;

        public double F_physical;
        public double Kappa;
        public Mat3 R;
        public Point3 T;
    }

    public struct ColorDepthRangeStruct
    {
        public float Min;
        public float Max;
    }

    public struct HardwarePreprocessModeListStructType
    {
        public ObvoToS_HardwarePreprocessModeType PreProcess_PresetMode;
        public ObvoToS_HardwarePreprocessModeType BurrFilter_PresetMode;
        public ObvoToS_HardwarePreprocessModeType ValidPointThreshold_PresetMode;
    }

    public struct HardwareTimeStampsStructType
    {
        public UInt32 TriggerTimeMs;
        public UInt32 ExpStartTimeMs;
        public UInt32 ExpEndTimeMs;
        public UInt32 TransEndTimeMs;
    }


    unsafe public struct RangeImageManaged
    {
        public float[] ZRawData;
        public UInt16[] RangeData;
        public byte[] Textures;
        public bool[] Mask;
        public UInt32 Width;
        public UInt32 Height;
        public float XOffset;
        public float YOffset;
        public float ZOffset;
        public float PixelInterval;
        public float ZInterval;
    }

    /// <summary>
    /// Holds the same fields as RangeImageManaged but with raw pointers, which the garbage
    /// collector does not track, so the memory behind them must stay valid for as long as the
    /// struct is used.
    /// </summary>
    unsafe public struct RangeImageUnmanaged
    {
        public float* ZRawData;
        public UInt16* RangeData;
        public byte* Textures;
        public bool* Mask;
        public UInt32 Width;
        public UInt32 Height;
        public float XOffset;
        public float YOffset;
        public float ZOffset;
        public float PixelInterval;
        public float ZInterval;
    }

    /// <summary>
    /// All fields are private and no member here reads or writes them, so their values come through
    /// marshaling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SoftwarePreprocessPresetParamListStructType
    {
        /// <summary>
        /// ByValArray places the four UInt16 values inline in the marshaled layout rather than as a
        /// pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U2)]
        private UInt16[] Version;
        private float MinZ;
        private float MaxZ;
        private float ZPrecision;
        /// <summary>
        /// SizeConst is the numeric value of Custom, which is 3 (Weak 0, Normal 1, Strong 2), so
        /// three presets are inlined, one for each non-custom mode. Inserting enum members before
        /// Custom would change this count and the layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)(ObvoToS_HardwarePreprocessModeType.ObvoToS_HardwarePreprocessModeType_Custom), ArraySubType = UnmanagedType.Struct)]
        private SoftwarePreprocessPresetParamListStructType.PreprocessPresetStructType[] PresetParam;

        /// <summary>
        /// The four sub-blocks take 8, 4, 4 and 4 bytes, so each preset is 20 bytes and the
        /// three-preset array is 60 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PreprocessPresetStructType
        {
            private SoftwarePreprocessPresetParamListStructType.PreprocessPresetRemoveBurrsStructType RemoveBurrsPreset;
            private SoftwarePreprocessPresetParamListStructType.PreprocessPresetMendStructType MendPreset;
            private SoftwarePreprocessPresetParamListStructType.PreprocessPresetFiltrateStructType FiltratePreset;
            private SoftwarePreprocessPresetParamListStructType.PreprocessPresetMedianFilterStructType MedianFilterPreset;
        }


        [StructLayout(LayoutKind.Sequential)]
        private struct PreprocessPresetRemoveBurrsStructType
        {
            private Byte ParamWinSize;
            private Byte ParamWinSize2;
            private Byte ParamSlopeLevel;
            private Byte ParamNeighborCloseLevel;
            private Byte ParamNeighborNumLevel;
            private Byte ParamEdgeSuppressLevel;

            /// <summary>
            /// Pads the six one-byte parameters to an 8-byte block.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.U1)]
            private Byte[] Reserved;
        }


        [StructLayout(LayoutKind.Sequential)]
        private struct PreprocessPresetMendStructType
        {
            private Byte ParamWinSize;
            private Byte ParamWinSize2;
            private Byte Method;
            private Byte Reserved;
        }

        
        [StructLayout(LayoutKind.Sequential)]
        private struct PreprocessPresetFiltrateStructType
        {
            private Byte ParamWinSize;
            private Byte ParamNeighborCloseLevel;
            private Byte ParamNeighborNumLevel;
            private Byte filtrateMendPointOnly;
        }
        

        [StructLayout(LayoutKind.Sequential)]
        private struct PreprocessPresetMedianFilterStructType
        {
            private Byte FilterWinSize;

            /// <summary>
            /// Pads the single window size to a 4-byte block.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U1)]
            private Byte[] Reserved;
        }
    };
}
