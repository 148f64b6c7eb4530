/*
 * Defines the enums, the filter callback delegate and the sequential, 8-byte-packed structs
 * exchanged with the native data-code decoder. BradadexDcConfigParam chooses code types, polarity,
 * decode count, decoder capacity, timeout, module-count and version ranges, and the grading
 * standards with one item mask per standard. It also carries a result filter callback and the
 * presentation mode. The internal process parameter passes image and ROI pointers. The internal
 * result returns a count plus a pointer to BradadexDcCodeInfo entries, each holding pointers to
 * DPM, ISO 15415 and SEMI grade blocks. The public Ex twins hold the same slots as managed
 * strings, lists and by-value grade structs.
 */
using BelreTra.Common.Params;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelreTra.Recognition.DataCode.Params
{
    /// <summary>
    /// Bit flags combined into BradadexDcConfigParam.quality; DISABLE is 0, the value with no
    /// standard bit set, and DPM | ISO15415 = 1 | 2 = 3 selects both standards.
    /// </summary>
    public enum EMVPDataCodeQuality
    {
        BRADADEX_DC_QE_TYPE_DISABLE = 0,  // 关闭质量测试          
        BRADADEX_DC_QE_TYPE_DPM = (1 << 0),  // DPM标准验证            
        BRADADEX_DC_QE_TYPE_ISO15415 = (1 << 1),  // ISO15415标准验证       
        BRADADEX_DC_QE_TYPE_SEMI = (1 << 2)   // SEMI标准验证        
    };
    /// <summary>
    /// Bit flags combined into BradadexDcConfigParam.codeType; BRADADEX_DM | BRADADEX_QR is 3.
    /// </summary>
    public enum EBradadexDataCodeType
    {
        BRADADEX_DM = (1 << 0),        
        BRADADEX_QR = (1 << 1),        
        BRADADEX_VC = (1 << 2),        
        BRADADEX_MQR = (1 << 3),        
        BRADADEX_PDF417 = (1 << 4),       
        BRADADEX_QR_M1 = (1 << 5),       
        /// <summary>
        /// The highest member is 64, so all seven together give 127.
        /// </summary>
        BRADADEX_DM_OLD = (1 << 6)         
    };

    /// <summary>
    /// Twelve single-bit flags over bits 0 to 11, giving 4095 when all are set; bit n maps to the
    /// (n + 1)th field after total in BradadexQeItemsDPM, so UEC, which is bit 8, maps to uec.
    /// </summary>
    public enum EBradadexDataCodeItemDPM
    {
        BRADADEX_DC_QE_ITEM_DPM_CC = (1 << 0),		//符号对比度
        BRADADEX_DC_QE_ITEM_DPM_CM = (1 << 1),		//单元调制
        BRADADEX_DC_QE_ITEM_DPM_RM = (1 << 2),         //最小反射率
        BRADADEX_DC_QE_ITEM_DPM_FPD = (1 << 3), //定形图样缺陷
        BRADADEX_DC_QE_ITEM_DPM_AN = (1 << 4),
        BRADADEX_DC_QE_ITEM_DPM_GN = (1 << 5),
        BRADADEX_DC_QE_ITEM_DPM_PGH = (1 << 6),
        BRADADEX_DC_QE_ITEM_DPM_PGV = (1 << 7),
        BRADADEX_DC_QE_ITEM_DPM_UEC = (1 << 8),
        BRADADEX_DC_QE_ITEM_DPM_DEC = (1 << 9),
        BRADADEX_DC_QE_ITEM_DPM_FID = (1 << 10),
        BRADADEX_DC_QE_ITEM_DPM_VID = (1 << 11),
    };

    /// <summary>
    /// Uses the same twelve bit positions as the DPM items, with bits 0 and 1 naming SC and MOD;
    /// BradadexQeItemsISO15415 lists its fields in this bit order after total.
    /// </summary>
    public enum EBradadexDataCodeItemISO
    {
        BRADADEX_DC_QE_ITEM_ISO15415_SC = (1 << 0),		//符号对比度
        BRADADEX_DC_QE_ITEM_ISO15415_MOD = (1 << 1),	//调制偏移
        BRADADEX_DC_QE_ITEM_ISO15415_RM = (1 << 2),		//反射损失
        BRADADEX_DC_QE_ITEM_ISO15415_FPD = (1 << 3),	//定形图样缺陷
        BRADADEX_DC_QE_ITEM_ISO15415_AN = (1 << 4),
        BRADADEX_DC_QE_ITEM_ISO15415_GN = (1 << 5),
        BRADADEX_DC_QE_ITEM_ISO15415_PGH = (1 << 6),
        BRADADEX_DC_QE_ITEM_ISO15415_PGV = (1 << 7),
        BRADADEX_DC_QE_ITEM_ISO15415_UEC = (1 << 8),
        BRADADEX_DC_QE_ITEM_ISO15415_DEC = (1 << 9),
        BRADADEX_DC_QE_ITEM_ISO15415_FID = (1 << 10),
        BRADADEX_DC_QE_ITEM_ISO15415_VID = (1 << 11),
    };

    /// <summary>
    /// Bit flags for qualityItemsSEMI; the bit order differs from the field order in
    /// BradadexQeItemsSEMI.
    /// </summary>
    public enum EBradadexDataCodeItemSEMI
    {
        BRADADEX_DC_QE_ITEM_SEMI_SC = (1 << 0),    /*符号对比度           */
        /// <summary>
        /// SNR is bit 1, value 2, yet snr is the fifth item after total in BradadexQeItemsSEMI, so
        /// map these flags to fields by name; all eleven flags together give 2047.
        /// </summary>
        BRADADEX_DC_QE_ITEM_SEMI_SNR = (1 << 1),    /*信噪比               */
        BRADADEX_DC_QE_ITEM_SEMI_HMG = (1 << 2),    /*水平调制增益         */
        BRADADEX_DC_QE_ITEM_SEMI_FPD = (1 << 3),    /*定型图样缺陷         */
        BRADADEX_DC_QE_ITEM_SEMI_VMG = (1 << 4),    /*垂直调制增益         */
        BRADADEX_DC_QE_ITEM_SEMI_DMCW = (1 << 5),   /*标称模块宽度         */
        BRADADEX_DC_QE_ITEM_SEMI_DMCH = (1 << 6),   /*标称模块高度         */
        BRADADEX_DC_QE_ITEM_SEMI_CD = (1 << 7),    /*单元失焦度           */
        BRADADEX_DC_QE_ITEM_SEMI_UEC = (1 << 8),    /*未使用错误修正       */
        BRADADEX_DC_QE_ITEM_SEMI_HMM = (1 << 9),    /*水平调制偏移         */
        BRADADEX_DC_QE_ITEM_SEMI_VMM = (1 << 10),   /*垂直调制偏移         */
    };
    /// <summary>
    /// total, twelve named items and three reserved items make sixteen BradadexQeItem values, the
    /// same count as BradadexQeItemsISO15415.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexQeItemsDPM
    {
        public BradadexQeItem total;
        public BradadexQeItem cc;
        public BradadexQeItem cm;
        public BradadexQeItem rm;
        public BradadexQeItem fpd;
        public BradadexQeItem an;
        public BradadexQeItem gn;
        public BradadexQeItem pgh;
        public BradadexQeItem pgv;
        public BradadexQeItem uec;
        public BradadexQeItem dec;
        public BradadexQeItem fid;
        public BradadexQeItem vid;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public BradadexQeItem[] reserved;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexQeItemsISO15415
    {
        public BradadexQeItem total;
        public BradadexQeItem sc;
        public BradadexQeItem mod;
        public BradadexQeItem rm;
        public BradadexQeItem fpd;
        public BradadexQeItem an;
        public BradadexQeItem gn;
        public BradadexQeItem pgh;
        public BradadexQeItem pgv;
        public BradadexQeItem uec;
        public BradadexQeItem dec;
        public BradadexQeItem fid;
        public BradadexQeItem vid;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public BradadexQeItem[] reserved;
    }
    /// <summary>
    /// Its padding is 4 Int32 values, not BradadexQeItem like the DPM and ISO structs, so its size
    /// differs from theirs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexQeItemsSEMI
    {
        public BradadexQeItem total; 
        public BradadexQeItem sc;
        public BradadexQeItem hmg;
        public BradadexQeItem vmg;
        public BradadexQeItem fpd;
        public BradadexQeItem snr;
        public BradadexQeItem dmcw;
        public BradadexQeItem dmch;
        public BradadexQeItem cd;
        public BradadexQeItem uec;
        public BradadexQeItem hmm;
        public BradadexQeItem vmm;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Int32[] reserved;
    }

    /// <summary>
    /// Uses the same values 0, 1 and 2 as the barcode EBcPolarType; the config and the result store
    /// polarity as Int32, so convert by cast.
    /// </summary>
    public enum EBradadexDataCodePolar
    {
        BRADADEX_DC_POLAR_ANY = 0,			//条码颜色不确定
        BRADADEX_DC_POLAR_DARK_ON_LIGHT,	//深色码浅色底
        BRADADEX_DC_POLAR_LIGHT_ON_DARK		//深色底浅色码
    };

    /// <summary>
    /// Values are 1, 2 and 4, with no zero member, so a zero-filled config holds none of them in
    /// presentationMode.
    /// </summary>
    public enum EBradadexDataCodePresentationMode
    {
        BRADADEX_STANDARD = 1,		//标准模式
        BRADADEX_DOTMATRIX = 2,		//点阵模式
        BRADADEX_CONTOUR = 4,		//轮廓模式
    }; //为码的表现模式,注意该模式在DM码识别的时候有效

    public enum EBradadexOverFlowType
    {
        BRADADEX_OVER_FLOW_BOUNDED = 0,
        BRADADEX_OVER_FLOW_WRAP,
        BRADADEX_OVER_FLOW_SHIFT,
        BRADADEX_OVER_FLOW_ABSOLUTE
    };

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexDcChannelParam
    {
        public int imgWidth;
        public int imgHeight;
    }
    /// <summary>
    /// Both fields are raw addresses, so what they point to must stay in place while native code
    /// may read it, and the reserved array must hold exactly 28 values.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct BradadexDcProcessParam
    {
        public IntPtr image;		//待设置的图像
        public IntPtr roi;			//设置的ROI
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)] public Int32[] reserved;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexDcProcessParamEx
    {
        public BradadexImage image;		//待设置的图像
        public BradadexMaskRoiEx roi;			//设置的ROI
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)] public Int32[] reserved;
    }

    /// <summary>
    /// Unlike the barcode result, no reserved padding follows the count and pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct BradadexDcProcessResult
    {
        public Int32 nDataCode;
        /// <summary>
        /// Start of a contiguous native array; entry i lies at pDataCode + i *
        /// Marshal.SizeOf&lt;BradadexDcCodeInfo&gt;().
        /// </summary>
        public IntPtr pDataCode;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexDcProcessResultEx
    {
        public Int32 nDataCode;
        /// <summary>
        /// A managed list takes the place of the pointer; nDataCode stays a separate field that
        /// this struct does not tie to the list's Count.
        /// </summary>
        public List<BradadexDcCodeInfoEx> pDataCode;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct BradadexDcCodeInfo
    {
        /// <summary>
        /// Raw pointer paired with dataLen; the Ex form holds this slot as a managed string.
        /// </summary>
        public IntPtr pData;
        public Int32 dataLen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public BradadexPoint[] pPointPos;
        public Int32 quality;
        public Int32 type;
        public float angle;
        /// <summary>
        /// One pointer per grading standard, readable as BradadexQeItemsDPM,
        /// BradadexQeItemsISO15415 and BradadexQeItemsSEMI; the Ex form holds those structs by
        /// value.
        /// </summary>
        public IntPtr dpmQE;
        public IntPtr iso15415QE;
        public IntPtr semiQE;
        public Int32 signPolarity;
        public Int32 version;
        public Int32 signMirror;
        public float edgeContrast;
        public float ppm;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public int[] reserved;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexDcCodeInfoEx
    {
        public string pData;
        public Int32 dataLen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public BradadexPoint[] pPointPos;
        public Int32 quality;
        public Int32 type;
        public float angle;
        /// <summary>
        /// Held by value, so every entry carries all three grade blocks whichever standards the
        /// quality field requested.
        /// </summary>
        public BradadexQeItemsDPM dpmQE;
        public BradadexQeItemsISO15415 iso15415QE;
        public BradadexQeItemsSEMI semiQE;
        public Int32 signPolarity;
        public Int32 version;
        public Int32 signMirror;
        public float edgeContrast;
        public float ppm;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public int[] reserved;
    }

    /// <summary>
    /// Unlike the barcode filter, the point and userData are passed by reference, so the callee can
    /// write a point back and replace the userData pointer.
    /// </summary>
    public delegate Int32 bradadexDcResFilter(IntPtr pData, Int32 length, Int32 codeType, ref BradadexPoint2D32f outputPoint, ref IntPtr userData);//pData:码值,length:码长度,codeType:码的类型


    #region BradadexDcConfigParam 数据码识别配置参数
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexDcConfigParam
    {
        /// <summary>
        /// For example, DM | PDF417 = 1 | 16 = 17 decodes both code types.
        /// </summary>
        public Int32 codeType;		//数据码类型，类型同EBradadexDataCodeType定义
        public Int32 signPolarity;	//码颜色信息,具体信息见EBradadexDataCodePolar定义
        public Int32 decodeNum;		//识别码个数设置
        public Int32 decoderCapacity; //解码模式,EBradadexDecodeMode
        public Int32 timeOut;			//解码的时间限制，单位ms.
        public Int32 codeMinWidth;           //最小码的模块数
        public Int32 codeMaxWidth;           //最大码的模块数
        
        public Int32 versionMinQR;
        public Int32 versionMaxQR;
        public Int32 versionMinDM;
        public Int32 versionMaxDM;
        public Int32 versionMinVC;
        public Int32 versionMaxVC;
        public Int32 minSclIdx;
        public Int32 maxSclIdx;

        /// <summary>
        /// Takes EMVPDataCodeQuality bits, and each item mask below pairs with one standard; for
        /// example, quality = 2 (ISO15415) with qualityItemsISO = 3 asks for SC and MOD.
        /// </summary>
        public Int32 quality;		//码的等级设置,数据码质量类型,EMVPDataCodeQuality定义
        public Int32 qualityItemsDPM;		//DPM质量类型
        public Int32 qualityItemsISO;		//ISO15415质量类型
        public Int32 qualityItemsSEMI;		//SEMI质量类型

        /// <summary>
        /// Marshaled as a native function pointer, so keep the delegate instance referenced while
        /// native code may call it; otherwise the garbage collector can reclaim it.
        /// </summary>
        public bradadexDcResFilter callBackFunc;
        public IntPtr userData;
        /// <summary>
        /// Typed Int32, so assign EBradadexDataCodePresentationMode values by cast; for example,
        /// BRADADEX_CONTOUR is 4.
        /// </summary>
        public Int32 presentationMode;		//码的解码模式 EBradadexDataCodePresentationMode
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public Int32[] reserved;

    };
    #endregion
}
