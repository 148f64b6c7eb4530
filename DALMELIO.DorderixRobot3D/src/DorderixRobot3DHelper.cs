/*
 * Wraps the 3D camera SDK. It provides a cached driver check, helpers that test and describe SDK
 * return codes, and device enumeration that turns the SDK device list into Dorderix3DDeviceInfo
 * records. The first read of HasDriver requires the 3DMVS program to be installed and then calls
 * MV3D_LP_Initialize; later reads reuse the stored result. Driver check failures and exceptions
 * are logged and reported as false. GetCameras allocates one SDK entry per reported device, has
 * the SDK fill them, copies their fields into managed strings, and disposes the entries and the
 * list afterwards.
 */
using MvCamCtrl.NET;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.DorderixRobot3D
{
    public static class DorderixRobot3DHelper
    {
        /// <summary>
        /// Null means the driver has not been checked yet. A false result is cached too, so a
        /// failed check is not retried.
        /// </summary>
        private static bool? _hasDriver;

        public static bool HasDriver
        {
            get
            {
                if (_hasDriver == null)
                {
                    _hasDriver = CheckDriver();
                }
                return _hasDriver.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Returns true only when 3DMVS is installed and initialization returns 0. A missing
        /// program, a nonzero code or an exception is logged under the same code and gives false.
        /// </summary>
        private static bool CheckDriver()
        {
            try
            {
                if (DriverCheck.HasInstallProgram("3DMVS"))
                {
                    var ret = Mv3dLpSDK.MV3D_LP_Initialize();
                    if (IsOk(ret))
                    {
                        return true;
                    }
                    RunningLog.WriteError(VPModule.CAMERA, "Camera", "DorderixRobot", "0x0070003F", GetErrorMsg("MV3D_LP_Initialize Failed", ret) ?? "");
                }
                else
                {
                    RunningLog.WriteError(VPModule.CAMERA, "Camera", "DorderixRobot", "0x0070003F", "3DMVS not installed");
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.CAMERA, "Camera", "DorderixRobot", "0x0070003F", $"MV3D_LP_Initialize Error.Ex:{ex}");
            }
            return false;
        }

        /// <summary>
        /// The SDK reports success as 0, and any other value is an error code.
        /// </summary>
        public static bool IsOk(int errorCode)
        {
            return errorCode == 0;
        }

        /// <summary>
        /// Builds a log text from a message and an SDK code. For example, "Init" with code
        /// 0x80060004 gives "Init: Error =80060004 Incorrect parameter ", and code 0 returns "Init"
        /// unchanged.
        /// </summary>
        public static String GetErrorMsg(String csMessage, int nErrorNum)
        {
            String errorMsg;
            if (0 == nErrorNum)
            {
                errorMsg = csMessage;
            }
            else
            {
                errorMsg = csMessage + ": Error =" + String.Format("{0:X}", nErrorNum);
            }

            // Negative int codes are reinterpreted as uint so they match the hex case labels.
            // Codes without a case get only the hex suffix.
            uint error = (uint)nErrorNum;
            switch (error)
            {
                case 0x80060000:
                    errorMsg += " Error or invalid handle ";
                    break;

                case 0x80060001:
                    errorMsg += " Not supported function ";
                    break;

                case 0x80060002:
                    errorMsg += " Cache is full ";
                    break;

                case 0x80060003:
                    errorMsg += " Function calling order error ";
                    break;

                case 0x80060004:
                    errorMsg += " Incorrect parameter ";
                    break;

                case 0x80060005:
                    errorMsg += " Applying resource failed ";
                    break;

                case 0x80060006:
                    errorMsg += " No data ";
                    break;

                case 0x80060007:
                    errorMsg += " Precondition error, or running environment changed ";
                    break;

                case 0x80060008:
                    errorMsg += " Version mismatches ";
                    break;

                case 0x80060009:
                    errorMsg += " Insufficient memory ";
                    break;

                case 0x8006000A:
                    errorMsg += " error image ";
                    break;

                case 0x8006000B:
                    errorMsg += " load dll  error ";
                    break;

                case 0x800600FF:
                    errorMsg += " Unknown error ";
                    break;
            }

            return errorMsg;
        }

        internal static IList<IVPCamera3DInfo> GetCameras()
        {
            var infos = new List<IVPCamera3DInfo>();
            uint nDeviceNum = 0;
            var ret = Mv3dLpSDK.MV3D_LP_GetDeviceNumber(ref nDeviceNum);
            // Only the count decides whether to list devices; the return code of the count call is
            // not checked.
            if (nDeviceNum > 0)
            {
                // The list is pre-filled with one empty entry per device. The SDK fills them
                // starting from the first element and writes the number actually returned back
                // into nDeviceNum.
                var stDeviceList = new MV3D_LP_DEVICE_INFO_VECTOR((Int32)nDeviceNum);
                for (uint i = 0; i < nDeviceNum; i++)
                {
                    stDeviceList.Add(new MV3D_LP_DEVICE_INFO());
                }

                ret = Mv3dLpSDK.MV3D_LP_GetDeviceList(stDeviceList[0], nDeviceNum, ref nDeviceNum);
                if (IsOk(ret))
                {
                    for (int i = 0; i < nDeviceNum; i++)
                    {
                        // Fixed-size SDK text fields carry trailing NUL characters, so they are
                        // trimmed. The null-conditional keeps a null field null.
                        var sn = stDeviceList[i].chSerialNumber?.TrimEnd('\0');
                        var modelName = stDeviceList[i].chModelName?.TrimEnd('\0');
                        var ip = stDeviceList[i].chCurrentIp?.TrimEnd('\0');
                        var manufacturerName = stDeviceList[i].chManufacturerName?.TrimEnd('\0');
                        var deviceVersion = stDeviceList[i].chDeviceVersion?.TrimEnd('\0');
                        infos.Add(new Dorderix3DDeviceInfo
                        {
                            IP = ip,
                            SN = sn,
                            ModelName = modelName,
                            DeviceVersion = deviceVersion,
                            ManufacturerName = manufacturerName,
                        });
                    }
                    // Builds the joined device summary, separated by "***", only when debug
                    // logging is enabled.
                    if (Core.Log.InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.CAMERA, "DorderixRobotCamera3D",
                            $"GetCameras Num={nDeviceNum},Cameras='{string.Join("***", infos.Select(x => x.ToString()).ToArray())}'");
                    }
                }
                else
                {
                    RunningLog.WriteDebug(VPModule.CAMERA, "DorderixRobotCamera3D", GetErrorMsg("Enumerate devices fail!", ret));
                }

                // The entries and then the list are disposed after their fields have been copied
                // into infos.
                for (int i = 0; i < nDeviceNum; i++)
                {
                    stDeviceList[i].Dispose();
                }
                stDeviceList.Dispose();
            }

            return infos;
        }
    }
}
