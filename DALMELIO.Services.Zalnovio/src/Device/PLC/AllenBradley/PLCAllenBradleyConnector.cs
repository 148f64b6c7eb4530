/*
 * Adapts the HSL Allen-Bradley drivers to the connector base. Create picks the HSL driver for the
 * configured protocol and records in _cipAddr whether addresses use bracket or colon form.
 * GetDataAddress builds each address in that form. Read and Write check their arguments, dispatch
 * on the PLC data type to the matching typed HSL call, and copy the outcome into a PLCRunResult
 * through SetResult. Both return "Device Not Connected" while _deviceNet is null. GetDataAddress
 * depends on _cipAddr, which starts true and is set per protocol by Create. Strings are passed on
 * to the base ReadString and WriteString.
 */
using System;
using System.Threading;
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.Profinet.AllenBradley;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC.AllenBradley
{
    /// <summary>
    /// 根据实际情况，PLCDevice需要增加DLL，OPERATION的实际实例
    ///             由PLCDevice获取，运算等操作由此运算
    /// </summary>
    internal class PLCAllenBradleyConnector:PlcConnetorBase
    {
        /// <summary>
        /// 是否是CIP地址格式
        /// 取决于协议实现
        /// </summary>
        private bool _cipAddr = true;
        public PLCAllenBradleyConnector(PLCModelEnums model, 
            PLCCommunicationProtocolEnum protocol) : base(model, protocol)
        {
        }

        /// <summary>
        /// 创建底层HSL库的读写Net
        /// </summary>
        /// <param name="protocol">通讯协议</param>
        /// <returns>读写Read实例</returns>
        protected override IReadWriteNet Create(PLCCommunicationProtocolEnum protocol)
        {
            // Each listed protocol gets its own HSL driver, the address-style flag and a default
            // area and address for the link check. The colon protocols (DF1 serial, PCCC, SLC)
            // pair with ":0", and the bracket protocols (Micro CIP, AB Net) pair with "[0]",
            // matching the form GetDataAddress will build. A protocol not listed here leaves
            // _deviceNet and _cipAddr as they were.
            switch (protocol)
            {
                case PLCCommunicationProtocolEnum.AllenBradleyDF1SerialPort:
                {
                    SetCheckLinkDefaultPlcAddr("F9", ":0");
                    _cipAddr = false;
                    _deviceNet = new AllenBradleyDF1Serial();
                }
                    break;
                case PLCCommunicationProtocolEnum.AllenBradleyMicroCip:
                {
                    _deviceNet = new AllenBradleyMicroCip();
                    _cipAddr = true;
                    SetCheckLinkDefaultPlcAddr("A1", "[0]");
                }
                    break;
                case PLCCommunicationProtocolEnum.AllenBradleyNet:
                {
                    _deviceNet = new AllenBradleyNet();
                    _cipAddr = true;
                    SetCheckLinkDefaultPlcAddr("A1", "[0]");
                }
                    break;
                case PLCCommunicationProtocolEnum.AllenBradleyPccc:
                {
                    _deviceNet = new AllenBradleyPcccNet();
                    _cipAddr = false;
                    SetCheckLinkDefaultPlcAddr("F8", ":0");
                }
                    break;
                case PLCCommunicationProtocolEnum.AllenBradleySLC:
                {
                    _deviceNet = new AllenBradleySLCNet();
                    _cipAddr = false;
                    SetCheckLinkDefaultPlcAddr("F9", ":0");
                }
                    break;
            }

            // 增加Debug日志
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Device, "PLCInovanceConnector", $"Create readWriteNet={protocol}");
            }
            // The field itself is returned, so the caller and this connector's Read and Write
            // share one driver instance.
            return _deviceNet;
        }

        /// <summary>
        /// 通过Area区域和Address获取数据地址
        /// </summary>
        /// <param name="area">通讯区域</param>
        /// <param name="address">起始地址</param>
        /// <returns>数据地址</returns>
        protected override string GetDataAddress(string area, string address)
        {
            // The area is mapped even for Tag, where the result is then discarded. With _cipAddr
            // true, a mapped area X and address 5 give "X[5]"; with false they give "X:5".
            string dataArea = GetDataArea(area);
            // MicroCIP，AB-NET协议实际要用[]格式
            string dataAddress = _cipAddr ? dataArea + "[" + address + "]" : dataArea + ":" + address;
            // Tag addresses are symbolic names sent unchanged, with no area or index; a null
            // address becomes an empty string here.
            if (area == "Tag")
            {
                dataAddress = address ?? "";
            }
            return dataAddress;
        }
        /// <summary>
        /// 覆盖读
        /// </summary>
        /// <param name="dataType">指定PLC数据格式</param>
        /// <param name="area">通讯区域</param>
        /// <param name="address">数据地址</param>
        /// <param name="len">长度</param>
        /// <param name="code">编码方式</param>
        /// <returns></returns>
        public override IPLCRunResult Read(PLCDataTypeEnum dataType, string area, string address, ushort len,
            PLCCodeEnum code = PLCCodeEnum.Default)
        {
            // 增加调用者日志打印
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Device, "PLCInovanceConnector", 
                    $"Read dataType={dataType}, area={area}， address={address},len={len}.");
            }
            
            // The checks run in this order, and each returns a failed result without touching the
            // device: no driver, Empty type, zero length, then a null or empty address. A zero len
            // is rejected because every branch below reads len elements.
            if (_deviceNet == null)
            {
                return new PLCRunResult(false, "Device Not Connected");
            }

            if (dataType == PLCDataTypeEnum.Empty)
            {
                return new PLCRunResult(false, "Not Support Empty Data Type");
            }

            if (len == 0)
            {
                return new PLCRunResult(false, "Data Length can not be 0");
            }

            if (String.IsNullOrEmpty(address))
            {
                return new PLCRunResult(false, "Address can not be null or empty");
            }

            // ret starts as a fresh result that SetResult fills; a data type with no case below
            // returns it untouched.
            var ret = new PLCRunResult();
            // The address is built once here and shared by every branch, strings included.
            string dataAddress = GetDataAddress(area, address);
            // When FakeComHslSleepInterval is positive, every read is delayed by that many
            // milliseconds before the driver is called.
            if (FakeComHslSleepInterval > 0)
            {
                Thread.Sleep(FakeComHslSleepInterval);
            }
            // Most numeric types follow one pattern: len 1 calls the scalar HSL read, so Result
            // holds a single value, and any larger len calls the array overload, so Result holds
            // an array of len elements.
            switch (dataType)
            {
                case PLCDataTypeEnum.Bool: // 只读一个BOOL
                {
                    if (len == 1)
                    {
                        OperateResult<bool> hslret = _deviceNet.ReadBool(dataAddress);
                        SetResult(ret, hslret);
                    }
                    else
                    {
                        OperateResult<bool[]> hslret = _deviceNet.ReadBool(dataAddress, len);
                        SetResult(ret, hslret);
                    }
                }
                    break;
                case PLCDataTypeEnum.Byte:
                {
                    // 上传文件应该是读取了N个Byte
                    // 这个时候，应该返回Byte[]
                    OperateResult<byte[]> hslret = _deviceNet.Read(dataAddress, len);
                    // Byte always reads a raw array of len bytes. For len 1 the array in Result is
                    // then replaced by its first byte, and a failed read with no content leaves
                    // Result null through the ?. access.
                    SetResult(ret, hslret);
                    if (len == 1)
                    {
                        ret.Result = hslret.Content?[0];
                    }
                }
                    break;
                case PLCDataTypeEnum.DInt:
                {
                    // DInt reads len raw bytes and reinterprets each as a signed byte, so 0xFF
                    // becomes -1 and 0x80 becomes -128. The copy loop expects Content to hold at
                    // least len bytes.
                    OperateResult<byte[]> hslret = _deviceNet.Read(dataAddress, len);
                    sbyte[] result = Array.Empty<sbyte>();
                    if (hslret.IsSuccess)
                    {
                        result = new sbyte[len];
                        for (int i = 0; i < len; ++i)
                        {
                            result[i] = (sbyte)hslret.Content[i];
                        }

                    }
                    // Wrapping the signed array in an OperateResult keeps the driver's success
                    // flag, message and error code, so SetResult handles it like any other typed
                    // read.
                    OperateResult<sbyte[]> sbytesRet = new OperateResult<sbyte[]>
                    {
                        IsSuccess = hslret.IsSuccess,
                        Message = hslret.Message,
                        ErrorCode = hslret.ErrorCode,
                        Content = result
                    };
                    SetResult(ret, sbytesRet);
                    // Result is overwritten with the first sbyte only when len is 1.
                    // Otherwise the array stored by SetResult is kept.
                    if (hslret.IsSuccess && len == 1)
                    {
                        ret.Result = result[0];
                    }
                    else if (!hslret.IsSuccess)
                    {
                        // On failure Result is cleared to null rather than keeping whatever
                        // SetResult stored from the empty array.
                        ret.Result = null;
                    }
                }
                    break;
                case PLCDataTypeEnum.Int:
                    if (len == 1)
                    {
                        OperateResult<Int16> hslret = _deviceNet.ReadInt16(dataAddress);
                        SetResult(ret, hslret);
                    }
                    else
                    {
                        OperateResult<Int16[]> hslret = _deviceNet.ReadInt16(dataAddress, len);
                        SetResult(ret, hslret);
                    }

                    break;
                case PLCDataTypeEnum.UInt:
                    if (len == 1)
                    {
                        OperateResult<UInt16> hslret = _deviceNet.ReadUInt16(dataAddress);
                        SetResult(ret, hslret);
                    }
                    else
                    {
                        OperateResult<UInt16[]> hslret = _deviceNet.ReadUInt16(dataAddress, len);
                        SetResult(ret, hslret);
                    }

                    break;
                // DWord maps to signed 32-bit reads, and UDInt below maps to unsigned 32-bit
                // reads.
                case PLCDataTypeEnum.DWord:
                    if (len == 1)
                    {
                        OperateResult<Int32> hslret = _deviceNet.ReadInt32(dataAddress);

                        SetResult(ret, hslret);
                    }
                    else
                    {
                        OperateResult<Int32[]> hslret = _deviceNet.ReadInt32(dataAddress, len);
                        SetResult(ret, hslret);
                    }

                    break;
                case PLCDataTypeEnum.UDInt:
                    if (len == 1)
                    {
                        OperateResult<UInt32> hslret = _deviceNet.ReadUInt32(dataAddress);
                        SetResult(ret, hslret);
                    }
                    else
                    {
                        OperateResult<UInt32[]> hslret = _deviceNet.ReadUInt32(dataAddress, len);
                        SetResult(ret, hslret);
                    }

                    break;

                case PLCDataTypeEnum.Long:
                    if (len == 1)
                    {
                        OperateResult<Int64> hslret = _deviceNet.ReadInt64(dataAddress);
                        SetResult(ret, hslret);
                    }
                    else
                    {
                        OperateResult<Int64[]> hslret = _deviceNet.ReadInt64(dataAddress, len);
                        SetResult(ret, hslret);
                    }

                    break;
                case PLCDataTypeEnum.ULong:
                    if (len == 1)
                    {
                        OperateResult<UInt64> hslret = _deviceNet.ReadUInt64(dataAddress);
                        SetResult(ret, hslret);
                    }
                    else
                    {
                        OperateResult<UInt64[]> hslret = _deviceNet.ReadUInt64(dataAddress, len);
                        SetResult(ret, hslret);
                    }

                    break;
                case PLCDataTypeEnum.Float:
                    if (len == 1)
                    {
                        OperateResult<float> hslret = _deviceNet.ReadFloat(dataAddress);
                        SetResult(ret, hslret);
                    }
                    else
                    {
                        OperateResult<float[]> hslret = _deviceNet.ReadFloat(dataAddress, len);
                        SetResult(ret, hslret);
                    }

                    break;
                case PLCDataTypeEnum.Double:
                    if (len == 1)
                    {
                        OperateResult<double> hslret = _deviceNet.ReadDouble(dataAddress);
                        SetResult(ret, hslret);
                    }
                    else
                    {
                        OperateResult<double[]> hslret = _deviceNet.ReadDouble(dataAddress, len);
                        SetResult(ret, hslret);
                    }

                    break;
                case PLCDataTypeEnum.String:
                {
                    // Strings return the base ReadString result directly and bypass ret. The code
                    // argument selects the text encoding, and len is passed on as is.
                    return ReadString(dataAddress, len, PLCHelper.GetEncoding(code));
                }

            }

            return ret;
        }

        /// <summary>
        /// 覆盖写
        /// </summary>
        /// <param name="dataType">指定PLC数据格式</param>
        /// <param name="area">通讯区域</param>
        /// <param name="address">数据地址</param>
        /// <param name="len">长度</param>
        /// <param name="data">数据</param>
        /// <param name="code">编码方式</param>
        /// <returns></returns>
        public override IPLCRunResult Write(PLCDataTypeEnum dataType, string area, string address, ushort len, object data, PLCCodeEnum code = PLCCodeEnum.Default)
        {
            // Write checks the driver, the type, null data and the address in that order. Unlike
            // Read there is no length check; len is only used by the AB Net byte-array tag write
            // and by strings.
            if (_deviceNet == null)
            {
                return new PLCRunResult(false, "Device Not Connected");
            }
            
            if (dataType == PLCDataTypeEnum.Empty)
            {
                return new PLCRunResult(false, "Not Support Empty Data Type");
            }

            if (data == null)
            {
                return new PLCRunResult(false, "Data can not be Null");
            }

            if (String.IsNullOrEmpty(address))
            {
                return new PLCRunResult(false, "Address can not be null or empty");
            }

            // The optional delay comes before the type check, so even a mismatched write waits
            // FakeComHslSleepInterval milliseconds.
            if (FakeComHslSleepInterval > 0)
            {
                Thread.Sleep(FakeComHslSleepInterval);
            }

            // 判断data的类型是不是和对应的PLCType一样
            Type typeData = data.GetType();
            // For arrays the element type is compared. The comparison is exact Type equality with
            // no numeric conversion, so the value must already be the CLR type that
            // PLCHelper.GetType returns for dataType, or the call fails with "DataType Not matched
            // the data".
            Type basicType = typeData;
            if (typeData.IsArray)
            {
                basicType = typeData.GetElementType();
            }
            if (PLCHelper.GetType(dataType) != basicType)
            {
                return new PLCRunResult(false, "DataType Not matched the data");
            }
            var ret = new PLCRunResult();
            string dataAddress = GetDataAddress( area, address);
            switch (dataType)
            {
                // Each numeric case tests the scalar and the array form. Because the type check
                // above has passed, at most one of them matches; if neither does, ret is returned
                // without a driver call.
                case PLCDataTypeEnum.Bool:
                    if (data is bool)
                    {
                        bool dataBool = (bool) data;
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataBool);
                        SetResult(ret, hslret);
                    }

                    if (data is bool[])
                    {
                        bool[] dataBool = data as bool[];
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataBool);
                        SetResult(ret, hslret);
                    }

                    break;
                case PLCDataTypeEnum.Byte:
                {
                    // hslret starts as a new OperateResult, so SetResult always receives a value
                    // even if neither byte branch runs.
                    byte[] dataBytes = null;
                    OperateResult hslret = new OperateResult();
                    if (data is byte)
                    {
                        byte dataByte = (byte) data;
                        dataBytes = new byte[1];
                        dataBytes[0] = dataByte;
                        // AB Net drivers take a typed tag write: a single byte is sent as a
                        // two-byte buffer padded with a zero, with element count 1 and type code
                        // 0xC2 passed through unchanged. Other drivers receive the one-byte array
                        // through the plain Write.
                        AllenBradleyNet all = _deviceNet as AllenBradleyNet;
                        if (all != null)
                        {
                            hslret = all.WriteTag(dataAddress, (ushort)0xC2, new byte[2]{dataByte,0}, 1);
                        }
                        else
                        {
                            hslret = _deviceNet.Write(dataAddress, dataBytes);
                        }
                    }

                    if (data is byte[])
                    {
                        dataBytes = data as byte[];
                        AllenBradleyNet all = _deviceNet as AllenBradleyNet;
                        if (all != null)
                        {
                            // The element count sent to WriteTag is len rather than the array
                            // length; for example, six bytes with len 4 report 4 elements. Other
                            // drivers write the whole array and ignore len.
                            hslret = all.WriteTag(dataAddress, (ushort)0xC2, (byte[])data, len);
                        }
                        else
                        {
                            hslret = _deviceNet.Write(dataAddress, dataBytes);
                        }
                    }

                    SetResult(ret, hslret);
                    break;
                }
                case PLCDataTypeEnum.DInt:
                {
                    byte[] dataBytes = null;
                    // DInt mirrors the read: each signed byte is cast to its raw bit pattern, so
                    // -1 is sent as 255, and the result is written as a byte array.
                    if (data is sbyte)
                    {
                        sbyte dataByte = (sbyte) data;
                        dataBytes = new byte[1];
                        dataBytes[0] = (byte) dataByte;
                    }
                    else
                    {
                        sbyte[] dataBytesList = data as sbyte[];
                        if (dataBytesList != null)
                        {
                            dataBytes = new byte[dataBytesList.Length];
                            for (int i = 0; i < dataBytesList.Length; i++)
                            {
                                dataBytes[i] = (byte) dataBytesList[i];
                            }
                        }
                    }
                    OperateResult hslret = _deviceNet.Write(dataAddress, dataBytes);
                    SetResult(ret, hslret);
                    break;
                }
                case PLCDataTypeEnum.Int:
                    if (data is Int16)
                    {
                        Int16 dataInt = (Int16) data;
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataInt);
                        SetResult(ret, hslret);
                    }

                    if (data is Int16[])
                    {
                        Int16[] dataInt = data as Int16[];
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataInt);
                        SetResult(ret, hslret);
                    }

                    break;
                case PLCDataTypeEnum.UInt:
                    if (data is UInt16)
                    {
                        UInt16 dataInt = (UInt16) data;
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataInt);
                        SetResult(ret, hslret);
                    }

                    if (data is UInt16[])
                    {
                        UInt16[] dataInt = data as UInt16[];
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataInt);
                        SetResult(ret, hslret);
                    }

                    break;
                case PLCDataTypeEnum.DWord:
                    if (data is Int32)
                    {
                        Int32 dataInt = (Int32) data;
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataInt);
                        SetResult(ret, hslret);
                    }

                    if (data is Int32[])
                    {
                        Int32[] dataInt = data as Int32[];
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataInt);
                        SetResult(ret, hslret);
                    }

                    break;
                case PLCDataTypeEnum.UDInt:
                    if (data is UInt32)
                    {
                        UInt32 dataInt = (UInt32) data;
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataInt);
                        SetResult(ret, hslret);
                    }

                    if (data is UInt32[])
                    {
                        UInt32[] dataInt = data as UInt32[];
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataInt);
                        SetResult(ret, hslret);
                    }

                    break;

                case PLCDataTypeEnum.Long:
                    if (data is Int64)
                    {
                        Int64 dataInt = (Int64) data;
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataInt);
                        SetResult(ret, hslret);
                    }

                    if (data is Int64[])
                    {
                        Int64[] dataInt = data as Int64[];
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataInt);
                        SetResult(ret, hslret);
                    }

                    break;
                case PLCDataTypeEnum.ULong:
                    if (data is UInt64)
                    {
                        UInt64 dataInt = (UInt64) data;
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataInt);
                        SetResult(ret, hslret);
                    }

                    if (data is UInt64[])
                    {
                        UInt64[] dataInt = data as UInt64[];
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataInt);
                        SetResult(ret, hslret);
                    }

                    break;
                // Float and Double test the scalar first and fall back to the array form through
                // as, skipping the write when that cast yields null.
                case PLCDataTypeEnum.Float:
                    if (data is float)
                    {
                        float dataNum = (float) data;
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataNum);
                        SetResult(ret, hslret);
                    }
                    else
                    {
                        float[] dataNum = data as float[];
                        if (dataNum != null)
                        {
                            OperateResult hslret = _deviceNet.Write(dataAddress, dataNum);
                            SetResult(ret, hslret);
                        }
                    }

                    break;
                case PLCDataTypeEnum.Double:
                    if (data is double)
                    {
                        double dataNum = (double) data;
                        OperateResult hslret = _deviceNet.Write(dataAddress, dataNum);
                        SetResult(ret, hslret);
                    }
                    else
                    {
                        double[] dataNum = data as double[];
                        if (dataNum != null)
                        {
                            OperateResult hslret = _deviceNet.Write(dataAddress, dataNum);
                            SetResult(ret, hslret);
                        }
                    }

                    break;

                case PLCDataTypeEnum.String:
                    // Strings replace ret with the base WriteString result, cast to PLCRunResult;
                    // len and the encoding chosen by code are passed on.
                    ret = (PLCRunResult) WriteString(dataAddress, (string) data, len, PLCHelper.GetEncoding(code));
                    break;

            }

            return ret;
        }
    }
}
