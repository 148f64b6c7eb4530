/*
 * Wraps a native license runtime (SlmRuntime) behind one lazily created instance: the private
 * constructor initializes the runtime once and records whether that worked, and both login methods
 * check that result before calling the runtime. FindLicense first enumerates attached hardware
 * devices, keeps the enabled ones, logs into each by its serial to read its public data and burn
 * time, and returns the one with the latest burn time. When no enabled hardware device is found,
 * it falls back to a plain login and builds the license from the session's license info and public
 * data. The login handle and login flag are fields shared by Login, LoginDongle, the data readers
 * and Logout, so every read must sit between a successful login and the next Logout. Failures are
 * reported through out strings rather than thrown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SenseShield;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace VirboxReader
{
    /// <summary>
    /// Every runtime query that returns text is read as an ANSI string, released with slm_free, and
    /// then parsed with Newtonsoft.Json.
    /// </summary>
    internal class VirboxReaderHelper
    {
        /// <summary>
        /// Login login flag.
        /// </summary>
        private bool mIsLogin;

        /// <summary>
        /// Login handle.
        /// </summary>
        private uint mHandle;

        /// <summary>
        /// Ini result flag.
        /// </summary>
        private bool mIniResult;

        /// <summary>
        /// Call back function pointer.
        /// </summary>
        private static callback mCallBack;

        /// <summary>
        /// Ini password bytes.
        /// </summary>
        private byte[] mIniPasswordBytes = new byte[]
        {
            0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00
        };

        /// <summary>
        /// Ini err message.
        /// </summary>
        private string mIniErrMsg = string.Empty;

        /// <summary>
        /// Virbox Reader Helper instance.
        /// </summary>
        private static VirboxReaderHelper mInstance;

        /// <summary>
        /// Virbox Reader Helper instance.
        /// </summary>
        public static VirboxReaderHelper Instance
        {
            // The first access runs the private constructor and so the runtime initialization;
            // later accesses return the same object.
            get
            {
                if (mInstance == null)
                {
                    mInstance = new VirboxReaderHelper();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Virbox Reader Helper contructor.
        /// </summary>
        private VirboxReaderHelper()
        {
            // If anything here throws, mIniResult keeps its default false and only the message is
            // set, so every later login fails with that message.
            try
            {
                ST_INIT_PARAM param = new ST_INIT_PARAM();
                param.version = 2;
                param.flag = 1;
                // The delegate is also kept in a static field, so the garbage collector cannot
                // collect it while the native side holds the pointer passed in param.pfn.
                mCallBack = new callback(ServiceCallBack);
                param.pfn = mCallBack;
                param.password = mIniPasswordBytes;

                // The result is only recorded here; nothing retries initialization, so a failure
                // lasts for the lifetime of this instance.
                uint ret = SlmRuntime.slm_init(ref param);
                if (ret == (uint)ErrorCode.ERR_SUCCESS)
                {
                    mIniResult = true;
                }
                else if (ret == 0x13000038u)
                {
                    // One specific return code gets its own message text; both message formats
                    // take the numeric code as their argument.
                    mIniResult = false;
                    mIniErrMsg = string.Format(Language.Lanstr_Ini_NoNIC, ret);
                }
                else
                {
                    mIniResult = false;
                    mIniErrMsg = string.Format(Language.Lanstr_Ini_SlmShieldInitFailed, ret);
                }
            }
            catch (Exception ex)
            {
                mIniErrMsg = Language.Lanstr_Err + ex.Message;
            }
        }

        /// <summary>
        /// Virbox Reader Helper destructor.
        /// </summary>
        ~VirboxReaderHelper()
        {
            try
            {
                // Runs when the finalizer runs; any exception from the native cleanup is
                // swallowed.
                SlmRuntime.slm_cleanup();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Try to find license.
        /// </summary>
        /// <param name="errMsg">Err message.</param>
        /// <returns>Virbox license infomation.</returns>
        public VirboxLicenseInfo FindLicense(out string errMsg)
        {
            VirboxLicenseInfo licenseInfo = null;
            errMsg = string.Empty;

            // Returns an empty list, never null, when enumeration fails; errMsg then holds the
            // failure text.
            List<VirboxLicenseInfo> licenseInfos = EnumDongles(out errMsg);
            if (licenseInfos.Count > 0)
            {
                // errMsg is overwritten on each pass, so after the loop it reflects only the last
                // device read.
                foreach (var info in licenseInfos)
                {
                    GetHardLicensePublicData(info, out errMsg);
                }

                // With a single device it is taken as is, whether or not its public data could be
                // read.
                licenseInfo = licenseInfos[0];
                if (licenseInfos.Count > 1)
                {
                    // Picks the latest BurnTime. A device whose data could not be read keeps the
                    // default DateTime.MinValue and sorts last; because the sort is stable,
                    // devices with equal times resolve to the one enumerated first.
                    licenseInfo = licenseInfos.OrderByDescending(p => p.BurnTime).ElementAt(0);
                }
            }
            else
            {
                // Only reached when no enabled hardware device was listed; the enumeration message
                // in errMsg is replaced by the login result.
                if (Login(out errMsg))
                {
                    // Can return null when the info query or its JSON parsing fails, so the public
                    // data read is skipped.
                    licenseInfo = GetLoginSoftLicenseInfo(out errMsg);
                    if (licenseInfo != null)
                    {
                        GetLoginLicensePublicData(licenseInfo, out errMsg);
                    }

                    // Called after any successful login, even when no license info was built, so
                    // the session is always released.
                    Logout();
                }
            }

            // Null when neither hardware enumeration nor the plain login yielded a license.
            return licenseInfo;
        }

        /// <summary>
        /// Determine whether the license exists.
        /// </summary>
        /// <param name="licenseInfo">licenseInfo.</param>
        /// <param name="errMsg">Err message.</param>
        /// <returns>Whether the license exists or not.</returns>
        public bool IsLicenseExist(VirboxLicenseInfo licenseInfo, out string errMsg)
        {
            bool licenseExist = false;
            errMsg = string.Empty;

            try
            {
                // A null licenseInfo throws here; the catch below turns that into false plus the
                // exception text.
                var sn = licenseInfo.SN;

                IntPtr buff = IntPtr.Zero;
                // Asks the runtime for every license entry with id 6224, returned as a JSON array.
                uint ret = SlmRuntime.slm_find_license(6224, INFO_FORMAT_TYPE.JSON, ref buff);
                if (ret == (uint)ErrorCode.ERR_SUCCESS)
                {
                    var jsonData = Marshal.PtrToStringAnsi(buff);
                    // The buffer is released once its text has been copied into a managed string.
                    SlmRuntime.slm_free(buff);

                    var sarr = (JArray)JsonConvert.DeserializeObject(jsonData);

                    for (int i = 0; i < sarr.Count; i++)
                    {
                        // Because && binds tighter than ||, these are two separate tests: an entry
                        // of the sn type matches on its "sn" field, and an entry of the config
                        // type matches on its "slm_file_config" field.
                        if (Cnst.Jsonsn == sarr[i]["type"].ToString() && sarr[i]["sn"].ToString() == sn
                            || Cnst.Jsonslm_license_config == sarr[i]["type"].ToString() && sarr[i]["slm_file_config"].ToString() == sn)
                        {
                            licenseExist = true;
                            break;
                        }
                    }
                }
                else
                {
                    errMsg = string.Format(Language.Lanstr_SlmShieldFindLicenseFailed, ret);
                }
            }
            catch (Exception ex)
            {
                licenseExist = false;
                // Appended, so any runtime error text set earlier is kept in front of the
                // exception details.
                errMsg = errMsg + ex.ToString();
            }

            return licenseExist;
        }

        /// <summary>
        /// Enumerate Dongles.
        /// </summary>
        /// <param name="errMsg">Err message.</param>
        /// <returns>Virbox license Infothen enum Dongles.</returns>
        private List<VirboxLicenseInfo> EnumDongles(out string errMsg)
        {
            List<VirboxLicenseInfo> licenseInfos = new List<VirboxLicenseInfo>();

            try
            {
                errMsg = string.Empty;

                IntPtr pcHaspIDs = IntPtr.Zero;
                // On success pcHaspIDs points to a JSON array that describes each device.
                uint ret = SlmRuntime.slm_enum_device(ref pcHaspIDs);
                if (ret == (uint)ErrorCode.ERR_SUCCESS)
                {
                    string enumResult = Marshal.PtrToStringAnsi(pcHaspIDs);
                    SlmRuntime.slm_free(pcHaspIDs);

                    var sarr = (JArray)JsonConvert.DeserializeObject(enumResult);

                    for (int i = 0; i < sarr.Count; i++)
                    {
                        // Only entries of type "HARDWARE" are read; every other device type is
                        // skipped.
                        if (sarr[i]["type"].ToString() != "HARDWARE")
                        {
                            continue;
                        }

                        IntPtr buf = IntPtr.Zero;
                        // The whole JSON object for the device is passed as its descriptor,
                        // together with the license id.
                        ret = SlmRuntime.slm_get_license_info(sarr[i].ToString(), 6224, ref buf);
                        if (ret == (uint)ErrorCode.ERR_SUCCESS)
                        {
                            var licenseInfoResult = Marshal.PtrToStringAnsi(buf);
                            JObject licenseInfoData = (JObject)JsonConvert.DeserializeObject(licenseInfoResult);

                            // A missing or non-boolean flag throws; the catch stops the whole
                            // loop, and the devices already added are still returned.
                            var enable = bool.Parse(licenseInfoData[Cnst.Jsonsenable_flag].ToString());
                            if (enable)
                            {
                                // The hid field becomes SN and key.id becomes SerialNo; these
                                // entries are always marked as hard and enabled.
                                VirboxLicenseInfo licenseInfo = new VirboxLicenseInfo(sarr[i][Cnst.Jsonhid].ToString(), sarr[i][Cnst.Jsonkey]["id"].ToString(), true, true);

                                var dtTime = licenseInfoData.GetValue(Cnst.Jsondt_modify);
                                var durTime = licenseInfoData.GetValue(Cnst.Jsondur_in_day);
                                // Times are set only when a duration exists; the value is added as
                                // seconds. Example: modify time 1000000 and duration 86400 give an
                                // EndTime exactly one day after a StartTime of 1000000 Unix
                                // seconds, converted to local time.
                                if (durTime != null)
                                {
                                    // With no modify time, the duration counts from the moment of
                                    // enumeration.
                                    DateTime startTime = DateTime.Now;
                                    if (dtTime != null)
                                    {
                                        startTime = DateTimeOffset.FromUnixTimeSeconds(long.Parse(dtTime.ToString())).LocalDateTime;
                                    }
                                    DateTime endTime = startTime.AddSeconds(int.Parse(durTime.ToString()));

                                    licenseInfo.StartTime = startTime;
                                    licenseInfo.EndTime = endTime;
                                }

                                licenseInfos.Add(licenseInfo);
                            }

                            // Disabled devices still reach this line, so their buffer is released
                            // too.
                            SlmRuntime.slm_free(buf);
                        }
                    }
                }
                else
                {
                    errMsg = string.Format(Language.Lanstr_SlmShieldEnumDevicesFailed, ret);
                }
            }
            catch (Exception ex)
            {
                errMsg = Language.Lanstr_Err + ex.ToString();
            }

            return licenseInfos;
        }

        /// <summary>
        /// Try Login dongle to get the hardware license public data.
        /// </summary>
        /// <param name="licenseInfo">licenseInfo.</param>
        /// <param name="errMsg">Err message.</param>
        private void GetHardLicensePublicData(VirboxLicenseInfo licenseInfo, out string errMsg)
        {
            // Logs into this particular device by its serial; when that fails, errMsg holds the
            // login failure and the info keeps its enumeration values.
            if (LoginDongle(licenseInfo.SN, out errMsg))
            {
                // errMsg is replaced by the data read result, so a successful read clears the
                // login message.
                GetLoginLicensePublicData(licenseInfo, out errMsg);
                Logout();
            }
        }

        /// <summary>
        /// Login dongle.
        /// </summary>
        /// <param name="sn">Sn.</param>
        /// <param name="errMsg">Err message.</param>
        /// <returns>Login result.</returns>
        private bool LoginDongle(string sn, out string errMsg)
        {
            bool loginResult = false;
            errMsg = string.Empty;

            // Without a successful init the runtime is not called, and the stored init message is
            // returned.
            if (mIniResult)
            {
                ST_LOGIN_PARAM param = new ST_LOGIN_PARAM();
                param.size = (uint)Marshal.SizeOf(param);
                param.license_id = 6224;
                param.login_flag = 8;
                // The serial's hex text becomes raw bytes; a non-hex character makes
                // Convert.ToByte throw, and this method does not catch it.
                param.sn = StringToHex(sn);
                param.login_mode = 9;

                IntPtr loginConnInfo = IntPtr.Zero;
                // mHandle is written through the reference and is the session the data readers and
                // Logout use.
                uint ret = SlmRuntime.slm_login(ref param, INFO_FORMAT_TYPE.STRUCT, ref mHandle, loginConnInfo);
                if (ret == (uint)ErrorCode.ERR_SUCCESS)
                {
                    loginResult = true;
                    // Setting this flag is what lets Logout release the session.
                    mIsLogin = true;
                }
                else
                {
                    loginResult = false;
                    errMsg = string.Format(Language.Lanstr_SlmShieldLoginFailed, ret);
                }
            }
            else
            {
                loginResult = false;
                errMsg = mIniErrMsg;
            }

            return loginResult;
        }

        /// <summary>
        /// login.
        /// </summary>
        /// <param name="errMsg">Err message.</param>
        /// <returns>Login result.</returns>
        private bool Login(out string errMsg)
        {
            bool loginResult = false;
            errMsg = string.Empty;

            // Same rule as LoginDongle: no runtime call unless init succeeded.
            if (mIniResult)
            {
                ST_LOGIN_PARAM param = new ST_LOGIN_PARAM();
                param.size = (uint)Marshal.SizeOf(param);
                param.license_id = 6224;
                // Unlike LoginDongle, no serial or login flag is set, so the runtime picks the
                // session by license id and mode alone.
                param.login_mode = 9;

                IntPtr loginConnInfo = IntPtr.Zero;
                uint ret = SlmRuntime.slm_login(ref param, INFO_FORMAT_TYPE.STRUCT, ref mHandle, loginConnInfo);
                if (ret == (uint)ErrorCode.ERR_SUCCESS)
                {
                    loginResult = true;
                    mIsLogin = true;
                }
                else
                {
                    loginResult = false;
                    errMsg = string.Format(Language.Lanstr_SlmShieldLoginFailed, ret);
                }
            }
            else
            {
                loginResult = false;
                errMsg = mIniErrMsg;
            }

            return loginResult;
        }

        /// <summary>
        /// Logout.
        /// </summary>
        private void Logout()
        {
            // Calling Logout without an open session does nothing.
            if (!mIsLogin)
            {
                return;
            }

            try
            {
                // The flag is cleared only on success; a failed or throwing logout leaves it set.
                uint ret = SlmRuntime.slm_logout(mHandle);
                if (ret == (uint)ErrorCode.ERR_SUCCESS)
                {
                    mIsLogin = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Convert string sn to hex.
        /// </summary>
        /// <param name="HexString">Hex string.</param>
        /// <returns>Byte array.</returns>
        private byte[] StringToHex(string HexString)
        {
            // Two characters make one byte, so "0A1B" gives {0x0A, 0x1B}; with an odd length such
            // as 5 the last character is ignored.
            byte[] bytes = new byte[HexString.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(HexString.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Get license public data.
        /// </summary>
        /// <param name="loginLicenseInfo">loginLicenseInfo.</param>
        /// <param name="errMsg">Err message.</param>
        private void GetLoginLicensePublicData(VirboxLicenseInfo loginLicenseInfo, out string errMsg)
        {
            uint publicDataSize = 0;
            errMsg = string.Empty;

            try
            {
                // The size is read first so the buffer below can be allocated to exactly that
                // length.
                uint ret = SlmRuntime.slm_user_data_getsize(mHandle, LIC_USER_DATA_TYPE.PUB, ref publicDataSize);
                if (ret == (uint)ErrorCode.ERR_SUCCESS)
                {
                    // A size of zero leaves Datas and BurnTime unchanged and errMsg empty.
                    if (publicDataSize > 0)
                    {
                        byte[] publicDataBytes = new byte[publicDataSize];
                        ret = SlmRuntime.slm_user_data_read(mHandle, LIC_USER_DATA_TYPE.PUB, publicDataBytes, 0, publicDataSize);
                        if (ret == (uint)ErrorCode.ERR_SUCCESS)
                        {
                            // BurnTime is derived from the parsed data, so it must be computed
                            // after Datas is assigned.
                            loginLicenseInfo.Datas = GetLicenseData(publicDataBytes);
                            loginLicenseInfo.BurnTime = GetBurnTime(loginLicenseInfo.Datas);
                        }
                        else
                        {
                            errMsg = string.Format(Language.Lanstr_SlmShieldReadUserDataFailed, ret);
                        }
                    }
                }
                else
                {
                    errMsg = string.Format(Language.Lanstr_SlmShieldGetUserDataSizeFailed, ret);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Get license information use login mode.
        /// </summary>
        /// <param name="errMsg">Err message.</param>
        /// <returns>Virbox license info.</returns>
        private VirboxLicenseInfo GetLoginSoftLicenseInfo(out string errMsg)
        {
            VirboxLicenseInfo licenseInfo = null;
            errMsg = string.Empty;

            IntPtr binfo = IntPtr.Zero;
            // Needs an open session in mHandle; the result is a JSON object describing the
            // logged-in license.
            uint ret = SlmRuntime.slm_get_info(mHandle, INFO_TYPE.LICENSE_INFO, INFO_FORMAT_TYPE.JSON, ref binfo);
            if (ret == (uint)ErrorCode.ERR_SUCCESS)
            {
                try
                {
                    string binfojson = Marshal.PtrToStringAnsi(binfo);
                    var _data = (JObject)JsonConvert.DeserializeObject(binfojson);

                    // SN comes from "$lid", SerialNo is always the Cnst.Consk constant, and the
                    // license is marked as not hard.
                    licenseInfo = new VirboxLicenseInfo(_data["$lid"].ToString(), Cnst.Consk, false, bool.Parse(_data["enabled"].ToString()));

                    // The presence test uses the Cnst.Jsonstart_date key, while the branch below
                    // reads the literal "start_date" and "end_date" keys.
                    var dtTime = _data.GetValue(Cnst.Jsonstart_date);
                    if (dtTime == null)
                    {
                        try
                        {
                            var durTime = _data.GetValue("duration");
                            // Without a start date, the range is last_modified plus duration in
                            // seconds; if either field is missing or invalid, the times stay at
                            // DateTime.MinValue.
                            var startTime = DateTimeOffset.FromUnixTimeSeconds(long.Parse(_data.GetValue("last_modified").ToString())).LocalDateTime;
                            var endTime = startTime.AddSeconds(int.Parse(durTime.ToString()));

                            licenseInfo.StartTime = startTime;
                            licenseInfo.EndTime = endTime;
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            // Both bounds are Unix seconds converted to local time; a parse
                            // failure leaves both times unset.
                            var startTime = DateTimeOffset.FromUnixTimeSeconds(long.Parse(_data["start_date"].ToString())).LocalDateTime;
                            var endTime = DateTimeOffset.FromUnixTimeSeconds(long.Parse(_data["end_date"].ToString())).LocalDateTime;

                            licenseInfo.StartTime = startTime;
                            licenseInfo.EndTime = endTime;
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception exp)
                {
                    // When the exception happens before the constructor call, licenseInfo stays
                    // null and the caller skips the public data read.
                    errMsg = errMsg + Language.Lanstr_SlmShieldGetLoginLicenseInformationFailed + exp.ToString();
                }
                finally
                {
                    try
                    {
                        // Runs in finally, so the native buffer is released even when parsing
                        // failed.
                        SlmRuntime.slm_free(binfo);
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                errMsg = string.Format(Language.Lanstr_SlmShieldGetLoginLicenseInformationFailed, ret);
            }

            return licenseInfo;
        }

        /// <summary>
        /// Get license data from public data mem.
        /// </summary>
        /// <param name="originalBytes">Original bytes.</param>
        /// <returns>Key is 0,1,2. Value is the corresponding data array.</returns>
        private Dictionary<int, List<int>> GetLicenseData(byte[] originalBytes)
        {
            Dictionary<int, List<int>> licenseDatas = new Dictionary<int, List<int>>();

            try
            {
                // The bytes are read as segments split by '_', each shaped "key:v1,v2,...".
                // Example: "0:1,2,3_1:4,5" gives {0:[1,2,3], 1:[4,5]}.
                string datastr = Encoding.UTF8.GetString(originalBytes);

                var datastrsplit = datastr.Split('_');
                foreach (string item in datastrsplit)
                {
                    // Segments without a colon are skipped; with more than one colon, only the
                    // text between the first two colons is used as values.
                    if (item.Contains(":"))
                    {
                        string[] kvs = item.Split(':');
                        var key = int.Parse(kvs[0]);

                        var values = kvs[1].Split(',');

                        List<int> data = new List<int>();
                        foreach (string item1 in values)
                        {
                            // An empty or non-integer value throws, and the catch ends parsing, so
                            // only the keys completed before that point are returned.
                            data.Add(int.Parse(item1));
                        }

                        // For a duplicate key, the first occurrence is kept and later ones are
                        // dropped.
                        if (!licenseDatas.ContainsKey(key))
                        {
                            licenseDatas.Add(key, data);
                        }
                    }
                }
            }
            catch
            {
            }

            return licenseDatas;
        }

        /// <summary>
        /// Generate burn date time.
        /// </summary>
        /// <param name="datas">Datas.</param>
        /// <returns>Date time.</returns>
        private DateTime GetBurnTime(Dictionary<int, List<int>> datas)
        {
            DateTime time = DateTime.MinValue;

            try
            {
                // Needs at least 127 values under key 0, because indices 80 through 126 are read.
                if (datas.ContainsKey(0) && datas[0].Count > 126)
                {
                    var builder = new StringBuilder();
                    string[] dataItems;

                    for (int i = 80; i < 127; i++)
                    {
                        // Each of these 47 values is taken as a character code, building text of
                        // six dash-separated integers in year, month, day, hour, minute and second
                        // order.
                        builder.Append((char)datas[0][i]);
                    }
                    // NUL padding is removed before the split, so unused trailing slots do not
                    // reach the integer parse.
                    dataItems = builder.ToString().Replace("\0", "").Split('-');

                    // Parts after the sixth are ignored; fewer than six parts, or values that are
                    // not a valid date, leave DateTime.MinValue.
                    if (dataItems.Length >= 6)
                    {
                        try
                        {
                            time = new DateTime(int.Parse(dataItems[0]), int.Parse(dataItems[1]), int.Parse(dataItems[2]), int.Parse(dataItems[3]), int.Parse(dataItems[4]), int.Parse(dataItems[5]));
                        }
                        catch
                        {
                            time = DateTime.MinValue;
                        }
                    }
                }
            }
            catch
            {
            }
            return time;
        }

        /// <summary>
        /// CallBack functon. Flags to indicate dongle plug change.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="wparam">WParam.</param>
        /// <param name="lparam">LParam.</param>
        /// <returns>Error code.</returns>
        private uint ServiceCallBack(uint message, UIntPtr wparam, UIntPtr lparam)
        {
            // Every runtime notification is acknowledged with success and its message and
            // parameters are not used.
            return (uint)ErrorCode.ERR_SUCCESS;
        }
    }
}
