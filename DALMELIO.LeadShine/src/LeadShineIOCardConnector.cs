/*
 * Talks to the card through P/Invoke calls into ioc0640.dll. The first Init call in the process
 * runs the native board initialization. It records each detected board number as free in a static
 * table shared by all connectors. Each connector then claims its configured card number, and
 * DisConnect releases it again. Connect only reports whether Init succeeded. Reads and writes
 * convert the zero-based BitIndex to the library's one-based offset and treat a native 0 bit as
 * active. Group reads return 32 flags for group 0 and 15 or 16 for other groups. Failures are
 * logged and returned as false rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.LeadShine.IOCard
{
    /// <summary>
    /// Each method binds to the export of the same name in ioc0640.dll. If the DLL cannot be
    /// loaded, the first call throws DllNotFoundException, which every caller below catches and
    /// logs.
    /// </summary>
    static class IOC0640
    {
        /// 自动获取IO卡所用的端口信息, 且初始化
        ///[输出] 返回被系统检测到的IO卡数量
        //函数 1
        [System.Runtime.InteropServices.DllImport("ioc0640.dll")]
        public static extern int ioc_board_init();

        /// 获取控制卡的当前IO输出状态, 被上位机取回存放在value中.
        /// [参数 1] board    := (用于指定IO卡号)
        /// [参数 2] bank     := (用于指定IO卡的IO组, 每组有15个IO)
        /// [输出值] 状态值
        //函数 3
        [System.Runtime.InteropServices.DllImport("ioc0640.dll")]
        public static extern int ioc_read_outport(System.UInt16 board, System.UInt16 bank);

        /// 获取控制卡的IO输入状态, 被上位机取回存放在value中，请先把卡上对应IO的JP拨到XIN.
        /// [参数 1] board    := (用于指定IO卡号)
        /// [参数 2] bank     := (用于指定IO卡的IO组, 每组有15个IO)
        /// [输出值] 状态值，0/1分别表示对应IO的高低
        //函数 6
        [System.Runtime.InteropServices.DllImport("ioc0640.dll")]
        public static extern int ioc_read_inport(System.UInt16 board, System.UInt16 bank);

        //函数 7
        [System.Runtime.InteropServices.DllImport("ioc0640.dll")]
        public static extern int ioc_read_inbit(System.UInt16 board, System.UInt16 offset);

        /// 读控制卡对应输出点为高电平或低电平.
        /// [参数 1] chipnum     := (用于指定IO卡号)
        /// [参数 2] offset      := 输出通道号
        /// [输出值] 0\false 为低电平; 1\true 为高电平;
        /// 注意 1：全局编号3, 本函数也不再推荐
        [System.Runtime.InteropServices.DllImport("ioc0640.dll")]
        public static extern int ioc_read_outbit(System.UInt16 board, System.UInt16 offset);

        /// 将value 指定的值写到IO组对应的端口上.
        /// [参数 1] board    := (用于指定IO卡号)
        /// [参数 2] bank     := (用于指定IO卡的IO组, 每组有15个IO)
        /// [参数 3] value    := 对应状态值, 比如要写0xffffff表示IO0-IO14 端口都为低电平.
        /// [输出值] 0 正常执行.
        //函数 9
        [System.Runtime.InteropServices.DllImport("ioc0640.dll")]
        public static extern int ioc_write_outport(System.UInt16 board, System.UInt16 bank, int value);

        /// 置控制卡对应输出点为高电平或低电平.
        /// [参数 1] chipnum     := (用于指定IO卡号)
        /// [参数 2] offset      := 输出通道号, 多IO卡情况, 全局编号
        /// [参数 3] value       := 0 置低电平; 1 置高电平;
        /// [输出值] 0 正常执行.
        /// 注意 1：全局编号, 本函数也不再推荐
        //函数 10
        [System.Runtime.InteropServices.DllImport("ioc0640.dll")]
        public static extern uint ioc_write_outbit(System.UInt16 board, System.UInt16 offset, int value);
    }
    class LeadShineIOCardConnector : IOCardConnectorBase
    {
        /// <summary>
        /// This flag is static and cleared after the first attempt whatever the result. Later Init
        /// calls never run ioc_board_init again and rely only on the table.
        /// </summary>
        static bool IsFirstConnect = true;
        private bool _isInit;
        private string? _deviceDescription;
        /// <summary>
        /// The value -1 is replaced by the constructor argument. It is the board number used both
        /// as the table key and as the native board parameter.
        /// </summary>
        private int _cardNo = -1;
        /// <summary>
        /// The table is shared by all connectors. The key is a board number from 0 to the detected
        /// count minus 1, and true means the board is unclaimed.
        /// </summary>
        public static Dictionary<int, bool> _availableCardNoDic = new Dictionary<int, bool>();//key 板卡号，value 是否可用
        public LeadShineIOCardConnector(int CardNO)
        {
            _cardNo = CardNO;
            _isInit = false;
        }

        /// <summary>
        /// Init must succeed before Connect returns true or any read or write reaches the DLL.
        /// _isInit is set only at the end of the success path.
        /// </summary>
        public void Init(string deviceDescription)
        {
            _deviceDescription = deviceDescription;
            try
            {
                if (IsFirstConnect)
                {
                    // The native call returns the number of detected boards. Zero or a negative
                    // value is treated as failure.
                    var res = IOC0640.ioc_board_init();
                    IsFirstConnect = false;
                    if (res <= 0)
                    {
                        RunningLog.WriteError(VPModule.SYSTEM, "IOCard", "LeadShineIO", "0x00700001", $"Init LeadShineIOCard DeviceDescription='{deviceDescription}' Failed. Failed to initialize, no card available.");
                        return;
                    }
                    else
                    {
                        // For example, a result of 2 adds boards 0 and 1 as free. A second
                        // first-time call would hit duplicate keys, which the static flag
                        // prevents.
                        for (int i = 0; i < res; i++)
                        {
                            _availableCardNoDic.Add(i, true);
                        }
                    }
                }
                //choose one card from all available cards
                if (_availableCardNoDic.ContainsKey(_cardNo) && _availableCardNoDic[_cardNo] == true)
                {
                    // Claiming the board makes another connector with the same card number fail in
                    // Init until this one calls DisConnect.
                    _availableCardNoDic[_cardNo] = false;
                }
                else
                {
                    // This branch also covers a card number that was never detected, such as 3
                    // when only boards 0 and 1 exist. The log still says "occupied".
                    RunningLog.WriteError(VPModule.SYSTEM, "IOCard", "LeadShineIO", "0x00700001", $"Init LeadShineIOCard DeviceDescription='{_deviceDescription}'Failed to initialize ({_cardNo}) is occupied.");
                    return;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "IOCard", "LeadShineIO", "0x00700001", $"Init LeadShineIOCard DeviceDescription='{_deviceDescription}'Failed.Ex:{ex}.");
                return;
            }
            _isInit = true;
        }

        public override bool Connect()
        {
            return _isInit;
        }

        /// <summary>
        /// The board is freed only if this connector had claimed it. Afterwards Connect returns
        /// false until Init succeeds again.
        /// </summary>
        public override void DisConnect()
        {
            //断开连接;
            if (_isInit)
            {
                if (_availableCardNoDic.ContainsKey(_cardNo))
                {
                    _availableCardNoDic[_cardNo] = true;
                }
                _isInit = false;
            }
        }
        public bool ReadGroup(int group, out bool[] value)
        {
            value = null;
            if (!_isInit)
            {
                return false;
            }

            try
            {
                // The native int is reinterpreted as uint so the bitwise inversion and shifts
                // below work on all 32 bits.
                UInt32 res = (uint)IOC0640.ioc_read_inport((UInt16)_cardNo, (UInt16)group);
                RunningLog.WriteInfo(VPModule.SYSTEM, "LeadShineIOCard", $"Read inport, operation result {res}");
                // The inversion turns a 0 bit from the card into true. For example, a raw value of
                // 0xFFFFFFFE inverts to 1, giving value[0] true and every other entry false.
                res = ~res;
                // Group 0 yields 32 flags. Any other group yields 15, the bank size given for
                // ioc_read_inport.
                if (group == 0)
                {
                    value = new bool[32];
                    for (int k = 0; k < 32; k++)
                    {
                        // Bits are taken least significant first, so value[k] is bit k of the
                        // inverted word.
                        var val = (res & 1) == 1;
                        res >>= 1;
                        value[k] = val;
                    }
                    return true;
                }
                else
                {
                    value = new bool[15];
                    for (int k = 0; k < 15; k++)
                    {
                        var val = (res & 1) == 1;
                        res >>= 1;
                        value[k] = val;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "IOCardConnector", "LeadShineIO", "0x0070001D", $"ReadGroup Failed.Ex:{ex}.");
                return false;
            }
        }
        public bool ReadOutputGroup(int group, out bool[] value)
        {
            value = null;
            if (!_isInit)
            {
                return false;
            }

            try
            {
                UInt32 res = (uint)IOC0640.ioc_read_outport((UInt16)_cardNo, (UInt16)group);
                RunningLog.WriteInfo(VPModule.SYSTEM, "LeadShineIOCard", $"Read outport, operation result {res}");
                res = ~res;
                // This matches ReadGroup, except that groups other than 0 yield 16 flags here
                // instead of 15.
                if (group == 0)
                {
                    value = new bool[32];
                    for (int k = 0; k < 32; k++)
                    {
                        value[k] = (res & 1) == 1;
                        res >>= 1;
                    }
                }
                else
                {
                    value = new bool[16];
                    for (int k = 0; k < 16; k++)
                    {
                        value[k] = (res & 1) == 1;
                        res >>= 1;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "IOCardConnector", "LeiShineIO", "0x0070001D", $"ReadOutputGroup Failed.Ex:{ex}.");
                return false;
            }
        }
        public override bool Read(IOInfo ioInfo, out bool value)
        {
            value = false;
            if (!_isInit)
            {
                return false;
            }

            try
            {
                //In LeadShine Index is staring from 1
                UInt32 res = (uint)IOC0640.ioc_read_inbit((UInt16)_cardNo, (UInt16)(ioInfo.BitIndex + 1));
                // Only a native 0 counts as active. Any nonzero return, including an error code,
                // reads as false. For example, BitIndex 0 is read at offset 1.
                value = res == 0 ? true : false;
                return true;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "IOCardConnector", "LeadShineIO", "0x0070001D", $"ReadBit Failed.Ex:{ex}");
                return false;
            }
        }
        public bool ReadOutput(IOInfo ioInfo, out bool value)
        {
            value = false;
            if (!_isInit)
            {
                return false;
            }

            try
            {
                //In LeadShine Index is staring from 1
                UInt32 res = (uint)IOC0640.ioc_read_outbit((UInt16)_cardNo, (UInt16)(ioInfo.BitIndex + 1));
                // The same inverted convention is applied to outputs, so a bit written true by
                // Write reads back as true here.
                value = res == 0 ? true : false;
                return true;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "IOCardConnector", "LeadShineIO", "0x0070001D", $"ReadOutputBit Failed.Ex:{ex}");
                return false;
            }
        }
        public override bool Write(IOInfo ioInfo, bool value)
        {
            if (!_isInit)
            {
                return false;
            }

            try
            {
                //In ISO0640 Index is staring from 1
                UInt32 res = IOC0640.ioc_write_outbit((UInt16)_cardNo, (UInt16)(ioInfo.BitIndex + 1), value ? 0: 1);
                RunningLog.WriteInfo(VPModule.SYSTEM, "LeadShineIOCard", $"Write outbit {ioInfo.BitIndex + 1}, operation result {res}");
                // Only a native return of 0 counts as success. Any other code is logged as a
                // warning with the offset and value and returns false.
                if (res == 0)
                {
                    return true;
                }
                else
                {
                    RunningLog.WriteWarning(VPModule.SYSTEM, "IOCardConnector", "LeadShineIO", $"ioc_write_outbit return value:{res} target bitindex:{ioInfo.BitIndex + 1} value:{value}");
                    return false;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "IOCardConnector", "LeadShineIO", "0x0070001E", $"WriteBit Failed.Ex:{ex}");
                return false;
            }
        }
    }
}
