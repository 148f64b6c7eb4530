/*
 * Wraps one native 2D shape-matching instance, kept in a handle, behind managed methods that
 * marshal images, contours, masks and ROIs to unmanaged memory, call ShapeMatchingApi, and turn
 * the native int codes into ErrorInfoEnum. The constructor creates the handle with a fixed width
 * and height. bradadexAlignProcess, bradadexReadPatternParam and bradadexGetTrainingThresh rebuild
 * the handle when a larger size is needed. Training in bradadexAlignProcess writes the model to
 * "train.model" and stores that path in _FilePath, so the model is loaded again into a rebuilt
 * handle before later calls run. The size of the last processed image is kept for the drawing
 * methods that build their own output image. Dispose and the finalizer release the handle, and it
 * counts as released only once the native release returns 0.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.MeasureTool.BradadexXldContour.Params;
using BelreTra.ShapeMatching.Params;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelreTra.ShapeMatching
{
    /// <summary>
    /// 2D匹配算法接口
    /// </summary>
    public class ShapeMatchingToolEx:IDisposable
    {
        /// <summary>
        /// 释放
        /// </summary>
        ~ShapeMatchingToolEx()
        {
            // The release runs only while _IsDisposed is false. That flag becomes true only when
            // the native release returns 0, so a release that failed is tried again here.
            if (!_IsDisposed)
            {
                bradadexAlignRelease();
            }
        }


        /// <summary>
        /// Native instance pointer. It is replaced whenever the instance is rebuilt for a larger
        /// size, and it is reset to zero after a successful release.
        /// </summary>
        private IntPtr handle;
        /// <summary>
        /// Set to true only by a successful bradadexAlignRelease. The rebuild paths set it back to
        /// false when their create call returns 0.
        /// </summary>
        private bool _IsDisposed = false;
        /// <summary>
        /// _Width and _Height hold the size the current handle was created with. A rebuild starts
        /// when either needed dimension is larger than these values.
        /// </summary>
        private int _Width;//匹配宽度
        private int _Height;//匹配高度

        /// <summary>
        /// The size, channel count and data type of the last image given to bradadexAlignProcess or
        /// bradadexGetTrainingThresh. bradadexDrawShapeModelEx and bradadexDrawPatternPyramidEdge
        /// use the width and height to size their output.
        /// </summary>
        private int lastImageWidth;
        private int lastImageHeight;
        private int lastImageChanel;
        private int lastImageType;

        /// <summary>
        /// _FilePath is the model file to load into the handle. It is set by
        /// bradadexReadPatternParam, and to "train.model" after training. _LastfilePath is the path
        /// already loaded into the current handle. A rebuild clears it, so the model is loaded
        /// again.
        /// </summary>
        private string _FilePath;
        private string _LastfilePath;

        /// <summary>
        /// 2D匹配算法接口
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public ShapeMatchingToolEx(int width = 0, int height = 0)
        {
            handle = IntPtr.Zero;
            BradadexAlignChannelParam alignChannelParam = new BradadexAlignChannelParam();
            // If either dimension is 0, both fall back to the defaults in BradadexInitHandle. For
            // example, (800, 0) gives the default width and the default height, not 800 and the
            // default height.
            if (width == 0 || height == 0)
            {
                alignChannelParam.width = BelreTra.Common.BradadexInitHandle.Width;//初始化高度是要高度更大，如果匹配不成功会重新更新 
                alignChannelParam.height = BelreTra.Common.BradadexInitHandle.Height;
            }
            else
            {
                alignChannelParam.width = width;
                alignChannelParam.height = height;
            }
            // The size is recorded before the create call, so it is kept even if creation fails.
            _Width = alignChannelParam.width;
            _Height = alignChannelParam.height;
             // A return of 0 means success. A failed create leaves handle as the native call wrote
             // it, and no error is raised to the caller.
             int a= ShapeMatchingApi.bradadexAlignCreate(ref handle, ref alignChannelParam);
            if(a==0)
            {
                _IsDisposed=false;
            }
        }

        /// <summary>
        /// 检查返回值
        /// </summary>
        /// <param name="result"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        private Common.ErrorInfoEnum CheckResult(Common.ErrorInfoEnum result, int a)
        {
            try
            {
                // Casting an int to an enum keeps any value, defined or not, so the native code is
                // returned as the enum as it stands. The incoming result only serves as the
                // variable.
                result = (Common.ErrorInfoEnum)a;
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// 设置配置信息
        ///  param: 使用结构 @BradadexAlignConfigParam             静态对象
        /// </summary>
        /// <returns></returns>
        public Common.ErrorInfoEnum bradadexAlignSetConfig(ref BradadexAlignConfigParam param)
        {
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            // Config set here stays with the current handle. The rebuilds in bradadexAlignProcess
            // and bradadexReadPatternParam copy it from the old handle to the new one.
            int a= ShapeMatchingApi.bradadexAlignSetConfig(handle, ref param);
            result = CheckResult(result, a);
            return result;
        }

        /// <summary>
        /// 获取配置信息
        ///  param :  使用结构 @BradadexAlignConfigParam             静态对象
        /// </summary>
        /// <returns></returns>
        public Common.ErrorInfoEnum bradadexAlignGetConfig(ref BradadexAlignConfigParam param)
        {
           Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            int a = ShapeMatchingApi.bradadexAlignGetConfig(handle, ref param);
            result=CheckResult(result, a);
            return result;
        }

        /// <summary>
        /// 处理
        /// paramEx : 使用结构 @BradadexAlignProcessParamEx         结构体 结构输入图包：1）BradadexAlignProcessMode       位标志  输入参数选项
        /// resultEx : 使用结构 @BradadexAlignProcessResultEx        结构体 输出结构体 结构输出包：1）nMatching              32s     (BRADADEX_ALIGN_TRAIN_SHAPE 匹配结果的数目，该值被固定设定为1（匹配成功与否）)
        /// </summary>
        /// <returns></returns>
        public Common.ErrorInfoEnum bradadexAlignProcess(ref BradadexAlignProcessParamEx paramEx, ref BradadexAlignProcessResultEx resultEx)//BRADADEX_ALIGN_TRAIN_SHAPE 训练，BRADADEX_ALIGN_MATCH_MODEL 查找
        {
            // A null image returns at once, before the recorded image size or the handle is
            // changed.
            if (paramEx.image == null)
            {
                return Common.ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            int a = 0;
            int height_requires = 0;
            int width_requires=0;
            int x = 0;
            int y = 0;
            // The size is recorded up front for the drawing methods that build their own output
            // image, even if processing later fails.
            lastImageWidth = paramEx.image.Width;
            lastImageHeight= paramEx.image.Height;
            lastImageChanel= paramEx.image.channel;
            lastImageType= paramEx.image.dataType;

            Region.Params.BradadexRegionStruct region = new Region.Params.BradadexRegionStruct();

            // Works out the size the handle must hold, chosen by the ROI count. One rectangle
            // gives its own width and height. None gives the bounding box of the image domain,
            // which also sets x and y. More than one gives the full image size. A negative count
            // leaves the size at 0 by 0, so no rebuild happens.
            if (paramEx.maskRoi.roi.num == 1)
            {
                height_requires = paramEx.maskRoi.roi.rect[0].height;
                width_requires = paramEx.maskRoi.roi.rect[0].width;
            }
            else if (paramEx.maskRoi.roi.num == 0)
            {
                // The domain region made here is reused below, in training mode, to build a mask,
                // and it is cleared after the native process call.
                BradadexImageStruct domainImageStruct = paramEx.image.GetImageStruct();
                Region.RegionApi.bradadexCreateEmptyRegion(ref region);
                Region.RegionApi.bradadexGetDomain(ref domainImageStruct, ref region);
                IntPtr rows1 = IntPtr.Zero;
                IntPtr cols1 = IntPtr.Zero;
                IntPtr rows2 = IntPtr.Zero;
                IntPtr cols2 = IntPtr.Zero;
                int Length1 = 0;
                // The native call returns arrays of corners, and only the first entry is used. The
                // bounds are inclusive, so rows 10 to 59 give a height of 59 - 10 + 1 = 50.
                Region.RegionApi.bradadexSmallestRectangle1(ref region, ref rows1, ref cols1, ref rows2, ref cols2, ref Length1);
                int[] rows1Values = MarshalTool.MarshalPtrToStructArray1<int>(rows1, Length1);
                int[] rows2Values = MarshalTool.MarshalPtrToStructArray1<int>(rows2, Length1);
                int[] cols1Values = MarshalTool.MarshalPtrToStructArray1<int>(cols1, Length1);
                int[] cols2Values = MarshalTool.MarshalPtrToStructArray1<int>(cols2, Length1);
                x = cols1Values[0];
                y = rows1Values[0];
                width_requires=cols2Values[0] - cols1Values[0] + 1;
                height_requires = rows2Values[0] - rows1Values[0] + 1;
                // The four native tuples are freed once their values are copied into managed
                // arrays.
                Region.RegionApi.bradadexClearRegionTuple(rows1);
                Region.RegionApi.bradadexClearRegionTuple(cols1);
                Region.RegionApi.bradadexClearRegionTuple(rows2);
                Region.RegionApi.bradadexClearRegionTuple(cols2);
            }
            else if (paramEx.maskRoi.roi.num > 1)
            {
                height_requires=paramEx.image.height;
                width_requires=paramEx.image.width;
               

            }

            // A rebuild happens if either dimension is too large. The new size is exactly the
            // required one, so the other dimension can shrink. For example, with a handle of 640
            // by 480 and a need of 800 by 300, the handle becomes 800 by 300.
            if (height_requires > _Height||width_requires>_Width)
             {
                BradadexAlignChannelParam alignChannelParam = new BradadexAlignChannelParam();
                alignChannelParam.width = width_requires;//初始化高度是要高度更大，如果匹配不成功会重新更新 
                alignChannelParam.height = height_requires;
                _Width = width_requires;
                _Height = height_requires;


                IntPtr newhandle =IntPtr.Zero;
                BradadexAlignConfigParam alignConfig = new BradadexAlignConfigParam();
                // Config is read from the old handle and applied to the new one before the old
                // handle is released, so settings carry over. Only the create call's return code
                // is checked.
                ShapeMatchingApi.bradadexAlignGetConfig(handle, ref alignConfig);
                int b = ShapeMatchingApi.bradadexAlignCreate(ref newhandle, ref alignChannelParam);
                ShapeMatchingApi.bradadexAlignSetConfig(newhandle, ref alignConfig);
                ShapeMatchingApi.bradadexAlignRelease(ref handle);
                handle = newhandle;
                // The new handle holds no model. Clearing the loaded path makes the block below
                // load _FilePath into it again.
                _LastfilePath = null;

                if (b==0)
                {
                    _IsDisposed = false;
                }

            }
            // A model file is reloaded only when it differs from the one already loaded into this
            // handle. This happens after a rebuild, or after bradadexReadPatternParam sets a new path.
            if (!string.IsNullOrEmpty(_FilePath)&&_LastfilePath!= _FilePath)
            {
                ShapeMatchingApi.bradadexReadPatternParam(handle, _FilePath);
                _LastfilePath = _FilePath;

            }

            // Builds the native parameter block. Each pointer made here with MarshalStructureToPtr
            // or MarshalStructArrayToPtr is freed with FreeHGlobal after the call.
            BradadexAlignProcessParam alignProcessParam = new BradadexAlignProcessParam();
            alignProcessParam.mode = paramEx.mode;
            BradadexImageStruct imageStruct = paramEx.image.GetImageStruct();
            alignProcessParam.image = MarshalTool.MarshalStructureToPtr(imageStruct);
            BradadexXldTotalContour xldTotalContour = new BradadexXldTotalContour();
            // With no contours, a null pointer is passed and no contour array is allocated.
            if (paramEx.xldContour.nContour == 0)
            {
                xldTotalContour.contour = IntPtr.Zero;
            }
            else
            {
                xldTotalContour.contour = MarshalTool.MarshalStructArrayToPtr(paramEx.xldContour.contour.ToArray(), paramEx.xldContour.nContour);
            }
            xldTotalContour.nContour = paramEx.xldContour.nContour;
            xldTotalContour.xldAttrib = paramEx.xldContour.xldAttrib;
            IntPtr xldTotalIntPtr = MarshalTool.MarshalStructureToPtr(xldTotalContour);
            alignProcessParam.xldContour = xldTotalIntPtr ;

            // The caller's reserved array is replaced with 32 zeros, and because paramEx is passed
            // by ref, the caller sees the new array.
            paramEx.reserved = new int[32];
            alignProcessParam.reserved = paramEx.reserved;

            BradadexMaskRoi alignMaskRoi = new BradadexMaskRoi();
            // The mask structure is copied to unmanaged memory only when it points to image data.
            // Otherwise a null mask is passed.
            if (paramEx.maskRoi.mask.imageData != IntPtr.Zero)
            {
                alignMaskRoi.mask = MarshalTool.MarshalStructureToPtr(paramEx.maskRoi.mask);

            }
            else
            {
                alignMaskRoi.mask = IntPtr.Zero;
            }

            // The native ROI holds 64 slots. Only the first 64 rectangles are copied, while num is
            // copied as given.
            alignMaskRoi.maskRoi.rect = new BradadexRect2D32s[64];
            alignMaskRoi.maskRoi.num = paramEx.maskRoi.roi.num;

            for (int i = 0; i < paramEx.maskRoi.roi.num; i++)
            {
                if (i < 64)
                {
                    alignMaskRoi.maskRoi.rect[i] = paramEx.maskRoi.roi.rect[i]; 
                }
                
            }


            BradadexMaskRoi maskRoi1 = new BradadexMaskRoi();


            bool IsMaskFromRegion= false;
            // For training with no ROI, the mask is built from the domain region found earlier. It
            // replaces alignMaskRoi, and the flag marks it for release through RegionApi instead
            // of FreeHGlobal.
            if (alignProcessParam.mode== BradadexAlignProcessMode.BRADADEX_ALIGN_TRAIN_SHAPE)//训练模式
            {
                if (alignMaskRoi.maskRoi.num == 0)
                {

                    Region.RegionApi.bradadexCreateEmptyMaskRoi(ref maskRoi1);
                    Region.RegionApi.bradadexRegionToMaskRoi(ref region, paramEx.image.height, paramEx.image.width, ref maskRoi1);

                    // 从其他对象中复制值（C#自身语法）
                    alignMaskRoi = maskRoi1;
                    IsMaskFromRegion = true;
                }
            }
            // For matching with no ROI, one rectangle is made from the domain bounding box found
            // earlier. For example, domain rows 0 to 479 and columns 0 to 639 give a rectangle at
            // (0, 0) that is 640 by 480.
            if (alignProcessParam.mode==BradadexAlignProcessMode.BRADADEX_ALIGN_MATCH_MODEL)
            {
                if (alignMaskRoi.maskRoi.num == 0)
                {
                    alignMaskRoi.maskRoi.num = 1;
                    alignMaskRoi.maskRoi.rect = new BradadexRect2D32s[64];
                    alignMaskRoi.maskRoi.rect[0].x = x;
                    alignMaskRoi.maskRoi.rect[0].y = y;
                    alignMaskRoi.maskRoi.rect[0].width = width_requires;
                    alignMaskRoi.maskRoi.rect[0].height = height_requires;
                }

                
            }

            // A count of 0 reaches here only in a mode other than training or matching, or when
            // the region-built mask reports none. Then a null ROI pointer is passed.
            if (alignMaskRoi.maskRoi.num == 0)
            {
                alignProcessParam.maskRoi = IntPtr.Zero;
            }
            else
            {
                alignProcessParam.maskRoi = MarshalTool.MarshalStructureToPtr(alignMaskRoi);

            }


            BradadexAlignProcessResult processResult = new BradadexAlignProcessResult();
            a = ShapeMatchingApi.bradadexAlignProcess(handle, ref alignProcessParam, ref processResult);
            // After training, the model is written to the fixed relative file "train.model"
            // whatever code the process call returned. _LastfilePath is left as it was, so the
            // next call loads this file into the handle again unless that path is already
            // recorded.
            if (alignProcessParam.mode == BradadexAlignProcessMode.BRADADEX_ALIGN_TRAIN_SHAPE)
            {
                _FilePath = "train.model";
                ShapeMatchingApi.bradadexWritePatternParam(handle,_FilePath);
            }
            // The region is cleared on every call. Outside the no-ROI branch, it is still the
            // default structure made above.
            Region.RegionApi.bradadexClearRegion(ref region);
            // A mask built from the region is released through RegionApi. Its pointer is then
            // zeroed, so the FreeHGlobal block below does not free it a second time.
            if (IsMaskFromRegion)
            {
                Region.RegionApi.bradadexReleaseMaskRoi(ref alignMaskRoi);
                alignMaskRoi.mask = IntPtr.Zero;
                
            }


            // Matches are copied into a managed array only when the count is not zero. Otherwise
            // resultEx.pMatching keeps whatever the caller passed in.
            resultEx.nMatching = processResult.nMatching;
            if (processResult.nMatching != 0)
            {
                resultEx.pMatching = MarshalTool.MarshalPtrToStructArray<BradadexEdgeMatchingInfo>(processResult.pMatching, processResult.nMatching).ToArray();
            }

            // Frees the unmanaged image header and contour blocks allocated above, and the contour
            // array only when one was made.
            Marshal.FreeHGlobal(alignProcessParam.image);
            if (paramEx.xldContour.nContour != 0)
            {
                Marshal.FreeHGlobal(xldTotalContour.contour);
            }
            Marshal.FreeHGlobal(xldTotalIntPtr);
            // The ROI block, and a mask copied with MarshalStructureToPtr, are freed only if an
            // ROI pointer was passed.
            if (alignProcessParam.maskRoi != IntPtr.Zero)
            {
                if (alignMaskRoi.mask != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(alignMaskRoi.mask);
                }
                Marshal.FreeHGlobal(alignProcessParam.maskRoi);
            }
            // Only the code from the native process call is returned. Failures of the rebuild, the
            // model load or the model write are not reported.
            result = CheckResult(result, a);
            return result;
        }

        /// <summary>
        /// 获取算法库版本信息
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public Common.ErrorInfoEnum bradadexAlignGetVersion(ref string version)
        {
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            IntPtr ptr = IntPtr.Zero;
            // Works without the handle. The native pointer is read as an ANSI string into version.
            int a= ShapeMatchingApi.bradadexAlignGetVersion(ref ptr);
            version = Marshal.PtrToStringAnsi(ptr);
            result = CheckResult(result, a);
            return result;
        }

        /// <summary>
        /// 释放组件内存
        /// </summary>
        /// <returns></returns>
        internal Common.ErrorInfoEnum bradadexAlignRelease()
        {
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            // With a zero handle nothing is released, and the NULL_POINTER error is returned.
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
                return Common.ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }

            int a= ShapeMatchingApi.bradadexAlignRelease(ref handle);
            // Only a successful release marks the wrapper as disposed and zeroes the handle. After
            // a failure, the handle is kept, and the finalizer tries again unless Dispose has
            // already suppressed it.
            if (a == 0)
            {
                _IsDisposed = true;
                handle=IntPtr.Zero;
            }
            result = CheckResult(result, a);
            return result;
        }

        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public Common.ErrorInfoEnum bradadexReadPatternParam(string filePath)
        {
            // The path is stored before loading, even if the load fails. _LastfilePath is not
            // updated, so the next bradadexAlignProcess call loads this file again into the
            // handle.
            _FilePath = filePath;
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;

            // The model's size is read from the file before loading, so the handle can be grown to
            // fit it. The current config is carried over in the same way as in bradadexAlignProcess.
            int width = ShapeMatchingApi.bradadexAlignGetModelWidth(filePath);
            int height = ShapeMatchingApi.bradadexAlignGetModelHeight(filePath);
            // Unlike the rebuild in bradadexAlignProcess, this one leaves the create call's return
            // code unchecked and does not clear _LastfilePath.
            if (height > _Height || width > _Width)
            {
                BradadexAlignConfigParam alignConfig = new BradadexAlignConfigParam();
                ShapeMatchingApi.bradadexAlignGetConfig(handle, ref alignConfig);
                IntPtr newhandle = IntPtr.Zero;
                BradadexAlignChannelParam alignChannelParam = new BradadexAlignChannelParam();

                alignChannelParam.width = width;
                alignChannelParam.height = height;
                ShapeMatchingApi.bradadexAlignCreate(ref newhandle, ref alignChannelParam);
                ShapeMatchingApi.bradadexAlignSetConfig(newhandle, ref alignConfig);
                ShapeMatchingApi.bradadexAlignRelease(ref handle);
                handle = newhandle;

                _Height=height;
                _Width=width;
            }


             // Only the result of the final load is returned. The size queries and the rebuild
             // report no errors.
             int a= ShapeMatchingApi.bradadexReadPatternParam(handle, filePath);
            result = CheckResult(result, a);
            return result;
        }

        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public  Common.ErrorInfoEnum bradadexWritePatternParam(string filePath)
        {
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            // Saves the model held by the current handle, trained or loaded, to filePath.
            int a=ShapeMatchingApi.bradadexWritePatternParam(handle, filePath);
            result = CheckResult(result, a);
            return result;
        }

        /// <summary>
        /// 获取训练二值化阈值
        /// edgeThresh：输入/输出，输入值若大于0（表示算法需要自动计算阈值，关注的特征是边缘）,则edgeThresh + compThresh为输出边缘和纹理特征的二值化阈值，若输入大于0，则edgeThresh + compThresh为算法实际使用的阈值
        /// compThresh：输入/输出，输入值若大于0（表示算法需要自动计算阈值，关注的特征是纹理）,则edgeThresh + compThresh为输出边缘和纹理特征的二值化阈值，若输入大于0，则edgeThresh + compThresh为算法实际使用的阈值
        /// 该接口实质上依赖于检测的边缘特性，即算法先自动检测出重点关注的特征是哪一类，然后采用不同的统计方法计算出该类特征所相关的二值化阈值
        /// 上述输入输出情况为edgeThresh和compThresh相加不等于0的情形
        /// 如果edgeThresh和compThresh相加为0，则分别算出边缘和纹理特征的二值化阈值进行输出
        /// 使用方法：
        /// 训练图 图像宽度大于200 高度大于60 
        /// 使用方法 top Hat 开窗
        /// 要检测的类型是缺陷 没有缺陷的使用缺省值 缺陷从少到多 1，0
        /// </summary>
        public Common.ErrorInfoEnum bradadexGetTrainingThresh(Common.Params.BradadexImage image, Common.Params.BradadexImage mask, Common.Params.BradadexRect roi, ref int edgeThresh, ref int compThresh)//(200<W<1000,60<H<250)
        {
            Common.ErrorInfoEnum result1 = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            // The recorded image size is also used later by bradadexDrawShapeModelEx and
            // bradadexDrawPatternPyramidEdge.
            lastImageHeight = image.Height;
            lastImageWidth = image.Width;
            lastImageChanel = image.channel;
            lastImageType = image.dataType;

            // This rebuild sizes the handle to the whole image. The old pointer is kept in temp so
            // that create can write the new one into handle, and temp is then released. No config
            // is copied from the old handle here.
            if( image.Height > _Height || image.Width > _Width)
            {
                BradadexAlignChannelParam alignChannelParam = new BradadexAlignChannelParam();
                alignChannelParam.width = image.Width;//初始化高度是要高度更大，如果匹配不成功会重新更新 
                alignChannelParam.height = image.Height;
                _Width = image.Width;
                _Height = image.Height;
                IntPtr temp = handle;
                int a = ShapeMatchingApi.bradadexAlignCreate(ref handle, ref alignChannelParam);
                ShapeMatchingApi.bradadexAlignRelease(ref temp);
                // The new handle holds no model, so the next bradadexAlignProcess call loads
                // _FilePath again.
                _LastfilePath = null;
                if (a == 0)
                {
                    _IsDisposed = false;
                }
            }


            int result=0;
            // When the mask equals a newly constructed BradadexImage, as judged by its Equals, the
            // image itself is passed as the mask.
            if (mask.Equals(new Common.Params.BradadexImage()))
            {
                mask= image; 
            }
            var bradadexImageStruct = image.GetImageStruct();
            var bradadexMaskStruct = mask.GetImageStruct();

            result= ShapeMatchingApi.bradadexGetTrainingThresh(handle, ref bradadexImageStruct, ref bradadexMaskStruct, roi, ref edgeThresh, ref compThresh);
            // The native call works on the image structures by ref, so both managed images are
            // updated from them afterwards.
            image.Update(bradadexImageStruct);
            mask.Update(bradadexMaskStruct);
            result1= CheckResult(result1, result);
            return result1;
        }

        /// <summary>
        /// 训练编辑检测模式，获得训练图中的边界图像。检测训练图像的边界，区域图像(mask图像)的边界也被检测，这两者的边界结果都在输出结构体中返回。它们的边界点按照起始点的位置进行排序。
        /// 
        /// 第一步： 获取训练图
        /// 第二步：(二选一) 获取Mask图
        /// 第三步：获取框选ROI
        /// output参数
        /// edge边缘结果
        /// 使用方法：这个接口需要主程序先对训练图/区域图/窗口对象进行初始化，指定训练图及区域图中的ROI。
        /// 配合 mypJudgeIllum20  和 bradadexCreateImageByPreProcess 使用
        /// 先预处理 跳过开窗
        /// 图像的格式 单通道 数据类型 0   packed  （去掉0，1）
        /// roi 是有效点 非负 大于矩形 
        ///
        /// </summary>
        public Common.ErrorInfoEnum bradadexGetPatternTrainingEdge(ref Common.Params.BradadexImage image, ref Common.Params.BradadexImage mask, Common.Params.BradadexRect roi, ref Location.ShapeMatching.Params.BradadexAlignPatternEdgeEx edge, int subpixel = 0)
        {
            // edge is set only when the native call returns 0 and reports at least one pixel.
            // Otherwise the caller's edge is left as it was.
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            BradadexAlignPatternEdge pattern_edge = new BradadexAlignPatternEdge();
            Location.ShapeMatching.Params.BradadexAlignPatternEdgeEx pattern_edge1 = new Location.ShapeMatching.Params.BradadexAlignPatternEdgeEx();
            var bradadexImageStruct = image.GetImageStruct();
            var bradadexMaskStruct = mask.GetImageStruct();

            var a= ShapeMatchingApi.bradadexGetPatternTrainingEdge(handle, ref bradadexImageStruct, ref bradadexMaskStruct, roi, ref pattern_edge, subpixel);

            if (a == 0)
            {
                if(pattern_edge.nPixel != 0)
                {
                    // The pixel array is copied from the native pointer into a managed list of
                    // nPixel entries.
                    List<BradadexAlignEdgePixel> pixels = MarshalTool.MarshalPtrToStructArray<BradadexAlignEdgePixel>(pattern_edge.pixels, pattern_edge.nPixel);
                    pattern_edge1.nPixel = pattern_edge.nPixel;
                    pattern_edge1.pixels = pixels;
                    edge = pattern_edge1;
                }
            }
            result = CheckResult(result, a);
            return result;

        }

        /// <summary>
        /// 训练编辑检测模式，获得模型图中的边界图像的接口。检测训练图像的边界，区域图像(mask图像)的边界也被检测，这两者的边界结果都在输出结构体中返回。它们的边界点按照起始点的位置进行排序。
        /// </summary>
        public Common.ErrorInfoEnum bradadexGetPatternModelEdge(ref Location.ShapeMatching.Params.BradadexAlignPatternEdgeEx edge)
        {
            // Returns the edge of the model held by the handle. It follows the same rule as
            // bradadexGetPatternTrainingEdge: edge is set only on success with pixels.
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            BradadexAlignPatternEdge pattern_edge = new BradadexAlignPatternEdge();
            Location.ShapeMatching.Params.BradadexAlignPatternEdgeEx pattern_edge1 = new Location.ShapeMatching.Params.BradadexAlignPatternEdgeEx();
            var a=ShapeMatchingApi.bradadexGetPatternModelEdge(handle, ref pattern_edge);
            if (a == 0)
            {
                if(pattern_edge.nPixel!=0)
                {
                    List<BradadexAlignEdgePixel> pixels = MarshalTool.MarshalPtrToStructArray<BradadexAlignEdgePixel>(pattern_edge.pixels, pattern_edge.nPixel);
                    pattern_edge1.nPixel= pattern_edge.nPixel;
                    pattern_edge1.pixels = pixels;
                    edge= pattern_edge1;
                }
                
            }
            result=CheckResult(result, a);
            return result;

        }

        /// <summary>
        /// 训练编辑检测模式，获得训练图中的边界图像 用来画边缘图像的接口
        /// </summary>
        /// <param name="image">图像结构体</param>
        /// <param name="mask">掩膜图像：不是必须有的，只有在对训练图像需要获得掩膜图像时才需要</param>
        /// <param name="roi">区域</param>
        /// <param name="drawImage">输出图像 可以为空</param>
        /// <returns></returns>
        public Common.ErrorInfoEnum bradadexDrawTrainingEdge(Common.Params.BradadexImage image, Common.Params.BradadexImage mask, Common.Params.BradadexRect roi, ref Common.Params.BradadexImage drawImage)
        {
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            // The image is checked against the packed pixel format with the given arguments. A
            // result of 1 uses the image as it is. Any other result builds a packed domain image
            // into image.domianImg and draws on that.
            Common.Params.BradadexImageStruct newstruct = new BradadexImageStruct();
            ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref newstruct);
            Common.Params.BradadexImageStruct imageStruct=image.GetImageStruct();
            int bradadexDomainCheckResult =-1;
            ToolInterface.ToolInterfaceApi.bradadexJudgeImageInfo(ref imageStruct, out bradadexDomainCheckResult, 0,(int)Common.Params.EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED, 0);
            if (1 == bradadexDomainCheckResult)
            {
                newstruct = image.GetImageStruct();
            }
            else
            {
                ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref image.domianImg);
                ToolInterface.ToolInterfaceApi.bradadexGetDomainImage(ref imageStruct, ref image.domianImg, (int)(int)Common.Params.EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED, 0);
                newstruct = image.domianImg;

            }



            var bradadexMaskStruct = mask.GetImageStruct();
            var bradadexDrawImageStruct = drawImage.GetImageStruct();
            // The mask is passed as the caller gave it, and drawImage must already hold a buffer
            // for the native call to draw into.
            var a= ShapeMatchingApi.bradadexDrawTrainingEdge(handle, ref newstruct, ref bradadexMaskStruct, roi, ref bradadexDrawImageStruct);
            // The managed draw image is refreshed from the structure the native call filled.
            drawImage.Update(bradadexDrawImageStruct);
            result=CheckResult(result, a);
            return result;

        }


        /// <summary>
        /// 训练编辑检测模式，获得训练图中的边界图像 用来画边缘图像的接口
        /// </summary>
        /// <param name="image">图像结构体</param>
        /// <param name="mask">掩膜图像：不是必须有的，只有在对训练图像需要获得掩膜图像时才需要</param>
        /// <param name="roi">区域</param>
        /// <param name="drawImage">输出图像 可以为空</param>
        /// <returns></returns>
        public Common.ErrorInfoEnum bradadexDrawTrainingEdgeEx(Common.Params.BradadexImage image, Common.Params.BradadexImage mask, Common.Params.BradadexRect roi, out Common.Params.BradadexImage drawImage)
        {
            // The output is made here with the input's width, height and data type, 3 channels and
            // packed layout, so the caller need not allocate it.
            drawImage =new Common.Params.BradadexImage(image.width,image.height,image.dataType,3, Common.Params.EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED);
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            // A null mask is replaced by an empty BradadexImage before its structure is taken.
            if (mask == null)
            {
                mask = new BradadexImage();
            }
            Common.Params.BradadexImageStruct newstruct = new BradadexImageStruct();
            ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref newstruct);
            Common.Params.BradadexImageStruct imageStruct = image.GetImageStruct();
            int bradadexDomainCheckResult = -1;
            ToolInterface.ToolInterfaceApi.bradadexJudgeImageInfo(ref imageStruct, out bradadexDomainCheckResult, 0, (int)Common.Params.EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED, 0);
            if (1 == bradadexDomainCheckResult)
            {
                newstruct = image.GetImageStruct();
            }
            else
            {
                ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref image.domianImg);
                ToolInterface.ToolInterfaceApi.bradadexGetDomainImage(ref imageStruct, ref image.domianImg, (int)(int)Common.Params.EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED, 0);
                newstruct = image.domianImg;

            }



            var bradadexMaskStruct = mask.GetImageStruct();
            var bradadexDrawImageStruct = drawImage.GetImageStruct();
            var a = ShapeMatchingApi.bradadexDrawTrainingEdge(handle, ref newstruct, ref bradadexMaskStruct, roi, ref bradadexDrawImageStruct);
            drawImage.Update(bradadexDrawImageStruct);
            result = CheckResult(result, a);
            return result;

        }

        /// <summary>
        /// 训练编辑检测模式，获得模型图中的边界图像的接口 用来画边缘图像的接口
        /// drawImage  对象使用之前  必须初始化对象 drawImage = new Common.Params.BradadexImage
        /// </summary>
        /// <param name="drawImage">输出图像 不为空 channel =3 dataType =0</param>
        /// <returns></returns>
        public Common.ErrorInfoEnum bradadexDrawShapeModel(ref Common.Params.BradadexImage drawImage)
        {
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            Common.Params.BradadexImageStruct newstruct = new BradadexImageStruct();
            ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref newstruct);
            Common.Params.BradadexImageStruct imageStruct = drawImage.GetImageStruct();
            int bradadexDomainCheckResult = -1;
            ToolInterface.ToolInterfaceApi.bradadexJudgeImageInfo(ref imageStruct, out bradadexDomainCheckResult, 0, (int)Common.Params.EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED, 0);
            // A check result of 1 draws straight into the caller's image. A result of 0 draws into
            // a packed domain image, and the caller's image then switches to that domain image.
            // Any other result draws nothing and returns BRADADEX_SYS_OK.
            if (1 == bradadexDomainCheckResult)
            {
                newstruct = drawImage.GetImageStruct();
            }
           else if (0 == bradadexDomainCheckResult)
            {
                ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref drawImage.domianImg);
                ToolInterface.ToolInterfaceApi.bradadexGetDomainImage(ref imageStruct, ref drawImage.domianImg, (int)(int)Common.Params.EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED, 0);
                newstruct = drawImage.domianImg;

            }
            if (1 == bradadexDomainCheckResult)
            {
                int a = ShapeMatchingApi.bradadexDrawShapeModel(handle, ref newstruct);
                result = CheckResult(result, a);
                drawImage.Update(newstruct);
            }
            else if (0 == bradadexDomainCheckResult)
            {
                int a = ShapeMatchingApi.bradadexDrawShapeModel(handle, ref drawImage.domianImg);
                result = CheckResult(result, a);
                drawImage.UsingDomainImage();
            }

            return result;

        }

        /// <summary>
        /// 训练编辑检测模式，获得模型图中的边界图像的接口 用来画边缘图像的接口
        /// </summary>
        /// <param name="drawImage">输出图像</param>
        /// <returns></returns>
        public Common.ErrorInfoEnum bradadexDrawShapeModelEx(out Common.Params.BradadexImage drawImage)
        {
            // The output takes its size from the last image given to bradadexAlignProcess or
            // bradadexGetTrainingThresh. Before either call, the size is 0 by 0.
            drawImage = new Common.Params.BradadexImage(lastImageWidth, lastImageHeight, 0, 3, Common.Params.EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED);
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;

            // The drawing goes into the structure taken from the new image, so the output depends
            // on lastImageWidth and lastImageHeight being set first.
            Common.Params.BradadexImageStruct bradadexDrawImageStruct = drawImage.GetImageStruct();
            var a = ShapeMatchingApi.bradadexDrawShapeModel(handle, ref bradadexDrawImageStruct);
            result = CheckResult(result, a);
            return result;

        }

        /// <summary>
        /// 匹配模式，获得匹配图中的边界图像的接口
        /// 返回匹配边缘图像
        /// 在调用者进程中，用户首先预先分配存储上述输入/输出参数结构体的内存，然后调用该接口 （先调用查找模式）
        /// </summary>
        public Common.ErrorInfoEnum bradadexGetPatternMatchingEdge(ref Location.ShapeMatching.Params.BradadexAlignPatternEdgeEx edge)
        {
            // Reads the edge from the last match on this handle. edge is set only when the call
            // returns 0 and reports pixels.
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            BradadexAlignPatternEdge pattern_edge = new BradadexAlignPatternEdge();
            Location.ShapeMatching.Params.BradadexAlignPatternEdgeEx pattern_edge1 = new Location.ShapeMatching.Params.BradadexAlignPatternEdgeEx();
            var a = ShapeMatchingApi.bradadexGetPatternMatchingEdge(handle, ref pattern_edge);
            if (a == 0)
            {
                if (pattern_edge.nPixel != 0)
                {
                    List<BradadexAlignEdgePixel> pixels = MarshalTool.MarshalPtrToStructArray<BradadexAlignEdgePixel>(pattern_edge.pixels, pattern_edge.nPixel);
                    pattern_edge1.nPixel = pattern_edge.nPixel;
                    pattern_edge1.pixels = pixels;
                    edge = pattern_edge1;
                }
            }
            result = CheckResult(result, a);
            return result;

        }

        /// <summary>
        /// 画金字塔的边缘特征图
        /// </summary>
        ///<param name="image" >特征图</param>
        public Common.ErrorInfoEnum bradadexDrawPatternPyramidEdge(ref Common.Params.BradadexImage image)
        {
            // A new 3-channel image is sized from the last recorded height and width. Before any
            // image is processed, that size is 0 by 0.
            Common.Params.BradadexImageStruct imageStruct=new BradadexImageStruct();
            ToolInterface.ToolInterfaceApi.bradadexCreateImageEx(ref imageStruct, lastImageHeight,lastImageWidth,0,3,0);
            Common.ErrorInfoEnum result = Common.ErrorInfoEnum.BRADADEX_SYS_OK;
            var a=ShapeMatchingApi.bradadexDrawPatternPyramidEdge(handle, ref imageStruct);
            // The caller's image is disposed and then takes over the structure the native call
            // drew into.
            image.Dispose();
            image.Update(imageStruct);
            result = CheckResult(result, a);
            return result;

        }

        /// <summary>
        /// 输入输出字符串的转化过程与输入图像数组转化过程类似，只是最后的内置参数长度设为模型的个数（即文件名数组的长度）
        /// 相对于MvpAlignSetConfig、BradadexAlignProcess、BradadexAlignRelease等，BradadexAlignReadMultiPatternParam最大的不同在于使用指针数组、字符数组等
        /// 读取多模型文件，初始化模型参数信息，用于匹配
        /// </summary>
        /// <param name="fileNames"></param>
        /// <returns></returns>
        public Common.ErrorInfoEnum bradadexReadMultiPatternParam(string[] fileNames)
        {
            // Each file name is copied to an unmanaged ANSI string. The array of those pointers is
            // passed with the name count, so the count must match fileNames.Length.
            IntPtr[] acs = new IntPtr[fileNames.Length];
            for (int i = 0; i < fileNames.Length; i++)
            {
                IntPtr p = Marshal.StringToHGlobalAnsi(fileNames[i]);//文件路径
                acs[i] = p;
            }
            IntPtr pathsPtr = MarshalTool.MarshalStructArrayToPtr(acs, acs.Length);
            int result= ShapeMatchingApi.bradadexReadMultiPatternParam(handle, pathsPtr, fileNames.Length);
            // The native code is cast straight to the enum, which gives the same result as
            // CheckResult.
            return (Common.ErrorInfoEnum)result;

        }

        /// <summary>
        /// 将训练好的特征参数逐一保存在文件中
        /// </summary>
        /// <param name="fileNames">多文件位置</param>
        /// <param name="modelIndex"> 	需要保存的目标模型的索引值</param>
        /// <returns></returns>
        public Common.ErrorInfoEnum bradadexWriteMultiPatternParam(string fileNames, int modelIndex)
        {
            // Saves only the model at modelIndex in the handle's set of models to the single path
            // given.
            int result = ShapeMatchingApi.bradadexWriteMultiPatternParam(handle, fileNames, modelIndex);

            return (Common.ErrorInfoEnum)result;

        }

        public void Dispose()
        {
            // GC.SuppressFinalize runs even when the release fails, so after Dispose the finalizer
            // never retries a failed release.
            if(!_IsDisposed)
            {
                bradadexAlignRelease();
            }
            GC.SuppressFinalize(this);
        }
    }
}
