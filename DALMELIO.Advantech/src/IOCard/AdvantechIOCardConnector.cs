/*
 * Wraps the Advantech BDaq instant digital input and output controllers for one card and turns bit
 * indexes into port and bit pairs. One of the two Init overloads must run first. Init parses the
 * device description into a type and ID, refuses a card already in the static set shared by every
 * connector, selects the device on both controllers and, on success, records the card and sets
 * _isInit. Connect only reports that flag, and DisConnect disposes both controllers and frees the
 * card's entry. Reads and writes log an error code and return false whenever the controller
 * returns anything but Success.
 */
using Automation.BDaq;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.DataManager;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Advantech.IOCard
{
    internal class AdvantechIOCardConnector : DALMELIO.Services.Zalnovio.Device.IOCard.IOCardConnectorBase
    {
        // 使用静态 HashSet 跟踪已连接的设备
        public static HashSet<(string deviceType, string deviceID)> _connectCardSet = new HashSet<(string deviceType, string deviceID)>();

        private readonly InstantDoCtrl _doCtrl;
        private readonly InstantDiCtrl _diCtrl;
        private string _deviceDescription;
        private bool _isInit = false;
        /// <summary>
        /// _connectCard is the key stored in the shared _connectCardSet. ParseDescription rebuilds
        /// it from _deviceType and _deviceID, a successful Init adds it and DisConnect removes it.
        /// </summary>
        private (string deviceType, string deviceID) _connectCard = (string.Empty, string.Empty);
        private string _deviceType = string.Empty;
        private string _deviceID = string.Empty;

        public AdvantechIOCardConnector()
        {
            _doCtrl = new InstantDoCtrl();
            _diCtrl = new InstantDiCtrl();
        }

        #region Public APIs
        /// <summary>
        /// Profile-based initialisation: both controllers are selected from the description string
        /// alone, and with isUseProfile the same profile file is loaded into both. A load failure
        /// or an exception returns early with _isInit still false, so Connect then reports false.
        /// </summary>
        public void Init(string deviceDescription, string profilePath, bool isUseProfile)
        {
            _deviceDescription = deviceDescription;
            ParseDescription(_deviceDescription);
            // The occupancy check matches on type and ID, so "PCI-1750,BID#0" blocks any later
            // Init with the same pair, even from another connector instance, until DisConnect
            // removes it.
            var existingCard = _connectCardSet.Where(item => item.deviceType == _deviceType && item.deviceID == _deviceID);
            int existingCardCount = existingCard.Count();
            if (existingCardCount > 0)
            {
                RunningLog.WriteInfo(VPModule.System, "IOConnector", "AdvantechIO", $"Init AdvantechIOCard DeviceDescription='{deviceDescription}', ProfilePath='{profilePath}', isUseProfile={isUseProfile} Failed due device is occupied.");
                return;
            }
            try
            {
                //给AdvantechIOCard的DeviceDescription属性赋值
                _diCtrl.SelectedDevice = new DeviceInformation(deviceDescription);
                _doCtrl.SelectedDevice = new DeviceInformation(deviceDescription);

                if (isUseProfile)
                {
                    ErrorCode errorCodeDi = _diCtrl.LoadProfile(profilePath);
                    ErrorCode errorCodeDo = _doCtrl.LoadProfile(profilePath);
                    // Initialisation stops if either controller fails its profile load; BioFailed
                    // decides which codes count as failures.
                    if (BioFailed(errorCodeDi) || BioFailed(errorCodeDo))
                    {
                        RunningLog.WriteError(VPModule.System, "IOConnector", "AdvantechIO", "0x00700001", $"Init AdvantechIOCard DeviceDescription='{deviceDescription}', ProfilePath='{profilePath}', isUseProfile={isUseProfile} Failed.errorCodeDi={errorCodeDi} errorCodeDo={errorCodeDo}.");
                        return;
                    }
                    RunningLog.WriteInfo(VPModule.System, "IOConnector", "AdvantechIO", $"Init AdvantechIOCard DeviceDescription='{deviceDescription}', ProfilePath='{profilePath}', isUseProfile={isUseProfile} Failed.errorCodeDi={errorCodeDi} errorCodeDo={errorCodeDo}.");
                }
            }
            catch (System.Exception ex)
            {
                RunningLog.WriteError(VPModule.System, "IOConnector", "AdvantechIO", "0x00700001",
            $"Init AdvantechIOCard DeviceDescription='{deviceDescription}', ProfilePath='{profilePath}', isUseProfile={isUseProfile} Failed.Ex:{ex}.");
                return;
            }
            RunningLog.WriteInfo(VPModule.System, "IOConnector", "AdvantechIO", $"Init AdvantechIOCard DeviceDescription='{deviceDescription}', ProfilePath='{profilePath}', isUseProfile={isUseProfile} Success._connectCard={_connectCard} .");
            _connectCardSet.Add(_connectCard);
            _isInit = true;
        }
        /// <summary>
        /// Mode-based initialisation: each controller looks up the supported device whose
        /// Description equals deviceDescription exactly, then selects it by device number with the
        /// converted access mode and module index. If nothing matches, FirstOrDefault yields null
        /// and reading DeviceNumber throws; the catch logs it and returns with _isInit false.
        /// </summary>
        public void Init(string deviceDescription, AccessModeEnum diMode, AccessModeEnum doMode, int moduleIndex)
        {
            _deviceDescription = deviceDescription;
            ParseDescription(_deviceDescription);
            var existingCard = _connectCardSet.Where(item => item.deviceType == _deviceType && item.deviceID == _deviceID);
            int existingCardCount = existingCard.Count();
            if (existingCardCount > 0)
            {
                RunningLog.WriteInfo(VPModule.System, "IOConnector", "AdvantechIO",
                    $"Init AdvantechIOCard DeviceDescription='{deviceDescription}', connectedCardSet count={_connectCardSet.Count}, Failed due device is occupied.");
                return;
            }
            try
            {
                var diDevice = _diCtrl.SupportedDevices.FirstOrDefault(x => x.Description == deviceDescription);
                var doDevice = _doCtrl.SupportedDevices.FirstOrDefault(x => x.Description == deviceDescription);
                _diCtrl.SelectedDevice = new DeviceInformation(diDevice.DeviceNumber, deviceDescription,
                    DALMELIO.Advantech.IOCard.Helper.Convert(diMode), moduleIndex);
                _doCtrl.SelectedDevice = new DeviceInformation(doDevice.DeviceNumber, deviceDescription,
                    DALMELIO.Advantech.IOCard.Helper.Convert(doMode), moduleIndex);
            }
            catch (System.Exception ex)
            {
                RunningLog.WriteError(VPModule.System, "IOConnector", "AdvantechIO", "0x00700001",
            $"Init AdvantechIOCard DeviceDescription='{deviceDescription}', InputMode={diMode}, OutputMode={doMode}, moduleIndex={moduleIndex}, Failed.Ex:{ex}.");
                return;
            }
            RunningLog.WriteInfo(VPModule.System, "IOConnector", "AdvantechIO", $"Init AdvantechIOCard DeviceDescription='{deviceDescription}', Success.Device={_deviceID},_connectCard={_connectCard}, _connectCardSet Count={_connectCardSet.Count} .");
            _connectCardSet.Add(_connectCard);
            _isInit = true;
        }

        /// <summary>
        /// Connecting does no hardware work; it only reports whether an Init overload succeeded.
        /// </summary>
        public override bool Connect()
        {
            return _isInit;
        }

        /// <summary>
        /// Disposes both controllers and removes this card's (type, ID) entry from the shared set
        /// so another connector can initialise the card. A second call does nothing because _isInit
        /// has been cleared.
        /// </summary>
        public override void DisConnect()
        {
            if (_isInit)
            {
                _diCtrl?.Dispose();
                _doCtrl?.Dispose();
                var existingCard = _connectCardSet.Where(item => item.deviceType == _deviceType && item.deviceID == _deviceID);
                int existingCardCount = existingCard.Count();
                if (existingCardCount > 0)
                {
                    RunningLog.WriteInfo(VPModule.System, "IOConnector", "AdvantechIO", $"DisConnect AdvantechIOCard DeviceDescription='{existingCard.ElementAt(0)}', count = {_connectCardSet.Count}.");
                    _connectCardSet.Remove(existingCard.ElementAt(0));
                }
                _isInit = false;
            }
        }

        /// <summary>
        /// Splits the description at the first comma and the last '#', so "PCI-1750,BID#0" gives
        /// type "PCI-1750" and ID "0". If a separator is missing, that field keeps its previous
        /// value, which is empty for a fresh connector.
        /// </summary>
        private void ParseDescription(string description)
        {
            // "PCI-1750,BID#0"
            int index = description.IndexOf(',');
            if (index != -1)
            {
                _deviceType = description.Substring(0, index);
            }

            index = description.LastIndexOf('#');
            if (index != -1)
            {
                _deviceID = description.Substring(index + 1);
            }
            _connectCard = (_deviceType, _deviceID);
        }

        /// <summary>
        /// BitIndex is split into port BitIndex / 8 and bit BitIndex % 8, so BitIndex 11 reads port
        /// 1, bit 3. value is taken from the controller's out value even when the read fails.
        /// </summary>
        public override bool Read(IOInfo ioInfo, out bool value)
        {
            int port = ioInfo.BitIndex;
            var err = _diCtrl.ReadBit(port / 8, port % 8, out var value1);
            value = value1 != 0;
            if (err == ErrorCode.Success)
            {
                return true;
            }
            RunningLog.WriteError(VPModule.System, "IOConnector", "AdvantechIO", "0x0070001D",
                $"DeviceDescription ={_deviceDescription}, Read IO Failed. BitIndex={port}, ErrorCode={err}");
            return false;
        }

        /// <summary>
        /// Reads one port as a byte and expands it with ByteHelper.GetBoolValue. group is the port
        /// number, so group 1 holds bits 8 to 15 in the scanner's numbering, and value stays null
        /// on failure.
        /// </summary>
        public bool ReadGroup(int group, out bool[] value)
        {
            value = null;
            byte result;
            ErrorCode err = _diCtrl.Read(group, out result);
            if (err == ErrorCode.Success)
            {
                value = ByteHelper.GetBoolValue(new[] { result });
            }
            if (err == ErrorCode.Success)
            {
                return true;
            }
            RunningLog.WriteError(VPModule.System, "IOConnector", "AdvantechIO", "0x0070001D",
                $"DeviceDescription ={_deviceDescription}, Read Group Failed. Group={group}, ErrorCode={err}");
            return false;
        }

        /// <summary>
        /// Same as ReadGroup but reads back a port of the output controller, which the scanner uses
        /// to pick up the current output states.
        /// </summary>
        public bool ReadOutputGroup(int group, out bool[] value)
        {
            value = null;
            byte result;
            ErrorCode err = _doCtrl.Read(group, out result);
            if (err == ErrorCode.Success)
            {
                value = ByteHelper.GetBoolValue(new[] { result });
            }
            if (err == ErrorCode.Success)
            {
                return true;
            }
            RunningLog.WriteError(VPModule.System, "IOConnector", "AdvantechIO", "0x0070001D",
                $"DeviceDescription ={_deviceDescription}, Read Output Group Failed. Group={group}, ErrorCode={err}");
            return false;
        }

        /// <summary>
        /// Reads back a single output bit, using the same port and bit split as Read.
        /// </summary>
        public bool ReadOutputIO(IOInfo ioInfo, out bool value)
        {
            int port = ioInfo.BitIndex;
            var err = _doCtrl.ReadBit(port / 8, port % 8, out var value1);
            value = value1 != 0;
            if (err == ErrorCode.Success)
            {
                return true;
            }
            RunningLog.WriteError(VPModule.System, "IOConnector", "AdvantechIO", "0x0070001D",
                $"DeviceDescription ={_deviceDescription}, Read OutputIO Failed. BitIndex={port}, ErrorCode={err}");
            return false;
        }

        /// <summary>
        /// Writes 1 for true and 0 for false to the bit chosen by the same split, so BitIndex 9
        /// writes port 1, bit 1.
        /// </summary>
        public override bool Write(IOInfo ioInfo, bool value)
        {
            int port = ioInfo.BitIndex;
            var err = _doCtrl.WriteBit(port / 8, port % 8, (byte)(value == true ? 1 : 0));
            if (err == ErrorCode.Success)
            {
                return true;
            }
            RunningLog.WriteError(VPModule.System, "IOConnector", "AdvantechIO", "0x0070001E",
                $"DeviceDescription ={_deviceDescription}, Write IO Failed. BitIndex={port}, ErrorCode={err}");
            return false;
        }
        #endregion

        #region Utils
        /// <summary>
        /// A code counts as failed only if it orders below Success and at or above
        /// ErrorHandleNotValid. Any other code, including any above Success, is treated as not
        /// failed.
        /// </summary>
        private bool BioFailed(ErrorCode err)
        {
            return err < ErrorCode.Success && err >= ErrorCode.ErrorHandleNotValid;
        }
        #endregion


    }
}
