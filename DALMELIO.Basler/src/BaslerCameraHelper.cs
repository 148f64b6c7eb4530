/*
 * Wraps the pylon SDK for discovery and pixel-format checks. A cached driver check gates
 * enumeration of camera info. Errors during enumeration are logged and an empty list is returned,
 * so callers always get a list. GetCameras opens Camera objects straight from the enumeration and
 * skips the driver check. IsMono and IsColor sort pylon pixel types into fixed sets.
 */
using Basler.Pylon;
using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Basler
{
    /// <summary>
    /// 相机类
    /// </summary>
    internal static class BaslerCameraHelper
    {
        /// <summary>
        /// Null means the driver check has not run yet; after the first read of HasDriver it holds
        /// the cached answer for the life of the process.
        /// </summary>
        private static bool? _hasDriver;

        /// <summary>
        /// The ??= runs the installed-program check only on the first access. The ||
        /// short-circuits, so the runtime-environment name is looked up only when "Basler pylon" is
        /// not found.
        /// </summary>
        public static bool HasDriver => _hasDriver ??= DriverCheck.HasInstallProgram("Basler pylon")||DriverCheck.HasInstallProgram("Pylon .NET Runtime Environment");

        /// <summary>
        /// 获取相机Info
        /// </summary>
        /// <returns>枚举设备</returns>
        public static IList<ICameraInfo> GetCameraInfos()
        {
            List<ICameraInfo> CInfoList = new List<ICameraInfo>();
            // Returning the empty list before touching CameraFinder keeps the pylon SDK from being
            // called on machines without the driver.
            if (!HasDriver)
                return CInfoList;

            try
            {
                // If Enumerate throws, AddRange is never reached, so the result is empty rather
                // than partial.
                List<ICameraInfo> infos = CameraFinder.Enumerate();
                CInfoList.AddRange(infos);
            }
            catch (Exception ex)
            {
                // The exception is logged under the Camera module with a fixed code. It is not
                // rethrown, so a failed enumeration looks the same to callers as finding no
                // cameras.
                RunningLog.WriteError(Core.Enums.VPModule.Camera, "Camera", "Basler", "0x00700033", $"Enumerate Device Error:{ex}");
            }

            return CInfoList;
        }

        /// <summary>
        /// 获取相机
        /// </summary>
        /// <returns>返回相机</returns>
        public static IList<Camera> GetCameras()
        {
            // Unlike GetCameraInfos, this method does not check HasDriver first; a missing SDK
            // shows up only as an exception inside the try.
            List<Camera> CCList = new List<Camera>();
            try
            {
                //获取相机Info
                List<ICameraInfo> Infos = CameraFinder.Enumerate();
                for (int i = 0; i < Infos.Count; i++)
                {
                    ICameraInfo aInfo = Infos[i];
                    // Each Camera is built from its info in enumeration order. If one constructor
                    // throws, the cameras created before it stay in the list.
                    CCList.Add(new Camera(aInfo));
                }
            }
            catch (Exception)
            {
                // Any exception ends the loop early and returns whatever cameras were built up to
                // that point.
                return CCList;
            }
            return CCList;
        }

        /// <summary> 判断是否为黑白图像 </summary>
        public static bool IsMono(PixelType enPixelType)
        {
            // Covers the 1- to 16-bit mono formats, including packed and p variants and
            // Mono8signed.
            switch (enPixelType)
            {
                case PixelType.Mono1packed:
                case PixelType.Mono2packed:
                case PixelType.Mono4packed:
                case PixelType.Mono8:
                case PixelType.Mono8signed:
                case PixelType.Mono10:
                case PixelType.Mono10packed:
                case PixelType.Mono10p:
                case PixelType.Mono12:
                case PixelType.Mono12packed:
                case PixelType.Mono12p:
                case PixelType.Mono16:
                return true;

                default:
                    break;
            }

            // Any pixel type not listed, including every colour type, yields false.
            return false;
        }

        /// <summary> 判断是否为彩色图像 </summary>
        public static bool IsColor(PixelType enPixelType)
        {
            // YUV formats count as colour here alongside Bayer and RGB/BGR. A type that is in
            // neither this list nor the mono list makes both IsMono and IsColor return false.
            switch (enPixelType)
            {
                case PixelType.BayerGR8:
                case PixelType.BayerRG8:
                case PixelType.BayerGB8:
                case PixelType.BayerBG8:
                case PixelType.BayerGR10:
                case PixelType.BayerRG10:
                case PixelType.BayerGB10:
                case PixelType.BayerBG10:
                case PixelType.BayerGR12:
                case PixelType.BayerRG12:
                case PixelType.BayerGB12:
                case PixelType.BayerBG12:
                case PixelType.BayerGR16:
                case PixelType.BayerRG16:
                case PixelType.BayerGB16:
                case PixelType.BayerBG16:
                case PixelType.RGB8packed:
                case PixelType.BGR8packed:
                case PixelType.RGBA8packed:
                case PixelType.BGRA8packed:
                case PixelType.RGB10packed:
                case PixelType.BGR10packed:
                case PixelType.RGB12packed:
                case PixelType.BGR12packed:
                case PixelType.RGB16packed:
                case PixelType.BGR10V1packed:
                case PixelType.BGR10V2packed:
                case PixelType.BayerGR12Packed:
                case PixelType.BayerRG12Packed:
                case PixelType.BayerGB12Packed:
                case PixelType.BayerBG12Packed:
                case PixelType.BayerGB10p:
                case PixelType.BayerRG12p:
                case PixelType.BayerGR10p:
                case PixelType.BayerBG10p:
                case PixelType.BayerGB12p:
                case PixelType.BayerBG12p:
                case PixelType.BayerRG10p:
                case PixelType.BayerGR12p:
                case PixelType.RGB12V1packed:
                case PixelType.YUV411packed:
                case PixelType.YUV422packed:
                case PixelType.YUV422_YUYV_Packed:
                case PixelType.YUV444packed:
                case PixelType.RGB8planar:
                case PixelType.RGB10planar:
                case PixelType.RGB12planar:
                case PixelType.RGB16planar:
                return true;

                default:
                    break;
            }

            // Types that fall through the switch are treated as not colour.
            return false;
        }
    }
}
