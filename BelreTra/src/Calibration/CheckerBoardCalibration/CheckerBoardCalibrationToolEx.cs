/*
 * Wraps one native checkerboard-calibration handle from CalibrationApi: the constructor creates it
 * for an image size, the config, corner, homography, point-transform, camera-parameter,
 * rectify-map and remap methods pass it to native calls, and Dispose or the finalizer releases it.
 * Managed inputs are copied into unmanaged memory with MarshalTool, passed by pointer and freed
 * with Marshal.FreeHGlobal afterwards, while native outputs are copied back into managed arrays.
 * Before corner extraction, remapping or building a rectify map, ResetHandle recreates the handle
 * when the image is larger than the stored size. The new handle receives the old config, the
 * camera-parameter file last read and the last rectify-map parameters. Native status codes are
 * returned cast to ErrorInfoEnum.
 */
using BelreTra.Calibration.CalibrationCommon;
using BelreTra.Calibration.CalibrationCommon.Params;
using BelreTra.Common;
using BelreTra.Common.Params;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelreTra.Calibration.CheckerBoardCalibration
{
    public class CheckerBoardCalibrationToolEx : IDisposable
    {
        /// <summary>
        /// Releases only if not already disposed; on a non-OK release the flag stays false and
        /// handle keeps its value.
        /// </summary>
        ~CheckerBoardCalibrationToolEx()
        {
            if (!_IsDisposed)
            {
                int hr = CalibrationApi.bradadexCalibRelease(ref handle);
                if (hr == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    _IsDisposed = true;
                    handle = IntPtr.Zero;
                }
            }
        }

        private int _Width;//图像宽度
        private int _Height;//图像高度
        /// <summary>
        /// Native handle; ResetHandle swaps it for a larger one, and a successful release sets it
        /// to IntPtr.Zero.
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// Camera-parameter file last passed to bradadexCalibReadCamPar, re-read into any handle
        /// ResetHandle creates.
        /// </summary>
        private string _fileName;

        private bool _IsDisposed = false;

        /// <summary>
        /// construct
        /// </summary>
        public CheckerBoardCalibrationToolEx(int width = 0, int height = 0)
        {
            BradadexCalibChannelParam param = new BradadexCalibChannelParam();
            // A zero in either dimension falls back to the shared default size from BradadexInitHandle.
            // The handle must be sized for the largest image it will see.
            if (width == 0 || height == 0)
            {
                param.width = BradadexInitHandle.Width;
                param.height = BradadexInitHandle.Height;
            }
            else
            {
                param.width = width;
                param.height = height;
            }
            // This stored size is what ResetHandle compares incoming images against.
            _Width = param.width;
            _Height = param.height;
            // A failed create throws with its code.
            int hr = CalibrationApi.bradadexCalibCreate(ref handle, ref param);
            BradadexAPI.ErrorMessage(hr);
            if (hr == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                _IsDisposed = false;
            }
        }

        /// <summary>
        /// Creates into the same handle field and returns the native code, without throwing and
        /// without updating _Width or _Height.
        /// </summary>
        ErrorInfoEnum bradadexCalibCreate(ref BradadexCalibChannelParam param)
        {
            int hr = CalibrationApi.bradadexCalibCreate(ref handle, ref param);
            return (ErrorInfoEnum)hr;
        }

        /// <summary>
        /// explicit release
        /// </summary>
        internal ErrorInfoEnum bradadexCalibRelease()
        {
            int hr = 0;
            // On success the flag and zeroed handle make Dispose and the finalizer skip a second
            // release; on failure both stay unchanged and the code is returned.
            hr = CalibrationApi.bradadexCalibRelease(ref handle);
            if (hr == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                _IsDisposed = true;
                handle = IntPtr.Zero;
            }
            return (ErrorInfoEnum)hr;
        }

        public ErrorInfoEnum bradadexCalibGetConfig(ref BradadexCalibConfigParam param)
        {
            // A zero handle is only logged to the console; the native call still runs with it.
            if (handle == new IntPtr(0))
                Console.WriteLine("handle = 0");
            int hr = CalibrationApi.bradadexCalibGetConfig(handle, ref param);
            return (ErrorInfoEnum)hr;
        }

        public ErrorInfoEnum bradadexCalibSetConfig(ref BradadexCalibConfigParam param)
        {
            if (handle == new IntPtr(0))
                Console.WriteLine("handle = 0");
            int hr = CalibrationApi.bradadexCalibSetConfig(handle, ref param);
            return (ErrorInfoEnum)hr;
        }

        public ErrorInfoEnum bradadexCalibExtractCorners(ref BradadexCalibProcessParamEx paramEx, ref BradadexCalibCornersEx cornersEx)
        {
            if (handle == new IntPtr(0))
                Console.WriteLine("handle = 0");
            // Returns before anything is allocated, so nothing needs freeing on this path.
            if (paramEx.img == null)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }

            // Runs first so the handle is at least as large as this image.
            ResetHandle(paramEx.img);
            // Collects every HGlobal block allocated below; all are freed at the end whatever hr
            // is.
            List<IntPtr> list = new List<IntPtr>();

            BradadexCalibProcessParam param = new BradadexCalibProcessParam();
            BradadexImageStruct tempBradadexImage = new BradadexImageStruct();
            ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref tempBradadexImage);
            BradadexImageStruct tempBradadexImage2 = paramEx.img.GetImageStruct();
            int isMonoDomainImage = -1;
            // isMonoDomainImage starts at -1 and only a result of 1 passes the image as it is; any
            // other value builds a domain image into paramEx.img.domianImg, so the caller's image
            // object keeps that converted buffer.
            ToolInterface.ToolInterfaceApi.bradadexJudgeImageInfo(ref tempBradadexImage2, out isMonoDomainImage, 0, (int)EnumDomainImageFlag.BRADADEX_GET_DOMAIN_IMG, 0);
            if (1 == isMonoDomainImage)
            {
                tempBradadexImage = paramEx.img.GetImageStruct();
            }
            else
            {
                ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref paramEx.img.domianImg);
                ToolInterface.ToolInterfaceApi.bradadexGetDomainImage(ref tempBradadexImage2, ref paramEx.img.domianImg, (int)EnumDomainImageFlag.BRADADEX_GET_DOMAIN_IMG, 0);
                tempBradadexImage = paramEx.img.domianImg;
            }

            param.img = MarshalTool.MarshalStructureToPtr(tempBradadexImage);
            list.Add(param.img);


            // A fresh 20-int array is given to both paramEx and param, replacing whatever the
            // caller set.
            paramEx.reserved = new int[20];
            param.reserved = paramEx.reserved;

            BradadexMaskRoi bradadexMaskRoi = new BradadexMaskRoi();
            // The mask image is marshalled only when it has image data; otherwise its pointer is
            // null.
            if (paramEx.maskRoi.mask.imageData != IntPtr.Zero)
            {
                bradadexMaskRoi.mask = MarshalTool.MarshalStructureToPtr(paramEx.maskRoi.mask);
                list.Add(bradadexMaskRoi.mask);
            }
            else
            {
                bradadexMaskRoi.mask = IntPtr.Zero;
            }
            bradadexMaskRoi.maskRoi = paramEx.maskRoi.roi;
            // With no rectangles and no mask image, a null maskRoi pointer is passed. Otherwise
            // the whole BradadexMaskRoi is marshalled.
            if (bradadexMaskRoi.maskRoi.num == 0 && paramEx.maskRoi.mask.imageData == IntPtr.Zero)
            {
                param.maskRoi = IntPtr.Zero;
            }
            else
            {
                // Rectangles are copied into a new 64-element array, skipping any index from 64
                // up; unused slots stay zeroed. For example, num = 3 fills temp[0] to temp[2] and
                // leaves 61 empty entries.
                BradadexRect2D32s[] temp = new BradadexRect2D32s[64];
                for (int i = 0; i < bradadexMaskRoi.maskRoi.num; i++)
                {
                    if (i < 64)
                    {
                        temp[i] = bradadexMaskRoi.maskRoi.rect[i];
                    }
                }
                bradadexMaskRoi.maskRoi.rect = temp;


                param.maskRoi = MarshalTool.MarshalStructureToPtr(bradadexMaskRoi);
                list.Add(param.maskRoi);
            }
            
            BradadexCalibCorners corners = new BradadexCalibCorners();
            int hr = CalibrationApi.bradadexCalibExtractCorners(handle, ref param, ref corners);
            cornersEx.nPts = corners.nPts;
            // With zero points the managed arrays in cornersEx are left as they were.
            if (cornersEx.nPts != 0)
            {
                // Points are read from the pointers the native call returned, nPts of each.
                cornersEx.imagePts = MarshalTool.MarshalPtrToStructArray<BradadexPoint2D64f>(corners.imagePts, corners.nPts).ToArray();
                cornersEx.worldPts = MarshalTool.MarshalPtrToStructArray<BradadexPoint2D64f>(corners.worldPts, corners.nPts).ToArray();
                cornersEx.reserved = new int[10];
                cornersEx.reserved = corners.reserved;
            }

            // Frees only the blocks this method allocated, skipping zero pointers.
            foreach (var item in list)
            {
                if (item != IntPtr.Zero)
                    Marshal.FreeHGlobal(item);
            }
            return (ErrorInfoEnum)hr;
        }

        /// <summary>
        /// bradadexCalibExtractCorners函数要求输入的图片大小与初始化算法时传入的图片大小相同
        /// 当输出的图片大小发生变化时，重新初始化算法对象句柄
        /// </summary>
        /// <param name="bradadexImage"></param>
        private void ResetHandle(BradadexImage bradadexImage)
        {
            // Recreates only when a dimension grows, and the new size is exactly the image's. For
            // example, stored 1280x1024 with a 1600x800 image: width grows, so the handle becomes
            // 1600x800 and _Height drops to 800; an 800x600 image reuses the current handle.
            if (_Width < bradadexImage.Width || _Height < bradadexImage.Height)
            {
                BradadexCalibChannelParam param = new BradadexCalibChannelParam();
                param.width = bradadexImage.Width;
                param.height = bradadexImage.Height;
                BradadexCalibConfigParam param1 = new BradadexCalibConfigParam();
                BradadexCalibConfigParam param2 = new BradadexCalibConfigParam();
                // Config is read from the old handle before it is replaced so it can be copied
                // onto the new one.
                CalibrationApi.bradadexCalibGetConfig(handle, ref param1);
                param2 = param1;
                IntPtr tempHandle = IntPtr.Zero;
                int hr = CalibrationApi.bradadexCalibCreate(ref tempHandle, ref param);
                // If creation fails, the method returns with the old handle and stored size
                // untouched.
                if (hr != (int)ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    return;
                }
                _Width = bradadexImage.Width;
                _Height = bradadexImage.Height;
                CalibrationApi.bradadexCalibSetConfig(tempHandle, ref param2);

                if (!string.IsNullOrEmpty(_fileName))
                {
                    // hr now holds the read result, and that is what decides _IsDisposed below.
                    hr = CalibrationApi.bradadexCalibReadCamPar(tempHandle, _fileName);
                }
                // A rectify map is only rebuilt when bradadexCalibInitRectifyMap was called earlier
                // with a non-zero size.
                if (_param.height != 0 && _param.width != 0)
                {
                    CalibrationApi.bradadexCalibInitRectifyMap(tempHandle, ref _param);
                }
                // The old handle is released only after the new create succeeded, and is then
                // replaced by the new handle.
                CalibrationApi.bradadexCalibRelease(ref handle);
                handle = tempHandle;
                // _IsDisposed is cleared only when the last checked call succeeded: the file read
                // when a file name is set, otherwise the create.
                if (hr == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    _IsDisposed = false;
                }
            }
        }

        public ErrorInfoEnum bradadexCalibCalcHomography(ref BradadexCalibCornersEx cornersEx, ref BradadexCalibHomResult result)
        {
            if (handle == new IntPtr(0))
                Console.WriteLine("handle = 0");
            BradadexCalibCorners corners = new BradadexCalibCorners();
            corners.nPts = cornersEx.nPts;
            // With zero points both pointers stay IntPtr.Zero; the reserved array is a fresh
            // 10-int array shared by both structs.
            if (corners.nPts != 0)
            {
                corners.imagePts = MarshalTool.MarshalStructArrayToPtr(cornersEx.imagePts, cornersEx.nPts);
                corners.worldPts = MarshalTool.MarshalStructArrayToPtr(cornersEx.worldPts, cornersEx.nPts);
                cornersEx.reserved = new int[10];
                corners.reserved = cornersEx.reserved;
            }

            internalBradadexCalibHomResult outResult = new internalBradadexCalibHomResult();
            int hr = CalibrationApi.bradadexCalibCalcHomography(handle, ref corners, ref outResult);
            // result is replaced only on success; otherwise the caller's value is left untouched.
            if (hr == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                result = new BradadexCalibHomResult();

                result.H = new BradadexHomMat();
                result.H.update(outResult.H);

                result.rms = outResult.rms;
                result.kc = outResult.kc;

                // polyKc is copied only for a positive size; otherwise it keeps the new result's
                // default.
                if (outResult.polyKcSize > 0)
                {
                    double[] KC = MarshalTool.MarshalPtrToStructArray<double>(outResult.polyKc, outResult.polyKcSize).ToArray();
                    result.polyKc = KC;
                }
            }

            Marshal.FreeHGlobal(corners.imagePts);
            Marshal.FreeHGlobal(corners.worldPts);

            return (ErrorInfoEnum)hr;
        }

        public ErrorInfoEnum bradadexCalibTransPoint(BradadexPoint2D64f[] ptIn, ref BradadexPoint2D64f[] ptOut, BradadexCalibTransType flag)
        {
            // Null or empty input returns before any unmanaged memory is allocated.
            if (ptIn == null || ptIn.Length == 0)
            {
                return ErrorInfoEnum.BRADADEX_ERR_CONFIG_CONTROL_VALUE;
            }
            if (handle == new IntPtr(0))
                Console.WriteLine("handle = 0");
            int npt = ptIn.Length;
            if (npt == 0)
                Console.WriteLine("npt = 0");
            if (npt < 1)
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;

            // Output block holds npt points of BradadexPoint2D64f for the native call to fill; it
            // is read into ptOut only on success and freed on every path.
            IntPtr prtOut = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BradadexPoint2D64f)) * npt);

            IntPtr ptrCorners = MarshalTool.MarshalStructArrayToPtr(ptIn, npt);
            int hr = CalibrationApi.bradadexCalibTransPoint(handle, npt, ptrCorners, prtOut, flag);

            if (hr == (int)ErrorInfoEnum.BRADADEX_SYS_OK && npt > 0)
            {
                ptOut = MarshalTool.MarshalPtrToStructArray1<BradadexPoint2D64f>(prtOut, npt);
            }

            Marshal.FreeHGlobal(prtOut);
            Marshal.FreeHGlobal(ptrCorners);

            return (ErrorInfoEnum)hr;
        }

        public ErrorInfoEnum bradadexCalibWriteCamPar(string fileName)
        {
            if (handle == new IntPtr(0))
                Console.WriteLine("handle = 0");
            int hr = CalibrationApi.bradadexCalibWriteCamPar(handle, fileName);
            return (ErrorInfoEnum)hr;
        }


        public ErrorInfoEnum bradadexCalibReadCamPar(string fileName)
        {
            // Stored before the call, even if the read fails, so ResetHandle re-reads this file
            // into any new handle.
            _fileName = fileName;
            if (handle == new IntPtr(0))
                Console.WriteLine("handle = 0");
            int hr = CalibrationApi.bradadexCalibReadCamPar(handle, fileName);
            return (ErrorInfoEnum)hr;
        }

        /// <summary>
        /// Last rectify-map parameters; while width or height is zero, ResetHandle builds no map on
        /// a new handle.
        /// </summary>
        private BradadexCalibUndistortParam _param = new BradadexCalibUndistortParam();

        public ErrorInfoEnum bradadexCalibInitRectifyMap(ref BradadexCalibUndistortParam param)
        {
            // Stored first, so a handle recreated inside ResetHandle below already gets this map.
            _param = param;

            if (handle == new IntPtr(0))
                Console.WriteLine("handle = 0");

            // An image with only width and height set is enough for ResetHandle's size check.
            BradadexImage bradadexImage = new BradadexImage();
            bradadexImage.Width = param.width;
            bradadexImage.Height = param.height;

            ResetHandle(bradadexImage);//创建句柄完毕后，重新执行矫正实际上是没必要的
            int hr = CalibrationApi.bradadexCalibInitRectifyMap(handle, ref param);
            return (ErrorInfoEnum)hr;
        }


        /// <summary>
        /// Uses no calibration handle; the three poses are copied to unmanaged memory, freed after
        /// the call, and outDesPos is written by the native call.
        /// </summary>
        public ErrorInfoEnum BradadexRobotPositionCal(BradadexPos2D64f inModelPos, BradadexPos2D64f inTeachPos, BradadexPos2D64f inRunPos, ERobotCalType type, ref BradadexPos2D64f outDesPos)
        {
            //拷贝数据到指针上
            IntPtr ptrPos1 = MarshalTool.MarshalStructureToPtr(inModelPos);
            IntPtr ptrPos2 = MarshalTool.MarshalStructureToPtr(inTeachPos);
            IntPtr ptrPos3 = MarshalTool.MarshalStructureToPtr(inRunPos);
            //调用函数
            int hr = CalibrationApi.fnBradadexRobotPositionCal(ptrPos1, ptrPos2, ptrPos3, (int)type, ref outDesPos);
            //释放内存
            Marshal.FreeHGlobal(ptrPos1);
            Marshal.FreeHGlobal(ptrPos2);
            Marshal.FreeHGlobal(ptrPos3);
            return (ErrorInfoEnum)hr;
        }

        public ErrorInfoEnum BradadexRobotAngleInvert(bool bInvert)
        {
            // Passes the flag straight to the native call; no handle is involved.
            int hr = CalibrationApi.fnBradadexRobotAngleInvert(bInvert);
            return (ErrorInfoEnum)hr;
        }


        public ErrorInfoEnum bradadexCalibRemap(ref BradadexImage imgSrc, ref BradadexImage imgDst)
        {
            // Resizes the handle to the source image before converting it, as in
            // bradadexCalibExtractCorners.
            ResetHandle(imgSrc);
            if (handle == new IntPtr(0))
                Console.WriteLine("handle = 0");
            BradadexImageStruct tempBradadexImage = new BradadexImageStruct();
            ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref tempBradadexImage);
            BradadexImageStruct tempBradadexImage2 = imgSrc.GetImageStruct();
            int isMonoDomainImage = -1;
            ToolInterface.ToolInterfaceApi.bradadexJudgeImageInfo(ref tempBradadexImage2, out isMonoDomainImage, 0, (int)EnumDomainImageFlag.BRADADEX_GET_DOMAIN_IMG, 0);
            if (1 == isMonoDomainImage)
            {
                tempBradadexImage = imgSrc.GetImageStruct();
            }
            else
            {
                ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref imgSrc.domianImg);
                ToolInterface.ToolInterfaceApi.bradadexGetDomainImage(ref tempBradadexImage2, ref imgSrc.domianImg, (int)EnumDomainImageFlag.BRADADEX_GET_DOMAIN_IMG, 0);
                tempBradadexImage = imgSrc.domianImg;
            }

            BradadexImageStruct src = tempBradadexImage;

            BradadexImageStruct dst = imgDst.GetImageStruct();
            IntPtr ptr = MarshalTool.MarshalStructureToPtr(dst);
            IntPtr dstBuffer = ptr;

            // ptr is passed by reference, so the result struct is read from whatever ptr holds
            // afterwards, while dstBuffer keeps the block allocated here, which is the one freed.
            int hr = CalibrationApi.bradadexCalibRemap(handle, ref src, ref ptr);
            dst = MarshalTool.MarshalPtrToStruct<BradadexImageStruct>(ptr);
            Marshal.FreeHGlobal(dstBuffer);
            imgDst.Update(dst);
            // imgDst is flagged with isDispose, and imgSrc is updated with the struct actually
            // passed, which is the domain image when a conversion happened.
            imgDst.isDispose = true;
            imgSrc.Update(src);
            
            return (ErrorInfoEnum)hr;
        }


        public ErrorInfoEnum bradadexCalibGenPlate(BradadexCalibPlateType type, ref BradadexCalibPlate param, string filename)
        {
            if (handle == new IntPtr(0))
                Console.WriteLine("handle = 0");
            int hr = CalibrationApi.bradadexCalibGenPlate(type, ref param, filename);
            return (ErrorInfoEnum)hr;
        }
          
        /// <summary>
        /// SuppressFinalize runs once bradadexCalibRelease returns, whatever its status; any
        /// exception is swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (!_IsDisposed)
                {
                    bradadexCalibRelease();
                    GC.SuppressFinalize(this);
                }
            }
            catch (Exception)
            {
            }

        }
        #region 标定类型
        /// <summary>
        /// Passed to fnBradadexRobotPositionCal as an int: 0 for RobotCal_GrapPalace, 1 for
        /// RobotCal_Correct.
        /// </summary>
        public enum ERobotCalType
        {
            RobotCal_GrapPalace,
            RobotCal_Correct
        }
        #endregion
    }
}
