/*
 * Holds the OCR tool's interop records: detection mode and device codes, a large configuration
 * with model buffers and segmentation limits, channel size, per-result character info, debug
 * input, and two region holders. The configuration reaches the detection and recognition model
 * data through IntPtr fields, each followed by its modelLen int, and character results hold their
 * text in a fixed 1024-element inline buffer with the region and image beside it.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.OCR.Params
{
    /// <summary>
    /// INPUT_MODE 0, NORMAL_MODE 1 and DL_MODE 2 are plain ordinals, not bits.
    /// </summary>
    public enum BradadexOCRDetModeFlag
    {
        BRADADEX_OCR_DET_INPUT_MODE = 0,
        BRADADEX_OCR_DET_NORMAL_MODE = 1,
        BRADADEX_OCR_DET_DL_MODE = 2
    }
    public enum BradadexOCRDevices
    {
        BRADADEX_OCR_INTER_CPU = 0,
        BRADADEX_OCR_INTER_GPU = 1,
        BRADADEX_OCR_NVIDIA_GPU = 2,
        BRADADEX_OCR_MYRIAD = 3
    }



    public struct BradadexOCRConfigParam
    {
        /// <summary>
        /// The constant takes no space in the layout and is not what sizes gpuId, whose SizeConst
        /// is the literal 16, so changing it alone does not resize gpuId.
        /// </summary>
        private const int BRADADEX_OCR_GPU_MAX_NUM = 16;

        public BradadexOCRRecModeFlag recFlag;
        public BradadexOCRDetModeFlag detFlag;                 /*<注释：字符检测的算法模式>*/

        /// <summary>
        /// recFlag and detFlag fill 8 bytes, so this pointer starts at offset 8; in 64-bit the int
        /// after it is followed by 4 bytes of padding before modelTextRecData at offset 24.
        /// </summary>
        public IntPtr modelTextDetData;
        public int modelLenTextDet;
        public IntPtr modelTextRecData;
        public int modelLenTextRec;

        public int detNmsThreshold;
        public int acceptDetThreshold;
        public int acceptRecThreshold;
        public int segmentMode;                          /*<注释：输入待识别字符的亮暗极性>*/
        public int segmentPolarity;                      /*<注释：输入待识别字符的亮暗极性>*/
        public int segmentWidthType;                                       /*<注释：输入待识别字符的形状>*/
        public int minConstrast;                         /*<注释：输入待识别字符‘笔画’与背景对比度，以此来区分字符与噪声>*/
        public int eliminateBorderBlob;                  /*<注释：是否消除在图像边框的字符，1是剔除，0是不剔除，参数为int*/
        public int minWidth;                             /*<注释：最小字符宽度，输入> */
        public int maxWidth;                             /*<注释：最大字符宽度，输入> */
        public int minHeight;                            /*<注释：最小字符像素高度，输入> */
        public int maxHeight;                            /*<注释：最大字符像素高度，输入> */
        public int insertSpace;                          /*<注释：是否插入空格，1是插入，0是不插入，参数为int*/
        public int noiseFliter;                          /*<注释：是否过滤噪点，1是过滤，0是不过滤，参数为int*/
        public int angleRange;                           /*<注释：文本识别相对检测框可接受的旋转角度 (0-90)度>*/
        public int skewRange;                            /*<注释：文本识别相对检测框可接受的倾斜角度 (0-90)度>*/
        /// <summary>
        /// Modes are bits that combine by OR: left-right plus 0-degree merging is 1 | 4 = 5, and
        /// 255 sets all eight low bits, a superset of the six named modes (1 + 2 + 4 + 8 + 16 + 32
        /// = 63).
        /// </summary>
        public int fragMergeMode;                        /*<注释：文本碎片融合模式，用数值0~255表示0-无融合，1-左右融合，2-上下融合，4- 0度融合，    8-180度融合，16-90度融合，32-270度融合, 考虑应用场景允许使用1|2|4|8|16|32组合，如果设置成255则表示使用所有融合模式>*/
        public int isHaveOverlap;                        /*<注释：是否重叠，当文字重叠时为1，否则为0>*/
        public int minCharSize;                          /*<注释：文字框的最小长度，过小的文字块过滤掉>*/
        public int maxCharSize;                          /*<注释：文字框的最大长度，过大的文字块过滤掉>*/
        public int minStrokeWid;                         /*<注释：最小笔画宽度>*/
        public int maxStrokeWid;                         /*<注释：最大笔画宽度>*/
        public BradadexOCRDevices device;                                           /*<注释：device>*/
        public int slidOverlapVerPercent;                /*<注释：车牌的上下相邻的两个框重叠区域占框高的比例>*/
        public int slidOverlapHorPercent;                /*<注释：车牌的左右相邻的两个框重叠区域占框宽的比例>*/
        public int slidVerStep;                          /*<注释：分割框的上下移动步长>*/
        public int slidHorStep;                          /*<注释：点阵字符的左右移动步长>*/
        public int lrRecOffsetPercent;                   /*<注释：最终检测框的左右各拓宽占宽的比例>*/
        public int tbRecOffsetPercent;                   /*<注释：最终检测框的上下各拓宽占高的比例>*/

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] gpuId;                              /*<注释：当device为NVIDIA_GPU时有效 长度16>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] reserved;                            /*<注释：保留字节，数组长度16>*/
    }

    /// <summary>
    /// Three ints plus 29 reserved make 32 ints, 128 bytes.
    /// </summary>
    public struct BradadexOCRChannelParam
    {
        public int imgWidth;                                   /*<注释：输入图像的宽>*/
        public int imgHeight;                                  /*<注释：输入图像的高>*/
        public int imgChannel;                                 /*<注释：输入图像的通道>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
        public int[] reserved;                                 /*<注释：保留字节>*/
    }

    public struct BradadexOCRCharInfo
    {
        /// <summary>
        /// contents is a fixed inline array of 1024 elements, so longer text cannot fit, and a
        /// shorter managed array fails to marshal.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public char[] contents;                          /*<注释：识别出的结果>*/
        public int score;                                /*<注释：识别结果的分数>*/
        public BradadexOCRGraphBase charRect;                                       /*<注释：检测到的文字框的坐标feng范围是-254至254>*/
        /// <summary>
        /// img is embedded by value, so the size of BradadexImageStruct is part of this record's
        /// layout.
        /// </summary>
        public BradadexImageStruct img;                            /*<注释：原始回归图像>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
        public int[] reserved;                                 /*<注释：保留字节>*/
    }

    public struct BradadexOCRDebugParam
    {
        /// <summary>
        /// One pointer and 31 ints: 136 bytes in 64-bit after trailing padding, 128 in 32-bit.
        /// </summary>
        public IntPtr imgBin;                            /*<注释：上次识别时已经分割出来的图像，现在做可视化作用>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public int[] reserved;                            /*<注释：保留字节，数组长度31>*/
    }

    /// <summary>
    /// graph is untyped, so the layout it points to has to be chosen from type before reading.
    /// </summary>
    public struct BradadexOCRGraphBase
    {
        public int type;                                 /*<注释：区域的类型，比如rect2，line（未使用）,circle（未使用）,ellipse（未使用）>*/
        public IntPtr graph;                              /*<注释：指向每种区域的结构体，比如rect2的类型就是MvpRectangle2>*/
    }

    /// <summary>
    /// Same role as BradadexOCRGraphBase but holds the rectangle by value, so only rect2 regions
    /// fit.
    /// </summary>
    public struct BradadexOCRGraphBase2
    {
        public int type;                                 /*<注释：区域的类型，比如rect2，line（未使用）,circle（未使用）,ellipse（未使用）>*/
        public BradadexRectangle2 graph;                         /*<注释：指向每种区域的结构体，比如rect2的类型就是MvpRectangle2>*/
    }

}
