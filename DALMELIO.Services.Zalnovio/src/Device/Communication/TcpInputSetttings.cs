/*
 * Holds the TCP connection settings and maps each one to an XML attribute, named by the Seg
 * constants, on a settings element. DoSerialize writes every value, and DoDeserialize reads each
 * one back with a fallback for an absent attribute. OnReset restores the defaults after the base
 * reset. A new setting has to be added to all three methods, and to TcpBase.OnInitialize if the
 * device should receive it.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Device.DeviceEntities;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    public class TcpInputSetttings : DeviceInputSettingBase, IDeviceInputSetting
    {
        /// <summary>
        /// Each name is used both when writing and when reading, so a change applies to both
        /// directions and to any settings already saved.
        /// </summary>
        private const string SegIsClient = "IsClient";
        private const string SegIP = "IP";
        private const string SegPort = "Port";
        private const string SegEnLocal = "EnLocal";
        private const string SegLocalIP = "LocalIP";
        private const string SegLocalPort = "LocalPort";
        private const string SegReConnecTimes = "ReConnecTimes";
        private const string SegReConnectInterval = "ReConnectInterval";
        private const string SegMultiLineData = "MultiLineData";
        private const string SegEnterToSeparator = "EnterToSeparator";
        private const string SegSyncRead = "SyncRead";
        /// <summary>
        /// True makes the device a client; TcpBase.IsServer is the negation of this value.
        /// </summary>
        public bool IsClient { get; set; }
        public string IP { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 3000;
        /// <summary>
        /// A public field rather than a property, yet it is serialized and reset like the rest;
        /// TcpBase copies it to its own SyncRead instead of sending it to the visitor.
        /// </summary>
        public bool SyncRead = false;
        public bool EnLocal { get; set; }
        public string LocalIP { get; set; } = "127.0.0.1";
        public int LocalPort { get; set; }
        /// <summary>
        /// The reconnect count and interval are passed to the visitor as they are; no range is
        /// checked here.
        /// </summary>
        public int ReConnecTimes { get; set; } = 100;
        public int ReConnectInterval { get; set; } = 5000;
        public bool MultiLineData { get; set; } = false;
        public string EnterToSeparator { get; set; } = ",";

        public TcpInputSetttings()
        {

        }

        protected override void DoDeserialize(XElement ele)
        {
            this.IsClient = XmlHelper.GetAttributeValue(ele, SegIsClient, false);
            this.IP = XmlHelper.GetAttributeValue(ele, SegIP, string.Empty);
            this.Port = XmlHelper.GetAttributeValue(ele, SegPort, 0);
            this.EnLocal = XmlHelper.GetAttributeValue(ele, SegEnLocal, true);
            this.LocalIP = XmlHelper.GetAttributeValue(ele, SegLocalIP, string.Empty);
            this.LocalPort = XmlHelper.GetAttributeValue(ele, SegLocalPort, 0);

            this.ReConnecTimes = XmlHelper.GetAttributeValue(ele, SegReConnecTimes, 100);
            this.ReConnectInterval = XmlHelper.GetAttributeValue(ele, SegReConnectInterval, 5000);
            this.MultiLineData = XmlHelper.GetAttributeValue(ele, SegMultiLineData, false);
            this.EnterToSeparator = XmlHelper.GetAttributeValue(ele, SegEnterToSeparator, ",");
            this.SyncRead = XmlHelper.GetAttributeValue(ele, SegSyncRead, false);

        }

        protected override XElement DoSerialize()
        {
            // SegSetting is not declared in this class and names the element that holds all
            // attributes.
            XElement ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegIsClient, this.IsClient);
            ele.SetAttributeValue(SegIP, this.IP);
            ele.SetAttributeValue(SegPort, this.Port);
            ele.SetAttributeValue(SegEnLocal, this.EnLocal);
            ele.SetAttributeValue(SegLocalIP, this.LocalIP);
            ele.SetAttributeValue(SegLocalPort, this.LocalPort);
            ele.SetAttributeValue(SegReConnecTimes, this.ReConnecTimes);
            ele.SetAttributeValue(SegReConnectInterval, this.ReConnectInterval);
            ele.SetAttributeValue(SegMultiLineData, this.MultiLineData);
            ele.SetAttributeValue(SegEnterToSeparator, this.EnterToSeparator);
            ele.SetAttributeValue(SegSyncRead, this.SyncRead);
            return ele;
        }

        protected override void OnReset()
        {
            // The base reset runs first, and then every TCP value is set back to the same value as
            // its initializer.
            base.OnReset();
            this.IsClient = false;
            this.IP = "127.0.0.1";
            this.Port = 3000;
            this.EnLocal = false;
            this.LocalIP = "127.0.0.1";
            this.LocalPort = 0;
            this.ReConnecTimes = 100;
            this.ReConnectInterval = 5000;
            this.MultiLineData = false;
            this.EnterToSeparator = ",";
            this.SyncRead = false;
        }
    }
}
