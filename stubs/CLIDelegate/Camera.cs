// Stand-in for the camera vendor's .NET layer (CLIDelegate.dll, namespace Melnonex.LConv): system
// discovery, the camera object and its GigE/USB views, and the event subscription. Written from
// ThridLibray's calls. No camera can be had here, so discovery finds none and no CLC_Camera is
// ever created; the members below answer as for a camera that is not there.
using System;
using System.Collections.Generic;

namespace Melnonex.LConv
{
    public enum CameraType { CAMERA_TYPE_GIGE = 0, CAMERA_TYPE_USB = 1, CAMERA_TYPE_CAMERALINK = 2, CAMERA_TYPE_GENTL = 3, CAMERA_TYPE_UNDEFINED = 255 }

    public enum InterfaceType { INTERFACE_TYPE_ALL = 255 }

    /// <summary>Values as ThridLibray's ECameraAccessPermission, to which callers cast.</summary>
    public enum CameraAccessPermission { Control = 2, Undefined = 255 }

    public enum EVType { Online, Lost }

    public class CLC_CSystem
    {
        /// <summary>Fills cameras with the cameras found on the given interfaces: none here.</summary>
        public bool discovery(ref List<CLC_Camera> cameras, InterfaceType type)
        {
            cameras.Clear();
            return true;
        }
    }

    public class CLC_Camera : IDisposable
    {
        internal CLC_Camera() { }

        public string getKey() { return string.Empty; }
        public string getName() { return string.Empty; }
        public string getVendor() { return string.Empty; }
        public string getModel() { return string.Empty; }
        public string getVersion() { return string.Empty; }
        public string getSerialNumber() { return string.Empty; }
        public string getManufactureInfo() { return string.Empty; }
        public int getType() { return (int)CameraType.CAMERA_TYPE_UNDEFINED; }
        public bool connect(CameraAccessPermission permission) { return false; }
        public bool disconnect() { return true; }
        public bool isConnected() { return false; }
        public int readUserPrivateData(IntPtr data, int length) { return 0; }
        public int writeUserPrivateData(IntPtr data, int length) { return 0; }
        public int readUARTData(IntPtr data, int length) { return 0; }
        public int writeUARTData(IntPtr data, int length) { return 0; }
        public int saveDeviceCfg(string fileName) { return -1; }
        public int loadDeviceCfg(string fileName, ref List<string> errProperties) { return -1; }
        public void Dispose() { }
    }

    public class CLC_GigECamera : IDisposable
    {
        public CLC_GigECamera(CLC_Camera camera) { }
        public string getIpAddress() { return string.Empty; }
        public string getSubnetMask() { return string.Empty; }
        public string getGateway() { return string.Empty; }
        public string getMacAddress() { return string.Empty; }
        public string getProtocolVersion() { return string.Empty; }
        public string getIpConfiguration() { return string.Empty; }
        public CameraAccessPermission getAccessPermission() { return CameraAccessPermission.Undefined; }
        public bool forceIpAddress(string ip, string subnetMask, string gateway) { return false; }
        public void Dispose() { }
    }

    public class CLC_GigEInterface : IDisposable
    {
        public CLC_GigEInterface(CLC_Camera camera) { }
        public string getDescription() { return string.Empty; }
        public string getIpAddress() { return string.Empty; }
        public string getSubnetMask() { return string.Empty; }
        public string getGateway() { return string.Empty; }
        public string getMacAddress() { return string.Empty; }
        public void Dispose() { }
    }

    public class CLC_UsbCamera : IDisposable
    {
        public CLC_UsbCamera(CLC_Camera camera) { }
        public string getConfigurationValid() { return string.Empty; }
        public string getGenCPVersion() { return string.Empty; }
        public string getU3VVersion() { return string.Empty; }
        public string getDeviceGUID() { return string.Empty; }
        public string getFamilyName() { return string.Empty; }
        public string getU3VSerialNumber() { return string.Empty; }
        public string getSpeed() { return string.Empty; }
        public string getMaxPower() { return string.Empty; }
        public void Dispose() { }
    }

    public class CLC_UsbInterface : IDisposable
    {
        public CLC_UsbInterface(CLC_Camera camera) { }
        public string getDescription() { return string.Empty; }
        public string getVendorID() { return string.Empty; }
        public string getDeviceID() { return string.Empty; }
        public string getSubsystemID() { return string.Empty; }
        public string getRevision() { return string.Empty; }
        public string getSpeed() { return string.Empty; }
        public void Dispose() { }
    }

    public struct SConnectArg { public EVType m_event; }

    public struct SStreamArg { public ulong blockID; public uint channel; public ulong timestamp; public int eStreamEventStatus; }

    public struct SMsgChannelArg { public ushort eventID; public ushort channelID; public ulong blockID; public ulong timeStamp; public List<string> paramNames; }

    public delegate void ConnectArgDelegate(SConnectArg arg);
    public delegate void StreamArgDelegate(SStreamArg arg);
    public delegate void MsgChannelArgDelegate(SMsgChannelArg arg);

    /// <summary>Event subscription for one camera; a camera that is not there raises no event.</summary>
    public class CLC_EventSubscribe : IDisposable
    {
        public CLC_EventSubscribe(CLC_Camera camera) { }
        public bool subscribeConnectArgs(ConnectArgDelegate handler) { return false; }
        public bool unsubscribeConnectArgs(ConnectArgDelegate handler) { return false; }
        public bool subscribeStreamArg(StreamArgDelegate handler) { return false; }
        public bool unsubscribeStreamArg(StreamArgDelegate handler) { return false; }
        public bool subscribeMsgChannelArg(MsgChannelArgDelegate handler) { return false; }
        public bool unsubscribeMsgChannelArg(MsgChannelArgDelegate handler) { return false; }
        public void Dispose() { }
    }
}
