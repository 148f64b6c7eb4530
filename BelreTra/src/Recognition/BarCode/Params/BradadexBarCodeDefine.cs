/*
 * Defines the enums, the filter callback delegate and the sequential, 8-byte-packed structs
 * exchanged with the native barcode decoder. BradadexBcConfigParam chooses the symbologies to
 * decode, element and symbol size limits, code counts, decode mode, ISO 15416 grading items, sort
 * order, polarity and an optional result filter. The internal process parameter passes image and
 * ROI pointers. The internal result returns a count plus a pointer to BradadexBcCodeInfo entries,
 * whose decoded data and grade block are themselves pointers. The public Ex twins hold the same
 * slots as managed strings, lists and by-value structs, and reserved Int32 arrays pad each struct.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BelreTra.Common.Params;

namespace BelreTra.Recognition.BarCode.Params
{
    /// <summary>
    /// Bit flags: several types can be combined with OR into BradadexBcConfigParam.codeType. Bit 12 is
    /// not used, so GS1 Code128 is 1 &lt;&lt; 13, which is 8192.
    /// </summary>
    public enum ECoderType
    {
        /// <summary>
        /// Each member is a single bit, so EAN13 | CODE128 = 1 | 2 = 3 selects both, and all
        /// nineteen members together give 0xFEFFF.
        /// </summary>
        BRADADEX_EAN13_CODE = (1 << 0),
        BRADADEX_CODE128_CODE = (1 << 1),
        BRADADEX_CODE128A_CODE = (1 << 2),
        BRADADEX_CODE128B_CODE = (1 << 3),
        BRADADEX_CODE128C_CODE = (1 << 4),
        BRADADEX_CODE39_CODE = (1 << 5),
        BRADADEX_EAN8_CODE = (1 << 6),
        BRADADEX_UPCA_CODE = (1 << 7),
        BRADADEX_UPCE_CODE = (1 << 8),
        BRADADEX_CODE93_CODE = (1 << 9),
        BRADADEX_ITF25_CODE = (1 << 10),
        BRADADEX_CODABAR_CODE = (1 << 11),
        BRADADEX_GS1_CODE128_CODE = (1 << 13),
        BRADADEX_INDUSTRIAL25_CODE = (1 << 14),
        BRADADEX_STANDARD25_CODE = (1 << 15),
        BRADADEX_CHINAPOST_CODE = (1 << 16),
        BRADADEX_CODE11_CODE = (1 << 17),
        BRADADEX_MSI_CODE = (1 << 18),
        BRADADEX_MATRIX2OF5_CODE = (1 << 19)
    };
    /// <summary>
    /// Seven single-bit flags over bits 0 to 6, so requesting every item gives 127; each bit
    /// matches the field at the same position after total in BradadexQeItemsISO15416.
    /// </summary>
    public enum EBcQualityItemType
    {
        BRADADEX_BC_QE_ITEM_ISO15416_DEC = (1 << 0),
        BRADADEX_BC_QE_ITEM_ISO15416_SC = (1 << 1),
        BRADADEX_BC_QE_ITEM_ISO15416_DCD = (1 << 2),
        BRADADEX_BC_QE_ITEM_ISO15416_MINE = (1 << 3),		//条空余量
        BRADADEX_BC_QE_ITEM_ISO15416_MOD = (1 << 4),
        BRADADEX_BC_QE_ITEM_ISO15416_MINR = (1 << 5),     //最小反射率
        BRADADEX_BC_QE_ITEM_ISO15416_DEF = (1 << 6)//缺陷度，global only
    };

    public enum EBcPolarType
    {
        BRADADEX_BC_POLAR_ANY = 0,
        BRADADEX_BC_POLAR_DARK_ON_LIGHT,
        BRADADEX_BC_POLAR_LIGHT_ON_DARK
    };
    public enum ECoderCapacityType
    {
        BRADADEX_EFFECT_MODE = 0,
        BRADADEX_FAST_MODE,
        BRADADEX_MAXIMUM_MODE
    };

    public enum EBcSortType
    {
        BRADADEX_BC_SORT_SCORE = 0,      //按得分排序解码出的条码信息
        BRADADEX_BC_SORT_X,				//按条码的X坐标排序解码出的条码信息
        BRADADEX_BC_SORT_Y,			    //按条码的Y坐标排序解码出的条码信息
    };


    public enum ESegmentationType
    {
        BRADADEX_LOCAL_SEGMENTATION = 0,
        BRADADEX_GLOBAL_SEGMENTATION,
    };

    /// <summary>
    /// Starts at 1, so a zero-filled BradadexBcConfigParam holds no member of this enum in
    /// presentationMode.
    /// </summary>
    public enum EPresentationMode
    {
        BRADADEX_BC_STANDARD = 1,
        BRADADEX_BC_DOTBARCODE = 2
    };

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexBcChannelParam
    {
        public int imgWidth;
        public int imgHeight;
    }

    /// <summary>
    /// Both fields are raw addresses, so whatever they point to must stay at a fixed location for
    /// as long as native code may read it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct BradadexBcProcessParam
    {
        /// <summary>
        /// Points to an BradadexImage struct in native or pinned memory.
        /// </summary>
        public IntPtr img;      //输入图像，BradadexImage结构体指针
        public IntPtr roi;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public int[] reserved;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexBcProcessParamEx
    {
        public BradadexImage img;      //输入图像
        public BradadexMaskRoiEx maskRoi;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public int[] reserved;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct BradadexBcProcessResult
    {
        /// <summary>
        /// Count of entries at pBarCode; read exactly nBarCode BradadexBcCodeInfo structs from it, and
        /// none when it is zero.
        /// </summary>
        public Int32 nBarCode;
        /// <summary>
        /// Start of a contiguous native array: entry i lies at pBarCode + i *
        /// Marshal.SizeOf&lt;BradadexBcCodeInfo&gt;(), so with nBarCode = 3 the last entry sits two
        /// struct sizes past the start.
        /// </summary>
        public IntPtr pBarCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
        public int[] reserved;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexBcProcessResultEx
    {
        public Int32 nBarCode;
        /// <summary>
        /// A managed list takes the place of the pointer; nBarCode stays a separate field that this
        /// struct does not tie to the list's Count.
        /// </summary>
        public List<BradadexBcCodeInfoEx> pBarCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
        public int[] reserved;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct BradadexBcCodeInfo
    {
        public Int32 type;
        /// <summary>
        /// Raw pointer paired with len; the Ex form keeps this slot as a managed string.
        /// </summary>
        public IntPtr code;
        public Int32 len;
        /// <summary>
        /// Exactly four BradadexPoint values are stored inline, so the array must have length 4
        /// when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public BradadexPoint[] pts;
        /// <summary>
        /// Pointer to an BradadexQeItemsISO15416; it is read only when grading was requested.
        /// </summary>
        public IntPtr iso15416QE;
        public float ppm;
        public float symbolIntegrity;
        public float edgeContrast;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public int[] reserved;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexBcCodeInfoEx
    {
        public Int32 type;
        public string  code;
        public Int32 len;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public BradadexPoint[] pts;
        /// <summary>
        /// Held by value where the native form has a pointer, so there is no null case; its values
        /// only matter when the config requested ISO 15416 items.
        /// </summary>
        public BradadexQeItemsISO15416 iso15416QE;
        public float ppm;
        public float symbolIntegrity;
        public float edgeContrast;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public int[] reserved;
    }
    public delegate Int32 bradadexBcResFilter(IntPtr code, Int32 len, Int32 codeType, IntPtr userData);

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexBcConfigParam
    {
        /// <summary>
        /// For example, EAN13 | CODE39 = 1 | 32 = 33 enables those two symbologies.
        /// </summary>
        public Int32 codeType;          // ECoderType
        public Int32 elemMinWidth;      // > 0
        public Int32 elemMaxWidth;      // > 0
        public Int32 numScanlines;      // Number of Scanlines used during 1D decoding
        public Int32 checkSumITF25;     // interleaved 2 of 5 checksum 
        public Int32 checkSumCode39;    // Code 39 checksum 
        public Int32 sizeMinHeight;     // Code minimum height
        public Int32 sizeMinWidth;      
        public Int32 sizeMaxWidth;      
        public Int32 sizeMaxHeight;  
        /// <summary>
        /// Marshaled as a native function pointer, so the delegate instance must stay referenced
        /// from managed code for as long as native code may call it, or the garbage collector can
        /// reclaim it.
        /// </summary>
        public bradadexBcResFilter callBackFunc;
        public IntPtr userData;
        public Int32 codeNum; //1-30
        public Int32 max1DCodeNum; //1-30
        public ECoderCapacityType decodeMode;
        /// <summary>
        /// Combination of EBcQualityItemType flags; 0 requests no items.
        /// </summary>
        public EBcQualityItemType qualityItemsISO15416;
        public EBcSortType sortMode;
        public EBcPolarType signPolarity;
        /// <summary>
        /// Typed Int32, not EPresentationMode, so values are assigned by cast; for example,
        /// (int)EPresentationMode.BRADADEX_BC_DOTBARCODE gives 2.
        /// </summary>
        public Int32 presentationMode; //EPresentationMode
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public int[] reserved;
    }

    /// <summary>
    /// total comes first, then one item per EBcQualityItemType flag in bit order, followed by eight
    /// reserved items; for example, mod is bit 4 and the fifth item after total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexQeItemsISO15416
    {
        public BradadexQeItem total;
        public BradadexQeItem dec;
        public BradadexQeItem sc;
        public BradadexQeItem dcd;
        public BradadexQeItem mine;
        public BradadexQeItem mod;
        public BradadexQeItem minr;
        public BradadexQeItem def;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public BradadexQeItem[] reserved;
    };
}
