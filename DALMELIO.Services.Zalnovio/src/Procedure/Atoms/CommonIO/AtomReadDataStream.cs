/*
 * Implements a procedure step that reads one block of bytes from a TCP data stream device and
 * publishes it as the DataArray output. When a header is configured, the step checks that ASCII
 * prefix and strips it from the data. OnDoRun resolves the device and reads the timeout and
 * clear-cache flag from the setting. It then calls ReadWaitData, which polls ReadData every 10 ms
 * until non-empty data arrives or the timeout in seconds elapses. If the flag is set, the device
 * cache for the configured port is cleared after the read, whether or not it succeeded. The
 * setting class holds header, port, clear-cache and timeout as reference items and round-trips
 * them through XML.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Xml.Linq;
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
    public class AtomReadDataStream : AtomHaveDeviceBase
    {
        /// <summary>
        /// Output name that later steps use for the received bytes; SetDefaultOutputItems and
        /// OnDoRun must use this same name.
        /// </summary>
        private const string SegOutputData = "DataArray";
        private const string SegOutputDataDisplayName = "Data Array";

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void CreateSetting() => this.Setting = new AtomReadDataStreamSetting();

        /// <summary>
        /// 初始化参数输出项
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            this.AddOutputItem(SegOutputData, true, typeof(Byte[]), SegOutputDataDisplayName);
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus OnDoRun()
        {
            AtomStatus status = AtomStatus.FINISHED;

            ICommunication device = this.GetDevice<ICommunication>();
            if (device is null)
            {
                this.SetErrorInfo($"0x00450042", string.Empty);
                return AtomStatus.ERROR;
            }
            // A device that lacks ITcpDataStream fails with the same code as a missing device.
            ITcpDataStream communication = device as ITcpDataStream;
            if (communication is null)
            {
                this.SetErrorInfo($"0x00450042",string.Empty);
                return AtomStatus.ERROR;
            }
            // Timeout is in seconds: ReadWaitData multiplies it by 1000 for its polling window, so
            // the default 2 gives 2000 ms.
            int timeout = Setting.GetReferencedData<int>(this.Setting.Timeout);
            var isClearCache = Setting.GetReferencedData<bool>(this.Setting.ClearCahce);
            var success = this.ReadWaitData(communication, timeout, out byte[] arrayResult, out string message);
            // Success writes the payload and a true run result; failure writes the error message
            // and a false run result and sets status to ERROR.
            if (success)
            {
                this.OutputItems.SetValueByName(SegOutputData, arrayResult);
                this.CommonResultItems.SetValueByName(SegRunResult, true);
            }
            else
            {
                this.CommonResultItems.SetValueByName(SegErrorMessage, message);
                this.CommonResultItems.SetValueByName(SegRunResult, false);
                status = AtomStatus.ERROR;
            }
            // The cache is cleared after both success and failure, using the port value from the
            // setting.
            if (isClearCache)
            {
                device.ClearCache(Setting.GetReferencedData<int>(Setting.Port));
            }
            return status;
        }

        public override IAtom Clone()
        {
            AtomReadDataStream newAtom = new AtomReadDataStream();
            this.DoClone(newAtom);
            return newAtom;
        }
        /// <summary>
        /// Returns true only when a successful, non-empty read arrives within the window and, if a
        /// header is set, that read is longer than the header and starts with it.
        /// </summary>
        private bool ReadWaitData(ITcpDataStream device, int timeout, out byte[] arrayResult, out string errMsg)
        {
            errMsg = String.Empty;
            arrayResult = null;
            bool readSuccess = false;
            bool headSuccess = true;
            int port = Setting.GetReferencedData<int>(Setting.Port);
            string header = Setting.GetReferencedData<string>(Setting.Header);
            // A null or empty header disables prefix matching; headLen is then -1 and is not used.
            bool isHeadVaild = !string.IsNullOrEmpty(header);
            byte[] headByteArray = isHeadVaild ? Encoding.ASCII.GetBytes(header) : null;
            int headLen = isHeadVaild ? headByteArray.Length : -1;
            int validLen = -1;
            // The loop test uses <=, so a new read can still start at exactly the limit, and a
            // single ReadData call can run past it.
            double dbTimeout = timeout * 1.00 * 1000;
            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                while (sw.ElapsedMilliseconds <= dbTimeout)
                {
                    // The timeout in seconds is also passed unchanged to each device read.
                    var result = device.ReadData(timeout, port, out byte[] data);
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug((VPModule)(int)VPModule.PROCEDURE, this.Name, this.Owner, $"Device={(device as IDevice).DisplayName} Read Success={result?.IsSuccess} DataLength={data?.Length} Msg={result?.ErrorMsg??string.Empty}"); 
                    }
                    if (result != null && result.IsSuccess && data != null && data.Length > 0)
                    {
                        if (isHeadVaild)
                        {
                            // Data no longer than the header holds no payload. For example, a
                            // 2-byte header with 2 received bytes stops at once with the
                            // not-complete message instead of waiting for more data.
                            if (data.Length <= headLen)
                            {
                                errMsg = string.Format(Translate("Atom.ReadData.TargetValueNotComplete"));
                                RunningLog.WriteDebug((VPModule)(int)VPModule.PROCEDURE, this.Name, this.Owner, $"Device={(device as IDevice).DisplayName} Read Success={result?.IsSuccess} DataLength={data?.Length} {Translate("Atom.ReadData.TargetValueNotComplete")}"); 
                                headSuccess = false;
                                readSuccess = false;
                                break;
                            }
                            // Compares the prefix byte by byte; the first mismatch leaves this for
                            // loop, and the break below then ends polling without a retry.
                            for (int i = 0; i < headLen; i++)
                            {
                                if (headByteArray[i] != data[i])
                                {
                                    headSuccess = false;
                                    errMsg = string.Format(Translate("Atom.ReadData.TargetValueNotMatch"));
                                    RunningLog.WriteDebug((VPModule)(int)VPModule.PROCEDURE, this.Name, this.Owner, $"Device={(device as IDevice).DisplayName} Read Success={result?.IsSuccess} DataLength={data?.Length} {Translate("Atom.ReadData.TargetValueNotMatch")}"); 
                                    break;
                                }
                            }
                            if (headSuccess)
                            {
                                // Example: a 3-byte header and 10 received bytes give validLen 7,
                                // and bytes 3 to 9 are copied into _dataArray.
                                validLen = data.Length - headByteArray.Length;
                                // The buffer is resized only when the payload length changes, so
                                // reads of equal size reuse it.
                                if (validLen != _dataArray.Length)
                                {
                                    Array.Resize(ref _dataArray, validLen);
                                }
                                Array.Copy(data, headByteArray.Length, _dataArray, 0, validLen);
                                // The output is a copy of this instance's reused buffer, so a later
                                // run of this atom does not overwrite what earlier steps received.
                                arrayResult = (byte[])_dataArray.Clone();
                            }
                        }
                        else
                        {
                            // Without a header, the device's own array is returned without
                            // copying.
                            arrayResult = data;
                        }
                        // Any non-empty successful read ends polling; readSuccess is false here
                        // only after a header mismatch.
                        readSuccess = headSuccess;
                        break;
                    }
                    else
                    {
                        // Keeps the latest device error so the final message can include it; it is
                        // null when the device returned no result.
                        errMsg = result?.ErrorMsg;
                    }
                    Thread.Sleep(10);
                }
                if (!readSuccess)
                {
                    // Every failure that reaches here, including a short read or a header
                    // mismatch, gets the translated timeout text as a prefix.
                    errMsg = Translate("Timeout") + " " + errMsg;
                    RunningLog.WriteError((VPModule)(int)VPModule.PROCEDURE, this.Name, this.Owner, $"0x0045005C", string.Empty);
                }
                return readSuccess;
            }
            catch (Exception ex)
            {
                // A device exception ends the read at once with the ReadError text; the error is
                // logged only when error logging is enabled.
                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError((VPModule)(int)VPModule.PROCEDURE, this.Name, this.Owner, $"0x0045005E", $"Device={(device as IDevice).DisplayName} Read Failed.Ex:{ex}"); 
                }
                errMsg = string.Format(Translate("ReadError"), ex.Message);
                return false;
            }
            finally
            {
                sw.Stop();
            }
        }

        /// <summary>
        /// Payload buffer owned by this instance and reused across runs; it starts at one byte and
        /// takes each payload's length.
        /// </summary>
        private byte[] _dataArray = new byte[1];

        //----------------------------------------------------------------------------------------------------------
        private AtomReadDataStreamSetting Setting
        {
            // Casts the base setting, which gives null if another setting type was assigned.
            get { return base.Setting as AtomReadDataStreamSetting; }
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
            // Each missing reference item adds its own build message, and all items are checked so
            // every problem is reported together.
            if (!this.Setting.ValidateRefItem(this.Setting.Port))
            {
                this.AppendBuildMessage($"0x004F0047");    // 需要为该原子配置【目标端口号】
                pass = false;
            }
            if (!this.Setting.ValidateRefItem(this.Setting.Timeout))
            {
                this.AppendBuildMessage($"0x004F0048");    // 需要为该原子配置【超时时间】
                pass = false;
            }

            // The header is not validated; an empty header only makes ReadWaitData skip prefix
            // matching.
            if (!this.Setting.ValidateRefItem(this.Setting.ClearCahce))
            {
                this.AppendBuildMessage($"0x004F0049");    // 需要为该原子配置【解析完成后是否清除接收到的所有数据】
                pass = false;
            }

            return pass;
        }

        // for localization
        protected override string Translate(string content) => TranslateHelper.Translate($"Atom.ReadData.{content}", true, false);
    }


    public class AtomReadDataStreamSetting : AtomHaveDeviceSetting
    {
        private const string SegHeader = nameof(Header);
        private const string SegPortNum = nameof(Port);
        /// <summary>
        /// The XML element is named ClearCache, while the property keeps the spelling ClearCahce.
        /// </summary>
        private const string SegClearCache = "ClearCache";
        private const string SegTimeout = nameof(Timeout);

        private RefItem<string> _header;
        private RefItem<int> _port;
        private RefItem<bool> _clearCahce;
        private RefItem<int> _timeout;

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

      

        public RefItem<bool> ClearCahce
        {
            get => _clearCahce;
            set => _clearCahce = value;
        }

        public RefItem<int> Timeout
        {
            get => _timeout;
            set => _timeout = value;
        }





        /// <summary>
        /// Defaults are an empty device ID, a header with no custom value, port 0, clearing the
        /// cache after each read, and a timeout of 2 seconds.
        /// </summary>
        public AtomReadDataStreamSetting()
        {
            this.DeviceID = String.Empty;
            _header = this.CreateRefItem(typeof(string)) as RefItem<string>;
            _port = this.CreateRefItem(typeof(int)) as RefItem<int>;
            _port.CustomValue = 0;
            _clearCahce = this.CreateRefItem(typeof(bool)) as RefItem<bool>;
            _clearCahce.CustomValue = true;
            _timeout = this.CreateRefItem(typeof(int)) as RefItem<int>;
            _timeout.CustomValue = 2;


        }


        #region IAtomSetting

        /// <summary>
        /// Each item is read from a RefItem element inside its named child element, matching
        /// DoSerialize. A missing child makes Element return null, and the chained Element call
        /// then throws.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            this.DeviceID = ele.GetAttributeValue<string>(SegDeviceID);
            _header.Deserialize(ele.Element(SegHeader).Element("RefItem"));
            _port.Deserialize(ele.Element(SegPortNum).Element("RefItem"));
            _clearCahce.Deserialize(ele.Element(SegClearCache).Element("RefItem"));
            _timeout.Deserialize(ele.Element(SegTimeout).Element("RefItem"));
        }

        /// <summary>
        /// Writes the device ID as an attribute and places each reference item inside its own named
        /// child element.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement node = new XElement(SegSetting);
            node.SetAttributeValue(SegDeviceID, this.DeviceID);
            node.Add(new XElement(SegHeader, _header.Serialize()));
            node.Add(new XElement(SegPortNum, _port.Serialize()));
            node.Add(new XElement(SegClearCache, _clearCahce.Serialize()));
            node.Add(new XElement(SegTimeout, _timeout.Serialize()));

            return node;
        }


        #endregion IAtomSetting
    }


}
