/*
 * Holds three groups of code: name wrappers for commands and for integer, string, float and enum
 * parameters, each keeping a name and a custom flag; a wrapper over VideoRender.dll that copies an
 * open descriptor and a three-plane frame descriptor into unmanaged memory; and RGBFactory, which
 * turns raw camera frames into BGR24 or Mono8 through ImageConvert.dll. A Render must be opened
 * before Show draws anything, and Close or Dispose releases the native handle it keeps between
 * calls. RGBFactory keeps no state. Its byte-array and string overloads copy or parse their input
 * and then pass it to the pointer overloads. Those make the native call and turn error codes 1 to
 * 4 into MyException when Catcher.bThrowExcption is set.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using CLIDelegate;





namespace ThridLibray
{
    /// <summary>
    /// Visible false 的命令类
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class CommandName :ICommandName
    {
        /// <summary>
        /// Names built through this public constructor are always marked custom; only code in this
        /// assembly can pass false through the internal constructor.
        /// </summary>
        public CommandName(string name) : this(name, true)
        {
        }

        /// <summary>
        /// Both fields are set only by the internal constructor, so name and flag stay fixed for
        /// the object's lifetime.
        /// </summary>
        private String m_name = string.Empty;
        private bool m_custom = true;

        /// <summary>
        /// Both public and internal construction end here, so this is the one place the two fields
        /// are assigned.
        /// </summary>
        internal CommandName(string name, bool custom)
        {
            m_name = name;
            m_custom = custom;
        }

        public String Name
        {
            get
            {
                return m_name;
            }
        }
        /// <summary>
        /// Internal, so the flag is readable by library code but not through ICommandName; with
        /// ClassInterfaceType.None, COM clients see only the implemented interface.
        /// </summary>
        internal bool IsCustom
        {
            get
            {
                return m_custom;
            }
        }
    }

    #region  Visible false 的String名称参数名称

    /// <summary>
    /// Visible false 的Integer类
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class IntegerName : IIntegerName
    {
        /// <summary>
        /// Same pattern as CommandName: callers outside the assembly always get IsCustom true.
        /// </summary>
        public IntegerName(string name) : this(name, true)
        {
        }

        private String m_name = string.Empty;
        private bool m_custom = true;

        /// <summary>
        /// Lets library code create an integer name with the custom flag set to false.
        /// </summary>
        internal IntegerName(string name, bool custom)
        {
            m_name = name;
            m_custom = custom;
        }

        public String Name
        {
            get
            {
                return m_name;
            }
        }
        /// <summary>
        /// Internal only, so code outside the assembly cannot tell library-created names from
        /// custom ones.
        /// </summary>
        internal bool IsCustom
        {
            get
            {
                return m_custom;
            }
        }
    }

    /// <summary>
    /// Visible false 的String类
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class StringName : IStringName
    {
        /// <summary>
        /// The public constructor fixes the custom flag at true; Name then returns the given string
        /// unchanged.
        /// </summary>
        public StringName(string name) : this(name, true)
        {
        }

        private String m_name = string.Empty;
        private bool m_custom = true;

        /// <summary>
        /// The internal overload is the only way to build a string name whose IsCustom is false.
        /// </summary>
        internal StringName(string name, bool custom)
        {
            m_name = name;
            m_custom = custom;
        }

        public String Name
        {
            get
            {
                return m_name;
            }
        }
        internal bool IsCustom
        {
            get
            {
                return m_custom;
            }
        }
    }

    /// <summary>
    /// Visible false 的Float类
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class FloatName : IFloatName
    {
        /// <summary>
        /// As with the other name classes, outside callers can only create float names marked
        /// custom.
        /// </summary>
        public FloatName(string name) : this(name, true)
        {
        }

        private String m_name = string.Empty;
        private bool m_custom = true;

        /// <summary>
        /// Assigns both fields once; nothing else in the class writes them.
        /// </summary>
        internal FloatName(string name, bool custom)
        {
            m_name = name;
            m_custom = custom;
        }

        public String Name
        {
            get
            {
                return m_name;
            }
        }
        internal bool IsCustom
        {
            get
            {
                return m_custom;
            }
        }
    }

    /// <summary>
    /// Visible false 的Enum类
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumName : IEnumName
    {
        /// <summary>
        /// As with the other name classes, outside callers can only create enum names marked
        /// custom.
        /// </summary>
        public EnumName(string name) : this(name, true)
        {
        }

        private String m_name = string.Empty;
        private bool m_custom = true;

        /// <summary>
        /// Assigns both fields once; nothing else in the class writes them.
        /// </summary>
        internal EnumName(string name, bool custom)
        {
            m_name = name;
            m_custom = custom;
        }

        public String Name
        {
            get
            {
                return m_name;
            }
        }
        internal bool IsCustom
        {
            get
            {
                return m_custom;
            }
        }
    }

    #endregion

    
#region 视频显示模块

    /// <summary>
    /// Pack = 1 lays out the window handle, mode and size fields with no padding between them; Open
    /// sizes the unmanaged block it hands to VR_Open from Marshal.SizeOf of this layout.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct VideoRenderOpenParam
    {
        public IntPtr hWnd;
        public VideoRenderMode videoMode;
        public int nWidth;
        public int nHeight;

        /// <summary>
        /// Takes the target window handle, render mode, and frame width and height in the same
        /// order Open passes them.
        /// </summary>
        public VideoRenderOpenParam(IntPtr wnd,VideoRenderMode mode,int wd,int hg)
        {
            hWnd = wnd;
            videoMode = mode;
            nWidth = wd;
            nHeight = hg;
        }
    }

    /// <summary>
    /// Frame descriptor for VR_Render. Each array is marshalled inline as exactly three elements,
    /// one per plane, so put must fill all four arrays with length three before StructureToPtr
    /// runs.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    struct VideoRenderParams
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public IntPtr[] pData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] stride;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] nWidth;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] nHeight;

        /// <summary>
        /// Describes one contiguous buffer holding a full-size plane followed by two quarter-size
        /// planes, the layout of 4:2:0 planar YUV. For 640x480, the plane offsets are 0, 307200 and
        /// 384000. The plane sizes are 640x480, 320x240 and 320x240, so the last plane ends at byte
        /// 460800, which is width*height*3/2.
        /// </summary>
        public void put(IntPtr data, int width, int height)
        {
            pData = new IntPtr[3];
            pData[0] = data;
            // The second plane starts right after the width*height bytes of the first.
            pData[1] = (IntPtr)(((Int64)data) + width * height);
            // (width*height*5)>>2 equals width*height plus a quarter of it, so the third plane
            // follows the second plane's quarter-size block.
            pData[2] = (IntPtr)(((Int64)data) + ((width * height * 5) >> 2));
            nWidth = new int[3];
            nWidth[0] = width;
            // The right shift halves with truncation, so an odd width such as 641 gives chroma
            // planes 320 pixels wide.
            nWidth[1] = width >> 1;
            nWidth[2] = width >> 1;
            nHeight = new int[3];
            nHeight[0] = height;
            nHeight[1] = height >> 1;
            nHeight[2] = height >> 1;
            // Strides equal the plane widths, so rows are treated as packed with no padding at
            // line ends.
            stride = new int[3];
            stride[0] = width;
            stride[1] = width >> 1;
            stride[2] = width >> 1;
        }
    }

    /// <summary>
    /// Keeps one native renderer handle. m_isOpen guards Show and Dispose, and the handle is reset
    /// to zero only after a successful close.
    /// </summary>
    class Render : IRender, IDisposable
    {
        /// <summary>
        /// 打开
        /// </summary>
        /// <param name="pParam">VideoRenderOpenParam指针</param>
        /// <param name="pHandle">Render对象的句柄</param>
        /// <returns>VideoRenderErr枚举类型数据</returns>
        [DllImport("VideoRender.dll", EntryPoint = "VR_Open")]
        static extern VideoRenderErr VR_Open(IntPtr pParam, out IntPtr pHandle);

        /// <summary>
        /// 显示数据
        /// </summary>
        /// <param name="handle">Render对象的句柄</param>
        /// <param name="param">VideoRenderParams指针</param>
        /// <returns>VideoRenderErr枚举类型数据</returns>
        [DllImport("VideoRender.dll", EntryPoint = "VR_Render")]
        static extern VideoRenderErr VR_Render(IntPtr handle, IntPtr param);

        /// <summary>
        /// 关闭Render实例
        /// </summary>
        /// <param name="handle">Render对象句柄</param>
        /// <returns>VideoRenderErr枚举类型数据</returns>
        [DllImport("VideoRender.dll", EntryPoint = "VR_Close")]
        static extern VideoRenderErr VR_Close(IntPtr handle);

        /// <summary>
        /// 注册绘制回调函数
        /// </summary>
        /// <param name="handle">Render对象的句柄</param>
        /// <param name="callback">回调函数</param>
        /// <param name="pUserData">用户数据</param>
        /// <returns>VideoRenderErr枚举类型数据</returns>
        [DllImport("VideoRender.dll", EntryPoint = "VR_SetDrawCallback")]
        static extern VideoRenderErr VR_SetDrawCallback(IntPtr handle,fnDrawCallback callback,IntPtr pUserData);

        /// <summary>
        /// 创建字体
        /// </summary>
        /// <param name="pFontInfo">VideoRenderFont指针</param>
        /// <param name="hFont">字体句柄</param>
        /// <returns>VideoRenderErr枚举类型数据</returns>
        [DllImport("VideoRender.dll", EntryPoint = "VR_CreateFont")]
        static extern VideoRenderErr VR_CreateFont(IntPtr pFontInfo, out IntPtr hFont);

        /// <summary>
        /// 销毁字体（字体必须在绘制完毕后删除）
        /// </summary>
        /// <param name="hFont">字体句柄</param>
        /// <returns>VideoRenderErr枚举类型数据</returns>
        [DllImport("VideoRender.dll", EntryPoint = "VR_DestroyFont")]
        static extern VideoRenderErr VR_DestroyFont(IntPtr hFont);

        /// <summary>
        /// 在绘图区绘制文字（文字绘制是在回调函数里）
        /// </summary>
        /// <param name="hFont">字体句柄</param>
        /// <param name="hWindow">窗口句柄</param>
        /// <param name="hDrawHandle">绘图区句柄</param>
        /// <param name="lpText">文字内容</param>
        /// <param name="nTextLen">内容的字节长度</param>
        /// <param name="color">颜色</param>
        /// <param name="pointStart">开始位置</param>
        /// <returns>VideoRenderErr枚举类型数据</returns>
        [DllImport("VideoRender.dll", EntryPoint = "VR_DrawText")]
        static extern VideoRenderErr VR_DrawText(IntPtr hFont, IntPtr hWindow, IntPtr hDrawHandle, IntPtr lpText, Int32 nTextLen, IntPtr color, IntPtr pointStart);

        /// <summary>
        /// Cdecl signature for VR_SetDrawCallback. Managed code must keep a delegate passed to
        /// native code referenced for as long as it stays registered, or the garbage collector may
        /// collect it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Auto)]
        public delegate void fnDrawCallback(IntPtr hWindow, IntPtr hDrawHandle, IntPtr pUserData);

        /// <summary>
        /// Set only from the result of VR_Open, and cleared only by a successful Close.
        /// </summary>
        bool m_isOpen;
        public virtual bool IsOpen
        {
            get
            {
                return m_isOpen;
            }
        }

        /// <summary>
        /// Filled by VR_Open through its out parameter; zero before the first open and after a
        /// successful close.
        /// </summary>
        IntPtr m_handle = IntPtr.Zero;

        /// <summary>
        /// Returns true only when this call opened the renderer; if it is already open, the native
        /// call is skipped and the result is false. Exceptions go to Catcher.Show and also yield
        /// false.
        /// </summary>
        public virtual bool Open(IntPtr ctrlHandler, int width, int height, VideoRenderMode mode = VideoRenderMode.VR_MODE_D3D)
        {
            bool isSuccess = false;
            try
            {
                if (!m_isOpen)
                {
                    VideoRenderOpenParam param;
                    param = new VideoRenderOpenParam(ctrlHandler, mode, width, height);
                    // The descriptor is copied into a block sized by Marshal.SizeOf because
                    // VR_Open takes a raw pointer rather than a marshalled struct.
                    IntPtr pParam = Marshal.AllocHGlobal(Marshal.SizeOf(param));
                    Marshal.StructureToPtr(param, pParam, true);
                    // The out handle is written straight into m_handle, so Close and Show use
                    // whatever VR_Open returned.
                    isSuccess = VR_Open(pParam, out m_handle) == VideoRenderErr.VR_SUCCESS;
                    Marshal.FreeHGlobal(pParam);
                    // A failed open leaves m_isOpen false, so Show keeps returning false until a
                    // later Open succeeds.
                    m_isOpen = isSuccess;
                }
            }
            catch (Exception ex)
            {
                Catcher.Show(ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// Calls VR_Close whether or not the renderer is open. On failure the handle and open flag
        /// are kept, so a later Close can try again.
        /// </summary>
        public virtual bool Close()
        {
            bool isSuccess = false;
            try
            {
                isSuccess = VR_Close(m_handle) == VideoRenderErr.VR_SUCCESS;
                if(isSuccess)
                {
                    m_isOpen = false;
                    m_handle = IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                Catcher.Show(ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// pData must point to one contiguous three-plane frame as put describes it, at least
        /// width*height*3/2 bytes long. When the renderer is not open, the call returns false
        /// without reaching native code.
        /// </summary>
        public virtual bool Show(IntPtr pData, int width, int height)
        {
            if (!m_isOpen)
            {
                return false;
            }
            bool isSuccess = false;
            try
            {
                VideoRenderParams param;
                param = new VideoRenderParams();
                // put derives all three plane pointers, sizes and strides from the single buffer
                // address and the frame size.
                param.put(pData, width, height);
                // A new unmanaged descriptor is allocated for each frame and freed after VR_Render
                // returns.
                IntPtr pParam = Marshal.AllocHGlobal(Marshal.SizeOf(param));
                Marshal.StructureToPtr(param, pParam, true);
                // Only VR_SUCCESS counts as success; any other VideoRenderErr becomes false.
                isSuccess = VR_Render(m_handle, pParam) == VideoRenderErr.VR_SUCCESS;
                Marshal.FreeHGlobal(pParam);
            }
            catch (Exception ex)
            {
                Catcher.Show(ex);
            }

            return isSuccess;
        }

        /// <summary>
        /// Copies the managed array into a temporary unmanaged buffer, hands it to the pointer
        /// overload, then frees it. The copy is made even when the renderer is closed, in which
        /// case the result is false. A null array throws here, since this overload has no try
        /// block.
        /// </summary>
        public virtual bool Show(byte[] pData, int width, int height)
        {
            bool isSuccess = false;
            IntPtr buffer = Marshal.AllocHGlobal(pData.Length);
            Marshal.Copy(pData, 0, buffer, pData.Length);
            isSuccess = Show(buffer, width, height);
            Marshal.FreeHGlobal(buffer);
            return isSuccess;
        }


        /// <summary>
        /// Closes only an open renderer, so disposing twice, or disposing an instance that was
        /// never opened, makes no native call.
        /// </summary>
        public void Dispose()
        {
            if(IsOpen)
            {
                Close();
            }
        }
    }
#endregion
    /// <summary>
    /// Every public method is static and writes into a buffer the caller allocates; EncodeLen gives
    /// the native library's size for a given output depth.
    /// </summary>
    public class RGBFactory
    {
        /// <summary>
        /// Demosaic choices accepted by the ImageConvert.dll calls; every conversion in this class
        /// passes NEAREST_NEIGHBOR.
        /// </summary>
        public enum IMGCNV_EBayerDemosaic
        {
            IMGCNV_DEMOSAIC_NEAREST_NEIGHBOR    = 0,
            IMGCNV_DEMOSAIC_BILINEAR            = 1,
            IMGCNV_DEMOSAIC_EDGE_SENSING        = 2,
            IMGCNV_DEMOSAIC_NOT_SUPPORT         = 255
        };

        /// <summary>
        /// Passed by ref to the IMGCNV_* functions, so the field order, field sizes and Pack = 4
        /// form the layout the native side reads, and they must stay as they are.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal unsafe struct IMGCNV_SOpenParam_Ex
        {
            public Int32 nWidth;
            public Int32 nHeight;
            public uint nPaddingX;
            public uint nPaddingY;
            public Int32 ndataSize;
            public uint npixelFormat;
        }


        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void HR_DecodeRawToBGR24(IntPtr pRawBuffer, int nRawSize, int nWidth, int nHeight, GvspPixelFormatType pt, int depth, IntPtr pRGB, int nRGBSize);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void HR_DecodeRawToMono8(IntPtr pRawBuffer, int nRawSize, int nWidth, int nHeight, int nPaddingX, int nPaddingY, GvspPixelFormatType pt, IntPtr pDst, int nDstSize);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void HR_Bayer8EncodeLen(int nSrc);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int HR_BayerGB8ToBGR24(IntPtr pRaw, IntPtr pRGB, int width, int height);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int HR_BayerRG8ToBGR24(IntPtr pRaw, IntPtr pRGB, int width, int height);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int HR_BayerBG8ToBGR24(IntPtr pRaw, IntPtr pRGB, int width, int height);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int HR_BayerGB8ToMono8(IntPtr pRaw, IntPtr pDst, int width, int height, int nPaddingX, int nPaddingY);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int HR_BayerRG8ToMono8(IntPtr pRaw, IntPtr pDst, int width, int height, int nPaddingX, int nPaddingY);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int HR_BayerBG8ToMono8(IntPtr pRaw, IntPtr pDst, int width, int height, int nPaddingX, int nPaddingY);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int HR_RGBEncodeLength(int nWidth, int nHeight, int depth);


        /// <summary>
        /// A return of 0 means success; ToRGB and ToMono8 map codes 1 to 4 to ErrString messages.
        /// </summary>
        [DllImport("ImageConvert.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int IMGCNV_ConvertToBGR24_Ex(IntPtr pSrcData, ref IMGCNV_SOpenParam_Ex pOpenParam, IntPtr pDstData, ref Int32 pDstDataSize, IMGCNV_EBayerDemosaic eBayerDemosaic);

        [DllImport("ImageConvert.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int IMGCNV_ConvertToMono8_Ex(IntPtr pSrcData, ref IMGCNV_SOpenParam_Ex pOpenParam, IntPtr pDstData, ref Int32 pDstDataSize, IMGCNV_EBayerDemosaic eBayerDemosaoc);

        /// <summary>
        /// Asks the native library for the output size of a width-by-height image at 24 bits per
        /// pixel for color, or 8 for mono.
        /// </summary>
        static public int EncodeLen(int width, int height, bool color)
        {
            return HR_RGBEncodeLength(width, height, color ? 24 : 8);
        }

        /// <summary>
        /// Converts one raw frame into the caller's buffer. Null pointers and native error codes
        /// raise MyException only when Catcher.bThrowExcption is set; otherwise the method returns
        /// and reports nothing.
        /// </summary>
        static public void ToRGB(IntPtr pRaw, int nLen, int nWidth, int nHeight, bool color, GvspPixelFormatType tPixel, IntPtr pRGB,int nRGBSize)
        {
            if (pRaw == IntPtr.Zero || pRGB == IntPtr.Zero)
            {
                if(Catcher.bThrowExcption)
                {
                    throw new MyException("pRaw or pRGB is null");
                }
                return;
            }
            unsafe
            {
                IMGCNV_SOpenParam_Ex param = new IMGCNV_SOpenParam_Ex();

                param.nWidth = nWidth;
                param.nHeight = nHeight;
                // Padding is fixed at zero here, unlike ToMono8, so source rows are passed as
                // packed.
                param.nPaddingX = 0;
                param.nPaddingY = 0;
                param.ndataSize = nLen;
                param.npixelFormat = (uint)tPixel;

                Int32 outDatasize = 0;

                int err = 0;
                // The 8-bit Bayer formats always produce BGR24, whatever the color flag says. For
                // other formats, color selects BGR24 and false selects Mono8.
                if (tPixel == GvspPixelFormatType.gvspPixelBayBG8 || tPixel == GvspPixelFormatType.gvspPixelBayGB8 || tPixel == GvspPixelFormatType.gvspPixelBayRG8)
                {
                    err = IMGCNV_ConvertToBGR24_Ex(pRaw, ref param, pRGB, ref outDatasize, IMGCNV_EBayerDemosaic.IMGCNV_DEMOSAIC_NEAREST_NEIGHBOR);
                }
                else if (color)
                {
                    err = IMGCNV_ConvertToBGR24_Ex(pRaw, ref param, pRGB, ref outDatasize, IMGCNV_EBayerDemosaic.IMGCNV_DEMOSAIC_NEAREST_NEIGHBOR);
                }
                else
                {
                    err = IMGCNV_ConvertToMono8_Ex(pRaw, ref param, pRGB, ref outDatasize, IMGCNV_EBayerDemosaic.IMGCNV_DEMOSAIC_NEAREST_NEIGHBOR);
                }

                // With throwing off, the error code is dropped; with it on, codes outside 0 to 4
                // also pass without an exception.
                if(Catcher.bThrowExcption)
                {
                    switch (err)
                    {
                        case 0:
                            break;
                        case 1:
                            throw new MyException(ErrString.IMGCNV_ILLEGAL_PARAM);
                        case 2:
                            throw new MyException(ErrString.IMGCNV_ERR_ORDER);
                        case 3:
                            throw new MyException(ErrString.IMGCNV_NO_MEMORY);
                        case 4:
                            throw new MyException(ErrString.IMGCNV_NOT_SUPPORT);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the pixel format name first; a result of 0 or pixelTypeUndefined is rejected
        /// before any native call.
        /// </summary>
        static public void ToRGB(IntPtr pRaw, int nLen, int nWidth, int nHeight, bool color, string pixel, IntPtr pRGB, int nRGBSize)
        {
            try
            {
                GvspPixelFormatType tPixel = CameraPixelFormat.FromString(pixel);
                if (tPixel == 0 || tPixel == GvspPixelFormatType.pixelTypeUndefined)
                {
                    if(Catcher.bThrowExcption)
                    {
                        throw new MyException("tPixel is not support PixelFormat");
                    }
                    return;
                }
                ToRGB(pRaw,nLen,nWidth,nHeight,color,tPixel,pRGB,nRGBSize);

            }
            catch(Exception ex)
            {
                // Every exception, MyException included, is rethrown as a plain Exception with the
                // same message and the original as its inner exception. Callers catching
                // MyException therefore will not catch it from this overload.
                throw new Exception(ex.Message,ex);
            }
        }

        /// <summary>
        /// The array length becomes the raw data size passed to the native converter.
        /// </summary>
        static public void ToRGB(byte[] raw, int nWidth, int nHeight, bool color, GvspPixelFormatType tPixel, IntPtr pRGB, int nRGBSize)
        {
            // A null or empty array throws only when Catcher.bThrowExcption is set; otherwise the
            // output buffer is left untouched.
            if (raw == null || raw.Length == 0)
            {
                if(Catcher.bThrowExcption)
                {
                    throw new MyException("raw is null or empty");
                }
                return;
            }
            int nLen = raw.Length;
            // The raw copy is freed whether ToRGB returns normally or throws.
            IntPtr pRaw = Marshal.AllocHGlobal(nLen);
            try
            {
                Marshal.Copy(raw, 0, pRaw, nLen);
                ToRGB(pRaw, nLen, nWidth, nHeight, color, tPixel, pRGB,nRGBSize);
            }
            finally
            {
                Marshal.FreeHGlobal(pRaw);
            }
        }

        /// <summary>
        /// Byte-array counterpart of the string overload above: the same name check, and the same
        /// rewrapping of any exception into a plain Exception.
        /// </summary>
        static public void ToRGB(byte[] raw, int nWidth, int nHeight, bool color, string pixel, IntPtr pRGB, int nRGBSize)
        {
            try
            {
                GvspPixelFormatType tPixel = CameraPixelFormat.FromString(pixel);
                if (tPixel == 0 || tPixel == GvspPixelFormatType.pixelTypeUndefined)
                {
                    if (Catcher.bThrowExcption)
                    {
                        throw new MyException("tPixel is not support PixelFormat");
                    }
                    return;
                }
                ToRGB(raw, nWidth, nHeight, color, tPixel, pRGB, nRGBSize);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Produces 8-bit mono only and passes the caller's padding through. Null and error-code
        /// handling match ToRGB.
        /// </summary>
        static public void ToMono8(IntPtr pRaw, int nLen, int nWidth, int nHeight, int nPaddingX, int nPaddingY, GvspPixelFormatType tPixel, IntPtr pMono8, int nDstSize)
        {
            if (pRaw == IntPtr.Zero || pMono8 == IntPtr.Zero)
            {
                if(Catcher.bThrowExcption)
                {
                    throw new MyException("pRaw or pMono8 is null");
                }
                return;
            }
            unsafe
            {
                IMGCNV_SOpenParam_Ex param = new IMGCNV_SOpenParam_Ex();

                param.nWidth = nWidth;
                param.nHeight = nHeight;
                // Padding is cast to uint, so a negative value such as -1 reaches native code as
                // 4294967295.
                param.nPaddingX = (uint)nPaddingX;
                param.nPaddingY = (uint)nPaddingY;
                param.ndataSize = nLen;
                param.npixelFormat = (uint)tPixel;

                Int32 outDatasize = 0;
                // Unlike ToRGB, there is no format branching: every pixel format, Bayer included,
                // goes to IMGCNV_ConvertToMono8_Ex.
                int err = IMGCNV_ConvertToMono8_Ex(pRaw, ref param, pMono8, ref outDatasize, IMGCNV_EBayerDemosaic.IMGCNV_DEMOSAIC_NEAREST_NEIGHBOR);

                if(Catcher.bThrowExcption)
                {
                    switch (err)
                    {
                        case 0:
                            break;
                        case 1:
                            throw new MyException(ErrString.IMGCNV_ILLEGAL_PARAM);
                        case 2:
                            throw new MyException(ErrString.IMGCNV_ERR_ORDER);
                        case 3:
                            throw new MyException(ErrString.IMGCNV_NO_MEMORY);
                        case 4:
                            throw new MyException(ErrString.IMGCNV_NOT_SUPPORT);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the array to unmanaged memory and forwards width, height, padding and format
        /// unchanged to the pointer overload.
        /// </summary>
        static public void ToMono8(byte[] raw, int nWidth, int nHeight, int nPaddingX, int nPaddingY, GvspPixelFormatType tPixel, IntPtr pMono8, int nDstSize)
        {
            if (raw == null || raw.Length == 0)
            {
                if (Catcher.bThrowExcption)
                {
                    throw new MyException("raw is null or empty");
                }
                return;
            }
            int nLen = raw.Length;
            // As in ToRGB, this block is freed even if ToMono8 throws.
            IntPtr pRaw = Marshal.AllocHGlobal(nLen);
            try
            {
                Marshal.Copy(raw, 0, pRaw, nLen);
                ToMono8(pRaw, nLen, nWidth, nHeight, nPaddingX, nPaddingY, tPixel, pMono8, nDstSize);
            }
            finally
            {
                Marshal.FreeHGlobal(pRaw);
            }
        }
    }
}
