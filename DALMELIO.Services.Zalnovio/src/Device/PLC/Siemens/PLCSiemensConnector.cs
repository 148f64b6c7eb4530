/*
 * Adapts the HSL Siemens drivers to the connector base. Create builds the driver for the chosen
 * protocol, and Config sets the S7 connection parameters while leaving other drivers to the base.
 * GetDataAddress pads DB addresses before the base builds the full address. Strings use a two-byte
 * header, buffer size then actual length, which WriteString writes and ReadString reads back
 * through the Device driver.
 */
using System;
using System.Collections.Generic;
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.Profinet.Siemens;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Siemens
{
    internal class PLCSiemensConnector : PlcConnetorBase
    {
        public PLCSiemensConnector(PLCModelEnums model, PLCCommunicationProtocolEnum protocol) : base(model, protocol)
        {
        }

        /// <summary>
        /// DB区地址没有小数点时补上.0
        /// </summary>
        /// <param name="area">PLC区域</param>
        /// <param name="address">PLC地址，比如M300,I110</param>
        /// <returns>数据地址</returns>
        protected override string GetDataAddress(string area, string address)
        {
            // DB1后面的.0
            if (area == "DB")
            {
                // A DB address without a dot gets ".0" appended, so "1" becomes "1.0" while "1.2"
                // passes through; other areas are not changed.
                if (address.IndexOf('.') == -1)
                {
                    address = String.Format("{0}{1}0", address, '.');
                }
            }

            return base.GetDataAddress(area, address);
        }

        /// <summary>
        /// 创建底层HSL库的读写Net
        /// </summary>
        /// <param name="protocol">通讯协议</param>
        /// <returns>读写Read实例</returns>
        protected override IReadWriteNet Create(PLCCommunicationProtocolEnum protocol)
        {
            // The link-check default is set to area M, address 100 for every protocol, before the
            // driver is chosen. A protocol not listed below makes Create return null.
            SetCheckLinkDefaultPlcAddr("M", "100");
            IReadWriteNet ret = null;
            switch (protocol)
            {
                case PLCCommunicationProtocolEnum.SiemensS7:
                    // Only S7 uses the model, which HslHelper converts to HSL's Siemens PLC type.
                    ret = new SiemensS7Net(HslHelper.ToHslSiemensPLCS(Model));
                    break;
                case PLCCommunicationProtocolEnum.SiemensFetchWrite:
                    ret = new SiemensFetchWriteNet();
                    break;
                case PLCCommunicationProtocolEnum.SiemensMPI:
                    ret = new SiemensMPI();
                    break;
                case PLCCommunicationProtocolEnum.SiemensPPI:
                    ret = new SiemensPPI();
                    break;
                case PLCCommunicationProtocolEnum.SiemensPPIOverTcp:
                    ret = new SiemensPPIOverTcp();
                    break;
                default:
                    break;
            }

            // 增加Debug日志
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Device, "PLCSiemensConnector", $"Create readWriteNet={protocol}.");
            }

            return ret;
        }

        /// <summary>
        /// 读字符串
        /// </summary>
        /// <param name="dataAddress">字符串读取地址</param>
        /// <param name="len">允许的最大长度</param>
        /// <param name="encoding">编码方式</param>
        /// <returns>文件操作结果</returns>
        protected override IPLCRunResult ReadString(string dataAddress, ushort len, System.Text.Encoding encoding)
        {
            var fileRet = new PLCRunResult();
            try
            {
                // 读取len+2的数据，实际的字符串数据是从第3个字节开始的，需要实际长度则使用2（第2个）字节的数据
                len += 2;
                string result = string.Empty;

                string dataAdress = dataAddress;
                // The read covers the two header bytes plus the requested length; for example, len
                // 10 reads 12 bytes.
                OperateResult<byte[]> hslRet = Device.Read(dataAdress, len);
                if (hslRet.IsSuccess)
                {
                    byte[] buf = hslRet.Content;
                    int len1 = buf.Length - 2;
                    if (buf.Length > 0)
                    {
                        // The second header byte holds the stored length. A stored length below
                        // the enlarged len is decoded as is but also recorded in ErrorMsg; for
                        // example, 5 with len 12 decodes 5 bytes and sets "Data Longer 5" while
                        // the call still succeeds. Otherwise len1 becomes len - 2, which is the
                        // originally requested size.
                        len1 = System.Convert.ToInt32(buf[1]);
                        if (len1 < len)
                        {
                            fileRet.ErrorMsg = "Data Longer " + len1;
                        }
                        else
                        {
                            // 实际的数据长度大于读取的长度了，需要减去2再用于截取剩余数据
                            len1 = len - 2;
                        }

                        // Decoding starts at offset 2, past the header.
                        result = encoding.GetString(buf, 2, len1);
                        // 最后用Trim去掉最后的\0
                        result = result.Trim('\0');
                        fileRet.Result = result;
                        fileRet.IsSuccess = true;
                        return fileRet;
                    }
                    else
                    {
                        // An empty buffer is not marked successful here, and its Result is the
                        // '\0' character.
                        fileRet.Result = '\0';
                    }
                }
                else
                {
                    fileRet.ErrorMsg = hslRet.Message;
                }
            }
            catch (Exception ex)
            {
                fileRet.ErrorMsg = ex.Message;
                RunningLog.WriteError(Core.Enums.VPModule.Device, "PLCConnector", "PLCSiemens", "0x0070001D",
                    $"ReadString Address={dataAddress} Len={len} Error.Ex:{ex}");
            }
            finally
            {

                // 增加Debug日志
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Core.Enums.VPModule.Device, "PLCSiemensConnector",
                        $"ReadString done,result={fileRet.ToString()}.");
                }


            }
            
            return fileRet;
        }

        /// <summary>
        /// 写字符串，数据前两个字节为Buffer长度和实际长度
        /// </summary>
        /// <param name="dataAddress">数据地址</param>
        /// <param name="strValue">字符串</param>
        /// <param name="len">字符串Buffer长度</param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        protected override IPLCRunResult WriteString(string dataAddress, string strValue, ushort len, System.Text.Encoding encoding)
        {
            var fileRet = new PLCRunResult();

            try
            {
                string offset = dataAddress;

                byte[] valueByte = encoding.GetBytes(strValue);
                // Text whose encoded byte count exceeds len fails before any write. The limit
                // applies to bytes, so multibyte encodings reach it with fewer characters.
                if (valueByte.Length > len)
                {
                    fileRet.ErrorMsg = "Data longer";
                    return fileRet;
                }
                List<byte> byteValues = new List<byte>();
                // Buffer长度
                byteValues.AddRange(new byte[2] { (byte)len, (byte)valueByte.Length });

                byteValues.AddRange(valueByte);

                // The payload is the header followed by the text; for example, "AB" with len 10 in
                // a single-byte encoding writes 10, 2 and then the two text bytes. Bytes after the
                // text in the PLC buffer are not cleared.
                OperateResult hslRet = Device.Write(offset, byteValues.ToArray());
                SetResult(fileRet, hslRet);
                return fileRet;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(Core.Enums.VPModule.Device, "PLCConnector", "PLCSiemens", "0x0070001E",
                    $"WriteString Address={dataAddress} Value={strValue} Len={len} Error.Ex:{ex}");
                fileRet.ErrorMsg = ex.Message;
                fileRet.IsSuccess = false;
                return fileRet;
            }
            finally
            {

                // 增加Debug日志
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Core.Enums.VPModule.Device, "PLCSiemensConnector",
                        $"WriteString done,result={fileRet.ToString()}.");
                }
            }

           
        }

        /// <summary>
        /// 进行设备配置
        /// 
        /// 
        /// </summary>
        protected override void Config()
        {
            // S7 drivers get the IP address, the port (102 when Port is 0), rack 0, a connect
            // timeout of 5000 and the configured slot. Every other driver falls back to
            // base.Config.
            if (Device is SiemensS7Net s7)
            {
                s7.IpAddress = Ip;
                s7.Port = (Port == 0 ? 102 : Port);
                // 机架号
                s7.Rack = 0;
                // 超时时间
                s7.ConnectTimeOut = 5000;
                // 插槽号
                s7.Slot = (byte)Slot;
            }
            else
            {
                base.Config();
            }
        }
    }
}
