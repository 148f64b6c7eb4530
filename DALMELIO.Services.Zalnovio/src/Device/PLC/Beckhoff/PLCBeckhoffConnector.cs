/*
 * Reads and writes typed values on a PLC through an HslCommunication device object held in the
 * shared _deviceNet field, which Create fills with a BeckhoffAdsNet when the ADS protocol is
 * chosen. Read and Write follow one path. They reject bad input, optionally sleep, and join area
 * and address through GetDataAddress. They then dispatch on the data type to the matching Hsl call
 * and hand its OperateResult to SetResult. Strings go through the base ReadString and WriteString
 * with an encoding picked from the code argument. Until Create has set _deviceNet, both methods
 * return a "Device Not Connected" failure.
 */
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.LogNet;
using HslCommunication.Profinet.AllenBradley;
using HslCommunication.Profinet.Beckhoff;
using System;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.PLC.Inovance;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Beckhoff
{
    /// <summary>
    /// 样例
    /// </summary>
    internal class PLCBeckhoffConnector : PlcConnetorBase
    {
        /// <summary>
        /// Model and protocol go to the base class unchanged, and no device object is built here.
        /// </summary>
        public PLCBeckhoffConnector(PLCModelEnums model, PLCCommunicationProtocolEnum protocol) :
            base(model, protocol)
        {
        }

        /// <summary>
        /// Registers the link-check default address first, then builds the device object for the
        /// protocol. Only BeckhoffAds assigns a new BeckhoffAdsNet. For any other protocol
        /// _deviceNet is not touched here, and whatever it already holds is returned.
        /// </summary>
        protected override IReadWriteNet Create(PLCCommunicationProtocolEnum protocol)
        {
            // The area and address are passed as separate strings, M and 100, which the debug
            // message below reports together as M100.
            SetCheckLinkDefaultPlcAddr("M", "100");//仅供参考
            if (protocol == PLCCommunicationProtocolEnum.BeckhoffAds)
            {
                _deviceNet = new BeckhoffAdsNet();
            }

            // The message is only formatted when debug logging is on, so the interpolation costs
            // nothing otherwise.
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Device, nameof(PLCInovanceConnector),
                    $"Create readWriteNet={protocol}, heartbeat addr=M100.");
            }

            return _deviceNet;
        }

        /// <summary>
        /// Builds the single address string that every Hsl call in Read and Write receives.
        /// </summary>
        protected override string GetDataAddress(string area, string address)
        {
            // The prefix is looked up even for the Tag area, where it is then ignored.
            var pre = GetDataArea(area);

            // Tag addresses are used exactly as written with no area prefix, and a null address
            // becomes an empty string instead of failing.
            if (area == "Tag")
            {
                return $"{address ?? ""}";
            }

            // For other areas the prefix is joined directly to the address with no separator, so a
            // prefix P and address 100 give P100.
            return $"{pre}{address}";
        }

        /// <summary>
        /// Preconditions are checked in order: no device, Empty type, zero length, then null or
        /// empty address. The first one that fails returns a failed PLCRunResult with its message,
        /// and no device call is made. After that, len chooses between a single-value read and an
        /// array read of len elements.
        /// </summary>
        public override IPLCRunResult Read(PLCDataTypeEnum dataType, string area, string address, ushort len,
            PLCCodeEnum code = PLCCodeEnum.UTF8)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Device, nameof(PLCInovanceConnector),
                    $"Read dataType={dataType}, area={area}， address={address},len={len}.");
            }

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

            if (string.IsNullOrEmpty(address))
            {
                return new PLCRunResult(false, "Address can not be null or empty");
            }

            var result = new PLCRunResult();

            var addr = GetDataAddress(area, address);

            // A positive interval blocks the calling thread for that many milliseconds before the
            // device call. The wait happens only after every precondition has passed.
            if (FakeComHslSleepInterval > 0)
            {
                System.Threading.Thread.Sleep(FakeComHslSleepInterval);
            }

            // A data type with no case below leaves result as the fresh PLCRunResult created
            // above, untouched by any device call.
            switch (dataType)
            {
                case PLCDataTypeEnum.Bit:


                    // With len 1 the single-value overload is used, so the result holds one bool.
                    // Any larger len uses the counted overload, which returns a bool array of len
                    // elements.
                    if (len == 1)
                    {
                        var opRead = _deviceNet.ReadBool(addr);
                        SetResult(result, opRead);
                    }
                    else
                    {
                        var opRead = _deviceNet.ReadBool(addr, len);
                        SetResult(result, opRead);
                    }


                    break;
                case PLCDataTypeEnum.Byte:
                    // Bytes are always read as an array of len, even when only one is wanted.
                    var opRead1 = _deviceNet.Read(addr, len);
                    SetResult(result, opRead1);

                    if (len == 1)
                    {
                        // For len 1 the first element replaces the array so callers get a scalar.
                        // If Content is null, the result becomes null instead of throwing.
                        var trsRes = opRead1.Content?[0];
                        result.Result = trsRes;
                    }

                    break;

                case PLCDataTypeEnum.SByte:
                    // The signed case reads raw bytes through the byte Read and converts them
                    // itself.
                    var opRead2 = _deviceNet.Read(addr, len);
                    // Starting from an empty array means a failed read hands SetResult an empty
                    // array rather than null.
                    sbyte[] v2 = Array.Empty<sbyte>();

                    if (opRead2.IsSuccess)
                    {
                        v2 = new sbyte[len];
                        for (int i = 0; i < len; i++)
                        {
                            // Each byte keeps its bit pattern when cast, so 0xFF becomes -1 and
                            // 0x7F stays 127.
                            v2[i] = (sbyte)opRead2.Content[i];
                        }
                    }

                    // The wrapper copies the raw read's success flag, message and error code, so
                    // SetResult sees the same outcome with the converted array as its content.
                    OperateResult<sbyte[]> op2 = new OperateResult<sbyte[]>()
                    {
                        IsSuccess = opRead2.IsSuccess,
                        Message = opRead2.Message,
                        ErrorCode = opRead2.ErrorCode,
                        Content = v2
                    };
                    SetResult(result, op2);

                    // A successful read of a single value sets a scalar (the first element); for
                    // len greater than 1 the array placed by SetResult is kept.
                    if (opRead2.IsSuccess)
                    {
                        if (len == 1)
                        {
                            result.Result = v2[0];
                        }
                    }
                    else
                    {
                        // On failure the value is cleared to null, replacing the empty array that
                        // SetResult was given.
                        result.Result = null;
                    }

                    break;
                case PLCDataTypeEnum.Short:

                    // Same split as Bit: len 1 reads one short, and a larger len reads an array of
                    // len shorts. The remaining numeric cases repeat this with their own
                    // overloads.
                    if (len == 1)
                    {
                        var opRead = _deviceNet.ReadInt16(addr);
                        SetResult(result, opRead);
                    }
                    else
                    {
                        var opRead = _deviceNet.ReadInt16(addr, len);
                        SetResult(result, opRead);
                    }

                    break;
                case PLCDataTypeEnum.UShort:

                    if (len == 1)
                    {
                        var opRead = _deviceNet.ReadUInt16(addr);
                        SetResult(result, opRead);
                    }
                    else
                    {
                        var opRead = _deviceNet.ReadUInt16(addr, len);
                        SetResult(result, opRead);
                    }

                    break;
                case PLCDataTypeEnum.Int:

                    if (len == 1)
                    {
                        var opRead = _deviceNet.ReadInt32(addr);
                        SetResult(result, opRead);
                    }
                    else
                    {
                        var opRead = _deviceNet.ReadInt32(addr, len);
                        SetResult(result, opRead);
                    }

                    break;
                case PLCDataTypeEnum.UInt:

                    if (len == 1)
                    {
                        var opRead = _deviceNet.ReadUInt32(addr);
                        SetResult(result, opRead);
                    }
                    else
                    {
                        var opRead = _deviceNet.ReadUInt32(addr, len);
                        SetResult(result, opRead);
                    }

                    break;
                case PLCDataTypeEnum.Long:

                    if (len == 1)
                    {
                        var opRead = _deviceNet.ReadInt64(addr);
                        SetResult(result, opRead);
                    }
                    else
                    {
                        var opRead = _deviceNet.ReadInt64(addr, len);
                        SetResult(result, opRead);
                    }

                    break;
                case PLCDataTypeEnum.Ulong:

                    if (len == 1)
                    {
                        var opRead = _deviceNet.ReadUInt64(addr);
                        SetResult(result, opRead);
                    }
                    else
                    {
                        var opRead = _deviceNet.ReadUInt64(addr, len);
                        SetResult(result, opRead);
                    }

                    break;
                case PLCDataTypeEnum.Float:


                    if (len == 1)
                    {
                        // Float follows the same pattern, and the byte order comes from whatever
                        // the device object was configured with.
                        var opRead = _deviceNet.ReadFloat(addr);
                        SetResult(result, opRead);
                    }
                    else
                    {
                        var opRead = _deviceNet.ReadFloat(addr, len);
                        SetResult(result, opRead);
                    }

                    break;
                case PLCDataTypeEnum.Double:

                    if (len == 1)
                    {
                        var opRead = _deviceNet.ReadDouble(addr);
                        SetResult(result, opRead);
                    }
                    else
                    {
                        var opRead = _deviceNet.ReadDouble(addr, len);
                        SetResult(result, opRead);
                    }

                    break;
                case PLCDataTypeEnum.String:

                    // Strings return straight from ReadString, so the result built above is
                    // discarded. len is passed on, along with the encoding PLCHelper.GetEncoding
                    // gives for code, which defaults to UTF8.
                    return ReadString(addr, len, PLCHelper.GetEncoding(code));
            }

            return result;
        }

        /// <summary>
        /// Preconditions are checked in order: no device, Empty type, null data, then null or empty
        /// address. Unlike Read there is no check on len. len is only used by the string write and
        /// the AllenBradleyNet byte-array branch.
        /// </summary>
        public override IPLCRunResult Write(PLCDataTypeEnum dataType, string area, string address, ushort len,
            object data, PLCCodeEnum code = PLCCodeEnum.UTF8)
        {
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

            if (string.IsNullOrEmpty(address))
            {
                return new PLCRunResult(false, "Address can not be null or empty");
            }

            // The optional delay comes before the type check, so a write that is then rejected for
            // a mismatched type still waits.
            if (FakeComHslSleepInterval > 0)
            {
                System.Threading.Thread.Sleep(FakeComHslSleepInterval);
            }

            // The runtime type of the boxed value is compared, so a long given for an Int write
            // fails even when the number would fit in an int.
            var dataTypeResult = data.GetType();

            var writeType = dataTypeResult;
            // Arrays are judged by their element type, so 5 and new[] { 5, 6 } pass the same
            // check.
            if (dataTypeResult.IsArray)
            {
                writeType = dataTypeResult.GetElementType(); //数组则取元素类型进行判断，返回值为Bit为错误
            }

            // A mismatch returns before the address is built or anything is sent to the device.
            if (PLCHelper.GetType(dataType) != writeType) //类型和要求的不合
            {
                return new PLCRunResult(false, "DataType Not matched the data");
            }

            var result = new PLCRunResult();

            var addr = GetDataAddress(area, address);

            switch (dataType)
            {
                // Each numeric case accepts either the scalar or its array type and passes the Hsl
                // OperateResult to SetResult. If data is neither, nothing is written and the fresh
                // result is returned.
                case PLCDataTypeEnum.Bit:
                    if (data is bool)
                    {
                        var dataValue = (bool)data;
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }
                    else if (data is bool[])
                    {
                        var dataValue = data as bool[];
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }

                    break;
                case PLCDataTypeEnum.Byte:

                    // opRaw starts as a default OperateResult, so if data is neither byte nor
                    // byte[], that default is what SetResult receives.
                    byte[] rawValue = null;

                    OperateResult opRaw = new OperateResult();

                    if (data is byte)
                    {
                        var dataValue = (byte)data;
                        rawValue = new[] { dataValue };

                        //block读写
                        if (_deviceNet is AllenBradleyNet switchNet)
                        {
                            opRaw = switchNet.WriteTag(addr, 0xC2, new byte[] { dataValue, 0 }, 1);
                        }
                        else
                        {
                            opRaw = _deviceNet.Write(addr, rawValue);
                        }
                    }
                    else if (data is byte[])
                    {
                        var _rawValue = data as byte[];
                        rawValue = _rawValue;

                        //block读写
                        if (_deviceNet is AllenBradleyNet switchNet)
                        {
                            // Here the count passed is len rather than the array's own length, so
                            // len is expected to describe the data given.
                            opRaw = switchNet.WriteTag(addr, 0xC2, _rawValue, (int)len);
                        }
                        else
                        {
                            // Every other device object writes the raw bytes exactly as given.
                            opRaw = _deviceNet.Write(addr, rawValue);
                        }
                    }

                    SetResult(result, opRaw);
                    break;
                case PLCDataTypeEnum.SByte:

                    byte[] v = null;

                    // Signed bytes are sent as their bit pattern through the byte-array Write, so
                    // -1 goes out as 0xFF.
                    if (data is sbyte)
                    {
                        var value = (sbyte)data;
                        v = new byte[1];
                        v[0] = (byte)value;
                    }
                    else if (data is sbyte[])
                    {
                        var values = data as sbyte[];

                        v = new byte[values.Length];
                        // Each element is cast separately into a new byte array of the same
                        // length.
                        for (int i = 0; i < values.Length; i++)
                        {
                            v[i] = (byte)values[i];
                        }
                    }

                    OperateResult op2 = _deviceNet.Write(addr, v);
                    SetResult(result, op2);
                    break;

                case PLCDataTypeEnum.Short:
                    // A scalar goes through the single-value overload and an array through the
                    // array overload. The array's length sets how many values are written, and len
                    // is not used.
                    if (data is short)
                    {
                        var dataValue = (short)data;
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }
                    else if (data is short[])
                    {
                        var dataValue = data as short[];
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }

                    break;
                case PLCDataTypeEnum.UShort:
                    if (data is ushort)
                    {
                        var dataValue = (ushort)data;
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }
                    else if (data is ushort[])
                    {
                        var dataValue = data as ushort[];
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }

                    break;
                case PLCDataTypeEnum.Int:
                    if (data is int)
                    {
                        var dataValue = (int)data;
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }
                    else if (data is int[])
                    {
                        var dataValue = data as int[];
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }

                    break;
                case PLCDataTypeEnum.UInt:
                    if (data is uint)
                    {
                        var dataValue = (uint)data;
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }
                    else if (data is uint[])
                    {
                        var dataValue = data as uint[];
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }

                    break;
                case PLCDataTypeEnum.Long:
                    if (data is long)
                    {
                        var dataValue = (long)data;
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }
                    else if (data is long[])
                    {
                        var dataValue = data as long[];
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }

                    break;
                case PLCDataTypeEnum.Ulong:
                    if (data is ulong)
                    {
                        var dataValue = (ulong)data;
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }
                    else if (data is ulong[])
                    {
                        var dataValue = data as ulong[];
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }

                    break;
                case PLCDataTypeEnum.Float:
                    if (data is float)
                    {
                        var dataValue = (float)data;
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }
                    else if (data is float[])
                    {
                        var dataValue = data as float[];
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }

                    break;
                case PLCDataTypeEnum.Double:
                    if (data is double)
                    {
                        var dataValue = (double)data;
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }
                    else if (data is double[])
                    {
                        var dataValue = data as double[];
                        var opWrite = _deviceNet.Write(addr, dataValue);
                        SetResult(result, opWrite);
                    }

                    break;
                case PLCDataTypeEnum.String:

                    // The string path replaces result with the PLCRunResult cast of WriteString's
                    // return, passing len and the encoding chosen from code.
                    result = (PLCRunResult)this.WriteString(addr, (string)data, len,
                        PLCHelper.GetEncoding(code));
                    break;
            }

            return result;
        }
    }
}
