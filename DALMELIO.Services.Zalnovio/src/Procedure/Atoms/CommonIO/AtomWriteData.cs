/*
 * Sends one configured payload to a communication device and reports whether the write succeeded.
 * OnDoRun finds the device and reads the referenced WriteData value, which must be a string or a
 * byte array. In hex mode it parses that value into bytes; otherwise it treats the value as ASCII
 * text. It then appends the end string chosen by EndCode and writes the result. A device that also
 * implements ITcp gets the configured timeout, while other devices get only the port. Validate
 * checks the same settings before a run, and AtomWriteDataSetting holds those settings and
 * round-trips them through XML.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Device.Communication;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    public class AtomWriteData : AtomHaveDeviceBase
    {
        protected override AtomStatus OnDoRun()
        {
            // Without a device implementing ICommunication nothing can be sent, so the atom fails
            // at once with a device error.
            ICommunication device = GetDevice<ICommunication>();
            if (device == null)
            {
                SetErrorInfo("0x00450042",string.Empty);
                return AtomStatus.Error;
            }

            // GetReferencedData resolves WriteData either to a linked value or to its custom text;
            // only string and byte[] results are accepted below.
            object writeData = Setting.GetReferencedData(Setting.WriteData);
            if (writeData == null)
            {
                SetErrorInfo("0x00450061", string.Empty);
                return AtomStatus.Error;
            }

            if (!(writeData is string) && !(writeData is byte[]))
            {
                string msg = string.Format(Translate("WriteDataTypeIsError"), writeData.GetType().ToString());
                SetErrorInfo("0x00450062", msg);
                return AtomStatus.Error;
            }

            string data = writeData as string;
            // Only the string case is checked for emptiness; a byte array of length zero passes on
            // and is sent as just the end string in either mode.
            if (data != null && string.IsNullOrEmpty(data))
            {
                string msg = string.Format(Translate("WriteDataIsNullOrEmpty"), writeData.GetType().ToString());
                SetErrorInfo("0x00450061", msg);
                return AtomStatus.Error;
            }
            // Timeout is read here but used only on the ITcp path; the 'as' cast yields null for a
            // plain ICommunication, which then takes the port-only overload.
            int timeout = Setting.GetReferencedData<int>(Setting.Timeout);
            ITcp tcp = device as ITcp;
            AtomStatus status = AtomStatus.Done;
            // The end string comes from the EndCode setting and is appended to the payload in both
            // hex and text mode.
            string endString = GeneralCommunicationEndCharHelper.GetEndString(Setting.EndCode);
            int port = Setting.GetReferencedData<int>(Setting.Port);
            IDeviceRunResult rlt = null;

            // Hex mode: a string is parsed as hex into bytes, while a byte array is sent
            // unchanged.
            if (Setting.WriteInHex)
            {
                byte[] send;
                try
                {
                    if (writeData is string)
                    {
                        send = DALMELIO.Core.Utilities.DataTypeConverter.HexStringToByte(writeData as string);
                    }
                    else
                        send = writeData as byte[];
                }
                catch (Exception ex)
                {
                    status = AtomStatus.Error;
                    // When the parse exception's message equals the fixed text compared here, the
                    // translated message for 0x004F004C is shown instead; any other message is
                    // passed through.
                    string errMsg = ex.Message == "未能找到任何可识别的数字。" ? TranslateHelper.Translate("0x004F004C", true)
                        : ex.Message;
                    SetErrorInfo("0x004F004B",errMsg);                    
                    return status;
                }

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Core.Enums.VPModule.ZALNOVIO, Owner,
                        $"Device={device.DisplayName} WriteData InHex=" + DALMELIO.Core.Utilities.DataTypeConverter.ToHexString(send, " "));
                }

                // The end string is encoded as ASCII, one byte per character, and placed after the
                // payload; a 3-byte payload with a two-character end string gives a 5-byte total,
                // with the payload at indices 0 to 2.
                byte[] end = Encoding.ASCII.GetBytes(endString);
                byte[] total = new byte[send.Length + end.Length];
                send.CopyTo(total, 0);
                end.CopyTo(total, send.Length);
                if (tcp != null)
                {
                    rlt = tcp.WriteData(total, timeout, port);
                }
                else
                {
                    rlt = device.WriteData(total, port);
                }
            }
            else
            {
                // Text mode: a byte array is decoded as ASCII so both input kinds go through the
                // string overloads.
                string send = "";
                if (writeData is string)
                {
                    send = writeData as string;
                }
                else
                    send = Encoding.ASCII.GetString(writeData as byte[]);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Core.Enums.VPModule.ZALNOVIO, Name, Owner,
                        $"Device={device.DisplayName} WriteData Data=" + send);
                }

                // The end string is added after logging, so the debug line shows the payload
                // without it.
                send = send + endString;
                if (tcp != null)
                {
                    rlt = tcp.WriteData(send, timeout, port);
                }
                else
                {
                    rlt = device.WriteData(send, port);
                }
            }

            // A null result also counts as failure; the message placeholder then gets an empty
            // string instead of ErrorMsg.
            if (rlt != null && rlt.IsSuccess)
            {
                status = AtomStatus.Done;
                // On success the run-result item is set to true; a failure leaves it untouched and
                // reports through SetErrorInfo.
                CommonResultItems.SetValueByName(SegRunResult, true);
            }
            else
            {
                status = AtomStatus.Error;
                string msg = string.Format(Translate("WritFailed"), rlt == null ? "" : rlt.ErrorMsg);
                SetErrorInfo("0x00450063",msg);
            }

            return status;
        }

        public override IAtom Clone()
        {
            // The new instance receives this atom's state through DoClone.
            AtomWriteData ret = new AtomWriteData();
            this.DoClone(ret);
            return ret;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomWriteDataSetting();
        }

        /// <summary>
        /// Hides the base Setting with the typed setting; the cast yields null if the base holds
        /// any other setting type.
        /// </summary>
        private new AtomWriteDataSetting Setting
        {
            get { return base.Setting as AtomWriteDataSetting; }
            set { base.Setting = value; }
        }

        private byte[] HexStrToByte(string hexStr)
        {
            hexStr = hexStr.Replace(" ", "");
            byte[] buff = new byte[hexStr.Length / 2];
            for (int i = 0; i < buff.Length; i++)
            {
                buff[i] = Convert.ToByte(hexStr.Substring(i * 2, 2), 16);
            }
            return buff;
        }

        public override bool Validate()
        {
            // Every check runs and appends its own build message, so one validation reports all
            // problems at once rather than only the first.
            bool isCanRun = base.Validate();
            if (!ValidateDevice())
            {
                isCanRun = false;
            }

            if (!Setting.ValidateRefItem(Setting.Port))
            {
                AppendBuildMessage("0x004F0047",string.Empty,InfoType.Error);
                isCanRun = false;
            }

            if (!Setting.ValidateRefItem(Setting.Timeout))
            {
                AppendBuildMessage("0x004F0048", string.Empty, InfoType.Error);
                isCanRun = false;
            }

            if (!Setting.ValidateRefItem(Setting.WriteData))
            {
                AppendBuildMessage("0x00450064",string.Empty,InfoType.Error);
                isCanRun = false;
            }
            else if (!Setting.ContainsReference(Setting.WriteData))
            {
                if (string.IsNullOrEmpty(Setting.WriteData.CustomValue))
                {
                    AppendBuildMessage("0x00450064", string.Empty, InfoType.Error);
                    isCanRun = false;
                }
            }

            // In hex mode only the custom text is trial-parsed; a referenced value can be checked
            // only when the atom runs.
            if (Setting.WriteInHex)
            {
                try
                {
                    string write = Setting.WriteData?.CustomValue;
                    if (write != null)
                    {
                        DALMELIO.Core.Utilities.DataTypeConverter.HexStringToByte(write);
                    }
                }
                catch (Exception ex)
                {
                    isCanRun = false;
                    // The message uses the same fixed-text substitution as OnDoRun, prefixed with
                    // the translated 0x004F004B text.
                    AppendBuildMessage("0x004F004B",
                        $"{TranslateHelper.Translate("0x004F004B", true)} {(ex.Message == "未能找到任何可识别的数字。" ? TranslateHelper.Translate("0x004F004C", true) : ex.Message)}", InfoType.Error);
                    return isCanRun;
                }
            }

            return isCanRun;
        }
    }

    public class AtomWriteDataSetting : AtomHaveDeviceSetting
    {
        /// <summary>
        /// These are the names of the XML attributes and child elements that DoSerialize writes and
        /// DoDeserialize reads.
        /// </summary>
        private const string SegWriteData = "WriteData";
        private const string SegPortNum = "Port";
        private const string SegWriteInHex = "WriteInHex";
        private const string SegEndCode = "EndCode";
        private const string SegTimeout = "Timeout";

        public RefItem<string> WriteData
        {
            get { return _writeData; }
            set { _writeData = value; }
        }

        public RefItem<int> Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public RefItem<int> Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        public bool WriteInHex
        {
            get { return _writeInHex; }
            set { _writeInHex = value; }
        }

        public GeneralCommunicationEndCharEnum EndCode { get; set; }

        private RefItem<string> _writeData;
        private RefItem<int> _port;
        private RefItem<int> _timeout;
        private bool _writeInHex;

        /// <summary>
        /// A new setting starts with port 0, a timeout of 2000, hex off and the CRLF end code.
        /// </summary>
        public AtomWriteDataSetting()
        {
            DeviceID = string.Empty;
            _writeData = CreateRefItem(typeof(string)) as RefItem<string>;
            _port = CreateRefItem(typeof(int)) as RefItem<int>;
            _port.CustomValue = 0;
            _timeout = CreateRefItem<int>();
            _timeout.CustomValue = 2000;
            _writeInHex = false;
            EndCode = GeneralCommunicationEndCharEnum.CRLF;
        }

        protected override void DoDeserialize(System.Xml.Linq.XElement ele)
        {
            DeviceID = Core.Serialization.XmlHelper.GetAttributeValue<string>(ele, SegDeviceID, null);
            _writeInHex = Core.Serialization.XmlHelper.GetAttributeValue<bool>(ele, SegWriteInHex, false);
            // A missing EndCode attribute loads as None, not as the constructor's CRLF.
            EndCode = Core.Serialization.XmlHelper.GetAttributeValue<GeneralCommunicationEndCharEnum>(ele, SegEndCode,
                GeneralCommunicationEndCharEnum.None);
            // The WriteData and Port elements must be present; otherwise ele.Element returns null
            // and the chained call throws.
            _writeData.Deserialize(ele.Element(SegWriteData).Element("RefItem"));
            _port.Deserialize(ele.Element(SegPortNum).Element("RefItem"));
            // Timeout is optional, so XML without it keeps the constructor's 2000.
            var tt = ele.Element(SegTimeout);
            if (tt != null)
            {
                _timeout.Deserialize(tt.Element("RefItem"));
            }
        }

        protected override System.Xml.Linq.XElement DoSerialize()
        {
            // The Timeout element is written alongside the other values, so a saved setting
            // reloads with its own timeout rather than the default.
            System.Xml.Linq.XElement ret = new System.Xml.Linq.XElement(SegSetting);
            ret.SetAttributeValue(SegDeviceID, DeviceID);
            ret.SetAttributeValue(SegWriteInHex, _writeInHex);
            ret.SetAttributeValue(SegEndCode, EndCode);
            ret.Add(new System.Xml.Linq.XElement(SegWriteData, _writeData.Serialize()));
            ret.Add(new System.Xml.Linq.XElement(SegPortNum, _port.Serialize()));
            ret.Add(new System.Xml.Linq.XElement(SegTimeout, _timeout.Serialize()));
            return ret;
        }
    }
}
