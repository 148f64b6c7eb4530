/*
 * Drives a card through the N1616.DLL native entry points: Init opens the card by number and keeps
 * the handle, reads and writes then go through that handle, and DisConnect closes it. A static
 * list of card numbers, shared by all instances, stops two connectors from opening the same card
 * at once; a number enters it only after a successful open and leaves it on DisConnect. Init must
 * succeed before Connect reports true, and every read or write returns false while _isInit is
 * unset or the handle is -1. Group reads turn the low 16 bits of the native result into a bool
 * array.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.MivoLia.IOCard
{
    internal class MivoLiaIOCardConnector : IOCardConnectorBase
    {
        [DllImport("N1616.DLL", EntryPoint = "CC1616_OpenDevice")]
        static extern nint CC1616_OpenDevice(int Devnum);

        [DllImport("N1616.DLL", EntryPoint = "CC1616_CloseDevice")]
        static extern int CC1616_CloseDevice(nint hDevice);

        [DllImport("N1616.DLL", EntryPoint = "CC1616_DI")]
        static extern int CC1616_DI(nint hDevice);

        [DllImport("N1616.DLL", EntryPoint = "CC1616_DI_Bit")]
        static extern int CC1616_DI_Bit(nint hDevice, int dich);

        [DllImport("N1616.DLL", EntryPoint = "CC1616_DO")]
        static extern int CC1616_DO(nint hDevice, int dodata);

        [DllImport("N1616.DLL", EntryPoint = "CC1616_DO_Bit")]
        static extern int CC1616_DO_Bit(nint hDevice, int dochdata, int doch);

        [DllImport("N1616.DLL", EntryPoint = "CC1616_RDO")]
        static extern int CC1616_RDO(nint hDevice);


        /// <summary>
        /// Shared by every connector in the process; Init refuses a card number already listed, so
        /// a card must be released with DisConnect before another instance can open it.
        /// </summary>
        public static List<int> _connectedCardNoList = new List<int>();

        /// <summary>
        /// -1 means no open handle; the code treats -1 from the native open as failure, and
        /// DisConnect puts the field back to -1.
        /// </summary>
        private nint _hDevice = -1;
        private bool _isInit = false;
        private string _deviceDescription = null;

        //新增卡號分辨
        private int _diMode;
        private int _doMode;
        private int _moduleIndex;
        private int _cardNo;

        /// <summary>
        /// MivoLia 卡 構造函數
        /// </summary>
        /// <param name="cardNo">卡號</param>
        public MivoLiaIOCardConnector(int cardNo)
        {
            _cardNo = cardNo;
        }

        public void Init(string deviceDescription, string profilePath, bool isUseProfile)
        {
            // 检查卡号是否已连接
            if (_connectedCardNoList.Contains(_cardNo))
            {
                // An occupied card leaves this instance uninitialised and without a handle, so
                // Connect returns false.
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.IOCard, "IOCard", "MivoLiaIO", "0x00700001", $"Init MivoLiaIOCard DeviceDescription='{deviceDescription}' Failed. Failed to device ({_cardNo}) is occupied.");
                return;
            }

            _deviceDescription = deviceDescription;
            try
            {
                _hDevice = CC1616_OpenDevice(_cardNo);
                // The handle stays -1 on this path, so _isInit stays false and the card number is
                // not recorded.
                if (_hDevice == -1)
                {
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.IOCard, "IOCard", "MivoLiaIO", "0x00700001", $"Init MivoLiaIOCard DeviceDescription='{deviceDescription}' Failed. Failed to open device.");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Failures raised by the native call itself, such as the DLL or entry point not
                // being found, are logged here instead of escaping Init.
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.IOCard, "IOCard", "MivoLiaIO", "0x00700001", $"Init MivoLiaIOCard DeviceDescription='{deviceDescription}' Failed.Ex:{ex}.");
                return;
            }

            // 成功打开，记录已连接卡号
            _connectedCardNoList.Add(_cardNo);
            // Set last, so only a fully opened card counts as initialised.
            _isInit = true;
        }

        /// <summary>
        /// 新增多個IO卡初始化
        /// </summary>
        public void Init(string deviceDescription, AccessModeEnum diMode, AccessModeEnum doMode, int moduleIndex)
        {
            // 检查卡号是否已连接
            if (_connectedCardNoList.Contains(_cardNo))
            {
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.IOCard, "IOCard", "MivoLiaIO", "0x00700001", $"Init MivoLiaIOCard DeviceDescription='{deviceDescription}' Failed. Failed to device ({_cardNo}) is occupied.");
                return;
            }

            // Same flow as the other overload; the two modes and the module index are stored
            // before the open is tried, so they keep these values even if opening fails.
            _deviceDescription = deviceDescription;
            _diMode = Helper.ConvertToMivoLiaMode(diMode);
            _doMode = Helper.ConvertToMivoLiaMode(doMode);
            _moduleIndex = moduleIndex;

            try
            {
                _hDevice = CC1616_OpenDevice(_cardNo);
                if (_hDevice == -1)
                {
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.IOCard, "IOCard", "MivoLiaIO", "0x00700001", $"Init MivoLiaIOCard DeviceDescription='{deviceDescription}' Failed. Failed to open device.");
                    return;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.IOCard, "IOCard", "MivoLiaIO", "0x00700001", $"Init MivoLiaIOCard DeviceDescription='{deviceDescription}' Failed.Ex:{ex}.");
                return;
            }

            // 成功打开，记录已连接卡号
            _connectedCardNoList.Add(_cardNo);
            _isInit = true;
        }

        /// <summary>
        /// Opens nothing itself; it only reports whether an earlier Init succeeded.
        /// </summary>
        public override bool Connect()
        {
            return _isInit;
        }

        public override void DisConnect()
        {
            // Only a held handle is closed, so a second call, or a call after a failed Init, does
            // nothing and does not remove a number owned by another instance.
            if (_hDevice != -1)
            {
                CC1616_CloseDevice(_hDevice);
                _hDevice = -1;

                // 关闭时从已连接列表移除
                _connectedCardNoList.Remove(_cardNo);
            }
        }

        public override bool Read(IOInfo ioInfo, out bool value)
        {
            value = false;
            // Both checks are needed: after DisConnect _isInit is still true, but the handle is
            // back at -1.
            if (!_isInit || _hDevice == -1) return false;

            int result = CC1616_DI_Bit(_hDevice, ioInfo.BitIndex);
            // Only a native result of exactly 1 counts as on; once the guard passes, Read returns
            // true whatever the native call returned.
            value = (result == 1);

            return true;
        }

        public bool ReadGroup(int group, out bool[] value)
        {
            value = new bool[16];
            if (!_isInit || _hDevice == -1) return false;

            // CC1616_DI returns all inputs packed in one int; a negative value is treated as a
            // failed read, leaving value all false.
            int result = CC1616_DI(_hDevice);
            if (result >= 0)
            {
                for (int i = 0; i < 16; i++)
                {
                    // Bit i of the packed word becomes value[i]; for example a result of 5 (binary
                    // 101) sets value[0] and value[2] and leaves the rest false.
                    value[i] = (result & (1 << i)) == (1 << i);
                }
                return true;
            }
            return false;
        }

        public bool ReadOutputGroup(int group, out bool[] value)
        {
            value = new bool[16];
            if (!_isInit || _hDevice == -1) return false;

            // Same decoding as ReadGroup, applied to the word from CC1616_RDO instead of the input
            // word.
            int result = CC1616_RDO(_hDevice);
            if (result >= 0)
            {
                for (int i = 0; i < 16; i++)
                {
                    value[i] = (result & (1 << i)) == (1 << i);
                }
                return true;
            }

            return false;
        }

        public bool ReadOutputIO(IOInfo ioInfo, out bool value)
        {
            value = false;
            if (!_isInit || _hDevice == -1) return false;

            int result = CC1616_RDO(_hDevice);
            if (result >= 0)
            {
                // Picks one bit of that word; with BitIndex 3 and a result of 8, value is true,
                // and with a result of 7 it is false.
                value = (result & (1 << ioInfo.BitIndex)) == (1 << ioInfo.BitIndex);
                return true;
            }

            return false;
        }

        public override bool Write(IOInfo ioInfo, bool value)
        {
            if (!_isInit || _hDevice == -1) return false;

            int onOff = value ? 1 : 0;
            // The native call takes the state before the channel, so the argument order differs
            // from this method's own parameters.
            int result = CC1616_DO_Bit(_hDevice, onOff, ioInfo.BitIndex);

            // Any non-negative native result counts as success.
            return result >= 0;
        }

    }
}
