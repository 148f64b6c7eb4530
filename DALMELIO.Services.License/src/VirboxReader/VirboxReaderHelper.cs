/*
 * Reads licenses through a Virbox SLM runtime held by a lazily created single instance. The
 * private constructor picks the runtime, calls slm_init and records whether that succeeded, and
 * every login checks that flag first. FindLicense first enumerates enabled local hard licenses
 * and, for each, logs in by SN, reads its public user data and logs out. If none are found, it
 * falls back to a login without an SN and reads the info and public data of whatever license the
 * runtime logged into. mHandle and mIsLogin are shared by every login, read and logout, so calls
 * must run in login, read, logout order, one license at a time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SenseShield;
using DALMELIO.Core.License;
using DALMELIO.Service.License.Identify;
using DALMELIO.Services.License;

/// <summary>
/// 虚拟序列号读写器帮助类
/// </summary>
namespace VirboxReader
{
    /// <summary>
    /// Overrides ReaderType, FindLicense, IsLicenseExist and Dispose of LicenseReaderBase.
    /// </summary>
    internal class VirboxReaderHelper : LicenseReaderBase
    {
        #region
        /// <summary>
        ///虚拟序列号绑定产品的ID
        ///可以通过https://developer.lm.virbox.com网站查看
        /// </summary>
        private const uint PRODUCT_ID = 6224;

        /// <summary>
        /// 开发者API密码错误码
        /// </summary>
        private const uint ERROR_DEVELOPER_PASSWORD = 0x13000038;
        #endregion

        #region Public method

        /// <summary>
        /// 读写器类型
        /// </summary>
        public override string ReaderType => "Virbox Reader";

        /// <summary>
        ///推荐使用的许可证类型,未指定,将自适应,优先尝试VirboxDC的加载模式,然后再尝试VirboxHIK的加载模式
        /// </summary>
        public static LicenseEnum RecommendLicenseType { get; set; } = LicenseEnum.None;
        /// <summary>
        /// 单例模式
        /// </summary>
        public static VirboxReaderHelper Instance
        {
            get
            {
                // The constructor runs slm_init on first access, so RecommendLicenseType must be
                // set before Instance is first read for it to take effect.
                if (mInstance == null)
                {
                    mInstance = new VirboxReaderHelper();
                }

                return mInstance;
            }
        }

        /// <summary>
        /// 查找可用的许可证 
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override LicenseInfo FindLicense(out string errMsg)
        {
            // Stays null when there is no enabled hard license and the fallback login or info read
            // fails; errMsg then holds the message of the last failing step.
            LicenseInfo LoginSoftLicenseInfo = null;
            errMsg = string.Empty;

            // Each call below overwrites errMsg, so only the most recent step's message survives.
            List<LicenseInfo> hardLicenseInfo = EnumDongles(out errMsg);
            // 有加密锁情况
            if (hardLicenseInfo.Count > 0)
            {
                foreach (LicenseInfo item in hardLicenseInfo)
                {
                    // Logs into each hard license by SN to fill Datas and BurnTime; if that fails,
                    // the item keeps BurnTime at MinValue and is still a candidate below.
                    GetHardLicensePublicData(item, out errMsg);
                }

                LoginSoftLicenseInfo = hardLicenseInfo[0];

                // With several hard licenses, the one with the latest BurnTime wins; ties keep
                // enumeration order because OrderByDescending is stable, and licenses without a
                // burn time sort last.
                if (hardLicenseInfo.Count > 1)
                {
                    IOrderedEnumerable<LicenseInfo> orders = hardLicenseInfo.OrderByDescending(p => p.BurnTime);
                    LoginSoftLicenseInfo = orders.ElementAt(0);
                }
            }
            else
            {
                // The soft path logs in without an SN and lets the runtime choose a license for
                // PRODUCT_ID.
                if (Login(out errMsg))
                {
                    LoginSoftLicenseInfo = GetLoginSoftLicenseInfo(out errMsg);
                    if (LoginSoftLicenseInfo != null)
                    {
                        GetLoginLicensePublicData(LoginSoftLicenseInfo, out errMsg);
                    }
                    // Logout runs whether or not the info read succeeded, releasing the handle
                    // that the other login paths also use.
                    Logout();
                }
            }

            return LoginSoftLicenseInfo;
        }

        /// <summary>
        /// 软锁, 判断本机是否已存在传入的lisence
        /// </summary>
        /// <param name="licenseInfo">搜索到的加密锁以及锁数据</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>true:成功 false:失败</returns>
        public override bool IsLicenseExist(LicenseInfo licenseInfo, out string errMsg)
        {
            bool isSuccess = false;
            errMsg = string.Empty;
            try
            {
                // A null licenseInfo throws here and ends in the catch, which returns false with
                // the exception text.
                string sn = licenseInfo.SN;

                IntPtr buffer = IntPtr.Zero;
                // Gets all licenses for PRODUCT_ID as a JSON array; the buffer is copied to a
                // managed string and then returned to the runtime with slm_free.
                uint errorNo = _slmRuntime.slm_find_license(PRODUCT_ID, INFO_FORMAT_TYPE.JSON, ref buffer);
                if (errorNo == 0)
                {
                    string jsonString = Marshal.PtrToStringAnsi(buffer);
                    _slmRuntime.slm_free(buffer);

                    JArray licenseArray = (JArray)JsonConvert.DeserializeObject(jsonString);

                    // A local license matches on its sn field and an slock license matches on
                    // user_guid; soft licenses built by GetLoginSoftLicenseInfo store user_guid as
                    // their SN, so both compare against licenseInfo.SN.
                    for (int i = 0; i < licenseArray.Count; ++i)
                    {
                        // 本地授权(软锁)
                        if ((("local" == licenseArray[i]["type"].ToString()) && (licenseArray[i]["sn"].ToString() == sn)) ||
                            // Slock(软锁)
                            (("slock" == licenseArray[i]["type"].ToString()) && (licenseArray[i]["user_guid"].ToString() == sn)))
                        {
                            isSuccess = true;
                            break;
                        }
                    }
                }
                else
                {
                    // The error code is shown as eight hex digits.
                    errMsg = string.Format("slm_find_license Failure:0x{0:X8}", errorNo);
                }
            }
            catch (Exception e)
            {
                isSuccess = false;
                // The exception text is appended, so a message already set earlier is kept in
                // front of it.
                errMsg += e.ToString();
            }
            return isSuccess;
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // Setting the field to null makes later calls, including the one from the
                // finalizer, skip slm_cleanup.
                _slmRuntime?.slm_cleanup();
                _slmRuntime = null;
            }
            catch
            {
            }
        }

        #endregion

        #region Private method


        #region Hard license method

        /// <summary>
        /// 枚举本地授权(返回本地授权信息集合)
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        List<LicenseInfo> EnumDongles(out string errMsg)
        {
            // Returns an empty list rather than null when enumeration fails or throws; errMsg then
            // holds the reason.
            List<LicenseInfo> LicenseInfoList = new List<LicenseInfo>();
            try
            {
                errMsg = string.Empty;

                //enum local licenses
                IntPtr buffer = IntPtr.Zero;
                // Returns a JSON array describing each attached device.
                uint errorNo = _slmRuntime.slm_enum_device(ref buffer);
                if (errorNo == 0)
                {
                    string jsonString = Marshal.PtrToStringAnsi(buffer);
                    _slmRuntime.slm_free(buffer);

                    JArray licenseArray = (JArray)JsonConvert.DeserializeObject(jsonString);

                    for (int i = 0; i < licenseArray.Count; ++i)
                    {
                        // Only entries whose type is local are turned into licenses.
                        string type = licenseArray[i]["type"].ToString();
                        //local license
                        if (type != "local")
                            continue;

                        IntPtr pBufferInfo = IntPtr.Zero;
                        // Passes the device's whole JSON entry back to get its license info for
                        // PRODUCT_ID; a device whose call fails is skipped without a message.
                        errorNo = _slmRuntime.slm_get_license_info(licenseArray[i].ToString(), PRODUCT_ID, ref pBufferInfo);
                        if (errorNo == 0)
                        {
                            // An exception while parsing any entry jumps to the outer catch, which
                            // ends enumeration and returns the licenses collected so far.
                            string licenseInfo = Marshal.PtrToStringAnsi(pBufferInfo);
                            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(licenseInfo);
                            // Disabled licenses are dropped, so every returned item has Enable
                            // true.
                            bool enable = bool.Parse(jsonObj["enable"].ToString());
                            if (enable)
                            {
                                // SN comes from the device entry and the serial from
                                // lock_info.shell_num; the license is marked hard.
                                LicenseInfo info = new LicenseInfo(licenseArray[i]["sn"].ToString(), licenseArray[i]["lock_info"]["shell_num"].ToString(), true, enable);
                                JToken firstUse = jsonObj.GetValue("first_use_time");
                                JToken timeSpan = jsonObj.GetValue("span_time");
                                // Without span_time, StartTime and EndTime stay MinValue. With
                                // span_time but no first_use_time, the window starts now, so a
                                // span of 86400 gives a one-day window starting at the moment of
                                // reading.
                                if (timeSpan != null)
                                {
                                    DateTime startTime = DateTime.Now;
                                    if (firstUse != null)
                                    {
                                        // first_use_time is Unix seconds, converted to local time.
                                        startTime = DateTimeOffset.FromUnixTimeSeconds(Int64.Parse(firstUse.ToString())).LocalDateTime;
                                    }

                                    // The span is parsed as an Int32 count of seconds and added to
                                    // the start.
                                    DateTime endTime = startTime.AddSeconds(Int32.Parse(timeSpan.ToString()));
                                    info.StartTime = startTime;
                                    info.EndTime = endTime;
                                }

                                // CurrentTime is the lock's own clock, also in Unix seconds, not
                                // the machine's time.
                                info.CurrentTime = DateTimeOffset.FromUnixTimeSeconds(Int64.Parse(licenseArray[i]["lock_info"]["clock"].ToString())).LocalDateTime;
                                LicenseInfoList.Add(info);
                            }
                            _slmRuntime.slm_free(pBufferInfo);
                        }
                    }
                }
                else
                {
                    errMsg = string.Format("slm_enum_device Failure:0x{0:X8}", errorNo);
                }

            }
            catch (Exception ex)
            {
                errMsg = "Enum dongles error. Exception: " + ex.ToString();
            }

            return LicenseInfoList;
        }

        /// <summary>
        /// 获取本地授权的公共数据
        /// </summary>
        /// <param name="licenseInfo"></param>
        /// <param name="errMsg"></param>
        private void GetHardLicensePublicData(LicenseInfo licenseInfo, out string errMsg)
        {
            // The public data read uses mHandle, so it works only after the login by SN; the
            // logout afterwards frees the handle for the next license.
            if (LoginDongle(licenseInfo.SN, out errMsg))
            {
                GetLoginLicensePublicData(licenseInfo, out errMsg);
                Logout();
            }
        }

        #endregion

        #region Login method


        /// <summary>
        /// 获取当前登录的许可证公共数据
        /// </summary>
        /// <param name="loginLicenseInfo"></param>
        /// <param name="errMsg"></param>
        private void GetLoginLicensePublicData(LicenseInfo loginLicenseInfo, out string errMsg)
        {
            // Requires a prior successful login, because every runtime call below uses mHandle.
            uint dataSize = 0;
            errMsg = string.Empty;
            try
            {
                // license public data
                uint errorNo = _slmRuntime.slm_user_data_getsize(mHandle, LIC_USER_DATA_TYPE.PUB, ref dataSize);
                if (errorNo == 0)
                {
                    // A public area of size zero leaves Datas and BurnTime unchanged and errMsg
                    // empty.
                    if (dataSize > 0)
                    {
                        byte[] inData = new byte[dataSize];
                        // Reads the whole public area in one call, starting at offset 0.
                        errorNo = _slmRuntime.slm_user_data_read(mHandle, LIC_USER_DATA_TYPE.PUB, inData, 0, dataSize);
                        if (errorNo == 0)
                        {
                            loginLicenseInfo.Datas = GetLicenseData(inData);
                            // BurnTime is decoded from key 0 of the parsed data, so it must be
                            // computed after Datas is assigned.
                            loginLicenseInfo.BurnTime = GetBurnTime(loginLicenseInfo.Datas);
                        }
                        else
                        {
                            errMsg = string.Format("slm_user_data_read Failure:0x{0:X8}", errorNo);
                        }
                    }
                }
                else
                {
                    errMsg = string.Format("slm_user_data_getsize Failure:0x{0:X8}", errorNo);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获取当前登录的许可证信息
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private LicenseInfo GetLoginSoftLicenseInfo(out string errMsg)
        {
            // Returns null if the info call fails or required JSON fields are missing.
            LicenseInfo loginSoftLicenseInfo = null;
            errMsg = string.Empty;

            //get local_info
            IntPtr buffer = IntPtr.Zero;
            // Gets the license info of the current login as JSON.
            uint errorNo = _slmRuntime.slm_get_info(mHandle, INFO_TYPE.LICENSE_INFO, INFO_FORMAT_TYPE.JSON, ref buffer);
            if (errorNo == 0)
            {
                try
                {
                    string info = Marshal.PtrToStringAnsi(buffer);
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(info);
                    // user_guid becomes the SN and the serial is fixed to "NA"; Enable comes from
                    // the JSON, so a disabled license is still returned, with Enable false.
                    loginSoftLicenseInfo = new LicenseInfo(jsonObj["user_guid"].ToString(), "NA", false, bool.Parse(jsonObj["enable"].ToString()));

                    // Two time layouts are accepted: absolute start_time and end_time, or
                    // first_use_time plus span_time. Missing or unparseable fields land in the
                    // inner catches, leaving the times at MinValue without setting errMsg.
                    JToken start_time = jsonObj.GetValue("start_time");
                    if (start_time == null)
                    {
                        try
                        {
                            JToken timeSpan = jsonObj.GetValue("span_time");
                            JToken firstUse = jsonObj.GetValue("first_use_time");
                            // The end is the first use plus the span in seconds; a span of 3600
                            // gives an EndTime one hour after first use.
                            DateTime startTime = DateTimeOffset.FromUnixTimeSeconds(Int64.Parse(firstUse.ToString())).LocalDateTime;
                            DateTime endTime = startTime.AddSeconds(Int32.Parse(timeSpan.ToString()));
                            loginSoftLicenseInfo.StartTime = startTime;
                            loginSoftLicenseInfo.EndTime = endTime;
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            DateTime startTime = DateTimeOffset.FromUnixTimeSeconds(Int64.Parse(jsonObj["start_time"].ToString())).LocalDateTime;
                            // Here end_time is absolute Unix seconds rather than a span.
                            DateTime endTime = DateTimeOffset.FromUnixTimeSeconds(Int64.Parse(jsonObj["end_time"].ToString())).LocalDateTime;
                            loginSoftLicenseInfo.StartTime = startTime;
                            loginSoftLicenseInfo.EndTime = endTime;
                        }
                        catch { }
                    }
                }
                catch (Exception e)
                {
                    // A missing user_guid or enable throws before the result is created, so null
                    // is returned with this message.
                    errMsg += "Get license info error.Exception: " + e.ToString();
                }
                finally
                {
                    try
                    {
                        // The finally block returns the buffer to the runtime whether or not
                        // parsing succeeded.
                        _slmRuntime.slm_free(buffer);
                    }
                    catch { }
                }
            }
            else
            {
                errMsg = string.Format("slm_get_info(local_info) Failure:0x{0:X8}", errorNo);
            }
            return loginSoftLicenseInfo;
        }

        /// <summary>
        /// 通过Sn登录许可证
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool LoginDongle(string sn, out string errMsg)
        {
            bool isSuccess;
            errMsg = string.Empty;

            // When slm_init failed, this returns false with the init error message without calling
            // the runtime.
            if (mIniResult)
            {
                ST_LOGIN_PARAM login_param;
                login_param = new ST_LOGIN_PARAM();
                // The runtime reads size to learn how large the structure is, so it must be set to
                // the marshalled size.
                login_param.size = (uint)Marshal.SizeOf(login_param);
                login_param.license_id = PRODUCT_ID;
                login_param.login_flag = 0x8;
                // The SN is expected as a hex string and is turned into raw bytes, two characters
                // per byte.
                login_param.sn = StringToHex(sn);
                login_param.login_mode = 0x9;

                IntPtr info = IntPtr.Zero;
                // On success the runtime writes the session handle into mHandle, replacing any
                // earlier one, and mIsLogin tells Logout there is a session to close.
                uint errorNo = _slmRuntime.slm_login(ref login_param, INFO_FORMAT_TYPE.STRUCT, ref mHandle, info);
                if (errorNo == 0)
                {
                    isSuccess = true;
                    mIsLogin = true;
                }
                else
                {
                    isSuccess = false;
                    errMsg = string.Format("Slm_Login Failure:0x{0:X8}", errorNo);
                }
            }
            else
            {
                isSuccess = false;
                errMsg = mIniErrMsg;
            }

            return isSuccess;
        }


        /// <summary>
        /// 登录加密锁
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool Login(out string errMsg)
        {
            bool isSuccess = false;

            errMsg = string.Empty;

            // Same as LoginDongle but without login_flag or sn, so no specific license is
            // requested.
            if (mIniResult)
            {
                ST_LOGIN_PARAM login_param;
                login_param = new ST_LOGIN_PARAM();
                login_param.size = (uint)Marshal.SizeOf(login_param);
                login_param.license_id = PRODUCT_ID;
                login_param.login_mode = 0x9;

                IntPtr info = IntPtr.Zero;
                uint errorNo = _slmRuntime.slm_login(ref login_param, INFO_FORMAT_TYPE.STRUCT, ref mHandle, info);
                if (errorNo == 0)
                {
                    isSuccess = true;
                    mIsLogin = true;
                }
                else
                {
                    isSuccess = false;
                    errMsg = string.Format("Slm_Login Failure:0x{0:X8}", errorNo);
                }
            }
            else
            {
                isSuccess = false;
                errMsg = mIniErrMsg;
            }

            return isSuccess;
        }

        /// <summary>
        /// 登出许可证
        /// </summary>
        void Logout()
        {
            // Returns at once when no session is open, so a repeated call does nothing.
            if (!mIsLogin)
            {
                return;
            }

            try
            {
                uint errorNo = _slmRuntime.slm_logout(mHandle);
                if (errorNo == 0)
                {
                    // If slm_logout fails, mIsLogin stays true and the next Logout tries again
                    // with the current handle.
                    mIsLogin = false;
                }
            }
            catch
            {

            }
        }

        #endregion

        #region Else method

        /// <summary>
        /// 将16进制字符串转化为byte数组
        /// </summary>
        /// <param name="HexString"></param>
        /// <returns></returns>
        private byte[] StringToHex(string HexString)
        {
            // An odd-length string drops its last character, so "0A1" becomes the single byte
            // 0x0A; a non-hex pair throws FormatException, which LoginDongle does not catch.
            byte[] Res = new byte[HexString.Length / 2];
            for (int i = 0; i < Res.Length; i++)
                Res[i] = Convert.ToByte(HexString.Substring(i * 2, 2), 16);
            return Res;
        }

        /// <summary>
        /// 获取授权的自定义数据
        /// </summary>
        /// <param name="originalBytes"></param>
        /// <returns></returns>
        private Dictionary<int, List<int>> GetLicenseData(byte[] originalBytes)
        {
            Dictionary<int, List<int>> dic = new Dictionary<int, List<int>>();

            // A non-numeric key or value throws and stops parsing; keys added before that point
            // are kept.
            try
            {
                // The bytes are read as UTF-8 text of underscore-separated entries, so
                // "0:72,101_3:5" gives key 0 with values 72 and 101, and key 3 with value 5.
                string licenseString = Encoding.UTF8.GetString(originalBytes);
                string[] licenseList = licenseString.Split('_');
                foreach (string item in licenseList)
                {
                    // Entries without a colon are ignored.
                    if (item.Contains(":"))
                    {
                        // Only the first two pieces of the colon split are used.
                        string[] temp = item.Split(':');
                        int key = int.Parse(temp[0]);
                        string[] values = temp[1].Split(',');
                        List<int> valueList = new List<int>();
                        foreach (string value in values)
                        {
                            valueList.Add(int.Parse(value));
                        }

                        // When a key repeats, its first list is kept and later lists are
                        // discarded.
                        if (!dic.ContainsKey(key))
                        {
                            dic.Add(key, valueList);
                        }
                    }
                }
            }
            catch
            {

            }

            return dic;
        }

        /// <summary>
        /// 获取授权的烧录时间
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private DateTime GetBurnTime(Dictionary<int, List<int>> datas)
        {
            DateTime burnTime = DateTime.MinValue;

            try
            {
                // The burn time is stored in key 0's values as character codes.
                if (datas.ContainsKey(0))
                {
                    // More than 126 values are required, although only positions 80 to 109 are
                    // read.
                    if (datas[0].Count > 126)
                    {
                        StringBuilder bf = new StringBuilder();
                        // These 30 values are cast to characters, '*' is removed and the rest is
                        // split on '-', so text shaped like YYYY-MM-DD-hh-mm-ss yields year
                        // through second.
                        for (int i = 80; i < 110; i++)
                        {
                            bf.Append((char)datas[0][i]);
                        }

                        string[] timeStr = bf.ToString().Replace("*", "").Split('-');
                        // Fewer than six parts leaves MinValue; any parts after the sixth are
                        // ignored.
                        if (timeStr.Length >= 6)
                        {
                            try
                            {
                                burnTime = new DateTime(int.Parse(timeStr[0]), int.Parse(timeStr[1]), int.Parse(timeStr[2]), int.Parse(timeStr[3]), int.Parse(timeStr[4]), int.Parse(timeStr[5]));
                            }
                            catch
                            {
                                // Out-of-range or non-numeric parts, such as month 13, give
                                // MinValue.
                                burnTime = DateTime.MinValue;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return burnTime;
        }

        /// <summary>
        ///本机授权回调函数(申请的地址)
        ///回调函数// callback function
        ///msg      : SLM_SERVICE_MSG_XXX,
        ///wparam   : NULL,// now we set it to NULL, in the feature we might use it to tell the callback more information
        ///lparam   : NULL,// now we set it to NULL, in the feature we might use it to tell the callback more information
        /// </summary>
        /// <param name="message"></param>
        /// <param name="wparam"></param>
        /// <param name="lparam"></param>
        /// <returns></returns>
        private uint ServiceCallBack(uint message, UIntPtr wparam, UIntPtr lparam)
        {
            // Returns 0 for every message; this method is the callback handed to slm_init.
            uint returnValue = 0;

            return returnValue;
        }

        #endregion
        #endregion

        #region

        /// <summary>
        /// 标记是否已经登录加密锁
        /// </summary>
        bool mIsLogin = false;

        /// <summary>
        /// 标记登录句柄
        /// </summary>
        uint mHandle = 0;

        /// <summary>
        /// 标记加密锁库参数初始化是否成功
        /// </summary>
        bool mIniResult = false;

        /// <summary>
        /// 标记加密锁库参数初始化错误信息
        /// </summary>
        string mIniErrMsg = string.Empty;

        /// <summary>
        /// 虚拟序列号读写器
        /// </summary>
        SlmRuntimeBase _slmRuntime = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        private VirboxReaderHelper()
        {
            try
            {
                // Only the runtime chosen here is used; None selects the DC runtime.
                if (RecommendLicenseType == LicenseEnum.None)
                {
                    _slmRuntime = CreateSlmRuntime(LicenseEnum.VirboxDC);
                }
                else
                {
                    _slmRuntime = CreateSlmRuntime(RecommendLicenseType);
                }

                ST_INIT_PARAM iniPram;
                iniPram = new ST_INIT_PARAM();
                iniPram.version = 0x2;
                iniPram.flag = 0x1;
                // The delegate is kept in a static field so it stays referenced while native code
                // may still call it.
                mCallBack = new callback(ServiceCallBack);
                iniPram.pfn = mCallBack;
                // The API password comes from the chosen runtime.
                iniPram.password = _slmRuntime.RuntimeAPIPassword;

                // If init fails, mIniResult stays false and every later login returns mIniErrMsg
                // instead of calling the runtime.
                uint errorNo = _slmRuntime.slm_init(ref iniPram);
                if (errorNo == 0)
                {
                    mIniResult = true;
                }
                else if (errorNo == ERROR_DEVELOPER_PASSWORD)
                {
                    mIniResult = false;
                    mIniErrMsg = string.Format("Slminit Failure:0x{0:X8}(ERROR_DEVELOPER_PASSWORD)."
                        + " Please login to the Virbox Developer Center(https://developer.lm.virbox.com), get the API password, and replace the 'initPram.password' variable content.", errorNo);
                }
                else
                {
                    mIniResult = false;
                    mIniErrMsg = string.Format("Slm_Init Failure:0x{0:X8}", errorNo);
                }
            }
            catch (Exception e)
            {
                // An exception from creating the runtime or from slm_init leaves mIniResult false
                // and records the exception message.
                mIniErrMsg = "Initialize Slm_Init exception: " + e.Message;
            }
        }

        /// <summary>
        /// 虚拟序列号读写器实例
        /// </summary>
        static VirboxReaderHelper mInstance = null;

        /// <summary>
        /// 许可证回调
        /// </summary>
        static callback mCallBack;

        /// <summary>
        /// 析构函数
        /// </summary>
        ~VirboxReaderHelper()
        {
            // Runs the same cleanup as an explicit Dispose; after the first run the null field
            // makes it skip slm_cleanup.
            Dispose();
        }

        /// <summary>
        /// 创建对应类型的频库运行时实例
        /// </summary>
        /// <param name="slmRuntimeType"></param>
        /// <returns></returns>
        SlmRuntimeBase CreateSlmRuntime(LicenseEnum slmRuntimeType)
        {
            // VirboxDC and VirboxDORDERIX map to their own runtimes; any other value, including
            // None, falls back to the DC runtime.
            switch (slmRuntimeType)
            {
                case LicenseEnum.VirboxDC:
                    return new SlmRuntimeDC();
                case LicenseEnum.VirboxDORDERIX:
                    return new SlmRuntimeDORDERIX();
            }

            return new SlmRuntimeDC();
        }
        #endregion
    }
}
