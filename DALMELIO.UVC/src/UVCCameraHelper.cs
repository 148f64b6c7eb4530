/*
 * Builds the list of attached cameras for this plugin and holds camera timing and image-parameter
 * limits read from configuration. The static constructor reads every value once from the "Camera"
 * resource section, passing a built-in default with each key. The getter-only properties then keep
 * those values for the life of the process. GetCameraInfos takes a snapshot of the enumerated
 * devices and pairs each device's string, as SN, with its position, as Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.UVC
{
    public static class UVCCameraHelper
    {
        static UVCCameraHelper()
        {
            HeartBeatInterval = DALMELIO.Core.ResourceManager.GetValue<int>("Camera", "2DCameraHeartBeatInterval", 5000);
            HeartBeatTimeout = DALMELIO.Core.ResourceManager.GetValue<int>("Camera", "2DCameraHeartBeatTimeout", 20000);

            UVCExposureMin = DALMELIO.Core.ResourceManager.GetValue<int>("Camera", "UVCExposureMin", -50);
            UVCExposureMax = DALMELIO.Core.ResourceManager.GetValue<int>("Camera", "UVCExposureMax", 0);

            UVCGammaMin = DALMELIO.Core.ResourceManager.GetValue<int>("Camera", "UVCGammaMin", -1);
            UVCGammaMax = DALMELIO.Core.ResourceManager.GetValue<int>("Camera", "UVCGammaMax", 600);

            UVCBrightnessMin = DALMELIO.Core.ResourceManager.GetValue<int>("Camera", "UVCBrightnessMin", -1);
            UVCBrightnessMax = DALMELIO.Core.ResourceManager.GetValue<int>("Camera", "UVCBrightnessMax", 256);

            UVCGainMin = DALMELIO.Core.ResourceManager.GetValue<int>("Camera", "UVCGainMin", -1);
            UVCGainMax = DALMELIO.Core.ResourceManager.GetValue<int>("Camera", "UVCGainMax", 500);
        }

        public static int HeartBeatInterval
        {
            get;
        }
        public static int HeartBeatTimeout
        {
            get;
        }
        public static int UVCExposureMin
        {
            get;
        }
        public static int UVCExposureMax
        {
            get;
        }
        public static int UVCGammaMin
        {
            get;
        }
        public static int UVCGammaMax
        {
            get;
        }
        public static int UVCBrightnessMin
        {
            get;
        }
        public static int UVCBrightnessMax
        {
            get;
        }
        public static int UVCGainMin
        {
            get;
        }
        public static int UVCGainMax
        {
            get;
        }

        /// <summary>
        /// Enumerates EnumDevices.Devices once via ToList, so SN and Index come from the same
        /// snapshot. With three devices the results carry Index 0, 1 and 2 in enumeration order;
        /// with none, the list is empty rather than null.
        /// </summary>
        public static IList<IVPCameraInfo> GetCameraInfos()
        {
            List<IVPCameraInfo> cameraInfos = new List<IVPCameraInfo>();
            var deviceLists = EnumDevices.Devices.ToList();
            for (int index = 0; index < deviceLists.Count; index++)
            {
                cameraInfos.Add(new UVCCameraInfo()
                {
                    SN = deviceLists[index],
                    Index = index,
                });

                // The check skips building the interpolated message when debug logging is off.
                if (RunningLog.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.ControlerStepMachine, "UVC", $"GetCameraInfos SN={deviceLists[index]}, Index={index}.");
                }
            }

            return cameraInfos;
        }
    }

    /// <summary>
    /// Holds the values passed back through IVPCameraInfo. UVCCameraVistor casts the info back to
    /// this type when it creates a device.
    /// </summary>
    public class UVCCameraInfo : IVPCameraInfo
    {
        public string SN { get; set; }
        public int Index { get; set; }
    }
}
