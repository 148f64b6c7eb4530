/*
 * Holds an IO card's settings (its model, offline flag, scan interval and named input and output
 * bit lists) and converts them to and from XML. Protocol and the expected bit count are looked up
 * in IOCardConfig.Instance by model, so Model must be None or a model present in that catalogue.
 * UpdateInputsOutputs resizes both lists to the model's BitNum and keeps the existing entries.
 * ExportToCSV writes one of the two lists out as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.IOCard
{
    /// <summary>
    /// 输入输出卡信息.
    /// </summary>
    public class IOCardSettingBase : DeviceInputSettingBase
    {
        private const string SegInputs = "Inputs";
        private const string SegOutputs = "Outputs";

        /// <summary>
        /// 卡型.
        /// </summary>
        public IOCardModelEnum Model { get; set; }

        /// <summary>
        /// 协议类型.
        /// </summary>
        public IOCardProtocolEnum Protocol
        {
            get
            {
                // None returns before the lookup; any other model missing from
                // IOCardConfig.Instance.Models makes the dictionary indexer throw
                // KeyNotFoundException.
                if (Model == IOCardModelEnum.None)
                {
                    return IOCardProtocolEnum.None;
                }

                return IOCardConfig.Instance.Models[this.Model].Protocol;
            }
        }

        /// <summary>
        /// 是否开启离线模式.
        /// </summary>
        public bool IsOffline { get; set; }

        /// <summary>
        /// 扫描间隔.
        /// </summary>
        public int ScanInterval { get; set; } = 10;

        /// <summary>
        /// IO输入列表.
        /// </summary>
        public List<IOInfo> Inputs { get; } = new List<IOInfo>();

        /// <summary>
        /// IO输出列表.
        /// </summary>
        public List<IOInfo> Outputs { get; } = new List<IOInfo>();

        /// <summary>
        /// 更新IO定义.
        /// </summary>
        public void UpdateInputsOutputs()
        {
            // With no model there are no bits, so both lists are emptied.
            if (this.Model == IOCardModelEnum.None)
            {
                Inputs.Clear();
                Outputs.Clear();
                return;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.IOCardPlugin,
                                      nameof(IOCardSettingBase),
                                      "Update inputs outputs.");
            }

            int count = IOCardConfig.Instance.Models[this.Model].BitNum;
            // The lists are rebuilt only when a count differs from BitNum; lists that already have
            // the right length are left as they are.
            if ((count != Inputs.Count) || (count != Outputs.Count))
            {
                var inputs = new List<IOInfo>();
                var outputs = new List<IOInfo>();

                for (int i = 0; i < count; i++)
                {
                    // Find returns the first entry with this BitIndex, so existing names are kept
                    // and entries at a BitIndex of BitNum or above are dropped. Example: with
                    // BitNum 16 and inputs 0 to 7, those eight are kept and Input8 to Input15 are
                    // added.
                    var inputInfo = Inputs.Find(x => (x.BitIndex == i));
                    var outputInfo = Outputs.Find(x => (x.BitIndex == i));

                    if (inputInfo != null)
                    {
                        inputs.Add(inputInfo);
                    }
                    else
                    {
                        inputs.Add(new IOInfo($"Input{i}", i, null));
                    }

                    if (outputInfo != null)
                    {
                        outputs.Add(outputInfo);
                    }
                    else
                    {
                        outputs.Add(new IOInfo($"Output{i}", i, null));
                    }
                }

                // Inputs and Outputs are get-only, so the same list objects are refilled in place
                // and anyone holding a reference sees the new content.
                Inputs.Clear();
                Outputs.Clear();
                Inputs.AddRange(inputs);
                Outputs.AddRange(outputs);
            }
        }

        /// <summary>
        /// 反序列化.
        /// </summary>
        /// <param name="ele"></param>
        protected override void DoDeserialize(XElement ele)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.IOCardPlugin,
                                      nameof(IOCardSettingBase),
                                      "DoDeserialize.");
            }

            // Missing attributes fall back to None, false and 10.
            Model = XmlHelper.GetAttributeValue(ele, "Model", IOCardModelEnum.None);
            IsOffline = XmlHelper.GetAttributeValue(ele, "IsOffline", false);
            ScanInterval = XmlHelper.GetAttributeValue(ele, "ScanInterval", 10);

            // Both the Inputs and the Outputs child elements must be present, because Element
            // returns null when one is absent; the entries are appended to whatever the lists
            // already hold.
            foreach(var e in ele.Element(SegInputs).Elements())
            {
                Inputs.Add(new IOInfo(e));
            }

            foreach (var e in ele.Element(SegOutputs).Elements())
            {
                Outputs.Add(new IOInfo(e));
            }
        }

        /// <summary>
        /// 序例化.
        /// </summary>
        /// <returns></returns>
        protected override XElement DoSerialize()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.IOCardPlugin,
                                      nameof(IOCardSettingBase),
                                      "DoSerialize.");
            }

            // The attribute and child element names written here are the ones DoDeserialize reads
            // back.
            var root = new XElement(SegSetting);
            root.SetAttributeValue("Model", Model);
            root.SetAttributeValue("IsOffline", IsOffline);
            root.SetAttributeValue("ScanInterval", ScanInterval);

            var el = new XElement(SegInputs);
            foreach (var input in Inputs)
            {
                el.Add(input.Serialize());
            }

            var eo = new XElement(SegOutputs);
            foreach (var output in Outputs)
            {
                eo.Add(output.Serialize());
            }

            root.Add(el);
            root.Add(eo);
            return root;
        }


        /// <summary>
        /// 重置.
        /// </summary>
        protected override void OnReset()
        {
            // This override resets only ScanInterval; Model, IsOffline and the IO lists keep their
            // values.
            base.OnReset();
            ScanInterval = 10;
        }

        /// <summary>
        /// 导出CSV.
        /// </summary>
        /// <param name="fileName">文件名.</param>
        /// <param name="isInput">输入.</param>
        public void ExportToCSV(string fileName, bool isInput)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.IOCardPlugin,
                                      nameof(IOCardSettingBase),
                                      $"ExportToCSV filename={fileName}.");
            }

            // The file is overwritten (append is false) and written as UTF-8.
            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                sw.WriteLine("BitIndex,DisplayName");

                // A true isInput exports Inputs and a false one exports Outputs, with one
                // BitIndex,DisplayName row per entry after the header.
                var ols = isInput ? Inputs : Outputs;
                foreach (var ol in ols)
                {
                    sw.WriteLine($"{ol.BitIndex},{ol.DisplayName}");
                }
            }
        }
    }
}
