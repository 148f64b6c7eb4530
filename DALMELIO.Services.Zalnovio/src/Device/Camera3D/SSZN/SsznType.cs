/*
 * Collects the integer enums, marshalled structs and Cdecl callback delegates used with the SR7IF
 * interface. Internal enums carry raw values for status codes, trigger, filter, encoder and light
 * options, and the setting-item codes. Public enums such as EncoderTypeEnum, SsznTriggerModeEnum
 * and SsznExposureEnum carry display text through TranslaterDescription. PointCloudHead and
 * BATCH_INFO carry the grid size and point spacing of a scan.
 */
using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D.SSZN
{
    /// <summary>
    /// Zero is success, -1 a generic failure, and the named errors run from -999 to -982.
    /// SR7IF_NORMAL_STOP (-100) is also negative, so a plain "less than zero" test counts it as a
    /// failure too.
    /// </summary>
    internal enum SR7IF_ERROR : int
    {
        SR7IF_ERROR_NOT_FOUND = -999,
        SR7IF_ERROR_COMMAND = -998,
        SR7IF_ERROR_PARAMETER = -997,
        SR7IF_ERROR_UNIMPLEMENTED = -996,
        SR7IF_ERROR_HANDLE = -995,
        SR7IF_ERROR_MEMORY = -994,
        SR7IF_ERROR_TIMEOUT = -993,
        SR7IF_ERROR_DATABUFFER = -992,
        SR7IF_ERROR_STREAM = -991,
        SR7IF_ERROR_CLOSED = -990,
        SR7IF_ERROR_VERSION = -989,
        SR7IF_ERROR_ABORT = -988,
        SR7IF_ERROR_ALREADY_EXISTS = -987,
        SR7IF_ERROR_FRAME_LOSS = -986,
        SR7IF_ERROR_ROLL_DATA_OVERFLOW = -985,
        SR7IF_ERROR_ROLL_BUSY = -984,
        SR7IF_ERROR_MODE = -983,

        SR7IF_ERROR_CAMERA_NOT_ONLINE = -982,
        SR7IF_ERROR = -1,
        SR7IF_OK = 0,

        SR7IF_NORMAL_STOP = -100
    }

    internal enum SR7IF_CHANGE_3D_25D : int
    {
        T3D = 0,
        T25D = 1
    }

    // トリガモード
    internal enum SR7IF_TRIG_MODE : int
    {
        /// <summary>
        /// Values 0 to 2; SsznTriggerModeEnum lists Continues, External and Encoder in the same
        /// order, so its ordinals equal these.
        /// </summary>
        CONTINUE = 0,
        EXT_TRIGGER = 1,
        ENCODER = 2
    }

    // 分光幅
    internal enum SR7IF_SENSITIVITY : int
    {
        HIGH = 0,
        HIGH_RANGE_1 = 1,
        HIGH_RANGE_2 = 2,
        HIGH_RANGE_3 = 3,
        HIGH_RANGE_4 = 4,
        CUSTOMIZATION = 5
    }

    // X方向間引き
    internal enum SR7IF_X_SAMPLING : int
    {
        /// <summary>
        /// Each value equals its thinning factor, so OFF is 1 rather than 0, and X4 keeps one point
        /// in four.
        /// </summary>
        OFF = 1,
        X2 = 2,
        X4 = 4,
        X8 = 8,
        X16 = 16
    }

    // X方向中値フィルタ
    internal enum SR7IF_FILTER_X_MEDIAN : int
    {
        /// <summary>
        /// Values are the median window size in points; OFF is 1, and a one-point median leaves
        /// data unchanged.
        /// </summary>
        OFF = 1,
        N3 = 3,
        N5 = 5,
        N7 = 7,
        N9 = 9
    }

    // X方向平滑化フィルタ
    internal enum SR7IF_FILTER_X_SMOOTH : int
    {
        /// <summary>
        /// Values equal the count in the name, from 1 up to 64, with no separate OFF member.
        /// </summary>
        N1 = 1,
        N2 = 2,
        N4 = 4,
        N8 = 8,
        N16 = 16,
        N32 = 32,
        N64 = 64
    }

    // Y方向中値フィルタ
    internal enum SR7IF_FILTER_Y_MEDIAN : int
    {
        /// <summary>
        /// Uses the same numbering as the X median filter: OFF is 1, otherwise the window size.
        /// </summary>
        OFF = 1,
        N3 = 3,
        N5 = 5,
        N7 = 7,
        N9 = 9
    }

    // エンコーダ逓倍
    internal enum SR7IF_ENCODER_TYPE : int
    {
        E_1_1 = 0,
        E_2_1 = 1,
        E_2_2 = 2,
        E_2_4 = 3
    }

    // 発光モード
    internal enum SR7IF_LIGHT_CONTROL : int
    {
        AUTO = 0,
        MAN = 1
    }

    // ーク感度  標準・高感度 高速
    internal enum SR7IF_PEAK_SENSITIVITY : int
    {
        N_1 = 1,
        N_2 = 2,
        N_3 = 3,
        N_4 = 4,
        N_5 = 5
    }

    // ーク選択
    internal enum SR7IF_PEAK_SELECT : int
    {
        STANDARD = 0,
        NEAR = 1,
        FAR = 2,
        BE_NULL = 3,
        CONTINUE = 4,
        GLUE = 5
    }

    // サイクリックパターン
    internal enum SR7IF_CYCLICAL_PATTERN : int
    {
        CLOSE = 0,
        OPEN = 1
    }

    // バッチ処理
    internal enum SR7IF_BATCH_ON_OFF : int
    {
        OFF = 0,
        ON = 1
    }

    /// <summary>
    /// The codes are not listed in ascending order (SENSITIVITY 0x105 comes after HEIGHT_Z 0x112),
    /// so code that walks them cannot assume sorted values.
    /// </summary>
    internal enum SR7IF_SETTING_ITEM : int
    {
        TRIG_MODE = 0x01,
        SAMPLED_CYCLE = 0x02,
        BATCH_ON_OFF = 0x03,
        ENCODER_INPUTMODE = 0x07,
        REFINING_POINTS = 0x09,
        BATCH_POINT = 0x0A,
        ENCODER_TYPE = 0x0B,
        CYCLICAL_PATTERN = 0x10,
        DISTANCE_3DSHOW = 0x14,
        BATCH_OUTPUT = 0x21,
        Z_MEASURING_RANGE = 0x103,
        Binning = 0x104,
        OFFSET_HEIGHT_Z = 0x107,
        HEIGHT_Z = 0x112,
        SENSITIVITY = 0x105,
        EXP_TIME = 0x106,
        LIGHT_CONTROL = 0x10B,
        LIGHT_MAX = 0x10C,
        LIGHT_MIN = 0x10D,
        COUNT_INVALIDDATA_INTERPOLATE_POINT = 0x10E,
        PEAK_SENSITIVITY = 0x10F,
        PEAK_SELECT = 0x111,
        X_SAMPLING = 0x202,
        FILTER_X_MEDIAN = 0x20A,
        FILTER_X_SMOOTH = 0x20B,
        FILTER_Y_MEDIAN = 0x20C,
        FILTER_Y_SMOOTH = 0x20D,
        CHANGE_3D_25D = 0x3000,
        X_PIXEL = 0x3001,
        X_PITCH = 0x3002
    }

    /// <summary>
    /// Marshalled as a fixed four-byte inline array, so abyIpAddress must hold exactly four bytes,
    /// one per IPv4 octet.
    /// </summary>
    public struct SR7IF_ETHERNET_CONFIG
    {
        // コントローラのIPアドレス
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] abyIpAddress;
    }

    /// <summary>
    /// Values 0 to 3 match SR7IF_ENCODER_TYPE E_1_1 to E_2_4 in order.
    /// </summary>
    public enum EncoderTypeEnum
    {
        [Core.Utilities.TranslaterDescription("Camera3D.Sszn.EncoderType.OneOneIncrementing")]
        OneOneIncrementing = 0,
        [Core.Utilities.TranslaterDescription("Camera3D.Sszn.EncoderType.TwoOneIncrementing")]
        TwoOneIncrementing = 1,
        [Core.Utilities.TranslaterDescription("Camera3D.Sszn.EncoderType.TwoTwoIncrementing")]
        TwoTwoIncrementing = 2,
        [Core.Utilities.TranslaterDescription("Camera3D.Sszn.EncoderType.TowFourIncrementing")]
        TowFourIncrementing = 3,
    }

    /// <summary>
    /// Holds the height and width of a scan grid with the X and Y spacing of its points; BATCH_INFO
    /// holds the same four values after a version number.
    /// </summary>
    public struct PointCloudHead
    {
        public int _height;
        public int _width;
        public double _xInterval;
        public double _yInterval;
    }


    public struct BATCH_INFO
    {
        public uint version;
        public int width;
        public int height;
        public double xInterval;
        public double yInterval;
    }


    /// <summary>
    /// Ordinals run from 0 to 11 in rising exposure order, and the attribute holds the time shown
    /// to the user. The steps are not uniform, for example 2400 then 4900 μs.
    /// </summary>
    public enum SsznExposureEnum
    {
        [Core.Utilities.TranslaterDescription("10μs"),]
        sszn10us,
        [Core.Utilities.TranslaterDescription("15μs")]
        sszn15us,
        [Core.Utilities.TranslaterDescription("30μs")]
        sszn30us,
        [Core.Utilities.TranslaterDescription("60μs")]
        sszn60us,
        [Core.Utilities.TranslaterDescription("120μs")]
        sszn120us,
        [Core.Utilities.TranslaterDescription("240μs")]
        sszn240us,
        [Core.Utilities.TranslaterDescription("480μs")]
        sszn480us,
        [Core.Utilities.TranslaterDescription("960μs")]
        sszn960us,
        [Core.Utilities.TranslaterDescription("1920μs")]
        sszn1920us,
        [Core.Utilities.TranslaterDescription("2400μs")]
        sszn2400us,
        [Core.Utilities.TranslaterDescription("4900μs")]
        sszn4900us,
        [Core.Utilities.TranslaterDescription("9800μs")]
        sszn9800us,
    }

    public enum SsznImageTypeEnum
    {
        [Core.Utilities.TranslaterDescription("Camera3D.Height_Intensity")]
        Height_Intensity,
        [Core.Utilities.TranslaterDescription("Camera3D.Height")]
        Height,
    }

    public enum SsznTriggerModeEnum
    {
        [Core.Utilities.TranslaterDescription("Camera3D.Sszn.TriggerMode.Continues")]
        Continues,
        [Core.Utilities.TranslaterDescription("Camera3D.Sszn.TriggerMode.External")]
        External,
        [Core.Utilities.TranslaterDescription("Camera3D.Sszn.TriggerMode.Encoder")]
        Encoder,
    }


    public enum SHOW_COLOR_MAP
    {
        GRAY = 0,
        SSZN_COLOR = 1,
        RRAINTABLE = 2,
        IRON = 3
    }

    /// <summary>
    /// Native code calls these delegates. Any delegate handed to it must stay referenced from
    /// managed code while the native side may still call it, or the garbage collector can reclaim
    /// it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SR7IF_BatchOneTimeCallBack(IntPtr info, IntPtr DataObj);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void TcpConnectFunc(int dwDeviceId, int cmd);
}
