/*
 * Enumerates cameras attached to interface cards through the MvFGCtrlC.NET SDK and turns SDK
 * status codes into readable text. GetCameraInfos walks every card that the shared CSystem reports
 * and opens it. It fills the card fields of a fresh info object and hands that object to
 * FindDevice, which adds one copy per camera found. The card is closed before the next one is
 * opened. HasDriver gates the whole enumeration and is computed once, then cached. The pixel-type
 * predicates classify formats, and GetErrorMessage formats the status codes written into the log
 * warnings.
 */
using System;
using System.Collections.Generic;
using MvFGCtrlC.NET;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.DorderixRobotPCIe
{
    public static class DorderixCameraPCIeHelper
    {
        /// <summary>
        /// SDK calls return 0 on success; any other value is an error code, which the callers log
        /// through GetErrorMessage.
        /// </summary>
        private const int Success = 0;
        /// <summary>
        /// Mask passed to UpdateInterfaceList: 29 is 1 | 4 | 8 | 16, the four interface type values
        /// below, so one call refreshes cards of every handled type.
        /// </summary>
        private const uint AllInterfaceTypes = 29;
        /// <summary>
        /// Values compared against nTLayerType of an interface; each one selects which SpecialInfo
        /// member is converted and which DorderixCameraPCIeTypeEnum value is recorded.
        /// </summary>
        private const uint GevInterfaceType = 1;
        private const uint CmlInterfaceType = 4;
        private const uint CxpInterfaceType = 8;
        private const uint XofInterfaceType = 16;
        /// <summary>
        /// Values compared against nDevType of a camera. They are numbered apart from the interface
        /// values, so CXP is 8 as an interface but 4 as a device, and the two sets must not be
        /// swapped.
        /// </summary>
        private const uint GevDeviceType = 1;
        private const uint CmlDeviceType = 3;
        private const uint CxpDeviceType = 4;
        private const uint XofDeviceType = 5;
        /// <summary>
        /// Status written for an unknown interface or device type; GetErrorMessage maps this same
        /// code to " Invalid value ". The literal exceeds int.MaxValue, so unchecked is needed to
        /// store it as a negative int.
        /// </summary>
        private const int InvalidValueError = unchecked((int)0x80190019);

        /// <summary>
        /// One CSystem shared by every caller: GetCameraInfos enumerates through it and
        /// SystemHandler hands out the same instance, and being readonly it is set only by the
        /// static constructor.
        /// </summary>
        private static readonly CSystem s_cSystem;
        /// <summary>
        /// Cached result of the driver check; null means HasDriver has not been read yet.
        /// </summary>
        private static bool? s_hasDriver = null;
        /// <summary>
        /// Runs once before the first use of the class, so s_cSystem exists before any member can
        /// read it.
        /// </summary>
        static DorderixCameraPCIeHelper()
        {
            s_cSystem = new CSystem();
        }
        /// <summary>
        /// Exposes the shared CSystem to code outside this class that needs the same SDK system
        /// object used for enumeration.
        /// </summary>
        public static CSystem SystemHandler
        {
            get { return s_cSystem; }
        }
        public static bool HasDriver
        {
            get
            {
                // The check runs only on the first read; later reads return the cached value, so a
                // driver installed after that first read is not picked up by this property.
                if (s_hasDriver == null)
                {
                    s_hasDriver = DriverCheck.HasInstallProgram("MVS");
                }

                return (bool)s_hasDriver;
            }
        }
        /// <summary>
        /// Returns a list that is never null. It is empty when HasDriver is false, when refreshing
        /// or counting interfaces fails, or when no card exists; after an exception it holds
        /// whatever entries were added before it. Each entry describes one camera together with the
        /// card it sits on, and cards without cameras add nothing.
        /// </summary>
        internal static IList<DorderixCameraPCIeCameraInfo> GetCameraInfos()
        {
            List<DorderixCameraPCIeCameraInfo> infos = new List<DorderixCameraPCIeCameraInfo>();
            if (HasDriver)
            {
                try
                {
                    //ch:枚举相机 | en:Enum device
                    bool changed = false;
                    // The interface list is refreshed before it is counted, so GetNumInterfaces
                    // and GetInterfaceInfo see the cards present now. The changed flag written
                    // here is passed on to FindDevice and overwritten by each card's device
                    // refresh.
                    int nRet = s_cSystem.UpdateInterfaceList(AllInterfaceTypes, ref changed);
                    if (nRet != Success)
                    {
                        RunningLog.WriteWarning(default(VPModule), "DorderixRobotPCIe", $"Enum interface failed:{GetErrorMessage(nRet)}");
                        // Returning the empty list here rather than throwing makes a failed
                        // refresh look to the caller like a machine with no cameras, apart from
                        // the warning.
                        return infos;
                    }

                    uint infoNum = 0;
                    nRet = s_cSystem.GetNumInterfaces(ref infoNum);
                    if (nRet != Success)
                    {
                        RunningLog.WriteWarning(default(VPModule), "DorderixRobotPCIe", $"Get interface number failed:{GetErrorMessage(nRet)}");
                        return infos;
                    }

                    // Zero cards is not an SDK error, but it still ends enumeration with an empty
                    // list and a warning.
                    if (infoNum == 0)
                    {
                        RunningLog.WriteWarning(default(VPModule), "DorderixRobotPCIe", $"No interface found");
                        return infos;
                    }

                    // Both are declared outside the loop: stInterface is refilled for each index,
                    // and cInterface must stay visible after the switch so the close step below
                    // can release whichever card was opened.
                    MV_FG_INTERFACE_INFO stInterface = new MV_FG_INTERFACE_INFO();
                    CInterface cInterface = null;

                    for (uint i = 0; i < infoNum; i++)
                    {
                        // A new info object is created for each card. FindDevice adds a copy of
                        // this object for every camera it finds, so each entry is its own
                        // instance.
                        DorderixCameraPCIeCameraInfo info = new DorderixCameraPCIeCameraInfo();
                        // The transport layer type read into stInterface here decides which
                        // SpecialInfo member is converted in the switch below.
                        nRet = s_cSystem.GetInterfaceInfo(i, ref stInterface);
                        switch (stInterface.nTLayerType)
                        {
                            case GevInterfaceType:
                                {
                                    // ByteToStruct reinterprets the GEV byte block of SpecialInfo
                                    // as a typed struct whose string fields fill the card part of
                                    // the entry.
                                    MV_GEV_INTERFACE_INFO InterfInfo = (MV_GEV_INTERFACE_INFO)CAdditional.ByteToStruct(stInterface.SpecialInfo.stGevIfInfo, typeof(MV_GEV_INTERFACE_INFO));
                                    RunningLog.WriteInfo(default(VPModule), "DorderixRobotPCIe", $"[GEV]No. + {i} +  Interface:" + "\tDisplayName: " + InterfInfo.chDisplayName + "\tInterfaceID: " + InterfInfo.chInterfaceID + "\tSerialNumber: " + InterfInfo.chSerialNumber);
                                    // The card must be open before its cameras can be listed. On
                                    // failure the card is skipped by continue, adding no entries,
                                    // and the loop moves on to the next index.
                                    nRet = s_cSystem.OpenInterface(i, out cInterface);
                                    if (nRet != Success)
                                    {
                                        RunningLog.WriteWarning(default(VPModule), "DorderixRobotPCIe", $" Open interface {i}({InterfInfo.chSerialNumber}) failed.");
                                        continue;
                                    }

                                    // Card fields are set before FindDevice runs because each
                                    // camera entry is copied from this object, so a camera
                                    // inherits whatever card data is present at copy time.
                                    info.CardIndex = i;
                                    info.CardID = InterfInfo.chInterfaceID;
                                    info.CardModelName = InterfInfo.chModelName;
                                    info.CardSerialNo = InterfInfo.chSerialNumber;
                                    info.CardDisplayName = InterfInfo.chDisplayName;
                                    info.CardUserDefineName = InterfInfo.chUserDefinedName;
                                    info.DeviceType = DorderixCameraPCIeTypeEnum.GEV;
                                    info.VendorName = InterfInfo.chManufacturer;
                                    info.DeviceVersion = InterfInfo.chDeviceVersion;

                                    // info is passed by ref so FindDevice writes the camera fields
                                    // onto the same object it copies; nRet receives the last
                                    // status FindDevice saw.
                                    FindDevice(cInterface, i, InterfInfo.chSerialNumber, ref infos, ref info, ref changed, ref nRet);
                                    break;
                                }
                            // Same steps as the GEV case, reading the CXP member of SpecialInfo
                            // and recording the CXP type.
                            case CxpInterfaceType:
                                {
                                    MV_CXP_INTERFACE_INFO InterfInfo = (MV_CXP_INTERFACE_INFO)CAdditional.ByteToStruct(stInterface.SpecialInfo.stCXPIfInfo, typeof(MV_CXP_INTERFACE_INFO));
                                    RunningLog.WriteInfo(default(VPModule), "DorderixRobotPCIe", $"[CXP]No. + {i} +  Interface:" + "\tDisplayName: " + InterfInfo.chDisplayName + "\tInterfaceID: " + InterfInfo.chInterfaceID + "\tSerialNumber: " + InterfInfo.chSerialNumber);
                                    nRet = s_cSystem.OpenInterface(i, out cInterface);
                                    if (nRet != Success)
                                    {
                                        RunningLog.WriteWarning(default(VPModule), "DorderixRobotPCIe", $" Open interface {i}({InterfInfo.chSerialNumber}) failed.");
                                        continue;
                                    }

                                    info.CardIndex = i;
                                    info.CardID = InterfInfo.chInterfaceID;
                                    info.CardModelName = InterfInfo.chModelName;
                                    info.CardSerialNo = InterfInfo.chSerialNumber;
                                    info.CardDisplayName = InterfInfo.chDisplayName;
                                    info.CardUserDefineName = InterfInfo.chUserDefinedName;
                                    info.DeviceType = DorderixCameraPCIeTypeEnum.CXP;
                                    info.VendorName = InterfInfo.chManufacturer;
                                    info.DeviceVersion = InterfInfo.chDeviceVersion;

                                    FindDevice(cInterface, i, InterfInfo.chSerialNumber, ref infos, ref info, ref changed, ref nRet);
                                    break;
                                }
                            // Same steps again; the CML member of SpecialInfo is read and the
                            // entries are tagged CameraLink.
                            case CmlInterfaceType:
                                {
                                    MV_CML_INTERFACE_INFO InterfInfo = (MV_CML_INTERFACE_INFO)CAdditional.ByteToStruct(stInterface.SpecialInfo.stCMLIfInfo, typeof(MV_CML_INTERFACE_INFO));
                                    RunningLog.WriteInfo(default(VPModule), "DorderixRobotPCIe", $"[CML]No. + {i} +  Interface:" + "\tDisplayName: " + InterfInfo.chDisplayName + "\tInterfaceID: " + InterfInfo.chInterfaceID + "\tSerialNumber: " + InterfInfo.chSerialNumber);
                                    nRet = s_cSystem.OpenInterface(i, out cInterface);
                                    if (nRet != Success)
                                    {
                                        RunningLog.WriteWarning(default(VPModule), "DorderixRobotPCIe", $" Open interface {i}({InterfInfo.chSerialNumber}) failed.");
                                        continue;
                                    }

                                    info.CardIndex = i;
                                    info.CardID = InterfInfo.chInterfaceID;
                                    info.CardModelName = InterfInfo.chModelName;
                                    info.CardSerialNo = InterfInfo.chSerialNumber;
                                    info.CardDisplayName = InterfInfo.chDisplayName;
                                    info.CardUserDefineName = InterfInfo.chUserDefinedName;
                                    info.DeviceType = DorderixCameraPCIeTypeEnum.CameraLink;
                                    info.VendorName = InterfInfo.chManufacturer;
                                    info.DeviceVersion = InterfInfo.chDeviceVersion;

                                    FindDevice(cInterface, i, InterfInfo.chSerialNumber, ref infos, ref info, ref changed, ref nRet);
                                    break;
                                }
                            // Same steps for XoF cards, reading the XoF member of SpecialInfo.
                            case XofInterfaceType:
                                {
                                    MV_XoF_INTERFACE_INFO InterfInfo = (MV_XoF_INTERFACE_INFO)CAdditional.ByteToStruct(stInterface.SpecialInfo.stXoFIfInfo, typeof(MV_XoF_INTERFACE_INFO));
                                    RunningLog.WriteInfo(default(VPModule), "DorderixRobotPCIe", $"[XoF]No. + {i} +  Interface:" + "\tDisplayName: " + InterfInfo.chDisplayName + "\tInterfaceID: " + InterfInfo.chInterfaceID + "\tSerialNumber: " + InterfInfo.chSerialNumber);
                                    nRet = s_cSystem.OpenInterface(i, out cInterface);
                                    if (nRet != Success)
                                    {
                                        RunningLog.WriteWarning(default(VPModule), "DorderixRobotPCIe", $" Open interface {i}({InterfInfo.chSerialNumber}) failed.");
                                        continue;
                                    }

                                    info.CardIndex = i;
                                    info.CardID = InterfInfo.chInterfaceID;
                                    info.CardModelName = InterfInfo.chModelName;
                                    info.CardSerialNo = InterfInfo.chSerialNumber;
                                    info.CardDisplayName = InterfInfo.chDisplayName;
                                    info.CardUserDefineName = InterfInfo.chUserDefinedName;
                                    info.DeviceType = DorderixCameraPCIeTypeEnum.XoF;
                                    info.VendorName = InterfInfo.chManufacturer;
                                    info.DeviceVersion = InterfInfo.chDeviceVersion;

                                    FindDevice(cInterface, i, InterfInfo.chSerialNumber, ref infos, ref info, ref changed, ref nRet);
                                    break;
                                }
                            // An unrecognised type is logged as an error with the invalid-value
                            // text; nothing is opened, so cInterface is still null and the close
                            // step below does nothing for this index.
                            default:
                                nRet = InvalidValueError;
                                RunningLog.WriteError(default(VPModule), "DorderixRobotPCIe", "0x00700033", $"Unknown interface type, " + GetErrorMessage(nRet) + ".");
                                break;
                        }
                        // Closing after every card keeps at most one card open at a time.
                        // Resetting to null stops a later index that opens nothing, such as an
                        // unknown type, from closing this card a second time.
                        if (cInterface != null)
                        {
                            nRet = cInterface.CloseInterface();
                            cInterface = null;
                        }

                    }
                    return infos;

                }
                catch (Exception ex)
                {
                    // Any exception ends enumeration; it is logged and the list is returned below
                    // with the cameras added before the throw, not cleared.
                    RunningLog.WriteError(default(VPModule), "DorderixRobotCamera", "0x00700033", $"EnumDevices Error. Ex={ex}");
                }
            }

            return infos;
        }
        /// <summary>
        /// Lists the cameras on an open card and adds one entry per camera to infos, each a copy
        /// of the shared info object. Returns true if at least one camera was added. The last SDK status
        /// is written back through status.
        /// </summary>
        private static bool FindDevice(CInterface cInterface, uint interfaceIndex, string cardSerialNo, ref List<DorderixCameraPCIeCameraInfo> infos, ref DorderixCameraPCIeCameraInfo info, ref bool bChanged, ref int status)
        {

            // The card's camera list is refreshed before it is counted, mirroring the interface
            // refresh in GetCameraInfos; a failure here leaves infos untouched and reports false.
            status = cInterface.UpdateDeviceList(ref bChanged);
            if (status != Success)
            {
                RunningLog.WriteWarning(default(VPModule), "DorderixRobotPCIe", $" Enum device failed: {GetErrorMessage(status)} in interface {interfaceIndex}({cardSerialNo}).");
                return false;
            }

            uint devNum = 0;
            status = cInterface.GetNumDevices(ref devNum);
            if (status != Success)
            {
                RunningLog.WriteWarning(default(VPModule), "DorderixRobotPCIe", $"Get device number failed:{GetErrorMessage(status)}");
                return false;
            }

            // A card with no cameras returns false with a warning; the caller still closes the
            // card afterwards.
            if (devNum == 0)
            {
                RunningLog.WriteWarning(default(VPModule), "DorderixRobotPCIe", $"No device found");
                return false;
            }

            bool haveFind = false;
            // One device struct is refilled for each index instead of being allocated per camera.
            MV_FG_DEVICE_INFO stDevice = new MV_FG_DEVICE_INFO();
            for (uint i = 0; i < devNum; i++)
            {
                // A failed read logs a warning and skips only this camera; later indexes are still
                // tried.
                status = cInterface.GetDeviceInfo(i, ref stDevice);
                if (status != Success)
                {
                    RunningLog.WriteWarning(default(VPModule), "DorderixRobotPCIe", $"Get device info failed:{GetErrorMessage(status)}");
                }
                else
                {
                    // nDevType uses the device numbering (1, 3, 4, 5), not the interface values,
                    // so a CXP camera matches 4 here even though its card matched 8.
                    switch (stDevice.nDevType)
                    {
                        case GevDeviceType:
                            {
                                MV_GEV_DEVICE_INFO stGigEDev = (MV_GEV_DEVICE_INFO)CAdditional.ByteToStruct(stDevice.DevInfo.stGEVDevInfo, typeof(MV_GEV_DEVICE_INFO));
                                RunningLog.WriteInfo(default(VPModule), "DorderixRobotPCIe", $"[GEV]No. + {i} +  Device:" + "\tUserDefinedName: " + stGigEDev.chUserDefinedName + "\tModelName: " + stGigEDev.chModelName + "\tDeviceID: " + stGigEDev.chDeviceID + "\tSerialNumber: " + stGigEDev.chSerialNumber);
                                // CameraIndex counts from 0 on each card, so two cards can each
                                // hold a camera 0; CardIndex, already set by the caller, tells
                                // them apart.
                                info.CameraIndex = i;
                                info.CameraID = stGigEDev.chDeviceID;
                                info.CameraModelName = stGigEDev.chModelName;
                                info.CameraSerialNo = stGigEDev.chSerialNumber;
                                info.CameraUserDefineName = stGigEDev.chUserDefinedName;
                                // A copy is added on every match, so each camera on one card
                                // keeps its own fields in the list.
                                infos.Add(new DorderixCameraPCIeCameraInfo(info));
                                haveFind = true;
                                break;
                            }
                        // Same as the GEV case but reading the CXP member of DevInfo; the copy
                        // again keeps this camera's fields separate from the next one's.
                        case CxpDeviceType:
                            {
                                MV_CXP_DEVICE_INFO stCXPDev = (MV_CXP_DEVICE_INFO)CAdditional.ByteToStruct(stDevice.DevInfo.stCXPDevInfo, typeof(MV_CXP_DEVICE_INFO));
                                RunningLog.WriteInfo(default(VPModule), "DorderixRobotPCIe", $"[CXP]No. + {i} +  Device:" + "\tUserDefinedName: " + stCXPDev.chUserDefinedName + "\tModelName: " + stCXPDev.chModelName + "\tDeviceID: " + stCXPDev.chDeviceID + "\tSerialNumber: " + stCXPDev.chSerialNumber);
                                info.CameraIndex = i;
                                info.CameraID = stCXPDev.chDeviceID;
                                info.CameraModelName = stCXPDev.chModelName;
                                info.CameraSerialNo = stCXPDev.chSerialNumber;
                                info.CameraUserDefineName = stCXPDev.chUserDefinedName;
                                infos.Add(new DorderixCameraPCIeCameraInfo(info));
                                haveFind = true;
                                break;
                            }
                        // Same steps for a CameraLink camera, reading the CML member of DevInfo.
                        case CmlDeviceType:
                            {
                                MV_CML_DEVICE_INFO stCMLDev = (MV_CML_DEVICE_INFO)CAdditional.ByteToStruct(stDevice.DevInfo.stCMLDevInfo, typeof(MV_CML_DEVICE_INFO));
                                RunningLog.WriteInfo(default(VPModule), "DorderixRobotPCIe", $"[CML]No. + {i} +  Device:" + "\tUserDefinedName: " + stCMLDev.chUserDefinedName + "\tModelName: " + stCMLDev.chModelName + "\tDeviceID: " + stCMLDev.chDeviceID + "\tSerialNumber: " + stCMLDev.chSerialNumber);
                                info.CameraIndex = i;
                                info.CameraID = stCMLDev.chDeviceID;
                                info.CameraModelName = stCMLDev.chModelName;
                                info.CameraSerialNo = stCMLDev.chSerialNumber;
                                info.CameraUserDefineName = stCMLDev.chUserDefinedName;
                                infos.Add(new DorderixCameraPCIeCameraInfo(info));
                                haveFind = true;
                                break;
                            }
                        // Same steps for an XoF camera, reading the XoF member of DevInfo.
                        case XofDeviceType:
                            {
                                MV_XoF_DEVICE_INFO stXoFDev = (MV_XoF_DEVICE_INFO)CAdditional.ByteToStruct(stDevice.DevInfo.stXoFDevInfo, typeof(MV_XoF_DEVICE_INFO));
                                RunningLog.WriteInfo(default(VPModule), "DorderixRobotPCIe", $"[XoF]No. + {i} +  Device:" + "\tUserDefinedName: " + stXoFDev.chUserDefinedName + "\tModelName: " + stXoFDev.chModelName + "\tDeviceID: " + stXoFDev.chDeviceID + "\tSerialNumber: " + stXoFDev.chSerialNumber);
                                info.CameraIndex = i;
                                info.CameraID = stXoFDev.chDeviceID;
                                info.CameraModelName = stXoFDev.chModelName;
                                info.CameraSerialNo = stXoFDev.chSerialNumber;
                                info.CameraUserDefineName = stXoFDev.chUserDefinedName;
                                infos.Add(new DorderixCameraPCIeCameraInfo(info));
                                haveFind = true;
                                break;
                            }
                        // An unknown camera type adds no entry and sets status to the
                        // invalid-value code. status is rewritten on every index, so the caller
                        // only sees the last camera's outcome: with camera 0 added and camera 1 of
                        // unknown type, the method returns true while status holds the
                        // invalid-value code.
                        default:
                            {
                                status = InvalidValueError;
                                RunningLog.WriteError(default(VPModule), "DorderixRobotPCIe", "0x00700033", $"Unknown device type, " + GetErrorMessage(status) + ".");
                                break;
                            }
                    }
                }
            }

            // True when at least one camera was added, even if other cameras on the same card
            // failed.
            return haveFind;
        }

        /// <summary>
        /// Accepts only 8-bit mono and the four 8-bit Bayer orders, a subset of what IsMono and
        /// IsColor accept: Mono10 passes IsMono but fails here.
        /// </summary>
        internal static bool IsSupportFormat(MV_FG_PIXEL_TYPE format)
        {
            switch (format)
            {
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_Mono8:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGR8:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerRG8:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGB8:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerBG8:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for the listed mono formats from 8 to 16 bits, packed or not; Bayer, YUV and RGBA
        /// formats return false.
        /// </summary>
        internal static bool IsMono(MV_FG_PIXEL_TYPE enPixelType)
        {
            switch (enPixelType)
            {
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_Mono8:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_Mono10:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_Mono10_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_Mono12:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_Mono12_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_Mono16:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Counts Bayer at every listed depth, the two YUV422 layouts and RGBA8/BGRA8 as colour. A
        /// format in neither this list nor IsMono's gives false from both, so !IsColor does not
        /// imply mono.
        /// </summary>
        internal static bool IsColor(MV_FG_PIXEL_TYPE enPixelType)
        {
            switch (enPixelType)
            {
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGR8:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerRG8:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGB8:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerBG8:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGR10:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerRG10:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGB10:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerBG10:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGR12:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerRG12:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGB12:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerBG12:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGR10_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerRG10_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGB10_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerBG10_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGR12_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerRG12_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGB12_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerBG12_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGR16:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerRG16:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerGB16:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BayerBG16:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_YUV422_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_YUV422_YUYV_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_RGBA8_Packed:
                case MV_FG_PIXEL_TYPE.MV_FG_PIXEL_TYPE_BGRA8_Packed:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns an empty string for 0. Any other code becomes its hex value, prefixed by a text
        /// when the code is known: 0x80190011 gives " timeout ,ErrorCode:80190011", while an
        /// unlisted code such as 0x80190030 gives "ErrorCode:80190030".
        /// </summary>
        public static string GetErrorMessage(int nErrorCode)
        {
            if (nErrorCode == Success)
            {
                return string.Empty;
            }

            string errorMsg = String.Empty;

            // The switch runs on the uint form because the hex labels exceed int.MaxValue and
            // could not be int constants; the cast keeps the bit pattern unchanged.
            switch ((uint)nErrorCode)
            {
                // SDK general errors run from 0x80190001 to 0x80190024.
                case 0x80190001:
                    errorMsg = " Unknow Error ";
                    break;
                case 0x80190002:
                    errorMsg = " Not initailized ";
                    break;
                case 0x80190003:
                    errorMsg = " Not implemented ";
                    break;
                case 0x80190004:
                    errorMsg = " Resource is in used ";
                    break;
                case 0x80190005:
                    errorMsg = " Access denied ";
                    break;
                case 0x80190006:
                    errorMsg = " Invalid hanlder ";
                    break;
                case 0x80190007:
                    errorMsg = " Invalid id ";
                    break;
                case 0x80190008:
                    errorMsg = " No data ";
                    break;
                case 0x80190009:
                    errorMsg = " Invalid parameter ";
                    break;
                case 0x80190010:
                    errorMsg = " IO error ";
                    break;
                case 0x80190011:
                    errorMsg = " timeout ";
                    break;
                case 0x80190012:
                    errorMsg = " Operation abort ";
                    break;
                case 0x80190013:
                    errorMsg = " Invalid buffer ";
                    break;
                case 0x80190014:
                    errorMsg = " Not avaliable ";
                    break;
                case 0x80190015:
                    errorMsg = " Invalid address ";
                    break;
                case 0x80190016:
                    errorMsg = " Buffer too small ";
                    break;
                case 0x80190017:
                    errorMsg = " Invaid index ";
                    break;
                case 0x80190018:
                    errorMsg = " Parsing chunk data failed ";
                    break;
                case 0x80190019:
                    errorMsg = " Invalid value ";
                    break;
                case 0x80190020:
                    errorMsg = "Resource exhausted";
                    break;
                case 0x80190021:
                    errorMsg = "Applt memory failed ";
                    break;
                case 0x80190022:
                    errorMsg = " Busy ";
                    break;
                case 0x80190023:
                    errorMsg = " Load libray failed";
                    break;
                case 0x80190024:
                    errorMsg = " Method call order error";
                    break;
                //GenICam Api的错误吗
                case 0x80190100:
                    errorMsg = " GC_General error ";
                    break;
                case 0x80190101:
                    errorMsg = " GC_Argument error  ";
                    break;
                case 0x80190102:
                    errorMsg = " GC_Parameter range error ";
                    break;
                case 0x80190103:
                    errorMsg = " GC_Property error ";
                    break;
                case 0x80190104:
                    errorMsg = " GC_Runtime enviroment error ";
                    break;
                case 0x80190105:
                    errorMsg = " GC_Logical error";
                    break;
                case 0x80190106:
                    errorMsg = " GC_Access error";
                    break;
                case 0x80190107:
                    errorMsg = " GC_Timeout ";
                    break;
                case 0x80190108:
                    errorMsg = " GC_Transfer exception ";
                    break;
                case 0x801901FF:
                    errorMsg = " GC_Unkonw error";
                    break;

                // Image processing errors occupy 0x80190200 to 0x80190211 plus 0x801902FF.
                case 0x80190200:
                    errorMsg = " Image process lib handler error";
                    break;
                case 0x80190201:
                    errorMsg = " Image process lib not support ";
                    break;
                case 0x80190202:
                    errorMsg = " Image process lib parameter error";
                    break;
                case 0x80190203:
                    errorMsg = " Image process lib memory overflow ";
                    break;
                case 0x80190204:
                    errorMsg = " Image process lib not initailized  ";
                    break;
                case 0x80190205:
                    errorMsg = " Image process lib resource dispose failed ";
                    break;
                case 0x80190206:
                    errorMsg = " Image encrypt error ";
                    break;
                case 0x80190207:
                    errorMsg = " image format not correct or not support ";
                    break;
                case 0x80190208:
                    errorMsg = " Image size over limitation";
                    break;
                case 0x80190209:
                    errorMsg = " Image size not match step ";
                    break;
                case 0x80190210:
                    errorMsg = " Image data address is null(An item) ";
                    break;
                case 0x80190211:
                    errorMsg = " Image algorithm ability has invalid parameter ";
                    break;
                case 0x801902FF:
                    errorMsg = " Image process Unkonw error";
                    break;
                default:
                    break;
            }

            // An empty text means the code matched no label, so only the hex value is returned.
            if (string.IsNullOrEmpty(errorMsg))
            {
                // X8 prints the int as its 32-bit two's complement, so a negative code such as
                // InvalidValueError appears as 80190019 rather than with a minus sign.
                errorMsg = string.Format("ErrorCode:{0:X8}", nErrorCode);
            }
            else
            {
                errorMsg = string.Format("{0},ErrorCode:{1:X8}", errorMsg, nErrorCode);
            }

            return errorMsg;
        }
    }
}
