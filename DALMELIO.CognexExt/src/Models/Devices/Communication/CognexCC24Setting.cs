/*
 * Holds the network and IO settings of a CC24 device and stores them as XML: scalar settings
 * become attributes of a Setting element, and the input and output lists become Inputs and Outputs
 * child elements whose entries IOInfo writes and reads. The constructor and OnReset both apply
 * ResetDefault. UpdateInputsOutputs resizes either list to a requested count while keeping
 * existing entries by bit index.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device;

namespace DALMELIO.CognexExt.Models.Devices.Communication
{
    public class CognexCC24Setting : DeviceInputSettingBase
    {
        /// <summary>
        /// These names are shared by DoSerialize and DoDeserialize; renaming one stops older XML
        /// from being read back for that setting.
        /// </summary>
        private const string SegProtocol = "Protocol";
        private const string SegHostName = "HostName";
        private const string SegIP = "IP";
        private const string SegSubNet = "SubNet";
        private const string SegUserDataFirstAddress = "UserDataFirstAddress";
        private const string SegResultDataFirstAddress = "ResultDataFirstAddress";
        private const string SegDhcpEnable = "DhcpEnable";
        private const string SegCode = "Code";
        private const string SegPulseTime = "PulseTime";
        private const string SegInputs = "Inputs";
        private const string SegOutputs = "Outputs";

        public CognexCC24ProtocolEnum Protocol { get; set; }
        /// <summary>
        /// 保持出厂默认为CC24，不改变
        /// </summary>
        public string HostName { get; set; }
        /// <summary>
        /// 设备IP 地址
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 子网掩码
        /// </summary>
        public string SubNet { get; set; }

        /// <summary>
        /// DHCP服务器
        /// </summary>
        public bool DhcpEnable { get; set; }

        public PLCCodeEnum Code { get; set; }

        /// <summary>
        /// 输出脉冲宽度
        /// </summary>
        public double PulseTime { get; set; } = 10;

        /// <summary>
        /// Get-only, so the list instances never change; UpdateInputsOutputs and DoDeserialize
        /// alter their contents in place.
        /// </summary>
        public List<IOInfo> Inputs { get; } = new List<IOInfo>();
        public List<IOInfo> Outputs { get; } = new List<IOInfo>();

        public CognexCC24Setting()
        {
            ResetDefault();
        }
        /// <summary>
        /// A list is rebuilt only when its count differs from the requested one, so a list of the
        /// right size stays as it is even if its bit indexes have gaps. Rebuilding keeps, for each
        /// slot from 0 to count-1, the first entry with that BitIndex and makes a named default for
        /// any missing slot. For example, Inputs holding bits 0 to 3 with inputNum 6 keeps all four
        /// and adds Input4 and Input5; with inputNum 2 it keeps bits 0 and 1. A count of zero or
        /// less empties the list.
        /// </summary>
        public void UpdateInputsOutputs(int inputNum, int outputNum)
        {
            if (inputNum != Inputs.Count)
            {
                List<IOInfo> newInputs = new List<IOInfo>();
                for (int i = 0; i < inputNum; i++)
                {
                    IOInfo old = Inputs.Find(x => x.BitIndex == i);
                    if (old != null)
                    {
                        newInputs.Add(old);
                    }
                    else
                    {
                        newInputs.Add(new IOInfo(string.Format("Input{0}", i), i, null));
                    }
                }
                // The new list is built first and copied into the existing instance, since the
                // property has no setter.
                Inputs.Clear();
                Inputs.AddRange(newInputs);
            }
            if (outputNum != Outputs.Count)
            {
                List<IOInfo> newOutputs = new List<IOInfo>();
                for (int i = 0; i < outputNum; i++)
                {
                    IOInfo old = Outputs.Find(x => x.BitIndex == i);
                    if (old != null)
                    {
                        newOutputs.Add(old);
                    }
                    else
                    {
                        newOutputs.Add(new IOInfo(string.Format("Output{0}", i), i, null));
                    }
                }
                Outputs.Clear();
                Outputs.AddRange(newOutputs);

            }
        }
        protected override void DoDeserialize(XElement ele)
        {
            // Missing attributes fall back to the ResetDefault values for protocol, code, DHCP and
            // pulse time, but HostName, IP and SubNet fall back to empty strings.
            this.Protocol = ele.GetAttributeValue<CognexCC24ProtocolEnum>(SegProtocol, CognexCC24ProtocolEnum.Profinet);
            this.HostName = ele.GetAttributeValue<string>(SegHostName, string.Empty);
            this.IP = ele.GetAttributeValue<string>(SegIP, string.Empty);
            this.SubNet = ele.GetAttributeValue<string>(SegSubNet, string.Empty);
            this.DhcpEnable = ele.GetAttributeValue<bool>(SegDhcpEnable, false);
            this.Code = ele.GetAttributeValue<PLCCodeEnum>(SegCode, PLCCodeEnum.CIPAssemblyTableNumber);
            this.PulseTime = ele.GetAttributeValue<double>(SegPulseTime, 10);

            // Entries are added after any already in the lists, which are not cleared here; a
            // missing Inputs or Outputs element leaves that list unchanged.
            var eleInputs = ele.Element(SegInputs);
            if (eleInputs != null)
            {
                foreach (var seg in eleInputs.Elements())
                {
                    this.Inputs.Add(new IOInfo(seg));
                }
            }
            var eleOutupts = ele.Element(SegOutputs);
            if (eleOutupts != null)
            {
                foreach (var seg in eleOutupts.Elements())
                {
                    this.Outputs.Add(new IOInfo(seg));
                }
            }

        }

        protected override XElement DoSerialize()
        {
            System.Xml.Linq.XElement ele = new System.Xml.Linq.XElement("Setting");
            ele.SetAttributeValue(SegProtocol, this.Protocol);
            // XElement.SetAttributeValue removes the attribute when the value is null, so a null
            // HostName, IP or SubNet is not written and reads back as an empty string.
            ele.SetAttributeValue(SegHostName, this.HostName);
            ele.SetAttributeValue(SegIP, this.IP);
            ele.SetAttributeValue(SegSubNet, this.SubNet);
            ele.SetAttributeValue(SegDhcpEnable, this.DhcpEnable);
            ele.SetAttributeValue(SegCode, this.Code);
            ele.SetAttributeValue(SegPulseTime, this.PulseTime);

            // Both list elements are always written, even when empty, and an empty one reads back
            // as no entries.
            var eleInputs = new XElement(SegInputs);
            foreach (var info in this.Inputs)
            {
                eleInputs.Add(info.Serialize());
            }
            var eleOutputs = new XElement(SegOutputs);
            foreach (var info in this.Outputs)
            {
                eleOutputs.Add(info.Serialize());
            }
            ele.Add(eleInputs);
            ele.Add(eleOutputs);
            return ele;

        }
        protected override void OnReset()
        {
            base.OnReset();
            this.ResetDefault();

        }
        /// <summary>
        /// Only the scalar settings are reset; Inputs and Outputs keep their entries.
        /// </summary>
        private void ResetDefault()
        {
            this.Protocol = CognexCC24ProtocolEnum.Profinet;
            this.Code = PLCCodeEnum.CIPAssemblyTableNumber;
            this.IP = "192.168.0.1";
            this.SubNet = "255.255.255.0";
            this.HostName = "CC24";
            this.DhcpEnable = false;
            this.PulseTime = 10;

        }
    }
}
