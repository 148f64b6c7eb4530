/*
 * Wraps one native image in a managed object: the pointers and sizes live in fields, and
 * GetImageStruct and Update copy them into and out of the BradadexImageStruct that the native API
 * takes. Most operations follow one pattern. A fresh result object is created, and the default
 * constructor gives it an empty native image. The source and the result then go either straight to
 * ToolInterfaceApi or RegionApi as structs, or through one of the tool objects held in fields, and
 * the return code ends in BradadexAPI.ErrorMessage. Ownership is carried by a non-zero meta.
 * updateImage moves buffers from a temporary into this object, ResetImage releases buffers, and
 * Dispose and the finalizer release the separate domain image first and then the main image.
 */
using BelreTra.BradadexArithmetic;
using BelreTra.BradadexArithmetic.Params;
using BelreTra.Recognition.DataCode.Params;
using BelreTra.Region;
using BelreTra.Region.Params;
using BelreTra.ToolInterface;
using BradadexCore;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelreTra.Common.Params
{
    /// <summary>
    /// Holds a managed mirror of a native image: channel count, data type, width, height, data
    /// pointer, meta pointer and reserved block. Implements IDisposable because the native buffers
    /// are not freed by the garbage collector, and ICloneable through a native deep copy.
    /// </summary>
    public class BradadexImage : BradadexObject, IDisposable, ICloneable
    {
        /// <summary>
        /// Dispose and the finalizer release nothing while this is true. Each constructor that sets
        /// it sets it to false.
        /// </summary>
        internal bool isDispose = false;
        /// <summary>
        /// 预留字段
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        internal int[] reserved;
        ///<summary>
        /// 原始指针
        /// </summary>
        internal IntPtr meta;	    // 原始指针

        /// <summary>
        /// 通道数
        /// </summary>
        private int channelValue;		// 通道数
        /// <summary>
        /// 通道数
        /// </summary>
        public int channel => Channel;
        /// <summary>
        /// Written by the constructors, Update, updateImage, UsingDomainImage, Dispose and the
        /// finalizer. Read through the public channel property to size the arrays in
        /// BradadexGetGrayVal and to decide the colour-space path.
        /// </summary>
        internal int Channel
        {
            get => channelValue;
            set => channelValue = value;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        private int dataTypeValue;		//数据类型
        /// <summary>
        /// 数据类型
        /// </summary>
        public int dataType => DataType;
        /// <summary>
        /// Holds the native data-type code. BradadexGetImageType compares it against
        /// BradadexImgDataType values to produce a type name.
        /// </summary>
        internal int DataType
        {
            get => dataTypeValue;
            set => dataTypeValue = value;
        }

        /// <summary>
        /// 宽
        /// </summary>
        private int widthValue;		    // 宽
        /// <summary>
        /// 宽
        /// </summary>
        public int width => Width;
        /// <summary>
        /// Cached from the native struct. Reading it makes no native call, so it reflects only the
        /// last Update or updateImage.
        /// </summary>
        internal int Width
        {
            get => widthValue;
            set => widthValue = value;
        }

        /// <summary>
        /// 高
        /// </summary>
        private int heightValue;		    // 高
        /// <summary>
        /// 高
        /// </summary>
        public int height => Height;
        /// <summary>
        /// Cached like Width. Dispose sets it to 0 after a successful release.
        /// </summary>
        internal int Height
        {
            get => heightValue;
            set => heightValue = value;
        }

        /// <summary>
        /// 原始数指针问题，图像数据地址
        /// </summary>
        public IntPtr imageData => RawDataPtr;

        /// <summary>
        /// Each read builds a struct and calls the native pixel-format query. Nothing is cached, so
        /// repeated reads repeat the native call.
        /// </summary>
        public EBradadexImgPixelFormat PixelFormat => BradadexGetImagePixelFormat();
        /// <summary>
        /// Each read makes a fresh query. For images whose channel count is not 3, no native call
        /// is made.
        /// </summary>
        public EColorSpace ColorSpace => BradadexGetImageColorSpace();

        /// <summary>
        /// Produces a new image whose domain is restricted to the given region. The result's native
        /// struct comes from a separately created empty struct that the native call fills. The
        /// source struct is read back afterwards, because the call takes it by ref.
        /// </summary>
        public BradadexImage BradadexReduceDomain(BradadexRegions region)
        {
            BradadexImage img = new BradadexImage();
            BradadexImageStruct srcImg = GetImageStruct();

            // dstImg is the native output. It is kept apart from img's own empty allocation so
            // that the allocation can be released before dstImg takes its place.
            BradadexImageStruct dstImg = new BradadexImageStruct();
            // The code from creating the empty struct is overwritten by the reduce-domain call, so
            // only the second code reaches ErrorMessage.
            int curErr = ToolInterfaceApi.bradadexCreateEmptyImage(ref dstImg);
            var regionStruct = region.GetRegionStruct();
            curErr = RegionApi.bradadexReduceDomain(ref srcImg, ref regionStruct, ref dstImg);
            // Reads back srcImg because the native call takes it by ref and may rewrite it.
            // Skipping this step would leave stale pointers in the managed fields.
            Update(srcImg);
            // Releases the empty native image that the default constructor gave img. Update on the
            // next line overwrites img's pointers, so that allocation would otherwise no longer be
            // referenced by img.
            img.ResetImage(img);
            img.Update(dstImg);
            // The error is checked only after both images are updated. The native results are
            // therefore already recorded in the managed fields even when ErrorMessage reports a
            // failure.
            BradadexAPI.ErrorMessage(curErr);
            return img;
        }

        /// <summary>
        /// 设置图像的定义域ROI为图像本身大小
        /// </summary>
        public BradadexImage BradadexFullDomain()
        {
            // Follows the same steps as BradadexReduceDomain, but the native call takes no region,
            // only the source and destination structs.
            BradadexImage img = new BradadexImage();
            BradadexImageStruct srcImg = GetImageStruct();

            BradadexImageStruct dstImg = new BradadexImageStruct();
            int curErr = ToolInterfaceApi.bradadexCreateEmptyImage(ref dstImg);
            // Argument order is source then destination. This differs from the reduce-domain call,
            // which puts the region between them.
            curErr = RegionApi.bradadexFullDomain(ref srcImg, ref dstImg);
            Update(srcImg);
            img.ResetImage(img);
            img.Update(dstImg);
            BradadexAPI.ErrorMessage(curErr);
            return img;
        }


        /// <summary>
        /// Returns the region stored as this image's domain. The region's own existing struct is
        /// passed to the native call, rather than a fresh one, and is stored back with
        /// region.Update.
        /// </summary>
        public BradadexRegions BradadexGetDomain()
        {
            BradadexRegions region = new BradadexRegions();
            BradadexRegionStruct regStruct = region.GetRegionStruct();
            BradadexImageStruct srcImg = GetImageStruct();
            int curErr = RegionApi.bradadexGetDomain(ref srcImg, ref regStruct);
            // The source struct is read back as in the other domain methods, because the native
            // call receives it by ref.
            Update(srcImg);
            region.Update(regStruct);
            BradadexAPI.ErrorMessage(curErr);
            return region;
        }

        /// <summary>
        /// Returns a new image whose domain is the axis-aligned rectangle from (row1, column1) to
        /// (row2, column2). It follows the same create, release, update and report sequence as
        /// BradadexReduceDomain.
        /// </summary>
        public BradadexImage BradadexRectangle1Domain(int row1, int column1, int row2, int column2)
        {
            BradadexImage img = new BradadexImage();
            BradadexImageStruct srcImg = GetImageStruct();

            BradadexImageStruct dstImg = new BradadexImageStruct();
            int curErr = ToolInterfaceApi.bradadexCreateEmptyImage(ref dstImg);
            // The destination struct comes second here, before the four corner values, which are
            // passed in row, column, row, column order.
            curErr = RegionApi.bradadexRectangle1Domain(ref srcImg, ref dstImg, row1, column1, row2, column2);
            Update(srcImg);
            img.ResetImage(img);
            img.Update(dstImg);
            BradadexAPI.ErrorMessage(curErr);
            return img;
        }


        /// <summary>
        /// 二值化原始图像，生成定义域范围，输出阈值Threshold
        /// </summary>
        /// <param name="minGray"></param>
        /// <param name="maxGray"></param>
        /// <returns></returns>
        public BradadexRegions BradadexThreshold(double minGray, double maxGray)
        {
            // Builds a region from the pixels whose gray values fall between the two bounds. A
            // fresh region struct receives the native output. The source struct is not read back
            // afterwards, unlike in the domain methods above.
            BradadexRegions region = new BradadexRegions();
            BradadexRegionStruct regStruct = new BradadexRegionStruct();
            BradadexImageStruct srcImg = GetImageStruct();
            // The gray bounds are truncated toward zero when cast to int. For example, 127.9
            // becomes 127.
            int curErr = RegionApi.bradadexThresholdDomainEx(ref srcImg, ref regStruct, (int)minGray, (int)maxGray);

            // The region takes the struct the native call filled. ErrorMessage runs afterwards, so
            // the region already holds that struct when an error is reported.
            region.Update(regStruct);
            BradadexAPI.ErrorMessage(curErr);
            return region;
        }
        /// <summary>
        /// Local variance thresholding over a mask of maskWidth by maskHeight. stdDevScale stays a
        /// double, and the light or dark choice goes in as its integer enum value.
        /// </summary>
        internal BradadexRegions BradadexVarThreshold(int maskWidth, int maskHeight, double stdDevScale, int absThreshold, ESeparateLighType lightOrDark)
        {
            BradadexRegions region = new BradadexRegions();
            BradadexRegionStruct regStruct = new BradadexRegionStruct();
            BradadexImageStruct srcImg = GetImageStruct();
            // The mask arguments go width first here, unlike the gray morphology wrappers further
            // down, which send height first.
            int curErr = RegionApi.bradadexVarThresholdDomainEx(ref srcImg, ref regStruct, maskWidth, maskHeight, stdDevScale, absThreshold, (int)lightOrDark);

            region.Update(regStruct);
            BradadexAPI.ErrorMessage(curErr);
            return region;
        }
        /// <summary>
        /// Compares this image against thresholdImage pixel by pixel, shifted by offset. Both
        /// structs are built from the managed fields, and neither image is read back after the
        /// call.
        /// </summary>
        internal BradadexRegions BradadexDynThreshold(BradadexImage thresholdImage, int offset, ESeparateLighType lightOrDark)
        {
            BradadexRegions region = new BradadexRegions();
            BradadexRegionStruct regStruct = new BradadexRegionStruct();
            BradadexImageStruct srcImg = GetImageStruct();
            BradadexImageStruct thresholdImg = thresholdImage.GetImageStruct();
            int curErr = RegionApi.bradadexDynThresholdDomainEx(ref srcImg, ref thresholdImg, ref regStruct, offset, (int)lightOrDark);
            region.Update(regStruct);
            BradadexAPI.ErrorMessage(curErr);
            return region;
        }

        /// <summary>
        /// 自动阈值分割，输出阈值
        /// </summary>
        /// <param name="method"></param>
        /// <param name="lightDark"></param>
        /// <param name="usedThreshold"></param>
        /// <returns></returns>
        public BradadexRegions BradadexBinaryThreshold(ESeparatemethodType method, ESeparateLighType lightDark, out int usedThreshold)
        {
            // An out parameter must be assigned before it can be passed by ref, so it starts at 0
            // and the native call writes the threshold it chose into it.
            usedThreshold = 0;
            BradadexRegions region = new BradadexRegions();
            BradadexRegionStruct regStruct = new BradadexRegionStruct();
            BradadexImageStruct srcImg = GetImageStruct();
            // Both enums go in as their integer values. usedThreshold is written by the native
            // call even when the returned code is an error, so it is valid only if ErrorMessage
            // accepts the code.
            int curErr = RegionApi.bradadexBinaryThresholdDomainEx(ref srcImg, ref regStruct, (int)method, (int)lightDark, ref usedThreshold);

            region.Update(regStruct);
            BradadexAPI.ErrorMessage(curErr);
            return region;
        }
        /// <summary>
        /// Takes no parameters, so the threshold is chosen entirely by the native routine. It
        /// follows the same fresh-struct, update, then report sequence as the other threshold
        /// wrappers.
        /// </summary>
        internal BradadexRegions BradadexBinThreshold()
        {
            BradadexRegions region = new BradadexRegions();
            BradadexRegionStruct regStruct = new BradadexRegionStruct();
            BradadexImageStruct srcImg = GetImageStruct();
            int curErr = RegionApi.bradadexBinThresholdDomainEx(ref srcImg, ref regStruct);

            region.Update(regStruct);
            BradadexAPI.ErrorMessage(curErr);
            return region;
        }

        /// <summary>
        /// A second native image kept alongside the main one. Dispose and the finalizer release it
        /// first when its meta is non-zero, and UsingDomainImage moves it into the main fields and
        /// then clears it.
        /// </summary>
        internal BradadexImageStruct domianImg = new BradadexImageStruct();

        /// <summary>
        /// 工具函数操作对象
        /// </summary>
        internal ToolInterfaceTool internalInterfaceTool = new ToolInterfaceTool();
        /// <summary>
        /// 图像算数操作对象
        /// </summary>
        internal BradadexArithmeticTool internalArithmeticTool = new BradadexArithmeticTool();

        /// <summary>
        /// 图像区域操作对象
        /// </summary>
        internal RegionTool internalRegionTool = new RegionTool(0, 0);

        /// <summary>
        /// 操作对象
        /// </summary>
        internal RegionTool tool = new RegionTool(0, 0);


        /// <summary>
        /// 构造函数，根据传入的原始图像数据创建MvpImage对象
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="imageData"></param>
        public BradadexImage(int width, int height, byte[] imageData)
        {
            // Builds an image from a managed byte buffer. The channel count is inferred from the
            // buffer length, a native image of that size is created, and the bytes are copied in.
            // The fields are set directly instead of through Update.
            BradadexImageStruct imageStruct = new BradadexImageStruct();
            // Neither this call nor the create call below has its return code passed to
            // ErrorMessage.
            ToolInterfaceApi.bradadexCreateEmptyImage(ref imageStruct);
            // 创建图片
            int channel = 0;
            // Channel count is inferred from buffer length alone: width*height bytes gives 1
            // channel and width*height*3 gives 3. For a 4x2 image, 8 bytes gives 1 channel and 24
            // bytes gives 3.
            if (imageData.Length == width * height)
            {
                channel = 1;
            }
            else if (imageData.Length == width * height * 3)
            {
                channel = 3;
            }
            else
            {
                // Any other length leaves channel at 0, and execution continues to image creation
                // unless ErrorMessage throws.
                BradadexAPI.ErrorMessage(ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE);
            }
            // Height is passed before width. Data type and pixel format are both given as a fixed
            // 0, and the channel is whatever the length check produced.
            ToolInterfaceApi.bradadexCreateImageEx(ref imageStruct, height, width, 0, channel, 0);
            // Copies exactly imageData.Length bytes into the native buffer. The buffer must hold
            // at least that many bytes for the width, height and channel count given.
            Marshal.Copy(imageData, 0, imageStruct.imageData, imageData.Length);

            // These assignments mirror what Update does, except that DataType is set to the same 0
            // that was passed to the native create call.
            this.Width = width;
            this.Height = height;
            this.DataType = 0;
            this.RawDataPtr = imageStruct.imageData;
            this.Channel = channel;
            this.meta = imageStruct.meta;
            this.reserved = imageStruct.reserved;
        }

        /// <summary>
        /// 将二值化图像转换到前景区域
        /// </summary>
        /// <returns></returns>
        public BradadexRegions BradadexBinaryToRegion()
        {
            // Converts this binary image into a region through RegionTool, which receives both
            // objects by ref. The result is the region object created here, as filled in by the
            // tool.
            BradadexRegions regions = new BradadexRegions();
            // In a class, this cannot be passed by ref, so a local copy of the reference is used.
            // Many wrappers in this class do the same.
            BradadexImage imageSrc = this;
            ErrorInfoEnum errorInfo = this.internalRegionTool.bradadexBinaryToRegion(ref imageSrc, ref regions);
            BradadexAPI.ErrorMessage(errorInfo);
            return regions;
        }

        /**************************算术操作API接口封装*********************/
        /// <summary>
        /// 灰度差值图像
        /// </summary>
        /// <param name="imgSrc2">被减数的图像</param>
        /// <param name="mult">输出图象的乘数</param>
        /// <returns>输出图象</returns>
        public BradadexImage BradadexAbsDiffImage(BradadexImage imgSrc2, double mult)
        {
            // Computes the absolute difference between this image and imgSrc2, scaled by mult,
            // into a new image. The result object is created first, so its empty native image is
            // what the arithmetic tool receives as the output.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc1 = this;

            // 实例化输入的另一个图像
            BradadexImage img2 = imgSrc2;

            // mult is narrowed from double to float, so a value such as 0.1 goes in as the nearest
            // float, not as exactly 0.1.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexAbsDiffImage(ref imgSrc1, ref img2, ref img, (float)mult);
            BradadexAPI.ErrorMessage(errorInfo);

            return img;
        }

        /// <summary>
        /// 输出图象的绝对值图像
        /// </summary>
        /// <returns>输出图象</returns>
        public BradadexImage BradadexAbsImage()
        {
            BradadexImage img = new BradadexImage();

            BradadexImage imgSrc1 = this;

            // Only one input and one output go to the tool. The output is the image created above,
            // which the tool receives by ref.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexAbsImage(ref imgSrc1, ref img);
            BradadexAPI.ErrorMessage(errorInfo);

            return img;
        }

        /// <summary>
        /// 加上一个灰度图像
        /// </summary>
        /// <param name="imgSrc2">加法运算的另一个输入图象</param>
        /// <param name="mult">输出图象的乘数</param>
        /// <param name="add">输出图象的加数</param>
        /// <returns>输出图象</returns>
        public BradadexImage BradadexAddImage(BradadexImage imgSrc2, double mult, double add)
        {
            // Adds imgSrc2 to this image. The sum is scaled by mult and offset by add, both
            // narrowed to float before the call.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc1 = this;

            // 实例化输入的另一个图像
            BradadexImage img2 = imgSrc2;

            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexAddImage(ref imgSrc1, ref img2, ref img, (float)mult, (float)add);
            BradadexAPI.ErrorMessage(errorInfo);

            return img;
        }

        /// <summary>
        /// 算术运算-图像除法（图像1-图像2对应点像素相除）
        /// </summary>
        /// <param name="imgSrc2">第2个输入图像</param>
        /// <param name="mult">乘法放大倍数</param>
        /// <param name="add">放大倍数后加上的值</param>
        /// <returns></returns>
        public BradadexImage BradadexDivImage(BradadexImage imgSrc2, double mult, double add)
        {
            // Divides this image by imgSrc2 pixel by pixel, then applies mult and add. The
            // arguments follow the same order and narrowing as the add and subtract wrappers.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc1 = this;

            // 实例化输入的另一个图像
            BradadexImage img2 = imgSrc2;

            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexDivImage(ref imgSrc1, ref img2, ref img, (float)mult, (float)add);
            BradadexAPI.ErrorMessage(errorInfo);

            return img;
        }

        /// <summary>
        /// 算术运算-图像相乘（图像1*图像2对应点像素相乘）
        /// </summary>
        /// <param name="imgSrc2">第2个输入图像</param>
        /// <param name="mult">乘法放大倍数</param>
        /// <param name="add">放大倍数后加上的值</param>
        /// <returns></returns>
        public BradadexImage BradadexMultImage(BradadexImage imgSrc2, double mult, double add)
        {
            // Multiplies the two images pixel by pixel, then applies mult and add, both narrowed
            // to float.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc1 = this;

            // 实例化输入的另一个图像
            BradadexImage img2 = imgSrc2;

            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexMultImage(ref imgSrc1, ref img2, ref img, (float)mult, (float)add);
            BradadexAPI.ErrorMessage(errorInfo);

            return img;
        }

        /// <summary>
        /// 两图相减
        /// </summary>
        /// <param name="imgSrc2">被减数的图像</param>
        /// <param name="mult">输出图象的乘数</param>
        /// <param name="add">输出图象的加数</param>
        /// <returns>输出图象</returns>
        public BradadexImage BradadexSubImage(BradadexImage imgSrc2, double mult, double add)
        {
            // Subtracts imgSrc2 from this image, with the same mult and add handling as the other
            // two-image wrappers.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc1 = this;

            // 实例化输入的另一个图像
            BradadexImage img2 = imgSrc2;

            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexSubImage(ref imgSrc1, ref img2, ref img, (float)mult, (float)add);
            BradadexAPI.ErrorMessage(errorInfo);

            return img;
        }

        /// <summary>
        /// 图像数据减法运算
        /// </summary>
        /// <param name="imgSrc2">被减数的图像</param>
        /// <param name="overFlowModel">数据溢出模式</param>
        /// <returns>输出图象</returns>
        public BradadexImage BradadexSubImageModel(BradadexImage imgSrc2, EBradadexOverFlowType overFlowModel)
        {
            // Subtraction whose overflow handling is chosen by an enum instead of by scale and
            // offset. The enum goes to the tool as its integer value.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc1 = this;

            BradadexImage img2 = imgSrc2;

            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexSubImageModel(ref imgSrc1, ref img2, ref img, (int)overFlowModel);
            BradadexAPI.ErrorMessage(errorInfo);

            return img;
        }

        /// <summary>
        /// 计算输入灰度图像的 Canny 边缘振幅图像
        /// </summary>
        /// <param name="lowThreshold">阈值1</param>
        /// <param name="highThreshold">阈值2</param>
        /// <param name="L2graient">是否使用 L2 梯度，即更加精确的边缘计算</param>
        /// <returns></returns>
        public BradadexImage BradadexCannyAmp(double lowThreshold, double highThreshold, bool L2graient)
        {
            // Canny amplitude image. The two thresholds stay doubles, and the L2 flag is turned
            // into an integer.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc = this;

            // Convert.ToInt32 maps true to 1 and false to 0, so the native side receives 1 when
            // the L2 gradient is requested.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexCannyAmp(ref imgSrc, ref img, lowThreshold, highThreshold, Convert.ToInt32(L2graient));
            BradadexAPI.ErrorMessage(errorInfo);

            return img;
        }

        /// <summary>
        /// 图像的 Sobel 振幅图像
        /// </summary>
        /// <param name="filterType"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public BradadexImage BradadexSobelAmp(BradadexEdgeType filterType, int size)
        {
            // Sobel amplitude. filterType is passed to the tool as the enum itself, while
            // BradadexRoberts casts its edge type to int.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexSobelAmp(ref imgSrc, ref img, filterType, size);
            BradadexAPI.ErrorMessage(errorInfo);
            return img;
        }

        /// <summary>
        /// 图像细化
        /// </summary>
        /// <returns></returns>
        public BradadexImage BradadexThinning()
        {
            // Thinning takes no parameters. The result is the new image as filled by the tool.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexThinning(ref imgSrc, ref img);
            BradadexAPI.ErrorMessage(errorInfo);
            return img;
        }

        /// <summary>
        /// 多边缘检测方法
        /// </summary>
        /// <returns></returns>
        public BradadexImage BradadexPrewittAmp()
        {
            // Prewitt amplitude with no parameters, following the same single-input pattern as
            // BradadexThinning.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexPrewittAmp(ref imgSrc, ref img);
            BradadexAPI.ErrorMessage(errorInfo);
            return img;
        }

        /// <summary>
        /// 阈值化图像
        /// </summary>
        /// <param name="threshold1"></param>
        /// <param name="threshold2"></param>
        /// <param name="maxval"></param>
        /// <returns></returns>
        public BradadexImage BradadexThreshold(int threshold1, int threshold2, int maxval)
        {
            // This int overload returns an image, while the double overload returns a region. A
            // two-argument call with ints, such as (10, 200), cannot match this three-parameter
            // version, so it goes to the double overload and yields a region.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexThreshold(ref imgSrc, ref img, threshold1, threshold2, maxval);
            BradadexAPI.ErrorMessage(errorInfo);
            return img;
        }

        /// <summary>
        /// 图像转换为二值，阈值自动选择
        /// </summary>
        /// <param name="maxval"></param>
        /// <returns></returns>
        public BradadexImage BradadexThreshOtsu(int maxval)
        {
            // maxval is the value given to pixels classed as foreground, and the threshold itself
            // is chosen by the native routine.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexThreshOtsu(ref imgSrc, ref img, maxval);
            BradadexAPI.ErrorMessage(errorInfo);
            return img;
        }

        /// <summary>
        /// 灰度增强
        /// </summary>
        /// <param name="leftRatio"></param>
        /// <param name="rightRatio"></param>
        /// <returns></returns>
        public BradadexImage BradadexHistStretch(double leftRatio, double rightRatio)
        {
            // Both ratios are narrowed to float before the tool call.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexHistStretch(ref imgSrc, ref img, (float)leftRatio, (float)rightRatio);
            BradadexAPI.ErrorMessage(errorInfo);
            return img;
        }

        /// <summary>
        /// 计算灰度突变图像(多边缘检测方法)
        /// </summary>
        /// <returns></returns>
        public BradadexImage BradadexRobinsonAmp()
        {
            // Robinson amplitude, using the same single-input, single-output pattern as the
            // Prewitt wrapper.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexRobinsonAmp(ref imgSrc, ref img);
            BradadexAPI.ErrorMessage(errorInfo);
            return img;
        }

        /// <summary>
        /// 算法中的 Roberts 滤波器
        /// </summary>
        /// <param name="filterType"></param>
        /// <returns></returns>
        public BradadexImage BradadexRoberts(BradadexEdgeType filterType)
        {
            // The edge type goes to the tool as its integer value.
            BradadexImage img = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexRoberts(ref imgSrc, ref img, (int)filterType);
            BradadexAPI.ErrorMessage(errorInfo);
            return img;
        }

        /// <summary>
        /// 生成图片振幅和方向
        /// </summary>
        /// <param name="imgDir"></param>
        /// <param name="filterType"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public BradadexImage BradadexSobelDir(out BradadexImage imgDir, BradadexEdgeType filterType, int size)
        {
            // Returns the amplitude image and hands back the direction image through imgDir. Both
            // are created before the call, and this is passed by value rather than through a ref
            // local.
            imgDir = new BradadexImage();
            BradadexImage imgAmplitude = new BradadexImage();
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexSobelDir(this, ref imgAmplitude, ref imgDir, filterType, size);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgAmplitude;
        }

        /// <summary>
        /// 分割图片的边缘进一步细化，确保边缘感兴趣的轮廓足够最好，抑制非感兴趣区域的轮廓
        /// </summary>
        /// <param name="imgDir"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public BradadexImage BradadexNonmaxSuppressionDir(BradadexImage imgDir, EBradadexEdgeCurbType mode)
        {
            BradadexImage imgNmx = new BradadexImage();
            // This image and imgDir are passed by value. imgNmx, created above, receives the
            // output. mode goes through as the enum.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexNonmaxSuppressionDir(this, imgDir, ref imgNmx, mode);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgNmx;
        }

        /// <summary>
        ///  图像浅浮雕加深
        /// </summary>
        /// <param name="maskWidth"></param>
        /// <param name="maskHeight"></param>
        /// <param name="factor"></param>
        /// <returns></returns>
        public BradadexImage BradadexEmphasize(int maskWidth, int maskHeight, double factor)
        {
            // Emphasis filter. The mask goes width first, while the gray morphology and smoothing
            // wrappers below send height first. factor is narrowed to float.
            BradadexImage imgSrc = this;
            BradadexImage imgDst = new BradadexImage();
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexEmphasize(ref imgSrc, ref imgDst, maskWidth, maskHeight, (float)factor);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// 输出图像均衡化
        /// </summary>
        /// <returns></returns>
        public BradadexImage BradadexEquHistoImage()
        {
            BradadexImage imgSrc = this;
            BradadexImage imgDst = new BradadexImage();
            // Histogram equalisation with no parameters. The output is the new image.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexEquHistoImage(ref imgSrc, ref imgDst);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// 图像最大化，建议使用线程操作，实时性没有这个好
        /// </summary>
        /// <returns></returns>
        public BradadexImage BradadexScaleImageMax()
        {
            BradadexImage imgSrc = this;
            BradadexImage imgDst = new BradadexImage();
            // Scaling with no parameters. Any range used is determined by the native routine.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexScaleImageMax(ref imgSrc, ref imgDst);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        public BradadexImage BradadexScaleImageRange(int minGray, int maxGray)
        {
            BradadexImage imgSrc = this;
            BradadexImage imgDst = new BradadexImage();
            // The target range goes in as the two ints, minGray then maxGray, unchanged.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexScaleImageRange(ref imgSrc, ref imgDst, minGray, maxGray);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// 图像仿射变换
        /// </summary>
        /// <param name="homMat">转换矩阵</param>
        /// <param name="interpolation">插入方式</param>
        /// <param name="IsAutoSize">是否自动填充</param>
        /// <returns></returns>
        public BradadexImage BradadexAffineTransImage(BradadexHomMat homMat, EBradadexInterType interpolation, bool IsAutoSize)
        {
            // CONSTANT interpolation is always replaced by BILINEAR before the native call.
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }

            // IsAutoSize goes to the tool as a bool, together with the adjusted interpolation and
            // the matrix object.
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexAffineTransImage(imgSrc, ref imgDst, homMat, interpolation, IsAutoSize);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// 图像仿射变换
        /// </summary>
        /// <param name="homMat">转换矩阵</param>
        /// <param name="interpolation">插入方式</param>
        /// <param name="width">处理后实际的图像宽度</param>
        /// <param name="height">处理后实际的图像高度</param>
        /// <returns>生成后的图像</returns>
        public BradadexImage BradadexAffineTransImageSize(BradadexHomMat homMat, EBradadexInterType interpolation, int width, int height)
        {
            // CONSTANT interpolation is mapped to BILINEAR here as well, before the explicit
            // output size is sent.
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }

            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            // Here width precedes height, and interpolation comes last, after the size.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexAffineTransImageSize(imgSrc, ref imgDst, homMat, width, height, interpolation);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }
        public BradadexImage BradadexMirrorImage(BradadexMirrorDirection mode)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            // The mirror direction goes to the tool as its integer value.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexMirrorImage(ref imgSrc, ref imgDst, (int)mode);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// Rotates by angle using the adjusted interpolation.
        /// </summary>
        public BradadexImage BradadexRotateImage(double angle, EBradadexInterType interpolation)
        {
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }

            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            // angle is narrowed to float, and interpolation is cast to int here, while the zoom
            // wrappers pass the enum itself.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexRotateImage(ref imgSrc, ref imgDst, (float)angle, (int)interpolation);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }


        /// <summary>
        ///  根据弧度将笛卡尔坐标映射成极坐标
        /// </summary>
        /// <param name="row">水平偏移</param>
        /// <param name="col">竖直偏移</param>
        /// <param name="angleStart">起始角度</param>
        /// <param name="angleEnd">终止角度</param>
        /// <param name="radiusStart">半径11</param>
        /// <param name="radiusEnd">半径22</param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="interpolation">差值方式</param>
        /// <returns></returns>
        public BradadexImage BradadexPolarTransImageInv(double row, double col, double angleStart, double angleEnd
        , double radiusStart, double radiusEnd, int width, int height, EBradadexInterType interpolation)
        {
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }
            // The output image comes from the default constructor, as in the other transform
            // wrappers.
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            // The native routine takes height before width. Row, column and radii are truncated to
            // int and the angles narrowed to float.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexPolarTransImageInv(ref imgSrc, ref imgDst,
                (int)row, (int)col, (float)angleStart, (float)angleEnd, (int)radiusStart, (int)radiusEnd, height, width, (int)interpolation);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }


        /// <summary>
        /// Same argument handling as BradadexPolarTransImageInv, but calls the Ext routine:
        /// CONSTANT interpolation becomes BILINEAR, and the values are truncated and narrowed the
        /// same way.
        /// </summary>
        public BradadexImage BradadexPolarTransImageExt(double row, double col, double angleStart, double angleEnd
        , double radiusStart, double radiusEnd, int width, int height, EBradadexInterType interpolation)
        {
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            // The int casts truncate toward zero, so a centre row of 10.7 goes in as 10 and -10.7
            // as -10. The output height is passed before the width.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexPolarTransImageExt(ref imgSrc, ref imgDst,
                (int)row, (int)col, (float)angleStart, (float)angleEnd, (int)radiusStart, (int)radiusEnd, height, width, (int)interpolation);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// Zooms by separate horizontal and vertical factors, with CONSTANT interpolation remapped
        /// first.
        /// </summary>
        public BradadexImage BradadexZoomImageFactor(double scaleWidth, double scaleHeight, EBradadexInterType interpolation)
        {
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }

            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            // Scale factors are passed height first, then width.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexZoomImageFactor(ref imgSrc, ref imgDst, (float)scaleHeight, (float)scaleWidth, interpolation);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// Unlike the factor version, this wrapper does not remap CONSTANT interpolation. The
        /// target size goes height first, and the int casts leave the values unchanged.
        /// </summary>
        public BradadexImage BradadexZoomImageSize(int width, int height, EBradadexInterType interpolation)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexZoomImageSize(ref imgSrc, ref imgDst, (int)height, (int)width, interpolation);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// Rectangular gray closing. The mask goes height first, so a 5 wide by 3 high mask arrives
        /// as (3, 5).
        /// </summary>
        public BradadexImage BradadexGrayClosingRect(int maskWidth, int maskHeight)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGrayClosingRect(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// The double mask sizes are truncated by the int cast, so 3.9 goes in as 3. maskShape is
        /// passed as given.
        /// </summary>
        public BradadexImage BradadexGrayClosingShape(double maskWidth, double maskHeight, int maskShape)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGrayClosingShape(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth, maskShape);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }
        /// <summary>
        /// Same call as the int overload above, with the shape enum cast to its integer value. The
        /// two overloads differ only in how the shape is supplied.
        /// </summary>
        public BradadexImage BradadexGrayClosingShape(double maskWidth, double maskHeight, EBradadexMaskShape maskShape)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGrayClosingShape(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth, (int)maskShape);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// Returns one value array and two coordinate arrays for the given regions. The arrays
        /// start empty and are replaced through ref by the tool, so their final lengths come from
        /// the tool.
        /// </summary>
        public uint[] BradadexAreaCenterGray(BradadexRegions regSrc, out double[] row, out double[] column)
        {
            BradadexImage imgsrc = this;
            uint[] grayval = new uint[0];
            // 返回连通域中心位置坐标（行）
            row = new double[0];
            // 返回连通域中心位置坐标（列）
            column = new double[0];
            // regSrc is passed by value, and this image through the ref local. All three output
            // arrays are written by the tool before ErrorMessage runs.
            ErrorInfoEnum errorInfo = this.internalRegionTool.bradadexAreaCenterGray(regSrc, ref imgsrc, ref grayval, ref row, ref column);
            BradadexAPI.ErrorMessage(errorInfo);

            return grayval;
        }

        /// <summary>
        /// Converts this label image into a region through RegionTool. The region created here is
        /// filled by the tool.
        /// </summary>
        internal BradadexRegions BradadexLabelToRegion()
        {
            BradadexRegions region = new BradadexRegions();
            ErrorInfoEnum errorInfo = this.internalRegionTool.bradadexLabelToRegion(this, ref region);
            BradadexAPI.ErrorMessage(errorInfo);
            return region;
        }

        /// <summary>
        /// Gray opening with the shape as a plain int. The double sizes are truncated and sent
        /// height first, as in the closing wrappers.
        /// </summary>
        public BradadexImage BradadexGrayOpeningShape(double maskWidth, double maskHeight, int maskShape)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGrayOpeningShape(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth, maskShape);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }
        /// <summary>
        /// Enum overload of the opening above. It differs only in the cast of maskShape.
        /// </summary>
        public BradadexImage BradadexGrayOpeningShape(double maskWidth, double maskHeight, EBradadexMaskShape maskShape)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGrayOpeningShape(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth, (int)maskShape);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// 提取多个区域的中心坐标，以及平均灰度值。
        /// </summary>
        /// <param name="regions"></param>
        /// <returns></returns>
        public double[] BradadexEllipticAxisGray(BradadexRegions regions, out double[] rb, out double[] phi)
        {
            // The regions come before this image in the tool call. grayval is returned, and rb and
            // phi come back through out after the tool has replaced them.
            double[] grayval = new double[0];
            rb = new double[0];
            phi = new double[0];
            ErrorInfoEnum errorInfo = this.internalRegionTool.bradadexEllipticAxisGray(regions, this, ref grayval, ref rb, ref phi);
            BradadexAPI.ErrorMessage(errorInfo);

            return grayval;
        }
        /// <summary>
        /// 提取图像分割区域的灰度极值信息
        /// </summary>
        /// <param name="regions"></param>
        /// <param name="percent"></param>
        public void BradadexMinMaxGray(BradadexRegions regions, double percent, out double[] minv, out double[] maxv, out double[] range)
        {
            // percent goes to the tool unchanged. The three arrays start empty and are replaced by
            // the tool, and the method returns nothing else.
            minv = new double[0];
            maxv = new double[0];
            range = new double[0];
            ErrorInfoEnum errorInfo = this.internalRegionTool.bradadexMinMaxGray(regions, this, percent, ref minv, ref maxv, ref range);
            BradadexAPI.ErrorMessage(errorInfo);
        }

        internal double[] BradadexEntropyGray(BradadexRegions regions, out double[] anisotropy)
        {
            // Entropy is returned and anisotropy comes back through out. Both are arrays replaced
            // by the tool.
            double[] entropy = new double[0];
            anisotropy = new double[0];
            ErrorInfoEnum errorInfo = this.internalRegionTool.bradadexEntropyGray(regions, this, ref entropy, ref anisotropy);
            BradadexAPI.ErrorMessage(errorInfo);
            return entropy;
        }

        internal void BradadexMomentsGrayPlane(BradadexRegions regions, out double[] mRow, out double[] mCol, out double[] alpha, out double[] beta, out double[] mean)
        {
            // All five outputs start as empty arrays so that each out parameter is assigned, and
            // the tool replaces them through ref.
            mRow = new double[0];
            mCol = new double[0];
            alpha = new double[0];
            beta = new double[0];
            mean = new double[0];
            ErrorInfoEnum errorInfo = this.internalRegionTool.bradadexMomentsGrayPlane(regions, this, ref mRow, ref mCol, ref alpha, ref beta, ref mean);
            BradadexAPI.ErrorMessage(errorInfo);
        }

        internal double[] BradadexPlaneDeviation(BradadexRegions regions)
        {
            // One result array, filled by the tool for the given regions over this image.
            double[] grayval = new double[0];
            ErrorInfoEnum errorInfo = this.internalRegionTool.bradadexPlaneDeviation(regions, this, ref grayval);
            BradadexAPI.ErrorMessage(errorInfo);
            return grayval;
        }

        internal double[] BradadexGrayProjections(BradadexRegions regions, ERegionModeProjType mode, out double[] vertProjection)
        {
            // The horizontal projection is returned and the vertical one comes back through out.
            // mode goes to the tool as the enum.
            double[] horzProjection = new double[0];
            vertProjection = new double[0];
            ErrorInfoEnum errorInfo = this.internalRegionTool.bradadexGrayProjections(regions, this, mode, ref horzProjection, ref vertProjection);
            BradadexAPI.ErrorMessage(errorInfo);
            return horzProjection;
        }

        /// <summary>
        /// 图像区域填充指定灰度值或图像
        /// </summary>
        /// <param name="regions"></param>
        /// <param name="grayValue"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public BradadexImage BradadexPaintRegion(BradadexRegions regions, int[] grayValue, ERegionFillType type)
        {
            // Paints the regions of this image with grayValue into a new image. The array is
            // passed as is, and type chooses how the fill is applied.
            BradadexImage img = new BradadexImage();
            ErrorInfoEnum errorInfo = this.internalRegionTool.bradadexPaintRegion(regions, this, ref img, grayValue, type);
            BradadexAPI.ErrorMessage(errorInfo);
            return img;
        }

        /// <summary>
        /// Gray erosion with a shape mask. The double sizes are truncated to int and sent height
        /// first.
        /// </summary>
        public BradadexImage BradadexGrayErosionShape(double maskWidth, double maskHeight, int maskShape)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGrayErosionShape(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth, maskShape);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }
        /// <summary>
        /// Enum overload of the erosion above. Only the cast of maskShape differs.
        /// </summary>
        public BradadexImage BradadexGrayErosionShape(double maskWidth, double maskHeight, EBradadexMaskShape maskShape)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGrayErosionShape(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth, (int)maskShape);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }
        /// <summary>
        /// Gray dilation with the shape as a plain int. The sizes are truncated and sent height
        /// first.
        /// </summary>
        public BradadexImage BradadexGrayDilationShape(double maskWidth, double maskHeight, int maskShape)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGrayDilationShape(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth, maskShape);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// Enum overload of the dilation above, with the shape cast to its integer value.
        /// </summary>
        public BradadexImage BradadexGrayDilationShape(double maskWidth, double maskHeight, EBradadexMaskShape maskShape)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGrayDilationShape(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth, (int)maskShape);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// The sizes are already ints, so no cast is needed. They are still sent height first.
        /// </summary>
        public BradadexImage BradadexGrayDilationRect(int maskWidth, int maskHeight)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGrayDilationRect(ref imgSrc, ref imgDst, maskHeight, maskWidth);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// Rectangular erosion with the same height-first order as the rectangular dilation.
        /// </summary>
        public BradadexImage BradadexGrayErosionRect(int maskWidth, int maskHeight)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGrayErosionRect(ref imgSrc, ref imgDst, maskHeight, maskWidth);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// Rectangular opening. The int casts leave the values unchanged, and the height comes
        /// first.
        /// </summary>
        public BradadexImage BradadexGrayOpeningRect(int maskWidth, int maskHeight)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGrayOpeningRect(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// The mask goes height first, and both sigmas are narrowed to float.
        /// </summary>
        public BradadexImage BradadexGaussImage(int maskWidth, int maskHeight, double sigma1, double sigma2)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexGaussImage(ref imgSrc, ref imgDst, (int)(maskHeight), (int)(maskWidth), (float)sigma1, (float)sigma2);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// The mask goes height first. minThresh and maxThresh follow unchanged.
        /// </summary>
        public BradadexImage BradadexMeanSp(int maskWidth, int maskHeight, int minThresh, int maxThresh)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexMeanSp(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth, minThresh, maxThresh);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// The mask goes height first. No other parameters are sent.
        /// </summary>
        public BradadexImage BradadexBinomialFilter(int maskWidth, int maskHeight)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexBinomialFilter(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// Mean filter over the mask, sent height first.
        /// </summary>
        public BradadexImage BradadexMeanImage(int maskWidth, int maskHeight)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexMeanImage(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// Median over a rectangle, sent height first.
        /// </summary>
        public BradadexImage BradadexMedianRect(int maskWidth, int maskHeight)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexMedianRect(ref imgSrc, ref imgDst, (int)maskHeight, (int)maskWidth);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// Applies mult and add, both narrowed to float, to every pixel. This image is passed by
        /// value, not through a ref local.
        /// </summary>
        public BradadexImage BradadexScaleImage(double mult, double add)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexScaleImage(imgSrc, ref imgDst, (float)mult, (float)add);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        public BradadexImage BradadexInvertImage()
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            // The output image receives the inverted values.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexInvertImage(ref imgSrc, ref imgDst);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        public BradadexImage BradadexSqrtImage()
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            // Single-input wrapper, following the same pattern as the invert and thinning
            // wrappers.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexSqrtImage(ref imgSrc, ref imgDst);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// imgSrc2 is passed by ref as the parameter variable. If the tool reassigned it, only this
        /// method's copy would change, not the caller's reference.
        /// </summary>
        public BradadexImage BradadexMaxImage(BradadexImage imgSrc2)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc1 = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexMaxImage(ref imgSrc1, ref imgSrc2, ref imgDst);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// Same structure as BradadexMaxImage, with the second operand's parameter variable passed
        /// by ref.
        /// </summary>
        public BradadexImage BradadexMinImage(BradadexImage imgSrc2)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc1 = this;
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexMinImage(ref imgSrc1, ref imgSrc2, ref imgDst);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }


        /// <summary>
        /// 将数据转换为结构体
        /// </summary>
        /// <returns></returns>
        public BradadexImageStruct GetImageStruct()
        {
            // Builds a struct that shares the same native pointers. Nothing is copied, so a native
            // call that rewrites the struct must be followed by Update to keep the fields in step.
            return new BradadexImageStruct
            {
                channel = this.Channel,
                dataType = this.DataType,
                width = this.Width,
                height = this.Height,
                imageData = this.imageData,
                meta = this.meta,
                reserved = this.reserved
            };
        }

        /// <summary>
        /// 默认构造
        /// </summary>
        public BradadexImage()
        {
            // Every `new BradadexImage()` in this class reaches this native call, so each result
            // object starts with its own empty allocation. ResetImage or Dispose has to free that
            // allocation.
            BradadexImageStruct imageStruct = new BradadexImageStruct();
            int curErr = ToolInterfaceApi.bradadexCreateEmptyImage(ref imageStruct);
            BradadexAPI.ErrorMessage(curErr);
            Update(imageStruct);
            isDispose = false;
        }

        /// <summary>
        /// 读图构造
        /// </summary>
        /// <param name="imagePath"></param>
        public BradadexImage(string imagePath, EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
        {
            // Reads a file into a native image. The PACKED format selects the packed reader, and
            // any other value selects the planar reader.
            BradadexImageStruct imageStruct = new BradadexImageStruct();
            int curErr = ToolInterfaceApi.bradadexCreateEmptyImage(ref imageStruct);
            // The code from creating the empty struct is replaced by the reader's code, so only a
            // read failure is reported.
            if (type == EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
                curErr = ToolInterfaceApi.bradadexReadImage(imagePath, ref imageStruct);
            else
                curErr = ToolInterfaceApi.bradadexReadImagePlanar(imagePath, ref imageStruct);

            BradadexAPI.ErrorMessage(curErr);
            Update(imageStruct);
            isDispose = false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="imgDataType">图片数据类类型</param>
        /// <param name="imgChannel">图片通道数</param>
        /// <param name="type">图像类型</param>
        public BradadexImage(int width, int height, EBradadexImgDataType imgDataType, int imgChannel, EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
        {
            // Creates a native image of the requested size, data type, channel count and pixel
            // format. Height goes before width.
            BradadexImageStruct imageStruct = new BradadexImageStruct();
            ToolInterfaceApi.bradadexCreateEmptyImage(ref imageStruct);
            int curErr = 0;
            // The data type and pixel format enums are cast to int. The code from creating the
            // empty struct above is not checked.
            curErr = ToolInterfaceApi.bradadexCreateImageEx(ref imageStruct, height, width, (int)imgDataType, imgChannel, (int)type);

            BradadexAPI.ErrorMessage(curErr);
            Update(imageStruct);
            isDispose = false;
        }

        /// <summary>
        /// Same as the overload above, but takes the data type as a plain int.
        /// </summary>
        public BradadexImage(int width, int height, int imgDataType, int imgChannel, EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
        {
            BradadexImageStruct imageStruct = new BradadexImageStruct();
            // Unlike the other constructors, this one calls bradadexCreateImageEx without first calling
            // bradadexCreateEmptyImage on the struct.
            int curErr = ToolInterfaceApi.bradadexCreateImageEx(ref imageStruct, height, width, imgDataType, imgChannel, (int)type);

            BradadexAPI.ErrorMessage(curErr);
            Update(imageStruct);
            isDispose = false;
        }

        /// <summary>
        /// Splits this image into three images. The first is returned and the other two come back
        /// through out, all three created before the tool fills them.
        /// </summary>
        public BradadexImage BradadexDecompose3(out BradadexImage img2, out BradadexImage img3)
        {
            BradadexImage img1 = new BradadexImage();
            img2 = new BradadexImage();
            img3 = new BradadexImage();
            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexDecompose3(this, ref img1, ref img2, ref img3);
            BradadexAPI.ErrorMessage(errorInfo);
            return img1;
        }

        /// <summary>
        /// Merges this image and the other two into one image. The PACKED value selects the packed
        /// routine, and any other value selects the planar routine.
        /// </summary>
        public BradadexImage BradadexCompose3(BradadexImage image2, BradadexImage image3, EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
        {
            BradadexImage imageOutput = new BradadexImage();
            // The output struct is taken from imageOutput's own empty allocation, so that
            // allocation is what the native call writes into.
            BradadexImageStruct imgStructOutput = imageOutput.GetImageStruct();

            BradadexImageStruct imgSrc1 = this.GetImageStruct();
            BradadexImageStruct imgSrc2 = image2.GetImageStruct();
            BradadexImageStruct imgSrc3 = image3.GetImageStruct();

            if (EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED == type)
            {
                int errorInfo = ToolInterfaceApi.bradadexCompose3(ref imgSrc1, ref imgSrc2, ref imgSrc3, ref imgStructOutput);
                BradadexAPI.ErrorMessage(errorInfo);
            }
            else
            {
                // The planar path passes the three inputs in reverse order (3, 2, 1), while the
                // packed path passes them as 1, 2, 3.
                int errorInfo = ToolInterfaceApi.bradadexCompose3Planar(ref imgSrc3, ref imgSrc2, ref imgSrc1, ref imgStructOutput);
                BradadexAPI.ErrorMessage(errorInfo);
            }


            // Runs after ErrorMessage. If ErrorMessage throws, imageOutput is never updated with
            // the native result.
            imageOutput.Update(imgStructOutput);
            return imageOutput;
        }

        /// <summary>
        /// Creates an image from a pixel pointer and replaces this object's contents with it. The
        /// tool builds a temporary image, and updateImage then moves its buffers here.
        /// </summary>
        public void BradadexGenImage1(Int32 imgDataType, Int32 width, Int32 height, IntPtr pixelPointer)
        {
            BradadexImage imgDst = new BradadexImage();

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexGenImage1(ref imgDst, imgDataType, width, height, pixelPointer);

            BradadexAPI.ErrorMessage(errorInfo);

            // Takes over imgDst's buffers. This object's old buffers are released when meta
            // differs, and imgDst's pointers are zeroed so that its Dispose or finalizer does not
            // free what this object now owns.
            this.updateImage(imgDst);
        }

        /// <summary>
        /// Loads a file into this object. The file constructor runs ErrorMessage before
        /// updateImage, so if that throws, this object keeps its previous image.
        /// </summary>
        public void BradadexReadImage(String fileName, EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
        {
            BradadexImage imgDst = new BradadexImage(fileName, type);

            this.updateImage(imgDst);
        }

        /// <summary>
        /// Creates a single-channel, packed image of the given data type. Height goes before width.
        /// </summary>
        public void BradadexGenImageConst(BradadexImgDataType type, Int32 width, Int32 height)
        {
            BradadexImage imgDst = new BradadexImage();

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexCreateImage(ref imgDst, height, width, (int)type, 1, EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED);

            BradadexAPI.ErrorMessage(errorInfo);

            this.updateImage(imgDst);
        }

        /// <summary>
        /// Convert.ToInt32 on the enum yields its underlying integer, so this overload sends the
        /// same value as a plain int would.
        /// </summary>
        public void BradadexGenImage1(BradadexImgDataType imgDataType, Int32 width, Int32 height, IntPtr pixelPointer)
        {
            BradadexImage imgDst = new BradadexImage();

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexGenImage1(ref imgDst, Convert.ToInt32(imgDataType), width, height, pixelPointer);

            BradadexAPI.ErrorMessage(errorInfo);

            this.updateImage(imgDst);
        }

        /// <summary>
        /// 三通道转换为图像,参数3各种图像数据类型
        /// </summary>
        public void BradadexGenImage3(Int32 imgDataType, Int32 width, Int32 height, IntPtr pixelPointerRed, IntPtr pixelPointerGreen, IntPtr pixelPointerBlue, EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
        {
            // The three channel pointers go in red, green, blue order, with height before width,
            // and the result is moved into this object by updateImage.
            BradadexImage imgDst = new BradadexImage();

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexGenImage3(ref imgDst, imgDataType, height, width, pixelPointerRed, pixelPointerGreen, pixelPointerBlue, type);

            BradadexAPI.ErrorMessage(errorInfo);

            this.updateImage(imgDst);
        }
        /// <summary>
        /// 三通道转换,参数2为三通道图像类型
        /// </summary>
        public void BradadexGenImage3(BradadexImgDataType imgDataType, Int32 width, Int32 height, IntPtr pixelPointerRed, IntPtr pixelPointerGreen, IntPtr pixelPointerBlue, EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
        {
            // Enum overload of the call above. The data type is converted to its integer value and
            // everything else matches.
            BradadexImage imgDst = new BradadexImage();

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexGenImage3(ref imgDst, Convert.ToInt32(imgDataType), height, width, pixelPointerRed, pixelPointerGreen, pixelPointerBlue, type);

            BradadexAPI.ErrorMessage(errorInfo);

            this.updateImage(imgDst);
        }

        /// <summary>
        /// Builds a label image from this image through RegionTool. The output is the new image.
        /// </summary>
        public BradadexImage BradadexImageToLabel()
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            ErrorInfoEnum errorInfo = this.internalRegionTool.bradadexImageToLabel(imgSrc, ref imgDst);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// 设置Interleaved图像
        /// </summary>
        /// <param name="pixelPointer"></param>
        /// <param name="srcColorType"></param>
        /// <param name="srcWidth"></param>
        /// <param name="srcHeight"></param>
        /// <param name="alignment"></param>
        /// <param name="DataType"></param>
        /// <param name="dstWidth"></param>
        /// <param name="dstHeight"></param>
        /// <param name="startRow"></param>
        /// <param name="startColumn"></param>
        /// <param name="bitsPerChannel"></param>
        /// <param name="bitShift"></param>
        public void BradadexGenImageInterleaved(IntPtr pixelPointer, Int32 srcColorType, Int32 srcWidth, Int32 srcHeight, Int32 alignment,
                                            Int32 DataType, Int32 dstWidth, Int32 dstHeight, Int32 startRow, Int32 startColumn,
                                            Int32 bitsPerChannel, Int32 bitShift, EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
        {
            // Starts from this object's current struct. Update then stores whatever image the
            // native call produced in place of it, with no separate release step.
            BradadexImageStruct mvpimage = GetImageStruct();
            // Within this method, the DataType parameter hides the DataType property. Both
            // data-type slots in the native calls therefore receive the argument, not the image's
            // current type.
            int errorInfo = 0;
            if (type == EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
                errorInfo = ToolInterfaceApi.bradadexGenImageInterleaved(ref mvpimage, pixelPointer, srcColorType, DataType, srcWidth, srcHeight, alignment, DataType, dstWidth, dstHeight, startRow, startColumn, bitsPerChannel, bitShift);
            else
                errorInfo = ToolInterfaceApi.bradadexGenImageInterleavedPlanar(ref mvpimage, pixelPointer, srcColorType, DataType, srcWidth, srcHeight, alignment, DataType, dstWidth, dstHeight, startRow, startColumn, bitsPerChannel, bitShift);

            // The fields are updated before the error is reported, so this object reflects the
            // native struct even when the code is an error.
            Update(mvpimage);
            ErrorInfoEnum errorInfoEnum = (ErrorInfoEnum)errorInfo;

            BradadexAPI.ErrorMessage(errorInfoEnum);
        }

        /// <summary>
        /// Enum overload. The colour type and data type are cast to int, and the data type again
        /// fills both slots.
        /// </summary>
        public void BradadexGenImageInterleaved(IntPtr pixelPointer, EColorSpace srcColorType, Int32 srcWidth, Int32 srcHeight, Int32 alignment,
                                            BradadexImgDataType DataType, Int32 dstWidth, Int32 dstHeight, Int32 startRow, Int32 startColumn,
                                            Int32 bitsPerChannel, Int32 bitShift, EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
        {
            BradadexImageStruct mvpimage = GetImageStruct();
            int errorInfo = 0;
            if (type == EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
                errorInfo = ToolInterfaceApi.bradadexGenImageInterleaved(ref mvpimage, pixelPointer, (int)srcColorType, (int)DataType, srcWidth, srcHeight, alignment, (int)DataType, dstWidth, dstHeight, startRow, startColumn, bitsPerChannel, bitShift);
            else
                errorInfo = ToolInterfaceApi.bradadexGenImageInterleavedPlanar(ref mvpimage, pixelPointer, (int)srcColorType, (int)DataType, srcWidth, srcHeight, alignment, (int)DataType, dstWidth, dstHeight, startRow, startColumn, bitsPerChannel, bitShift);

            Update(mvpimage);
            ErrorInfoEnum errorInfoEnum = (ErrorInfoEnum)errorInfo;

            BradadexAPI.ErrorMessage(errorInfoEnum);
        }


        /// <summary>
        /// Returns the three channel pointers with the type and size of this image. The outputs are
        /// preset so that every out is assigned before the ref calls.
        /// </summary>
        public void BradadexGetImagePointer3(out IntPtr pointerRed, out IntPtr pointerGreen, out IntPtr pointerBlue, out BradadexImgDataType type, out Int32 width, out Int32 height)
        {
            BradadexImage input = this;
            pointerRed = IntPtr.Zero;
            pointerGreen = IntPtr.Zero;
            pointerBlue = IntPtr.Zero;
            width = 0;
            height = 0;
            // type is passed straight through as an out parameter. The tool is responsible for
            // assigning it.
            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexGetImagePointer3(ref input, ref pointerRed, ref pointerGreen, ref pointerBlue, out type, ref width, ref height);
            BradadexAPI.ErrorMessage(errorInfo);
        }

        /// <summary>
        /// The tool takes height before width. The outputs start at 0 and are written through ref.
        /// </summary>
        public void BradadexGetImageSize(out Int32 width, out Int32 height)
        {
            width = 0;
            height = 0;
            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexGetImageSize(this, ref height, ref width);
            BradadexAPI.ErrorMessage(errorInfo);
        }

        /// <summary>
        /// Finalizer mirrors Dispose: it releases the domain image first and then the main image,
        /// and only when meta is set and isDispose is false. On success it sets Channel to 1, where
        /// Dispose sets it to 0. On a failed release both pointers become -1, which is non-zero, so
        /// a later Dispose would call release again on them.
        /// </summary>
        ~BradadexImage()
        {
            if (meta != IntPtr.Zero)
            {
                if (!isDispose)
                {
                    if (domianImg.meta != IntPtr.Zero)
                    {
                        ToolInterfaceApi.bradadexReleaseImage(ref domianImg);
                        domianImg.imageData = IntPtr.Zero;
                        domianImg.meta = IntPtr.Zero;
                    }
                    // The struct is built from the current fields, so the release targets whatever
                    // pointers this object holds at finalization.
                    BradadexImageStruct img = GetImageStruct();
                    int errorCode = ToolInterfaceApi.bradadexReleaseImage(ref img);
                    if (errorCode == 0)
                    {
                        RawDataPtr = IntPtr.Zero;
                        meta = IntPtr.Zero;
                        Width = 0;
                        Height = 0;
                        Channel = 1;
                    }
                    else
                    {
                        RawDataPtr = new IntPtr(-1);
                        meta = new IntPtr(-1);
                    }
                    // SuppressFinalize is reached on both success and failure, so the native
                    // release is attempted at most once per path through here.
                    GC.SuppressFinalize(this);
                }
            }
        }


        /// <summary>
        /// The tool's enum result is cast to int and reported through the int overload of
        /// ErrorMessage.
        /// </summary>
        public BradadexImage BradadexGrayToBgr(EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
        {
            BradadexImage imgThis = this;
            BradadexImage imgToBgr = new BradadexImage();
            int errorCode = 0;
            errorCode = (int)this.internalInterfaceTool.bradadexGrayToBgr(ref imgThis, ref imgToBgr, type);
            BradadexAPI.ErrorMessage(errorCode);
            return imgToBgr;
        }

        /// <summary>
        /// Crops a rectangle starting at (row, col). The tool takes height before width, although
        /// the method's parameters list width first.
        /// </summary>
        public BradadexImage BradadexCropPart(int row, int col, int width, int height)
        {
            BradadexImage imgThis = this;

            BradadexImage imgPart = new BradadexImage();

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexCropPart(imgThis, row, col, height, width, ref imgPart);

            BradadexAPI.ErrorMessage(errorInfo);

            return imgPart;
        }

        /// <summary>
        /// Despite its name, imgThis is the new output image. The source goes to the tool as this,
        /// by value.
        /// </summary>
        public BradadexImage BradadexCropDomain()
        {
            BradadexImage imgThis = new BradadexImage();

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexCropDomain(this, ref imgThis);

            BradadexAPI.ErrorMessage(errorInfo);

            return imgThis;
        }

        /// <summary>
        /// Extracts a single channel into a new image through the struct-based native call, then
        /// releases the result's own empty allocation before storing the native output.
        /// </summary>
        public BradadexImage BradadexAccessChannel(Int32 channel)
        {
            BradadexImage imgAccess = new BradadexImage();
            BradadexImageStruct imgStruct = new BradadexImageStruct();
            Int32 errorInfo = 0;
            errorInfo = ToolInterfaceApi.bradadexCreateEmptyImage(ref imgStruct);

            BradadexImageStruct imgThis = this.GetImageStruct();
            // The channel parameter hides the public channel property here, so the requested index
            // is sent, not this image's channel count.
            errorInfo = ToolInterfaceApi.bradadexAccessChannel(ref imgThis, ref imgStruct, channel);

            // ErrorMessage runs before ResetImage and Update. If it throws, imgStruct is never
            // stored in imgAccess.
            BradadexAPI.ErrorMessage(errorInfo);
            imgAccess.ResetImage(imgAccess);
            imgAccess.Update(imgStruct);
            return imgAccess;
        }

        public BradadexImage BradadexConvertImageDataType(BradadexImgDataType dataType)
        {
            // Converts to the requested data type. The enum goes to the tool unchanged.
            BradadexImage imgConvert = new BradadexImage();

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexConvertImageDataType(this, ref imgConvert, dataType);

            BradadexAPI.ErrorMessage(errorInfo);

            return imgConvert;
        }

        /// <summary>
        /// 拷贝图像
        /// </summary>
        /// <returns></returns>
        public BradadexImage BradadexCopyImage()
        {
            // Deep copy made by the tool into a freshly created image. Clone relies on it.
            BradadexImage imgCopy = new BradadexImage();
            BradadexImage imgSrc = this;

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexCopyImage(ref imgSrc, ref imgCopy);

            BradadexAPI.ErrorMessage(errorInfo);
            return imgCopy;
        }


        /// <summary>
        /// 函数的用途:颜色图像转换为3通道灰度图像
        /// </summary>
        /// <returns></returns>
        public BradadexImage BradadexBgrToGray()
        {
            // Colour-to-gray conversion. The output is the new image as filled by the tool.
            BradadexImage imgSrc0 = this;

            BradadexImage imgGray = new BradadexImage();

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexBgrToGray(ref imgSrc0, ref imgGray);

            BradadexAPI.ErrorMessage(errorInfo);

            return imgGray;
        }

        /// <summary>
        /// 获取单通道图像的数据指针、数据类型和尺寸
        /// </summary>
        /// <param name="dataType">图像数据类型</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <returns>图像数据指针</returns>
        public IntPtr BradadexGetImagePointer1(out BradadexImgDataType dataType, out Int32 width, out Int32 height)
        {
            // The outputs are preset to U8, 0 and 0 before the tool writes them. If the tool does
            // not write them, those are the values returned.
            IntPtr pointer = IntPtr.Zero;
            dataType = BradadexImgDataType.BRADADEX_IMGDTP_U8;
            width = 0;
            height = 0;

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexGetImagePointer1(this, ref pointer, ref dataType, ref width, ref height);

            BradadexAPI.ErrorMessage(errorInfo);

            return pointer;
        }

        public int[] BradadexGrayHisto(out double[] relativeHisto)
        {
            // The histogram is fixed at 256 bins, one for each 8-bit gray value.
            int[] absoluteHisto = new int[256];
            float[] tmpRelativeHisto = new float[256];
            relativeHisto = new double[256];

            BradadexImage imgs = this;

            // The arrays are passed without ref, so the tool writes into these same 256-element
            // arrays.
            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexGrayHisto(ref imgs, absoluteHisto, tmpRelativeHisto);
            // Widens each float bin to double so the public output type matches the region
            // overload.
            for (int i = 0; i < 256; i++)
            {
                relativeHisto[i] = tmpRelativeHisto[i];
            }

            // The copy loop runs before ErrorMessage, so relativeHisto holds whatever the tool
            // wrote even if the code is an error.
            BradadexAPI.ErrorMessage(errorInfo);
            return absoluteHisto;
        }

        /// <summary>
        /// The region overload goes through the tool field rather than internalRegionTool. Its
        /// arrays start empty and are replaced by ref, so their lengths come from the tool.
        /// </summary>
        public int[] BradadexGrayHisto(BradadexRegions regions, out double[] relativeHisto)
        {
            int[] absoluteHisto = new int[0];

            relativeHisto = new double[0];

            ErrorInfoEnum errorInfo = this.tool.bradadexRegionGrayHisto(regions, this, ref absoluteHisto, ref relativeHisto);

            BradadexAPI.ErrorMessage(errorInfo);

            return absoluteHisto;
        }

        /// <summary>
        /// 获得指定坐标处的灰度值；已知的各通道排序方式包括BGR,RGB,YUV
        /// </summary>
        /// <param name="row">行坐标</param>
        /// <param name="column">列坐标</param>
        /// <returns></returns>
        public int[] BradadexGetGrayVal(int row, int column)
        {
            BradadexImage input = this;

            // One slot per channel: 1 for a gray image and 3 for a 3-channel image.
            int[] grayVal = new int[this.channel];

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexGetGrayVal(ref input, row, column, ref grayVal);

            BradadexAPI.ErrorMessage(errorInfo);

            return grayVal;
        }
        /// <summary>
        /// 获得指定坐标的灰度值集
        /// </summary>
        /// <param name="row">行坐标数组</param>
        /// <param name="column">列坐标数组</param>
        /// <returns>返回从多个坐标位置上的灰度值集</returns>
        public int[] BradadexGetGrayVal(int[] row, int[] column)
        {
            BradadexImage input = this;

            // Values are stored row-major by point: point k occupies indices channel*k to
            // channel*k+channel-1. For example, with 3 channels, point 2 is at indices 6–8. The
            // column array must be at least as long as the row array.
            int[] allGraysVal = new int[this.channel * row.Length];

            // Each point calls the tool and reports its error separately. An error at point k
            // stops the loop only if ErrorMessage throws.
            for (int cycle = 0; cycle < row.Length; cycle++)
            {
                int[] grayVal = new int[this.channel];

                ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexGetGrayVal(ref input, row[cycle], column[cycle], ref grayVal);

                BradadexAPI.ErrorMessage(errorInfo);

                for (int i = 0; i < this.channel; i++)
                {
                    allGraysVal[i + this.channel * cycle] = grayVal[i];
                }
            }
            return allGraysVal;
        }
        /// <summary>
        /// 计算图像平均值和标准差
        /// </summary>
        /// <param name="deviationVal"></param>
        /// <returns>返回平均灰度值</returns>
        public double BradadexIntensity(out double deviationVal)
        {
            BradadexImage input = this;

            // Both values come back from the native call as floats and are widened to double by
            // the return and the out assignment.
            float meanVal = 0;
            float deviatioVal = 0;

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexIntensity(ref input, ref deviatioVal, ref meanVal);
            // The native call writes its results into meanVal and deviatioVal. The out parameter
            // takes meanVal, and the return value is deviatioVal.
            deviationVal = meanVal;

            BradadexAPI.ErrorMessage(errorInfo);

            return deviatioVal;
        }

        /// <summary>
        /// Region overload, through the tool field. It returns one mean per entry, with the
        /// deviations through out. Both arrays are replaced by the tool.
        /// </summary>
        internal double[] BradadexIntensity(BradadexRegions regions, out double[] deviation)
        {
            double[] meanVal = new double[0];

            deviation = new double[0];

            ErrorInfoEnum errorInfo = this.tool.bradadexRegionIntensity(regions, this, ref meanVal, ref deviation);

            BradadexAPI.ErrorMessage(errorInfo);

            return meanVal;
        }

        /// <summary>
        /// Returns the first output image and hands back imgS and imgV through out. All three are
        /// created before the tool fills them.
        /// </summary>
        public BradadexImage BradadexBgrToHsv(out BradadexImage imgS, out BradadexImage imgV)
        {
            BradadexImage imgSrc0 = this;

            BradadexImage imgDst0 = new BradadexImage();

            imgS = new BradadexImage();

            imgV = new BradadexImage();

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexBgrToHsv(ref imgSrc0, ref imgDst0, ref imgS, ref imgV);

            BradadexAPI.ErrorMessage(errorInfo);

            return imgDst0;
        }

        /// <summary>
        /// This image is the first input, and imgG and imgB the other two. colorSpace goes to the
        /// tool as the enum.
        /// </summary>
        public BradadexImage BradadexTransFromRgb(BradadexImage imgG, BradadexImage imgB, out BradadexImage imgDst2, out BradadexImage imgDst3, EColorSpace colorSpace)
        {
            BradadexImage imgSrc0 = this;

            // 通过BGR得到颜色三通道其中一个通道的图像，Dst2和Dst3得到其余的两通道图像
            BradadexImage imgDst0 = new BradadexImage();
            imgDst2 = new BradadexImage();
            imgDst3 = new BradadexImage();
            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexTransFromRgb(imgSrc0, imgG, imgB, ref imgDst0, ref imgDst2, ref imgDst3, colorSpace);
            BradadexAPI.ErrorMessage(errorInfo);

            return imgDst0;
        }

        /// <summary>
        /// Writes this image to filePath through the tool, with any error reported by ErrorMessage.
        /// </summary>
        public void BradadexWriteImage(String filePath)
        {
            BradadexImage imgSrc0 = this;

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexWriteImage(filePath, ref imgSrc0);

            BradadexAPI.ErrorMessage(errorInfo);
        }

        /// <summary>
        /// 保存图像到指定文件
        /// </summary>
        /// <param name="filePath">保存图像的文件路径</param>
        public void Save(String filePath)
        {
            // Makes the same tool call as BradadexWriteImage.
            BradadexImage imgSrc0 = this;

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexWriteImage(filePath, ref imgSrc0);

            BradadexAPI.ErrorMessage(errorInfo);
        }

        /// <summary>
        /// Converts three channel images back to a colour representation. Each output struct is
        /// created empty, filled by the native call, and stored into a fresh image after that
        /// image's own empty allocation is released.
        /// </summary>
        public BradadexImage BradadexTransToRgb(BradadexImage imageInput2, BradadexImage imageInput3, out BradadexImage imageGreen, out BradadexImage imageBlue, EColorSpace colorSpace)
        {
            BradadexImageStruct imageStruct1 = this.GetImageStruct();
            BradadexImageStruct imageStruct2 = imageInput2.GetImageStruct();
            BradadexImageStruct imageStruct3 = imageInput3.GetImageStruct();

            BradadexImageStruct outputStruct1 = new BradadexImageStruct();
            ToolInterfaceApi.bradadexCreateEmptyImage(ref outputStruct1);
            BradadexImageStruct outputStruct2 = new BradadexImageStruct();
            ToolInterfaceApi.bradadexCreateEmptyImage(ref outputStruct2);
            BradadexImageStruct outputStruct3 = new BradadexImageStruct();
            ToolInterfaceApi.bradadexCreateEmptyImage(ref outputStruct3);

            int curErr = ToolInterfaceApi.bradadexTransToRgb(ref imageStruct1, ref imageStruct2, ref imageStruct3,
                                                        ref outputStruct1, ref outputStruct2, ref outputStruct3, (int)colorSpace);
            BradadexAPI.ErrorMessage(curErr);

            // The returned image takes the first output struct. imageGreen takes the second and
            // imageBlue the third.
            BradadexImage imageBlueOutput = new BradadexImage();
            imageBlueOutput.ResetImage(imageBlueOutput);
            imageBlueOutput.Update(outputStruct1);
            imageGreen = new BradadexImage();
            imageGreen.ResetImage(imageGreen);
            imageGreen.Update(outputStruct2);
            imageBlue = new BradadexImage();
            imageBlue.ResetImage(imageBlue);
            imageBlue.Update(outputStruct3);

            return imageBlueOutput;
        }

        /// <summary>
        /// Appends the channels of image to this image's channels into a new image built from a
        /// separately created empty struct.
        /// </summary>
        public BradadexImage BradadexAppendChannel(BradadexImage image)
        {
            BradadexImageStruct imageStruct1 = this.GetImageStruct();
            BradadexImageStruct imageStruct2 = image.GetImageStruct();
            BradadexImage imageOut = new BradadexImage();
            BradadexImageStruct outputStruct1 = new BradadexImageStruct();
            ToolInterfaceApi.bradadexCreateEmptyImage(ref outputStruct1);
            int curErr = ToolInterfaceApi.bradadexAppendChannel(ref imageStruct1, ref imageStruct2, ref outputStruct1);
            BradadexAPI.ErrorMessage(curErr);
            imageOut.Update(outputStruct1);
            return imageOut;
        }

        public Int32 BradadexTestEqualImage(BradadexImage image)
        {
            // Stays -1 when the native call does not write a result. The call's return code is not
            // checked.
            Int32 isEqual = -1;

            BradadexImageStruct imageStruct1 = this.GetImageStruct();
            BradadexImageStruct imageStruct2 = image.GetImageStruct();

            // Both structs are built from the managed fields, and neither image is read back after
            // the call.
            ToolInterfaceApi.bradadexTestEqualImage(ref imageStruct1, ref imageStruct2, ref isEqual);

            return isEqual;
        }

        /// <summary>
        /// Replaces the domain of a new image with newDomain. DstImg's own empty allocation serves
        /// as the destination struct, and both source and destination are read back afterwards.
        /// </summary>
        public BradadexImage BradadexChangeDomain(BradadexRegions newDomain)
        {
            BradadexImage DstImg = new BradadexImage();

            BradadexImageStruct DstImgStruct = DstImg.GetImageStruct();

            BradadexImageStruct srcImageStruct = this.GetImageStruct();

            BradadexRegionStruct newRegionDomain = newDomain.GetRegionStruct();

            int curErr = RegionApi.bradadexChangeDomain(ref srcImageStruct, ref newRegionDomain, ref DstImgStruct);
            // ErrorMessage runs before both Update calls here. If it throws, neither object
            // receives the structs the native call may have rewritten.
            BradadexAPI.ErrorMessage(curErr);

            this.Update(srcImageStruct);
            DstImg.Update(DstImgStruct);

            return DstImg;
        }

        /// <summary>
        /// 对图像的灰度值进行阶乘,默认exponent设置为2即每个灰度值为平方
        /// </summary>
        /// <returns></returns>
        public BradadexImage BradadexPowImage(double exponent)
        {
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            // exponent is passed as a double, without the float narrowing used by most other
            // wrappers.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexPowImage(ref imgSrc, ref imgDst, exponent);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }
        /// <summary>
        /// 根据指定的图像和类型生成中值图像
        /// </summary>
        /// <param name="maskType">图像掩膜类型包括矩形，圆形和菱形。</param>
        /// <param name="radius">生成拟合面的半径大小</param>
        /// <param name="margin">生成汇聚的边缘</param>
        /// <returns>返回生成后的图像</returns>
        public BradadexImage BradadexMedianImage(EBradadexMaskShape maskType, int radius, int margin)
        {
            // maskType is cast to its integer value, and radius is passed unchanged.
            BradadexImage imgDst = new BradadexImage();
            BradadexImage imgSrc = this;
            // margin is accepted but not passed to the native call.
            ErrorInfoEnum errorInfo = this.internalArithmeticTool.bradadexMedianImage(ref imgSrc, ref imgDst, (int)maskType, radius);
            BradadexAPI.ErrorMessage(errorInfo);
            return imgDst;
        }

        /// <summary>
        /// 查看图像的通道数
        /// </summary>
        /// <returns>返回图像的通道数</returns>
        public int BradadexCountChannels()
        {
            // Reads the cached field and makes no native call.
            return this.channel;
        }

        /// <summary>
        /// Moves ownership of imageDst's native buffers into this object. Our old buffers are
        /// released only when they are different, so taking over the same meta does not free live
        /// memory.
        /// </summary>
        private void updateImage(BradadexImage imageDst)
        {
            // If imageDst shares this object's meta, nothing is released, because doing so would
            // free buffers that are about to be kept. A fresh temporary always has a different
            // meta, so the old image is released.
            if (imageDst.meta != this.meta)
                ResetImage(this);

            this.Channel = imageDst.Channel;
            this.DataType = imageDst.DataType;
            this.Width = imageDst.Width;
            this.Height = imageDst.Height;
            this.RawDataPtr = imageDst.imageData;
            this.reserved = imageDst.reserved;
            this.meta = imageDst.meta;
            // imageDst's pointers are zeroed so that its Dispose or finalizer sees meta ==
            // IntPtr.Zero and does not free buffers this object now owns.
            imageDst.RawDataPtr = IntPtr.Zero;
            imageDst.meta = IntPtr.Zero;
        }

        /// <summary>
        /// Releases image's native buffers. On success it zeroes this.RawDataPtr but image.meta, so
        /// the two only match when image is this, which is how every caller here uses it.
        /// </summary>
        internal void ResetImage(BradadexImage image)
        {
            // Only a non-zero meta leads to a release. If the release fails, the fields are left
            // unchanged.
            if (image.meta != IntPtr.Zero)
            {
                BradadexImageStruct img = image.GetImageStruct();
                int errorCode = ToolInterfaceApi.bradadexReleaseImage(ref img);
                if (errorCode == 0)
                {
                    this.RawDataPtr = IntPtr.Zero;
                    image.meta = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Copies a native struct into the managed fields without releasing what they held before.
        /// Callers must only pass structs that this object should now own, or structs that alias
        /// what it already owns.
        /// </summary>
        internal void Update(BradadexImageStruct image)
        {
            // Every field is overwritten, so the struct must carry all of them, including
            // reserved.
            this.Channel = image.channel;
            this.DataType = image.dataType;
            this.Width = image.width;
            this.Height = image.height;
            this.RawDataPtr = image.imageData;
            this.meta = image.meta;
            this.reserved = image.reserved;
        }

        /// <summary>
        /// Swaps in the stored domain image as this image. The current native image is released and
        /// its error code ignored, then domianImg is cleared so Dispose does not release the same
        /// buffers a second time.
        /// </summary>
        internal void UsingDomainImage()
        {
            // Runs only while a main image is held. The domain image's fields then replace the
            // main ones.
            if (meta != IntPtr.Zero)
            {
                BradadexImageStruct img = GetImageStruct();
                int errorCode = ToolInterfaceApi.bradadexReleaseImage(ref img);
                Channel = domianImg.channel;
                DataType = domianImg.dataType;
                Width = domianImg.width;
                Height = domianImg.height;
                RawDataPtr = domianImg.imageData;
                meta = domianImg.meta;
                reserved = domianImg.reserved;
                this.domianImg = new BradadexImageStruct();
            }
        }

        /// <summary>
        /// Replaces the data pointer. If the current pointer differs from the new one and is
        /// non-zero, the current image is released through ResetImage first. Only RawDataPtr is
        /// then set, and meta stays as ResetImage left it.
        /// </summary>
        [Obsolete("不推荐使用")]
        public void SetImagedata(IntPtr imageData)
        {
            if (RawDataPtr != imageData)
            {
                if (RawDataPtr != IntPtr.Zero)
                {
                    ResetImage(this);
                }
                RawDataPtr = imageData;
            }
        }

        public BradadexImage BradadexConvertImagePixelFormat(EBradadexImgPixelFormat pixelFormat)
        {
            BradadexImage imgConvert = new BradadexImage();
            BradadexImage imgSrc = this;

            ErrorInfoEnum errorInfo = this.internalInterfaceTool.bradadexConvertImagePixelFormat(ref imgSrc, ref imgConvert, pixelFormat);

            BradadexAPI.ErrorMessage(errorInfo);

            return imgConvert;
        }

        /// <summary>
        /// The native return code is ignored. If the call does not write pixel, the result is the
        /// enum value for 0.
        /// </summary>
        internal EBradadexImgPixelFormat BradadexGetImagePixelFormat()
        {
            BradadexImageStruct img = GetImageStruct();
            int pixel = 0;
            ToolInterfaceApi.bradadexGetImagePixelFormat(ref img, out pixel);
            return (EBradadexImgPixelFormat)pixel;
        }

        /// <summary>
        /// Builds the struct up front, though only the 3-channel branch uses it.
        /// </summary>
        internal EColorSpace BradadexGetImageColorSpace()
        {
            BradadexImageStruct img = GetImageStruct();
            int colorSpace = 0;
            // Only 3-channel images are asked for their colour space. Every other channel count
            // maps to enum value 4.
            if (this.channel == 3)
            {
                ToolInterfaceApi.bradadexGetImageTypeInternal(ref img, out colorSpace);
            }
            else
            {
                colorSpace = 4;
            }
            return (EColorSpace)colorSpace;
        }

        /// <summary>
        /// Maps the cached DataType to a short type name. No native call is made.
        /// </summary>
        public String BradadexGetImageType()
        {
            switch (this.DataType)
            {
                case (int)BradadexImgDataType.BRADADEX_IMGDTP_U8:
                    {
                        return "byte";
                    }
                case (int)BradadexImgDataType.BRADADEX_IMGDTP_U16:
                    {
                        return "uint2";
                    }
                case (int)BradadexImgDataType.BRADADEX_IMGDTP_S16:
                    {
                        return "int2";
                    }
                case (int)BradadexImgDataType.BRADADEX_IMGDTP_S32:
                    {
                        return "int4";
                    }
                case (int)BradadexImgDataType.BRADADEX_IMGDTP_F32:
                    {
                        return "real";
                    }
                case (int)BradadexImgDataType.BRADADEX_IMGDTP_S8:
                    {
                        return "int1";
                    }

            }
            // Returns an empty string for any data type not listed above.
            return "";
        }
        /// <summary>
        /// 非托管对象销毁
        /// </summary>
        public void Dispose()
        {
            // A zero meta marks an image that was never created, was already released, or gave its
            // buffers to another object through updateImage. In all three cases nothing is freed.
            if (meta != IntPtr.Zero)
            {
                if (!isDispose)
                {
                    // The domain image is a separate native allocation held in domianImg. It has
                    // to be released on its own before the main image, or it is never freed.
                    if (domianImg.meta != IntPtr.Zero)
                    {
                        ToolInterfaceApi.bradadexReleaseImage(ref domianImg);
                        domianImg.imageData = IntPtr.Zero;
                        domianImg.meta = IntPtr.Zero;
                    }
                    // The struct is built from the current fields, so the release targets the
                    // pointers this object holds at that moment.
                    BradadexImageStruct img = GetImageStruct();
                    int errorCode = ToolInterfaceApi.bradadexReleaseImage(ref img);
                    if (errorCode == 0)
                    {
                        RawDataPtr = IntPtr.Zero;
                        meta = IntPtr.Zero;
                        Width = 0;
                        Height = 0;
                        Channel = 0;
                    }
                    else
                    {
                        // After a failed release the pointers are set to -1 instead of zero. The
                        // meta != IntPtr.Zero guard therefore still passes on a later call.
                        RawDataPtr = new IntPtr(-1);
                        meta = new IntPtr(-1);
                    }
                    // Prevents the finalizer from running once Dispose has attempted the release,
                    // on both the success and the failure path.
                    GC.SuppressFinalize(this);
                }
            }
        }
        #region ICloneable Members

        /// <summary>
        /// Clone is a deep copy made through BradadexCopyImage, so the returned image owns its own
        /// native buffers.
        /// </summary>
        object ICloneable.Clone()
        {
            // The explicit interface member forwards to the typed Clone, so callers of the public
            // method get a BradadexImage without a cast.
            return Clone();
        }
        /// <summary>
        /// Returns the result of BradadexCopyImage.
        /// </summary>
        public BradadexImage Clone()
        {
            return this.BradadexCopyImage();
        }
        #endregion
    }
}
