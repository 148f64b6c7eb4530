/*
 * Sends a byte array taken from the atom's settings to a TCP data stream device, with an optional
 * ASCII header in front. OnDoRun resolves the device and the data, rejects anything other than a
 * non-empty byte[], copies header and data into a send buffer that this instance keeps and reuses,
 * and passes that buffer and the message length to WriteData. It then records the run result or an
 * error code. Validate checks the same settings before a run. The settings class keeps WriteData,
 * Header, Port and Timeout as RefItems and writes them to and reads them from XML.
 */
using System;
using System.Text;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    /// <summary>
    /// Sends a byte array to a TCP data stream device, optionally preceded by an ASCII header.
    /// </summary>
    public class AtomWriteDataStream : AtomHaveDeviceBase
    {
        public AtomWriteDataStream()
        {
            // The buffer size comes from the "TCP"/"SendStreamBufferSize" resource. If that is not
            // set, the property's default of 0 is used and the buffer grows on first send.
            SendStreamBufferSize = ResourceManager.GetValue<int>("TCP", "SendStreamBufferSize", SendStreamBufferSize);

            // The field initializer that sets _sendArray to null runs before this constructor
            // body, so this allocation is the starting buffer.
            _sendArray = new byte[SendStreamBufferSize];



        }

        /// <summary>
        /// Only the constructor reads this value. It is not updated when the buffer later grows.
        /// </summary>
        private int SendStreamBufferSize { get; set; }

        #region implement inherit abstract methods

        /// <summary>
        /// The checks run in a fixed order: device, then null data, then data type, then empty
        /// data. The first one that fails returns ERROR, and nothing is sent.
        /// </summary>
        protected override AtomStatus OnDoRun()
        {
            ICommunication device = this.GetDevice<ICommunication>();
            if (device is null)
            {
                this.SetErrorInfo($"0x00450042", string.Empty);
                return AtomStatus.ERROR;
            }
            // The untyped overload is used so the value's real type can be checked below instead
            // of being cast up front.
            object writeObj = this.Setting.GetReferencedData(this.Setting.WriteData);
            if (writeObj is null)
            {
                this.SetErrorInfo($"0x00450061", string.Empty);
                return AtomStatus.ERROR;
            }

                // Only byte[] is accepted. Other referenced types are rejected rather than
                // converted.
                if (!(writeObj is byte[]))
                {
                    string info = string.Format(Translate("WriteDataTypeIsError"), writeObj.GetType().ToString());
                    this.SetErrorInfo($"0x00450062", info);
                    return AtomStatus.ERROR;
                }


            int timeout = this.Setting.GetReferencedData<int>(this.Setting.Timeout);

            // If the device does not implement ITcpDataStream, this is null. That case is only
            // rejected at the send step, after the buffer has been filled.
            ITcpDataStream communication = device as ITcpDataStream;

            AtomStatus status = AtomStatus.FINISHED;
            var port = this.Setting.GetReferencedData<int>(this.Setting.Port);

            IDeviceRunResult result = null;
            var sendByteArray = (byte[])writeObj;
            int sendByteLength = sendByteArray.Length;
            // An empty array is reported with the same code as a null value, but with its length
            // added to the message.
            if (sendByteLength == 0)
            {
              string    info = string.Format(Translate("WriteDataIsNullOrEmpty"), $"Length ={sendByteLength}");
                this.SetErrorInfo($"0x00450061", info);
                return AtomStatus.ERROR;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                // This logs the header's fixed CustomValue, which can differ from the resolved
                // value used below when Header holds a reference.
                RunningLog.WriteDebug(VPModule.PROCEDURE, this.Name, this.Owner, $"Device={(device as IDevice).DisplayName} WriteData Length={sendByteArray.Length}, Header={this.Setting.Header.CustomValue}");
            }
            // This checks the resolved header value, which is also the source of the bytes sent.
            string headerValue = this.Setting.GetReferencedData<string>(this.Setting.Header);
            if (!string.IsNullOrEmpty(headerValue))
            {
                // The header is encoded as ASCII, so each character becomes one byte, e.g. "AB"
                // gives 2 bytes.
                byte[] headbyteArray = System.Text.Encoding.ASCII.GetBytes(headerValue);
                    

                // The total length includes the header, e.g. header "AB" plus 5 data bytes gives
                // 7.
                sendByteLength += headbyteArray.Length;
                // The buffer only grows. Bytes past sendByteLength may be leftovers from earlier
                // sends, so the explicit length passed to WriteData is what limits the send.
                if (sendByteLength > _sendArray.Length)
                {
                    Array.Resize(ref _sendArray, sendByteLength);
                }
                // The header goes at offset 0 and the data right after it, e.g. header "AB" and
                // data {1,2,3} give the bytes 'A','B',1,2,3.
                headbyteArray.CopyTo(_sendArray, 0);
                sendByteArray.CopyTo(_sendArray, headbyteArray.Length);
            }
            else
            {
                if (sendByteLength > _sendArray.Length)
                {
                    Array.Resize(ref _sendArray, sendByteLength);
                }
                // With no header, the data starts at offset 0 and sendByteLength is still the data
                // length.
                sendByteArray.CopyTo(_sendArray, 0);
            }

            if (communication != null)
            {
                // The length argument is required because _sendArray can be longer than this
                // message.
                result = communication.WriteData(_sendArray, timeout, port, sendByteLength);

            }
            else
            {
                this.SetErrorInfo($"0x00450042", string.Empty);
                return AtomStatus.ERROR;
            }

            // A null result counts as a failure, and the message then gets an empty string in
            // place of a device error.
            if (result != null && result.IsSuccess)
            {
                status = AtomStatus.FINISHED;
                this.CommonResultItems.SetValueByName(SegRunResult, true);
            }
            else
            {
                status = AtomStatus.ERROR;
                string info = string.Format(Translate("WritFailed"), result?.ErrorMsg ?? string.Empty);
                this.SetErrorInfo($"0x00450063", info);
            }
            return status;
        }

        /// <summary>
        /// The new atom builds its own send buffer in its constructor, so a clone never shares
        /// _sendArray with this atom.
        /// </summary>
        public override IAtom Clone()
        {
            AtomWriteDataStream newAtom = new AtomWriteDataStream();
            this.DoClone(newAtom);
            return newAtom;
        }
        #endregion

        /// <summary>
        /// A reused send buffer owned by this instance.
        /// </summary>
        private byte[] _sendArray = null;
        //---------------------------------------------------------------------------
        protected override void CreateSetting() => this.Setting = new AtomWriteDataStreamSetting();

        private AtomWriteDataStreamSetting Setting
        {
            get { return base.Setting as AtomWriteDataStreamSetting; }
            set { base.Setting = value; }
        }

        /// <summary>
        /// 参数验证
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            bool pass = base.Validate();
            if (!this.ValidateDevice())
            {
                pass = false;
            }
            if (!this.Setting.ValidateRefItem(this.Setting.Port))
            {
                this.AppendBuildMessage($"0x004F0047");    // 需要为该原子配置【目标端口号】
                pass = false;
            }
            if (!this.Setting.ValidateRefItem(this.Setting.Timeout))
            {
                this.AppendBuildMessage($"0x004F0048");    // 需要为该原子配置【发送超时时间】
                pass = false;
            }

            // WriteData must pass ValidateRefItem and must also hold a reference. A fixed value
            // alone fails, and both failures report the same code.
            if (!this.Setting.ValidateRefItem(this.Setting.WriteData))
            {
                this.AppendBuildMessage($"0x00450064");    // 请为该原子设置【写入数据】！
                pass = false;
            }
            else
            {
                if (!this.Setting.ContainsReference(this.Setting.WriteData))
                {
                    this.AppendBuildMessage($"0x00450064"); // 请为该原子设置【写入数据】！
                    pass = false;
                }
            }

            return pass;
        }

        // for localization
        protected override string Translate(string content) => TranslateHelper.Translate($"Atom.WriteData.{content}", true, false);
    }

    /// <summary>
    /// Settings for AtomWriteDataStream. All four values are RefItems, so each can hold a fixed
    /// value or a reference that is resolved at run time.
    /// </summary>
    public class AtomWriteDataStreamSetting : AtomHaveDeviceSetting
    {
        private const string SegWriteData = nameof(WriteData);
        private const string SegHeader = nameof(Header);
        private const string SegPortNum = nameof(Port);
        private const string SegTimeout = nameof(Timeout);

        private RefItem<byte[]> _writeData;
        private RefItem<string> _header;
        private RefItem<int> _port;
        private RefItem<int> _timeout;

        public RefItem<byte[]> WriteData
        {
            get => _writeData;
            set => _writeData = value;
        }

      public RefItem<string> Header
        {
            get => _header;
            set => _header = value;
        }

        public RefItem<int> Port
        {
            get => _port;
            set => _port = value;
        }

        public RefItem<int> Timeout
        {
            get => _timeout;
            set => _timeout = value;
        }

        /// <summary>
        /// Defaults are an empty device ID, an empty header, port 0 and timeout 2000. WriteData
        /// gets no default, so it has to be configured.
        /// </summary>
        public AtomWriteDataStreamSetting()
        {
            this.DeviceID = string.Empty;
            _writeData = this.CreateRefItem(typeof(byte[])) as RefItem<byte[]>;
            _header = this.CreateRefItem(typeof(string)) as RefItem<string>;
            _header.CustomValue = string.Empty;
            _port = this.CreateRefItem(typeof(int)) as RefItem<int>;
            _port.CustomValue = 0;
            // This uses the generic CreateRefItem overload, which returns RefItem<int> directly,
            // so no cast is needed here.
            _timeout = this.CreateRefItem<int>();
            // Default 2000 here, unlike the read atom's 2, so the unit this atom expects differs
            // from the read atom.
            _timeout.CustomValue = 2000;
        }

        #region IProcedureSetting

        protected override void DoDeserialize(XElement ele)
        {
            this.DeviceID = ele.GetAttributeValue<string>(SegDeviceID);
            // WriteData, Header and Port are required. If one of these elements is missing,
            // Element returns null and the chained Element call throws a NullReferenceException.
            _writeData.Deserialize(ele.Element(SegWriteData).Element("RefItem"));
            _header.Deserialize(ele.Element(SegHeader).Element("RefItem"));
            _port.Deserialize(ele.Element(SegPortNum).Element("RefItem"));
            // Timeout is optional in XML so that settings saved without it still load, keeping the
            // 2000 default.
            XElement timeEle = ele.Element(SegTimeout);
            if (timeEle != null)
            {
                _timeout.Deserialize(timeEle.Element("RefItem"));
            }
        }

        /// <summary>
        /// Timeout is always written, so files saved by this code always contain all four elements,
        /// even though Timeout is optional when reading.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement node = new XElement(SegSetting);
            node.SetAttributeValue(SegDeviceID, this.DeviceID);
            node.Add(new XElement(SegWriteData, _writeData.Serialize()));
            node.Add(new XElement(SegHeader, _header.Serialize()));
            node.Add(new XElement(SegPortNum, _port.Serialize()));
            node.Add(new XElement(SegTimeout, _timeout.Serialize()));

            return node;
        }
        #endregion IProcedureSetting
    }
}
