/*
 * Holds the settings for an OPC UA device: server endpoint, identity credentials, scan intervals
 * and cache flags, stored as XML attributes. DoDeserialize and DoSerialize call the base first and
 * then read or write each attribute under its property name. A missing attribute falls back to the
 * same default as the property initializer, and OnReset restores those defaults. New item
 * addresses are made by counting up a numeric suffix until it is unused, and new items are created
 * as OpcDataInfo.
 */
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.OPC.Device
{
    public class OpcSetting : PLCInputSettingAbstractBase
    {
        //先固定格式，如果后期有需要可以将其格式化为配置信息字符串匹配格式
        private static readonly string OpcAddressFormat = "ns=4;s=Addr_";
        /// <summary>
        /// The attribute names come from nameof, so renaming a property also renames its XML
        /// attribute. Files saved under the old name would then load the default.
        /// </summary>
        private const string SegServerUri = nameof(ServerUri);
        private const string SegIdentityMode = nameof(IdentityMode);
        private const string SegUserName = nameof(UserName);
        private const string SegUserPassword = nameof(UserPassword);
        private const string SegCertificateFilePath = nameof(CertificateFilePath);
        private const string SegCertificatePassword = nameof(CertificatePassword);
        private const string SegScanReadInterval = nameof(ScanReadInterval);
        private const string SegScanWriteInterval = nameof(ScanWriteInterval);
        private const string SegIsCacheRead = nameof(IsCacheRead);
        private const string SegIsCacheWrite = nameof(IsCacheWrite);
        /// <summary>
        /// Url to the server on which remote Opc server is running.
        /// </summary>
        public string ServerUri { get; set; } = string.Empty;
        /// <summary>
        /// 认证方式
        /// Authentication mode.
        /// </summary>
        public OpcIdentityModeEnum IdentityMode { get; set; }
        public string UserName { get; set; } = string.Empty;
        public string UserPassword { get; set; } = string.Empty;
        public string CertificateFilePath { get; set; } = string.Empty;
        public string CertificatePassword { get; set; } = string.Empty;
        /// <summary>
        /// The default of 50 appears here, in DoDeserialize and in OnReset; keep all three the
        /// same.
        /// </summary>
        public int ScanReadInterval { get; set; } = 50;
        public int ScanWriteInterval { get; set; } = 50;
        /// <summary>
        /// 缓存读取，如果启用缓存读取将会独立一个监听线程进行监听
        /// </summary>
        public bool IsCacheRead { get; set; } = false;
        /// <summary>
        /// 缓存写入，如果启用缓存写入将会独立一个更新线程进行工作
        /// </summary>
        public bool IsCacheWrite { get; set; } = false;
        public OpcSetting()
        {
            // OnReset assigns these two values again after base.OnReset, so a reset instance
            // matches a newly built one.
            Model = PLCModelEnums.OpcUa;
            CommunicationProtocol = PLCCommunicationProtocolEnum.OPCUA;
        }
        protected override void DoDeserialize(XElement ele)
        {
            // Calling the base first reads the shared attributes before the OPC-specific ones.
            base.DoDeserialize(ele);
            ServerUri = ele.GetAttributeValue(SegServerUri, string.Empty);
            // If the attribute is missing, the mode falls back to Anonymous, which is also what
            // OnReset sets.
            IdentityMode = ele.GetAttributeValue(SegIdentityMode, OpcIdentityModeEnum.Anonymous);
            UserName = ele.GetAttributeValue(SegUserName, string.Empty);
            UserPassword = ele.GetAttributeValue(SegUserPassword, string.Empty);
            CertificateFilePath = ele.GetAttributeValue(SegCertificateFilePath, string.Empty);
            CertificatePassword = ele.GetAttributeValue(SegCertificatePassword, string.Empty);
            ScanReadInterval = ele.GetAttributeValue(SegScanReadInterval, 50);
            ScanWriteInterval = ele.GetAttributeValue(SegScanWriteInterval, 50);
            IsCacheRead = ele.GetAttributeValue(SegIsCacheRead, false);
            IsCacheWrite = ele.GetAttributeValue(SegIsCacheWrite, false);
        }
        protected override XElement DoSerialize()
        {
            // The OPC attributes are added to the element the base builds, so the result holds
            // both sets.
            var ele = base.DoSerialize();

            ele.SetAttributeValue(SegServerUri, ServerUri);
            ele.SetAttributeValue(SegIdentityMode, IdentityMode);
            ele.SetAttributeValue(SegUserName, UserName);
            ele.SetAttributeValue(SegUserPassword, UserPassword);
            ele.SetAttributeValue(SegCertificateFilePath, CertificateFilePath);
            ele.SetAttributeValue(SegCertificatePassword, CertificatePassword);
            ele.SetAttributeValue(SegScanReadInterval, ScanReadInterval);
            ele.SetAttributeValue(SegScanWriteInterval, ScanWriteInterval);
            ele.SetAttributeValue(SegIsCacheRead, IsCacheRead);
            ele.SetAttributeValue(SegIsCacheWrite, IsCacheWrite);
            return ele;
        }

        protected override string GenerateNewAddress()
        {
            int addressIndex = 0;
            string newAddress = string.Format("{0}{1}", OpcAddressFormat, addressIndex);
            // The search starts at 0 and takes the first free suffix, so gaps are filled. With
            // Addr_0 and Addr_1 taken it returns "ns=4;s=Addr_2". With only Addr_1 taken it
            // returns Addr_0. The match is exact string equality.
            while (AddressInfos.Any(x => x.Address == newAddress))
            {
                addressIndex++;
                newAddress = string.Format("{0}{1}", OpcAddressFormat, addressIndex);
            }
            return newAddress;
        }
        protected override PLCInfo CreatePlcInfo()
        {
            // The base creates items through this method, so every item of this setting is an
            // OpcDataInfo.
            return new OpcDataInfo();
        }
        protected override void OnReset()
        {
            base.OnReset();
            Model = PLCModelEnums.OpcUa;
            CommunicationProtocol = PLCCommunicationProtocolEnum.OPCUA;
            ServerUri = string.Empty;
            IdentityMode = OpcIdentityModeEnum.Anonymous;
            UserName = string.Empty;
            UserPassword = string.Empty;
            CertificateFilePath = string.Empty;
            CertificatePassword = string.Empty;
            ScanReadInterval = 50;
            ScanWriteInterval = 50;
            IsCacheRead = false;
            IsCacheWrite = false;
            // In this class the reconnect values are set only here, not in the constructor or in
            // DoDeserialize.
            ReConnecTimes = 100;
            ReConnectInterval = 5000;
        }
    }
}
