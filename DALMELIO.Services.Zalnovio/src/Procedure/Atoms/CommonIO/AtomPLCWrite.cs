/*
 * Writes configured values to PLC addresses as one step of a procedure. OnDoRun matches each
 * configured entry to a device address and resolves its referenced value. It converts the value to
 * the address type, checks array length, and collects accepted values in a dictionary keyed by
 * address. A worker thread then writes them under the device's write lock, in one batch for OPC
 * devices or one by one otherwise, while the calling thread waits on an event up to
 * Setting.Timeout. Counters and messages filled by the worker decide the final status, and the
 * remaining members keep the address-change subscription on the bound PLC, check the configuration
 * and support search.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.Log;
using DALMELIO.Core;
using System.Linq;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;
using System.Threading;
using DALMELIO.Services.Zalnovio.Device.PLC;
using DALMELIO.Services.Zalnovio.Device;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    /// <summary>
    /// Dispose only runs OnDeleted, which drops the AddressChanged subscription on the bound PLC
    /// before the base handling.
    /// </summary>
    public class AtomPLCWrite : AtomHaveDeviceBase, IDisposable
    {
        /// <summary>
        /// Signalled by the worker thread when the write finishes, whether it succeeds or fails. It
        /// is replaced before every run so a signal from an earlier run cannot end the wait early.
        /// </summary>
        private ManualResetEvent _writeCompletedEvent = new ManualResetEvent(false);

        /// <summary>
        /// Returns FAIL at once when no PLC is bound or no entry is configured; after that, a
        /// problem with one entry only skips that entry, and the status is decided after the write.
        /// Missing addresses and PLC_NONE types are not added to errorMsgs, so their text does not
        /// reach the final message.
        /// </summary>
        protected override AtomStatus OnDoRun()
        {
            var retStatus = AtomStatus.PASS;

            AtomPLCWriteSetting setting = Setting;

            IPLC plc = GetDevice<IPLC>();
            if (plc == null)
            {
                SetErrorInfo("0x00450042", string.Empty, null);
                return AtomStatus.FAIL;
            }

            // Works on a copy of the configured entries, so changes to Setting.AddressInfos during
            // the loop do not disturb the enumeration.
            List<WritePlcInfo> writePlcInfos = new List<WritePlcInfo>(Setting.AddressInfos);
            if (writePlcInfos.Count == 0)
            {
                SetErrorInfo("0x0045004B", string.Empty, null);
                return AtomStatus.FAIL;
            }

            // Matching uses plc.AddressInfos, the full address list, whereas Search and
            // OnDeviceAddressChanged look in WriteAddressInfos.
            List<IPlcDataInfo> plcDataInfos = new List<IPlcDataInfo>(plc.AddressInfos);
            Dictionary<IPlcDataInfo, object> writeValues = new Dictionary<IPlcDataInfo, object>();
            List<string> errorMsgs = new List<string>();
            string name = DisplayName;
            foreach (var item in writePlcInfos)
            {
                // Takes the first device address whose ID equals the entry's AddressID.
                var plcInfo = plcDataInfos.FirstOrDefault((p) =>
                {
                    return p.ID == item.AddressID;
                });

                if (plcInfo == null)
                {
                    string msg1 = string.Format(Translate("CannotFindPlcAddress"), item.AddressID);
                    SetErrorInfo("0x0045004C", msg1, null);
                    if (InstanceLogBase.IsWarningEnable)
                    {
                        RunningLog.WriteWarning(VPModule.EVRINEX, Name, Owner, "Device=" + plc.DisplayName + " can not find plc address=" + item.AddressID);
                    }
                    continue;
                }

                string plcInfoDesc = plc.GetIPlcDataInfoDescription(plcInfo);
                if (plcInfo.DataType == PLCDataTypeEnum.PLC_NONE)
                {
                    string msg2 = string.Format(Translate("PlcAddressDataTypeIsEmpty"), plcInfoDesc);
                    SetErrorInfo("0x0045004D", msg2, null);
                    if (InstanceLogBase.IsWarningEnable)
                    {
                        RunningLog.WriteWarning(VPModule.EVRINEX, Name, Owner, "Device=" + plc.DisplayName + " plcInfo='" + plcInfoDesc + "' DataType is Empty");
                    }
                    continue;
                }


                // The value is resolved from the entry's reference item at run time; a null result
                // skips the entry.
                object inputData = Setting.GetReferencedData(item.WriteValue);
                if (inputData == null)
                {
                    string msg3 = string.Format(Translate(SegInputDataIsNull), plcInfoDesc);
                    errorMsgs.Add(msg3);
                    SetErrorInfo("0x0045004E", msg3, null);
                    if (InstanceLogBase.IsWarningEnable)
                    {
                        RunningLog.WriteWarning(VPModule.EVRINEX, Name, Owner, "Device=" + plc.DisplayName + " plcInfo='" + plcInfoDesc + "' Input value is null");
                    }
                    continue;
                }

                Type inputValueType = inputData.GetType();
                Type plcType = plcInfo.Type;
                // Only differing types are converted; an exact match goes straight on to the
                // string or length check.
                if (inputValueType != plcType)
                {
                    //检查类型是否兼容
                    Type inputValueTypeElement = inputValueType;
                    Type plcTypeElement = plcType;
                    // For two arrays the element types are compared, e.g. an int[] input for a
                    // short[] address compares int against short.
                    if (inputValueType.IsArray && plcType.IsArray)
                    {
                        inputValueTypeElement = inputValueType.GetElementType();
                        plcTypeElement = plcType.GetElementType();
                    }
                    else if (inputValueType.IsArray || plcType.IsArray)
                    {
                        if (InstanceLogBase.IsWarningEnable)
                        {
                            RunningLog.WriteWarning(VPModule.EVRINEX, Name,Owner,
                                string.Format("Device={0} plcInfo='{1}' Input Type=({2}) is not match plc data Type ({3})", plc.DisplayName, plcInfoDesc, inputData.GetType(), plcInfo.Type));
                        }

                        string msg4 = string.Format(Translate("InputDataTypeError"), plcInfoDesc, inputData.GetType().Name, plcInfo.Type.Name);
                        errorMsgs.Add(msg4);
                        SetErrorInfo("0x0045004F", msg4, null);

                        continue;
                    }

                    // Compatibility is decided by PLCHelper's list for the address element type;
                    // an input type not on that list is rejected before any conversion.
                    if (!PLCHelper.GetCompatibleTypes(plcTypeElement).Contains(inputValueTypeElement))
                    {
                        if (InstanceLogBase.IsWarningEnable)
                        {
                            RunningLog.WriteWarning(VPModule.EVRINEX, Name, Owner,
                                string.Format("Device={0} plcInfo='{1}' Input Type=({2}) is not CompatibleTypes match plc data Type ({3})", plc.DisplayName, plcInfoDesc, inputData.GetType(), plcInfo.Type));
                        }

                        string msg4 = string.Format(Translate("InputDataTypeError"), plcInfoDesc, inputData.GetType().Name, plcInfo.Type.Name);
                        errorMsgs.Add(msg4);
                        SetErrorInfo("0x0045004F", msg4, null);

                        continue;
                    }

                    if (inputValueType.IsArray)
                    {
                        // Builds a new array of the address element type and converts each element
                        // with Convert.ChangeType, so an int[] {1, 2} becomes a short[] {1, 2} of
                        // the same length for a short[] address.
                        Array inputArrayValue = (Array)inputData;
                        Array plcArrayValue = Array.CreateInstance(plcTypeElement, inputArrayValue.Length);
                        for (int i = 0; i < inputArrayValue.Length; i++)
                        {
                            var elementValue = Convert.ChangeType(inputArrayValue.GetValue(i), plcTypeElement);
                            plcArrayValue.SetValue(elementValue, i);
                        }
                        inputData = plcArrayValue;
                    }
                    else
                    {
                        // A scalar is converted to the address type, e.g. a double 3.0 becomes the
                        // int 3 for an int address when PLCHelper allows that pair.
                        inputData = Convert.ChangeType(inputData, plcType);
                    }     
                }

                // String values skip the length check below; only the FANUC case with a WRITE data
                // mode rewrites them.
                if (inputValueType== _typeOfString)
                {
                    string strData =  (string)inputData;
                    PLCInputSettingBase plcInputSetting = plc.Setting as PLCInputSettingBase;
                    PlcDataReadWriteModeEnum readWriteMode = plcInputSetting.GetDataMode(plcInfo);
                    if (plc.Profinet == PLCProfinetEnum.PLC_FANUC)
                    {

                        //如果是Fanuc PLC 则需要处理一下这个写字符串的操作，把这个东西转化为一个字节数组，
                        string strvalue = inputData as string;
                        if(strvalue!=null && readWriteMode== PlcDataReadWriteModeEnum.WRITE)
                        {
                            // The buffer holds two header bytes plus two bytes per character. For
                            // "AB" it is six bytes: byte 0 is the address Length, byte 1 is 4, and
                            // the encoded text starts at byte 2. With a one-byte-per-character
                            // encoding, bytes 4 and 5 stay zero.
                            byte[] totalWriteString = new byte[strvalue.Length * 2 + 2];
                            totalWriteString[0] = (byte)plcInfo.Length;
                            totalWriteString[1] = (byte)(strvalue.Length *2);  //写入字符串的时候仅仅支持字符写入，不支持数组写入，所以此处的长度*2 需要兼容世界文字字符 一个字符不一定是2个Length
                            byte[] strvaluebytes = PLCHelper.GetEncoding(plcInputSetting.Code).GetBytes(strvalue); //GBK 2 中文  utf8 3中文
                            int strvaluebytesCount = strvaluebytes.Length;
                            for (int i = 0; i < strvaluebytesCount; i++)
                            {
                                totalWriteString[i + 2] = strvaluebytes[i];
                            }
                            // The framed bytes are turned back into a string with the same
                            // encoding, so the value handed to plc.Write is still a string.
                            inputData = PLCHelper.GetEncoding(plcInputSetting.Code).GetString(totalWriteString, 0, totalWriteString.Length);
                        }
                    }
                }
                else
                {
                    //检查数据长度是否相等
                    if (plcInfo.Length > 1)
                    {
                        // Addresses with Length above 1 expect an array whose element count equals
                        // Length; a 3-element array for a Length 4 address is rejected, with both
                        // counts in the message.
                        Array arrayValue = (Array)inputData;
                        if (arrayValue.Length != plcInfo.Length)
                        {
                            string msg5 = string.Format(Translate("InputDataLengthError"), plcInfoDesc, arrayValue.Length, plcInfo.Length);
                            errorMsgs.Add(msg5);
                            SetErrorInfo("0x00450050", msg5, null);
                            if (InstanceLogBase.IsWarningEnable)
                            {
                                RunningLog.WriteWarning(VPModule.EVRINEX, Name, Owner,
                                    string.Format("Device={0} plcInfo='{1}' Input Value='{2}' Length=({3}) is not match plc data Length ({4})", plc.DisplayName, plcInfoDesc, DataHelper.FormatToString(arrayValue, ","), arrayValue.Length, plcInfo.Length));
                            }
                            continue;
                        }
                    }
                }
               

                // Assignment through the indexer means an address listed twice in the settings is
                // written once, with the value of its last entry.
                writeValues[plcInfo] = inputData;
            }

            // Reached when every entry was skipped above; nothing is written and no worker thread
            // starts.
            if (writeValues.Count == 0)
            {
                string errMsg = string.Format(Translate("AllWriteDataError"));
                SetErrorInfo("0x00450051", string.Empty, null);
                retStatus = AtomStatus.FAIL;
                return retStatus;
            }

            //开始写数据
            int numWriteErr = 0;
            int numWriteFailed = 0;
            int numWritten = 0;
            int numNotWrite = 0;
            int numSuccess = 0;
            // Timeout is in milliseconds as passed to WaitOne; zero or less waits without limit.
            // The setting defaults to 5000, but reads 0 from XML that lacks the attribute.
            int timeout = setting.Timeout;
            bool isTimeout = false;
            bool hasTimeout = timeout > 0;

            Exception threadException = null;
            _writeCompletedEvent = new ManualResetEvent(false); // 重置事件
            // The lambda captures this local, so it signals the event created for this run even if
            // the field is replaced by a later run.
            ManualResetEvent writeCompletedEvent = _writeCompletedEvent;

            // The worker fills the counters, errorMsgs and threadException, which the calling
            // thread reads after the wait.
            Thread thread = new Thread((() =>
            {
                // Everything runs inside plc.LockOnWrite(); the using block releases it on normal
                // exit and on exception. The outer catch stores any exception the write branches
                // do not handle, such as one raised while taking the lock.
                try
                {
                    // 锁定PLC写操作
                    using (plc.LockOnWrite())
                    {
                        //如果是OpcXx设备 则写入方式采用批量写入
                        IOpcDevice Opc = plc as IOpcDevice;
                        if (Opc != null)
                        {
                            try
                            {
                                // Keys and Values of one unmodified Dictionary enumerate in
                                // matching order, so each address is paired with its own value in
                                // the batch call. A false result counts every value as failed.
                                if (!Opc.Write(writeValues.Keys.ToArray(), writeValues.Values.ToArray()))
                                {
                                    numWriteFailed = writeValues.Count;
                                    string msg3 = Translate("OpcWriteFailed");
                                    if (InstanceLogBase.IsErrorEnable)
                                    {
                                        string plcInfos = string.Join(";", writeValues.Keys.Select((x) =>
                                        {
                                            return plc.GetIPlcDataInfoDescription(x);
                                        }).ToArray());
                                        string values = string.Join(";", writeValues.Values.Select((x) =>
                                        {
                                            return DataHelper.FormatToString(x, ",");
                                        }));
                                        RunningLog.WriteError(VPModule.EVRINEX, Name, Owner, "0x00450052", "OpcDevice=" + plc.DisplayName + " Write Failed.plcInfos='" + plcInfos + "' Values=" + values);
                                    }
                                    errorMsgs.Add(msg3);
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception from the batch call leaves the counters unchanged;
                                // it is reported only through errorMsgs and the later status
                                // checks.
                                string msg3 = string.Format(Translate("OpcWriteError"), ex.Message);
                                errorMsgs.Add(msg3);
                                if (InstanceLogBase.IsErrorEnable)
                                {
                                    string plcInfos = string.Join(";", writeValues.Keys.Select((x) =>
                                    {
                                        return plc.GetIPlcDataInfoDescription(x);
                                    }).ToArray());
                                    string values = string.Join(";", writeValues.Values.Select((x) =>
                                    {
                                        return DataHelper.FormatToString(x, ",");
                                    }));
                                    RunningLog.WriteError(VPModule.EVRINEX, Name, Owner, "0x00450053", "OpcDevice=" + plc.DisplayName + " Write Failed plcInfos='" + plcInfos + "' Values=" + values);
                                }
                            }
                        }
                        else
                        {
                            //非Opc设备 逐个写入PLC数据
                            foreach (var pair in writeValues)
                            {
                                try
                                {
                                    // Per-item writes carry on after a failure or exception, so
                                    // later addresses are still attempted.
                                    if (!plc.Write(pair.Key,pair.Value ))
                                    {
                                        numWriteFailed+=1;
                                        string msg3 = string.Format(Translate("WriteItemFailed"), plc.GetIPlcDataInfoDescription(pair.Key), DataHelper.FormatToString(pair.Value, ","));
                                        errorMsgs.Add(msg3);
                                        if (InstanceLogBase.IsErrorEnable)
                                        {
                                            RunningLog.WriteError(VPModule.EVRINEX, Name, Owner, "0x00450054", "Device=" + plc.DisplayName + " Write Failed. " + msg3);
                                        }
                                    }
                                    else
                                    {
                                        numSuccess+=1;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string msg3 = string.Format(Translate("WriteItemError"), plc.GetIPlcDataInfoDescription(pair.Key), DataHelper.FormatToString(pair.Value, ","), ex.Message);
                                    errorMsgs.Add(msg3);
                                    if (InstanceLogBase.IsErrorEnable)
                                    {
                                        RunningLog.WriteError(VPModule.EVRINEX, Name, Owner, "0x00450055", string.Format("Device={0} Write {1} Error.Ex:{2}", plc.DisplayName, msg3, ex));
                                    }
                                    numWriteErr+=1;
                                }
                                // Counts every attempted item, whether it succeeded, returned
                                // false or threw; the OPC branch never increments it.
                                numWritten+=1;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // 捕获整个线程中的所有异常
                    threadException = ex;
                }
                finally
                {
                    // Setting the event in finally ends the caller's wait on every exit path of
                    // the worker.
                    writeCompletedEvent.Set();
                }
            }));
            thread.Start();
            // Blocks until the worker signals or the timeout elapses; a timeout does not stop the
            // worker thread, which keeps running.
            bool isWaitSuccess = writeCompletedEvent.WaitOne(hasTimeout ?timeout : Timeout.Infinite);
            if (!isWaitSuccess)
            {
                isTimeout = true;
            }
            else
            {
                isTimeout = false;
            }

            // E.g. 5 accepted values with the worker stopped after 3 items gives NotWrite 2 in the
            // log; in the OPC branch it equals the total.
            numNotWrite = writeValues.Count - numWritten;
            string errorMessage = string.Join(";", errorMsgs);

            // Checks run in this order: timeout, failed or thrown writes, an address count
            // mismatch with collected messages, then a worker exception. The first that holds sets
            // the error code and FAIL.
            if (isTimeout)
            {
                //超时
                string msg3 = string.Format(Translate("TimeOut"), errorMessage);
                SetErrorInfo("0x00450056", msg3, null);
                retStatus = AtomStatus.FAIL;
            }
            else if ((numWriteErr + numWriteFailed) > 0)
            {
                //写入失败或异常
                retStatus = AtomStatus.FAIL;
                string msg3 = string.Format(Translate("WriteFailed"), numWriteFailed, numWriteErr, errorMessage);
                SetErrorInfo("0x00450057", msg3, null);
            }
            else if (plcDataInfos.Count != writeValues.Count && errorMsgs.Count > 0)
            {
                //写入点位缺失
                string msg3 = string.Format(Translate("0x00450058"), plcDataInfos.Count, writeValues.Count, errorMessage);
                SetErrorInfo("0x00450058", msg3,null);
                retStatus = AtomStatus.FAIL;
            }
            else if (threadException != null)
            {
                // 线程自身异常
                string msg3 = string.Format(Translate("0x00450055"), threadException.Message);
                SetErrorInfo("0x00450055", msg3, null);
                retStatus = AtomStatus.FAIL;
            }
            else
            {
                retStatus = AtomStatus.PASS;
            }

            // Only a failed run writes the summary log line with all counters.
            if (retStatus == AtomStatus.FAIL)
            {
                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(VPModule.EVRINEX, Name, Owner, "0x00450059", string.Format("Device={0} wite plc data completed.Total={1},Success={2},WriteFailed={3},WriteError={4},NotWrite={5},isTimeout={6}.ErrMsg={7}", plc.DisplayName, writeValues.Count, numSuccess, numWriteFailed, numWriteErr, numNotWrite, isTimeout,errorMessage));
                }
            }
            return retStatus;
        }

        /// <summary>
        /// Creates a fresh atom and lets the base DoClone fill it from this one.
        /// </summary>
        public override IAtom Clone()
        {
            AtomPLCWrite clone = new AtomPLCWrite();
            DoClone(clone);
            return clone;
        }

        /// <summary>
        /// Passes this atom to the setting so that deserialization can register device events on
        /// it.
        /// </summary>
        protected override void CreateSetting()
        {
            Setting = new AtomPLCWriteSetting(this);
        }

        public override void OnDeleted()
        {
            UnregisterDeviceEvent(GetDevice<IPLC>());
            base.OnDeleted();
        }

        /// <summary>
        /// Subscribes to address changes of the PLC currently bound before the base handling runs.
        /// </summary>
        public override void OnAdded()
        {
            RegisterDeviceEvent(GetDevice<IPLC>());
            base.OnAdded();
        }

        public void Dispose()
        {
            OnDeleted();
        }

        /// <summary>
        /// Moves the AddressChanged subscription from the old device to the new one when the bound
        /// device ID changes.
        /// </summary>
        public void UpdateDevice(string oldDeviceID, string newDeviceID)
        {
            UnregisterDeviceEvent(GetDevice<IPLC>(oldDeviceID));
            RegisterDeviceEvent(GetDevice<IPLC>(newDeviceID));
        }

        private void RegisterDeviceEvent(IPLC device)
        {
            if (device == null)
            {
                return;
            }
            // Unsubscribing first keeps a single handler when registration is repeated for the
            // same device.
            UnregisterDeviceEvent(device);
            device.AddressChanged += OnDeviceAddressChanged;
        }

        private void UnregisterDeviceEvent(IPLC device)
        {
            if (device == null)
            {
                return;
            }
            device.AddressChanged -= OnDeviceAddressChanged;
        }

        /// <summary>
        /// Keeps a configured write value's type in step with its address. When the changed ID is
        /// configured and its WriteAddressInfos type differs, the setting replaces that entry's
        /// reference item with one of the new type. Only the first entry with that ID is updated.
        /// </summary>
        private void OnDeviceAddressChanged(IDevice device, string id)
        {
            if (Setting.AddressInfos.Any(p => p.AddressID == id) == false)
            {
                return;
            }

            // A device that is not an IPLC, or an ID it does not list for writing, gives null and
            // nothing changes.
            IPlcDataInfo plcInfo = device is IPLC ? (device as IPLC).WriteAddressInfos.FirstOrDefault(x => x.ID == id) : null;
            if (plcInfo != null)
            {
                WritePlcInfo wPlcInfo = Setting.AddressInfos.First(p => p.AddressID == id);
                if (plcInfo.Type != wPlcInfo.WriteValue.Type)
                {
                    Setting.UpdateWriteValueType(wPlcInfo, plcInfo.Type);
                }
            }
        }

        /// <summary>
        /// Combines base and device validation with the address checks and reports every problem
        /// found rather than stopping at the first.
        /// </summary>
        public override bool Validate()
        {
            bool result = base.Validate();

            if (!ValidateDevice())
            {
                result = false;
            }

            IPLC plc = GetDevice<IPLC>();
            if (Setting.AddressInfos.Count == 0)
            {
                AppendBuildMessage("0x0045005A", string.Empty, InfoType.ERR);
                result = false;
            }
            else
            {
                // Collects 1-based positions of entries whose non-empty ID the PLC does not
                // contain, e.g. entries 2 and 4 give "2,4" in the message. Empty IDs, and the case
                // of no bound PLC, skip this check.
                List<int> index = new List<int>();
                for (int i = 0; i < Setting.AddressInfos.Count; i++)
                {
                    string addressId = Setting.AddressInfos.ElementAt(i).AddressID;
                    if (plc != null && string.IsNullOrEmpty(addressId)==false && plc.Contains(addressId) == false)
                    {
                        index.Add(i + 1);
                    }
                }
                if (index.Count > 0)
                {
                    var msg = string.Format(Translate("AddressNotExist"), string.Join(",", index.ToArray()));
                    AppendBuildMessage("0x0045005B", msg, InfoType.ERR);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Narrows the base setting to this atom's setting type; the as-cast yields null if the
        /// base holds another type.
        /// </summary>
        private AtomPLCWriteSetting Setting { 
            get { return base.Setting as AtomPLCWriteSetting; }
            set { base.Setting = value; }  
        }

        /// <summary>
        /// True on a device-name match, or when plc.Match accepts the condition for any configured
        /// address; an empty condition or missing PLC gives false.
        /// </summary>
        public override bool Search(string condition)
        {
            if (string.IsNullOrEmpty(condition))
            {
                return false;
            }
            if (MatchDeviceName(condition))
            {
                return true;
            }

            IPLC plc = GetDevice<IPLC>();
            if (plc == null)
            {
                return false;
            }

            if (Setting.AddressInfos.Count == 0)
            {
                return false;
            }

            List<IPlcDataInfo> plcDataInfos = plc.WriteAddressInfos.ToList();
            for (int i = 0; i < Setting.AddressInfos.Count; i++)
            {
                string addressId = Setting.AddressInfos.ElementAt(i).AddressID;
                // Find returns null for an ID not among WriteAddressInfos, and that null is passed
                // to Match unchanged.
                IPlcDataInfo dataInfo = plcDataInfos.Find((x) =>
                  {
                      return x.ID == addressId;
                  });
                if (plc.Match(condition, dataInfo))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Cached string type used in OnDoRun to pick the string branch.
        /// </summary>
        private static readonly Type _typeOfString = typeof(string);
    }
}
