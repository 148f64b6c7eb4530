/*
 * Lists the Do3Think cameras found by the DVP SDK and holds shared settings: whether the driver is
 * installed, a heartbeat timeout and a Camera Link flag read from resource settings.
 * GetCameraInfos refreshes the SDK's device list, enumerates each index and turns every entry read
 * without error into a Do3ThinkCameraInfo with serial and IP. The visitor uses it for discovery.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;

namespace DALMELIO.Do3Think
{
    public static class Do3ThinkHelper
    {
        public static DVPCameraType.dvpCameraInfo[] m_info = new DVPCameraType.dvpCameraInfo[16];

        static readonly bool _Do3ThinkRobotSupportCameraLink = false;
        /// <summary>
        /// Reads both settings once, on first use of the class. The defaults are false for the
        /// Camera Link flag and 5000 for the heartbeat timeout.
        /// </summary>
        static Do3ThinkHelper()
        {
            _Do3ThinkRobotSupportCameraLink = ResourceManager.GetValue("Camera", "Do3ThinkRobotSupportCameraLink", false);
            Do3ThinkHeartBeatTimeout = ResourceManager.GetValue("Camera3D", "DALSAHeartBeatTimeout", 5000);
        }

        private static bool? _hasDriver = null;

        public static bool HasDriver
        {
            get
            {
                // The install check runs only on the first read; later reads return the cached
                // answer.
                if (_hasDriver == null)
                    _hasDriver = DriverCheck.HasInstallProgram("Do3Think");
                return _hasDriver.Value;
            }
        }

        public static int Do3ThinkHeartBeatTimeout { get; }

        internal static IList<IVPCameraInfo> GetCameraInfos()
        {
            List<IVPCameraInfo> p = new List<IVPCameraInfo>();
            string SN, IP;
            uint ndx;
            uint cnt = 0;
            DVPCameraType.dvpCameraInfo info = new DVPCameraType.dvpCameraInfo();
            // dvpRefresh writes the number of devices into cnt. Enumeration runs only when the
            // refresh reports OK; otherwise the list returned is empty.
            if (DVPCameraType.DVPCamera.dvpRefresh(ref cnt) == DVPCameraType.dvpStatus.DVP_STATUS_OK)
            {
                for (ndx = 0; ndx < cnt; ndx++)
                {
                    DVPCameraType.dvpStatus readstate = DVPCameraType.DVPCamera.dvpEnum(ndx, ref info);
                    SN = info.UserID;
                    var lastpos = info.LinkName.LastIndexOf('-');
                    IP = info.LinkName.Substring(lastpos + 1);
                    // Entries whose enumeration status is not OK are skipped. Index is never set
                    // here, so it stays 0.
                    if (readstate == DVPCameraType.dvpStatus.DVP_STATUS_OK)
                    {
                        Do3ThinkCameraInfo cameraInfo = new Do3ThinkCameraInfo();
                        cameraInfo.SN = SN;
                        cameraInfo.IP = IP;
                        p.Add(cameraInfo);
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Camera, "Do3Think", "Get camera infos camera SN=" + SN + ".");
                        }
                    }
                }
            }

            return p;
        }

        public static string GetErrorMessage(int nErrorCode)
        {
            string strMsg = null;

            return strMsg;
        }
    }
}
