/*
 * Moves sensor data between memory and files, and converts depth maps to point clouds, through
 * native SDK functions. Most methods follow the device-command pattern: check the connection flag,
 * then the handle, call the native function, read error_code from the lvm_dev_t at DevHandle into
 * errorCode and errorMsg, and log either way. Structs that the native side takes by pointer are
 * copied into unmanaged blocks with AllocHGlobal and StructureToPtr and freed after the call.
 * LoadDepthMap has no guards and does not read device state. SaveImage adds a null-data check and
 * may rewrite depth samples before saving.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveDor
{
    public partial class QuatanoSensorNet
    {
        /// <summary>
        /// save point cloud to file
        /// </summary>
        /// <param name="pcldPath">file path</param>
        /// <param name="pc">point cloud</param>
        /// <returns>0 success,other failed</returns>
        public int SavePcld(string pcldPath, lvm_point_cloud_t pc)
        {
            // nRet stays 0 unless the native call runs or an exception is caught. Guard failures return the error code
            // instead, so 0 only means success if the call was made.
            int nRet = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else
            {
                try
                {
                    // Only the point cloud struct is copied. Its pointer fields still refer to the
                    // caller's point buffer, which must stay valid during the call.
                    IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(lvm_point_cloud_t)));
                    Marshal.StructureToPtr(pc, data, true);
                    nRet = lvm_save_pcld(DevHandle, pcldPath, data);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);

                    // This frees only the struct block. The point buffer that the struct refers to
                    // belongs to the caller and is not freed here.
                    Marshal.FreeHGlobal(data);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                // The indices are out of argument order: {5} is pcldPath and {4} is nRet.
                AddLog(string.Format("{0} lvm_save_pcld(0x{1:x16} {5}) return_value:{4} error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(),
                    errorCode, errorMsg, nRet, pcldPath));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_save_pcld(0x{1:x16} {4}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(),
                errorCode, errorMsg, pcldPath));

            return (int)errorCode;
        }

        /// <summary>
        /// save depth map to file
        /// </summary>
        /// <param name="dmPath">depth.bin file path</param>
        /// <param name="depthMap">depthmap to be saved</param>
        /// <returns>0 success,other failed</returns>
        public int SaveDepthMap(string dmPath, lvm_depth_map_t depthMap)
        {
            int nRet = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else
            {
                try
                {
                    // Same copy-in as SavePcld: the struct's fields are copied into the block, but
                    // any buffer it points to is shared, not duplicated.
                    IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(lvm_depth_map_t)));
                    Marshal.StructureToPtr(depthMap, data, true);
                    nRet = lvm_save_depth_map(DevHandle, dmPath, data);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);

                    Marshal.FreeHGlobal(data);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_save_depth_map(0x{1:x16} {5}) return_value:{4} error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(),
                    errorCode, errorMsg, nRet, dmPath));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_save_depth_map(0x{1:x16} {4}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(),
                errorCode, errorMsg, dmPath));

            return (int)errorCode;
        }

        /// <summary>
        /// Load depth map from file
        /// </summary>
        /// <param name="dmPath">depth.bin file path</param>
        /// <param name="data">[out] depthmap buffer,caller responsible for releasing buffer</param>
        /// <returns>0 success,other failed</returns>
        public int LoadDepthMap(string dmPath, IntPtr data)
        {
            // There is no connection or handle guard, because this native function takes no device
            // handle, so it can run without a connected device.
            int nRet = 0;
            try
            {
                // Failure is reported through the return value. An exception from the interop
                // layer sets both nRet and errorCode to SDK_EXCEPTION.
                nRet = lvm_load_depth_map(dmPath, data);//可能会有失败
            }
            catch (Exception er)
            {
                // errorCode and errorMsg change only here. After a normal return they still hold
                // the outcome of the previous call on this object.
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = er.ToString();
                nRet = (int)errorCode;
            }

            AddLog(string.Format("lvm_load_depth_map({0}) return_value:{1} error_code:{2} error_msg:{3}", dmPath, errorCode, errorMsg, nRet));

            return nRet;
        }

        /// <summary>
        /// save image
        /// </summary>
        /// <param name="imagePath">image saved path</param>
        /// <param name="image">image buffer</param>
        /// <param name="isIntensity">flag to mark if it's intensity image,ture for intensity,false for depth image</param>
        /// <returns>0 success,other failed</returns>
        public int SaveImage(string imagePath, lvm_image_t image, bool isIntensity = true)
        {
            int nRet = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else if (image.data == IntPtr.Zero)
            {
                // A null image buffer is rejected as a device parameter error before any copy or
                // native call.
                errorCode = ErrorCodeEnum.DEV_PARAM_ERROR;
            }
            else
            {
                // The handle starts unallocated so the finally block can tell whether pinning
                // happened. The intensity path never pins.
                GCHandle pinned = new GCHandle();
                try
                {
                    IntPtr addr = IntPtr.Zero;
                    // Height and width come from the image header. Their product is the number of
                    // samples copied and processed; for example, 640 x 480 gives 307200 ushorts.
                    int height = (int)image.head.height;
                    int width = (int)image.head.width;
                    if (!isIntensity)  //depth image,data need to left shift 6
                    {
                        // The shift is applied to a new managed array, so the buffer at image.data
                        // keeps its original values.
                        ushort[] data = new ushort[height * width];
                        MyCopy(image.data, data, 0, data.Length);  //copy data to cs space
                        for (int i = 0; i < height * width; ++i)
                        {
                            // Each sample is multiplied by 64 and truncated to 16 bits in the
                            // default unchecked context. For example, 1000 becomes 64000, while
                            // 1024 becomes 0 because 65536 does not fit in a ushort.
                            data[i] <<= 6;
                        }
                        // Pinning fixes the array's address so the garbage collector cannot move
                        // it while the native function reads from addr.
                        pinned = GCHandle.Alloc(data, GCHandleType.Pinned);
                        addr = pinned.AddrOfPinnedObject();
                    }
                    else
                    {
                        // Intensity data is passed straight from the caller's buffer without a
                        // copy.
                        addr = image.data;
                    }

                    // Both branches save in the 16-bit unsigned format, so the buffer must hold
                    // width * height ushort samples.
                    nRet = lvm_save_img(imagePath, addr, width, height, ImageFormatEnum.LVM_IMAGE_FORMAT_16BIT_USHORT);

                    // lvm_save_img does not take the handle, but errorCode is still read from the
                    // device structure at DevHandle.
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }
                finally
                {
                    // This runs on both success and exception, so the pinned array is released on
                    // every path that pinned it.
                    if (pinned.IsAllocated)
                        pinned.Free();
                }

                AddLog(string.Format("{0} lvm_save_img({1} 0x{5:x16} {6} {7} {8}) return_value:{4} error_code:{2} error_msg:{3}", SN, imagePath, errorCode, errorMsg,
                             nRet, image.data, image.head.width, image.head.height, ImageFormatEnum.LVM_IMAGE_FORMAT_16BIT_USHORT));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_save_img({1} 0x{4:x16} {5} {6} {7}) error_code:{2} error_msg:{3}", SN, imagePath, errorCode, errorMsg,
                         image.data, image.head.width, image.head.height, ImageFormatEnum.LVM_IMAGE_FORMAT_16BIT_USHORT));

            return (int)errorCode;
        }

        /// <summary>
        /// convert depthmap to point cloud
        /// </summary>
        /// <param name="depthMap">[in] depthmap need to be converted</param>
        /// <param name="pcld">[out] point cloud buffer,caller are responsible for releasing pcld.p</param>
        /// <param name="pointNum">point number want to generate</param>
        /// <returns>0 success,other failed</returns>
        public int ConvertDepthMapToPcld(ref lvm_depth_map_t depthMap, ref lvm_point_cloud_t pcld, int pointNum)
        {
            int nRet = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else
            {
                try
                {
                    // The input depth map struct is copied into unmanaged memory for the call. Any
                    // buffer it points to is shared, not duplicated.
                    IntPtr dm = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(lvm_depth_map_t)));
                    Marshal.StructureToPtr(depthMap, dm, true);

                    // Because pcld is passed by ref, this replaces the caller's value immediately.
                    // A pointer the caller's struct held before is overwritten here, not freed.
                    pcld = new lvm_point_cloud_t();
                    pcld.head.width = depthMap.head.width;
                    pcld.head.height = depthMap.head.height;
                    // The output buffer holds one lvm_point_t per depth pixel; for example, 640 x
                    // 480 gives 307200 points times Marshal.SizeOf(lvm_point_t) bytes. pointNum
                    // does not affect this size.
                    int pcldSize = (int)(depthMap.head.width * depthMap.head.height) * Marshal.SizeOf(typeof(lvm_point_t));
                    // After this line the caller owns the buffer through pcld.p, whether the
                    // conversion succeeds or fails. The method frees only dm and pc.
                    pcld.p = Marshal.AllocHGlobal(pcldSize);

                    IntPtr pc = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(lvm_point_cloud_t)));
                    // The struct carrying the new buffer pointer is copied into pc so the native
                    // side receives the pointer and can write points into the buffer.
                    Marshal.StructureToPtr(pcld, pc, true);

                    // The device handle is not passed. The conversion works only on dm and pc,
                    // with pointNum as the requested point count.
                    nRet = lvm_convert_depth_map_to_pcld(dm, pc, pointNum);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);

                    // Only on success is the struct read back from pc, taking whatever head and p
                    // the native side left there. On failure pcld keeps the values set above.
                    if (nRet == 0)
                    {
                        pcld = (lvm_point_cloud_t)Marshal.PtrToStructure(pc, typeof(lvm_point_cloud_t));
                    }
                    // dm and pc hold struct copies only, so freeing them leaves the point buffer
                    // at pcld.p intact.
                    Marshal.FreeHGlobal(dm);
                    Marshal.FreeHGlobal(pc);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_convert_depth_map_to_pcld(0x{1:x16} {5}) return_value:{4} error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(),
                    errorCode, errorMsg, nRet, pointNum));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_convert_depth_map_to_pcld(0x{1:x16} {4}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(),
                errorCode, errorMsg, pointNum));

            return (int)errorCode;
        }

        /// <summary>
        /// save point cloud to file
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <param name="p">point cloud buffer</param>
        /// <param name="width">image width</param>
        /// <param name="height">image height</param>
        /// <param name="pointNum">point number</param>
        /// <returns>0 success,other failed</returns>
        public int SavePcld(string filePath, IntPtr p, int width, int height, int pointNum)
        {
            int nRet = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else
            {
                try
                {
                    // This overload takes a raw point buffer with explicit width, height and
                    // pointNum instead of a struct, so nothing is allocated or copied here. p must
                    // stay valid for the duration of the call.
                    nRet = lvm_save_pt(DevHandle, filePath, p, width, height, pointNum);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                // The log uses the managed name SavePcld, not lvm_save_pt, and p appears as a
                // decimal number from ToInt64.
                AddLog(string.Format("{0} SavePcld(0x{1:x16} {2} {6} {7} {8} {9}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), filePath, nRet,
                    errorCode, errorMsg, p.ToInt64(), width, height, pointNum));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} SavePcld(0x{1:x16} {2} {5} {6} {7} {8}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), filePath,
                errorCode, errorMsg, p.ToInt64(), width, height, pointNum));

            return (int)errorCode;
        }

        /// <summary>
        /// save depth map to csv file
        /// </summary>
        /// <param name="csvPath">csv file name</param>
        /// <param name="depthMap">depth map</param>
        /// <returns>0 success,other failed</returns>
        public int SaveCsvFile(string csvPath,lvm_depth_map_t depthMap)
        {
            int nRet = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else
            {
                try
                {
                    // Same copy-in of the depth map struct as SaveDepthMap. The block is freed
                    // after the error read.
                    IntPtr dm = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(lvm_depth_map_t)));
                    Marshal.StructureToPtr(depthMap, dm, true);

                    // The file's contents are produced by the native function. This code supplies
                    // only the handle, the path and the struct pointer.
                    nRet = lvm_save_csv_file(DevHandle, csvPath, dm);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);
                    Marshal.FreeHGlobal(dm);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_save_csv_file(0x{1:x16} {2} {6}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), csvPath, nRet,
                    errorCode, errorMsg, depthMap));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_save_csv_file(0x{1:x16} {2} {5}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), csvPath,
                errorCode, errorMsg, depthMap));

            return (int)errorCode;
        }

    }
}
