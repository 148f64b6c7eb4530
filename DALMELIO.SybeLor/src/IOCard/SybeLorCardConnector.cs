/*
 * Opens one hardware IO card through the sc_io.scio32 native calls and offers bit reads and 16-bit
 * group reads of inputs and outputs, plus single-bit output writes. Either Init overload searches
 * for a device and opens it into _deviceHandle. On success it records the card number in a list
 * shared by every instance, so a second connector with the same number is refused until DisConnect
 * removes it. Every read and write first checks both _isInit and a non-zero handle, returns false
 * instead of throwing, and logs native error codes and exceptions through RunningLog. Connect only
 * reports whether Init already succeeded, so Init has to run before any IO call does anything.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.SybeLor.IOCard
{
    internal class SybeLorCardConnector : IOCardConnectorBase
    {
        /// <summary>
        /// Static, so it is shared by every connector in the process. It holds the card numbers
        /// whose Init completed, and each Init checks it first to reject a number already in use.
        /// </summary>
        public static List<int> _connectedCardNoList = new List<int>();
        /// <summary>
        /// Set true only as the last step of a successful Init and cleared by DisConnect; together
        /// with a non-zero handle it gates every IO call.
        /// </summary>
        private bool _isInit;
        private string _deviceDescription;
        private int _cardNo;
        /// <summary>
        /// IntPtr.Zero means no device is open; reads and writes return false while it is Zero.
        /// </summary>
        private IntPtr _deviceHandle = IntPtr.Zero;

        /// <summary>
        /// Only stores the card number; nothing touches the hardware until Init runs.
        /// </summary>
        public SybeLorCardConnector(int cardNo)
        {
            this._cardNo = cardNo;
            this._deviceHandle = IntPtr.Zero;
            this._isInit = false;
        }

        /// <summary>
        /// The device that gets opened is the one the search reports in devInfo; _cardNo takes part
        /// only in the occupied-list check and registration. A profile is loaded only when
        /// isUseProfile is true and profilePath is non-empty; otherwise that step is skipped
        /// without error.
        /// </summary>
        public void Init(string deviceDescription, string profilePath, bool isUseProfile)
        {
            // The duplicate check runs before any native call, so a refused Init leaves this
            // instance's handle and state unchanged.
            if (_connectedCardNoList.Contains(_cardNo))
            {
                RunningLog.WriteError(default(VPModule), "IOCard", "SybeLor", "0x00700001", $"Init SybeLorCard DeviceDescription='{deviceDescription}' Failed. Failed to device ({_cardNo}) is occupied.");
                return;
            }

            this._deviceDescription = deviceDescription;

            try
            {
                // 搜索设备
                ushort deviceCount = 0;
                var devInfo = new sc_io.scio32.TDevInfo();
                short result = sc_io.scio32.NIO_Search(ref deviceCount, ref devInfo);

                // A non-zero result or zero devices both end Init here, before any handle is
                // opened.
                if (result != 0 || deviceCount == 0)
                {
                    RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x00700001",
                        $"Init SybeLorCard failed: No devices found. Error code={result}");
                    return;
                }

                // 打开设备
                result = sc_io.scio32.NIO_OpenByID(devInfo.idStr, ref this._deviceHandle);
                if (result != 0)
                {
                    RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x00700001",
                        $"Init SybeLorCard failed: Cannot open device. Error code={result}");
                    return;
                }

                if (isUseProfile)
                {
                    if (!string.IsNullOrEmpty(profilePath))
                    {
                        result = SybeLorNativeMethods.NIO_LoadProfile(this._deviceHandle, profilePath);
                        // The profile result is judged by BioFailed, while the search and open
                        // steps treat any non-zero code as failure.
                        if (this.BioFailed(result))
                        {
                            RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x00700001",
                                $"Init SybeLorCard DeviceDescription='{deviceDescription}', ProfilePath='{profilePath}', isUseProfile={isUseProfile} Failed. Error code={result}");
                            return;
                        }
                    }
                }
                // Registration happens only after every step succeeded, so a failed Init leaves
                // the number free for another attempt.
                _connectedCardNoList.Add(this._cardNo);
                this._isInit = true;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x00700001",
                        $"Init SybeLorCard DeviceDescription='{deviceDescription}', ProfilePath='{profilePath}', isUseProfile={isUseProfile} Failed.Ex:{ex}.");
                return;
            }
        }

        /// <summary>
        /// Searches and opens the device the same way as the profile overload but loads no profile;
        /// diMode, doMode and moduleIndex appear only in the exception log message.
        /// </summary>
        public void Init(string deviceDescription, AccessModeEnum diMode, AccessModeEnum doMode, int moduleIndex)
        {
            if (_connectedCardNoList.Contains(_cardNo))
            {
                RunningLog.WriteError(default(VPModule), "IOCard", "SybeLor", "0x00700001", $"Init SybeLorCard DeviceDescription='{deviceDescription}' Failed. Failed to device ({_cardNo}) is occupied.");
                return;
            }

            this._deviceDescription = deviceDescription;

            try
            {
                // 搜索设备
                ushort deviceCount = 0;
                var devInfo = new sc_io.scio32.TDevInfo();
                short result = sc_io.scio32.NIO_Search(ref deviceCount, ref devInfo);

                if (result != 0 || deviceCount == 0)
                {
                    RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x00700001",
                        $"Init SybeLorCard failed: No devices found. Error code={result}");
                    return;
                }

                // 打开设备
                result = sc_io.scio32.NIO_OpenByID(devInfo.idStr, ref this._deviceHandle);
                if (result != 0)
                {
                    RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x00700001",
                        $"Init SybeLorCard failed: Cannot open device. Error code={result}");
                    return;
                }

            }
            catch (Exception ex)
            {
                RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x00700001",
                        $"Init SybeLorCard DeviceDescription='{deviceDescription}', InputMode={diMode}, OutputMode={doMode}, moduleIndex={moduleIndex}, Failed.Ex:{ex}.");
                return;
            }

            // This sits after the try block, and every early return and the catch skip it, so only
            // a completed open reaches registration.
            _connectedCardNoList.Add(this._cardNo);
            this._isInit = true;
        }

        /// <summary>
        /// Opens nothing; returns the flag that Init set.
        /// </summary>
        public override bool Connect()
        {
            return this._isInit;
        }

        /// <summary>
        /// The handle is reset to Zero even when NIO_Close throws. The card number is removed even
        /// if Init never added it, in which case List.Remove simply returns false. After this call
        /// the number can be claimed by another connector.
        /// </summary>
        public override void DisConnect()
        {
            if (this._deviceHandle != IntPtr.Zero)
            {
                try
                {
                    sc_io.scio32.NIO_Close(this._deviceHandle);
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x0070002B", $"Close device error: {ex.Message}");
                }
                this._deviceHandle = IntPtr.Zero;
            }
            _connectedCardNoList.Remove(this._cardNo);
            this._isInit = false;
        }

        /// <summary>
        /// A bit position is split into a 16-bit group and a bit inside it. BitIndex 37 reads group
        /// 37/16 = 2 and shifts right by 37%16 = 5, so value is bit 5 of that group's word.
        /// </summary>
        public override bool Read(IOInfo ioInfo, out bool value)
        {
            // value is false on every failure path, so callers must check the return value rather
            // than value.
            value = false;
            if (!this._isInit || this._deviceHandle == IntPtr.Zero)
            {
                return false;
            }

            try
            {
                ushort data = 0;
                short result = sc_io.scio32.NIO_GetDI(this._deviceHandle, (ushort)(ioInfo.BitIndex / 16), 1, ref data);

                if (result != 0)
                {
                    RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x0070001D",
                        $"DeviceDescription={this._deviceDescription}, Read IO Failed. BitIndex={ioInfo.BitIndex}, Input={data}, ErrorCode={result}");
                    return false;
                }
                data = (ushort)(data >> (ioInfo.BitIndex % 16));
                value = (data & 0x01) == 1;

                return true;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x0070001D",
                        $"DeviceDescription={this._deviceDescription}, Read IO Failed. BitIndex={ioInfo.BitIndex}, Exception:{ex.Message}");
                return false;
            }

        }
        /// <summary>
        /// Unpacks one 16-bit word, least-significant bit first: data 0x0005 gives value[0] = true,
        /// value[1] = false, value[2] = true and the rest false. value stays null on any failure.
        /// </summary>
        public bool ReadGroup(int group, out bool[] value)
        {
            value = null;
            if (!this._isInit || this._deviceHandle == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                ushort data = 0;
                short result = sc_io.scio32.NIO_GetDI(this._deviceHandle, (ushort)group, 1, ref data);

                if (result == 0)
                {
                    value = new bool[16];
                    for (int i = 0; i < 16; i++)
                    {
                        value[i] = (data & 0x01) == 1;
                        data = (ushort)(data >> 1);
                    }
                    return true;
                }

                RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x0070001D",
                    $"DeviceDescription={this._deviceDescription}, Read Group Failed. Group={group}, Data={data}, ErrorCode={result}");
                return false;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x0070001D",
                        $"DeviceDescription={this._deviceDescription}, Read Group Failed. Group={group}, Exception:{ex.Message}");
                return false;
            }

        }

        /// <summary>
        /// Same unpacking as ReadGroup, but of the output word returned by NIO_GetDO, so callers
        /// can see the current output states.
        /// </summary>
        public bool ReadOutputGroup(int group, out bool[] value)
        {
            value = null;
            if (!this._isInit || this._deviceHandle == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                ushort data = 0;
                short result = sc_io.scio32.NIO_GetDO(this._deviceHandle, (ushort)group, 1, ref data);

                if (result == 0)
                {
                    value = new bool[16];
                    for (int i = 0; i < 16; i++)
                    {
                        value[i] = (data & 0x01) == 1;
                        data = (ushort)(data >> 1);
                    }
                    return true;
                }

                RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x0070001D",
                    $"DeviceDescription={this._deviceDescription}, Read Output Group Failed. Group={group}, Data={data}, ErrorCode={result}");
                return false;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x0070001D",
                        $"DeviceDescription={this._deviceDescription}, Read Output Group Failed. Group={group}, Exception:{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Uses the same group and shift split as Read, applied to the output word. Unlike the
        /// other reads it has no try/catch, so an exception from the native call reaches the
        /// caller.
        /// </summary>
        public bool ReadOutputIO(IOInfo ioInfo, out bool value)
        {
            value = false;
            if (!this._isInit || this._deviceHandle == IntPtr.Zero)
            {
                return false;
            }
            var pos = ioInfo.BitIndex;
            ushort data = 0;
            short group = (short)(pos / 16);
            short status = sc_io.scio32.NIO_GetDO(this._deviceHandle, (ushort)group, 1, ref data);
            if (status == 0)
            {
                value = ((data >> (pos % 16)) & 0x01) == 1;
                return true;
            }

            RunningLog.WriteError(default(VPModule), "IOCardConnector", "SybeLor", "0x0070001D",
                $"DeviceDescription={this._deviceDescription}, Read OutputIO Failed. BitIndex={pos}, ErrorCode={status}");
            return false;

        }

        /// <summary>
        /// Passes the full BitIndex to NIO_SetDOBit without splitting it into group and bit, unlike
        /// the read methods.
        /// </summary>
        public override bool Write(IOInfo ioInfo, bool value)
        {
            if (!this._isInit || this._deviceHandle == IntPtr.Zero)
            {
                return false;
            }

            var pos = ioInfo.BitIndex;
            // Converts the bool to the 1 or 0 that NIO_SetDOBit takes.
            ushort bitVal = (ushort)(value ? 1 : 0);

            short status = sc_io.scio32.NIO_SetDOBit(this._deviceHandle, (ushort)pos, bitVal);

            if (status == 0)
            {
                return true;
            }

            RunningLog.WriteError(default(VPModule), "IOCardConnecot", "SybeLor", "0x0070001E",
                $"DeviceDescription={this._deviceDescription}, Write IO Failed. BitIndex={pos}, ErrorCode={status}");
            return false;

        }

        /// <summary>
        /// Counts only -4 through -1 as failure; 0, positive codes and codes below -4 all return
        /// false here.
        /// </summary>
        private bool BioFailed(short result)
        {
            return result < 0 && result >= -4;
        }
    }
}
