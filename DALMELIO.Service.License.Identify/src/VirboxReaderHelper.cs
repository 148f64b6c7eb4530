/*
 * Locates a product license through a native licensing runtime and turns its JSON replies into
 * LicenseInfo objects. A single lazily created instance initializes the runtime once.
 * ChangeAPIPassword tears the runtime down and repeats the same initialization against another
 * runtime type. Success or failure of init is kept in mIniResult and mIniErrMsg for the login
 * methods to report. FindLicense prefers hardware devices from EnumDongles, which needs no
 * session, and otherwise opens a soft-license session with Login, reads it and calls Logout.
 * Session-bound reads use the shared mHandle, so they only make sense between a successful login
 * and Logout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using SenseShield;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALMELIO.Core.License;

namespace DALMELIO.Service.License.Identify
{
    /// <summary>
    /// Implementation of the subsystem VirboxReaderHelper.
    /// </summary>
    internal class VirboxReaderHelper : IDisposable
    {
        /// <summary>
        /// Status - true:  log in dongle  false: not log in dongle
        /// </summary>
        private bool mIsLogin = false;
        /// <summary>
        /// An application handle used in a session for a product. 
        /// </summary>
        private uint mHandle = 0u;
        /// <summary>
        /// License id passed to every find, info and login call, so each lookup here is scoped to
        /// this one product.
        /// </summary>
        private const uint PRODUCT_ID = 6224u;

        /// <summary>
        /// Initialize result
        /// </summary>
        private bool mIniResult = false;

        /// <summary>
        /// Initialize error message
        /// </summary>
        private string mIniErrMsg = string.Empty;

        /// <summary>
        /// All native calls go through this object. ChangeAPIPassword replaces it and Dispose sets
        /// it to null.
        /// </summary>
        private SlmRuntimeBase _slmRuntime = null;

        #region Singleton
        /// <summary>
        /// Private, so Instance is the only way to obtain an object. Init problems do not
        /// propagate: a nonzero result or an exception is recorded in mIniErrMsg and mIniResult
        /// stays false, which makes LoginDongle and Login return that message instead of calling
        /// the runtime.
        /// </summary>
        private VirboxReaderHelper()
        {                     
            try
            {             
                _slmRuntime = CreateSlmRuntime(LicenseEnum.VirboxOnline);              
                //Initialize the Slm_Init structure
                ST_INIT_PARAM initPram = new ST_INIT_PARAM();
                initPram.version = 2; 
                initPram.flag = 1;
                // Kept in the static mCallBack so the delegate stays reachable while the native
                // runtime may hold the function pointer made from it; a delegate referenced only
                // from this local struct could be garbage-collected.
                mCallBack = new callback(ServiceCallBack);
                initPram.pfn = mCallBack;
                //Assigned initPram.password to your virbox API key
                initPram.password = _slmRuntime.RuntimeAPIPassword;
              
                uint nresult = _slmRuntime.slm_init(ref initPram);
                if (nresult == 0)
                {
                    mIniResult = true;
                }
                else if(nresult == 0x13059018) //ERROR_DEVELOPER_PASSWORD
                {
                    mIniResult = false;
                    mIniErrMsg = string.Format("Slminit Failure:0x{0:X8}(ERROR_DEVELOPER_PASSWORD). Please login to the Virbox Developer Center(https://developer.lm.virbox.com), get the API password, and replace the 'initPram.password' variable content.", nresult);
                }
                else
                {
                    mIniResult = false;
                    mIniErrMsg = string.Format("Slm_Init Failure:0x{0:X8}", nresult);
                }    
            }
            catch(Exception e)
            {
                // Reached when creating the runtime or calling slm_init throws; mIniResult keeps
                // false from its initializer, so later logins report this text.
                mIniErrMsg = "Initialize Slm_Init exception: " + e.Message;
            }
        }  
        /// <summary>
        /// Delegates to Dispose. Because Dispose nulls the runtime reference and uses a
        /// null-conditional call, a finalizer run after an explicit Dispose does no second cleanup.
        /// </summary>
        ~VirboxReaderHelper()
        {
            Dispose();
        }

        /// <summary>
        /// Any value other than VirboxDORDERIX gets the same runtime as VirboxOnline.
        /// </summary>
        private SlmRuntimeBase CreateSlmRuntime(LicenseEnum slmRuntimeType)
        {
            switch (slmRuntimeType)
            {
                case LicenseEnum.VirboxOnline:
                    return new SlmRuntimeDC();
                case LicenseEnum.VirboxDORDERIX:
                    return new SlmRuntimeDORDERIX();
                default:
                    return new SlmRuntimeDC();
            }
        }


        /// <summary>
        /// Creates the object on the first read and returns that same object on later reads. An
        /// instance is produced even when init failed, so callers see the failure only through the
        /// errMsg of FindLicense.
        /// </summary>
        public static VirboxReaderHelper Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new VirboxReaderHelper();
                }
                return mInstance;
            }
        }
        #endregion

        /// <summary>
        /// Cleans up the runtime and clears the reference, so a second call finds null and does
        /// nothing. Any exception from cleanup is discarded, so disposal cannot throw. An open
        /// session is not logged out here.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _slmRuntime?.slm_cleanup();
                _slmRuntime = null;
            }
            catch
            {
            }    
        }

        /// <summary>
        /// Follows the runtime currently held, so the value changes after ChangeAPIPassword.
        /// </summary>
        public LicenseEnum CurrentSlmRuntimeType => _slmRuntime.SlmRuntimeType;

        /// <summary>
        /// Find License
        /// </summary>
        public LicenseInfo FindLicense(out string errMsg, out string dllDirectory)
        {
            LicenseInfo loginLicenseInfo = null;
            errMsg = string.Empty;
            dllDirectory = string.Empty;

            // 1. Find hard license - lock info
            List<LicenseInfo> hardLicenses = EnumDongles(out errMsg);
            // An empty list means either no enabled local device or an enumeration error, because
            // EnumDongles returns an empty list on failure. Both cases fall through to the
            // soft-license attempt.
            if (hardLicenses.Count > 0)
            {
                loginLicenseInfo = hardLicenses[0];
                dllDirectory = _slmRuntime.DllDirectory;
            }
            //2. Find soft license
            else
            {
                if (Login(out errMsg))
                {
                    loginLicenseInfo = GetLoginSoftLicenseInfo(out errMsg);
                    dllDirectory = _slmRuntime.DllDirectory;
                    // Runs only after a successful Login and closes the session whose handle the
                    // read above used.
                    Logout();
                }                
            }
            return loginLicenseInfo;
        }

        /// <summary>
        /// Check whether the device is available or existing
        /// </summary>
        /// <param name="licenseInfo"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool IsLicenseExist(LicenseInfo licenseInfo, out string errMsg)
        {
            bool ret = false;
            errMsg = string.Empty;
            try
            {
                string dog_id = licenseInfo.SN;
                IntPtr ppRetInfo = IntPtr.Zero;

                uint nresult = _slmRuntime.slm_find_license(PRODUCT_ID, INFO_FORMAT_TYPE.JSON, ref ppRetInfo);
                if (nresult == 0)
                {
                    // The text is copied into a managed string before slm_free releases the native
                    // buffer, so nothing reads ppRetInfo after the free.
                    string strLicenseInfo = Marshal.PtrToStringAnsi(ppRetInfo);
                    _slmRuntime.slm_free(ppRetInfo);

                    // The reply is expected to be a JSON array; an object or other token makes
                    // this cast throw, and the catch turns that into a false result.
                    JArray deviceList = (JArray)JsonConvert.DeserializeObject(strLicenseInfo);
                    IntPtr ppOutInfo = IntPtr.Zero;

                    //Find the correct dog_id
                    for (int i = 0; i < deviceList.Count; i++)
                    {
                        // The && operator short-circuits, so "sn" is read only for local entries
                        // and "user_guid" only for slock entries. An entry missing a field it is
                        // checked on yields a null token, whose ToString throws and ends the
                        // search with false.
                        if (("local" == deviceList[i]["type"].ToString() && deviceList[i]["sn"].ToString() == dog_id) ||
                            ("slock" == deviceList[i]["type"].ToString() && deviceList[i]["user_guid"].ToString() == dog_id))
                        {
                            ret = true;
                            break;
                        }
                    }

                }
                else
                {
                    errMsg = string.Format("slm_find_license Failure:0x{0:X8}", nresult);
                }
            }
            catch (Exception e)
            {
                ret = false;
                errMsg += e.ToString();
            }
            return ret;
        }

        /// <summary>
        /// Change the Virbox license server
        /// </summary>
        /// <param name="newSlmRuntimeType"></param>
        public void ChangeAPIPassword(LicenseEnum newSlmRuntimeType)
        {
            // Clean current runtime
            try
            {
                _slmRuntime.slm_cleanup();
            }
            catch
            {
               
            }

            // Create new runtime
            try
            {
                // The new runtime replaces the old one before slm_init runs, so it stays in place
                // even when init fails.
                _slmRuntime = CreateSlmRuntime(newSlmRuntimeType);

                //Initialize the Slm_Init structure
                ST_INIT_PARAM initPram = new ST_INIT_PARAM();
                initPram.version = 2; 
                initPram.flag = 1;
                mCallBack = new callback(ServiceCallBack);
                initPram.pfn = mCallBack;
                //Assigned initPram.password to your virbox API key
                initPram.password = _slmRuntime.RuntimeAPIPassword;
              
                uint nresult = _slmRuntime.slm_init(ref initPram);
                if (nresult == 0)
                {
                    mIniResult = true;
                }
                else if(nresult == 0x13059018) //ERROR_DEVELOPER_PASSWORD
                {
                    mIniResult = false;
                    mIniErrMsg = string.Format("Slminit Failure:0x{0:X8}(ERROR_DEVELOPER_PASSWORD). Please login to the Virbox Developer Center(https://developer.lm.virbox.com), get the API password, and replace the 'initPram.password' variable content.", nresult);
                }
                else
                {
                    mIniResult = false;
                    mIniErrMsg = string.Format("Slm_Init Failure:0x{0:X8}", nresult);
                }    
            }
            catch(Exception e)
            {
                mIniErrMsg = "Initialize Slm_Init exception: " + e.Message;
            }
        }

        /// <summary>
        /// Enum local license(dongle)
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private List<LicenseInfo> EnumDongles(out string errMsg)
        {
            List<LicenseInfo> dongleList = new List<LicenseInfo>();
            try
            {
                errMsg = string.Empty;
                IntPtr ppRetInfo = IntPtr.Zero;
                uint nresult = _slmRuntime.slm_enum_device(ref ppRetInfo);
                if (nresult == 0)
                {
                    string strRetJson = Marshal.PtrToStringAnsi(ppRetInfo);
                    _slmRuntime.slm_free(ppRetInfo);

                    JArray deviceList = (JArray)JsonConvert.DeserializeObject(strRetJson);
                    for (int i = 0; i < deviceList.Count; ++i)
                    {
                        if (deviceList[i]["type"].ToString() != "local")
                        {
                            continue;
                        }

                        IntPtr pInfo = IntPtr.Zero;
                        // JToken.ToString renders the whole entry as JSON text, so the runtime
                        // receives the device object as enumeration returned it.
                        nresult = _slmRuntime.slm_get_license_info(deviceList[i].ToString(), PRODUCT_ID, ref pInfo);
                        if (nresult == 0)
                        {
                            string strLicenseInfo = Marshal.PtrToStringAnsi(pInfo);
                            JObject jobect = (JObject)JsonConvert.DeserializeObject(strLicenseInfo);
                            // JValue.ToString prints a JSON boolean as "True" or "False", which
                            // bool.Parse accepts. A missing "enable" gives a null token, which
                            // throws and ends enumeration.
                            bool enable = bool.Parse((jobect["enable"]).ToString());
                            if (enable)
                            {
                                LicenseInfo hardLicenseInfo = new LicenseInfo(deviceList[i]["sn"].ToString(), deviceList[i]["lock_info"]["shell_num"].ToString(), true, true);
                                JToken st = jobect.GetValue("first_use_time");
                                JToken sp = jobect.GetValue("span_time");
                                // Times are set only when "span_time" exists. Start is
                                // "first_use_time" in Unix seconds converted to local time, or the
                                // current time when no first use is recorded; end is start plus
                                // the span. Example: a span of 86400 gives an end exactly one day
                                // after the start. Without "span_time" both times stay
                                // DateTime.MinValue.
                                if (sp != null)
                                {
                                    DateTime startTime = DateTime.Now;
                                    if (st != null)
                                    {
                                        startTime = DateTimeOffset.FromUnixTimeSeconds(long.Parse(st.ToString())).LocalDateTime;
                                    }

                                    // int.Parse limits the span to int.MaxValue seconds; a larger
                                    // value throws OverflowException and ends enumeration through
                                    // the outer catch.
                                    DateTime endTime = startTime.AddSeconds(int.Parse(sp.ToString()));
                                    hardLicenseInfo.StartTime = startTime;
                                    hardLicenseInfo.EndTime = endTime;
                                }
                                // The current time comes from the device's own clock in lock_info,
                                // not from this machine, and is converted from Unix seconds to
                                // local time.
                                hardLicenseInfo.CurrentTime = DateTimeOffset.FromUnixTimeSeconds(long.Parse(deviceList[i]["lock_info"]["clock"].ToString())).LocalDateTime;
                                
                                dongleList.Add(hardLicenseInfo);
                            }
                            
                            _slmRuntime.slm_free(pInfo);
                        }
                    }
                }
                else
                {
                    errMsg = string.Format("slm_enum_device Failure:0x{0:X8}", nresult);
                }
            }
            catch(Exception e)
            {
                errMsg = "Enum dongles error. Exception: " + e.ToString();
            }
            return dongleList;
        }

        /// <summary>
        /// 获取硬件授权信息
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private void GetHardLicensePublicData(LicenseInfo licenseInfo, out string errMsg)
        {
            //1. Login 
            if (LoginDongle(licenseInfo.SN, out errMsg))
            {
                GetLoginLicensePublicData(licenseInfo, out errMsg);
                Logout();
            }
        }


        /// <param name="loginLicenseInfo"></param>
        /// <param name="errMsg"></param>
        private void GetLoginLicensePublicData(LicenseInfo loginLicenseInfo, out string errMsg)
        {
            uint iLen = 0;
            errMsg = string.Empty;

            try
            {
                //2. Get the size of the pubData
                uint nresult = _slmRuntime.slm_user_data_getsize(mHandle, LIC_USER_DATA_TYPE.PUB, ref iLen);
                if (nresult == 0)
                {
                    //3. Get the pubData if exist
                    if (iLen != 0)
                    {
                        byte[] pData = new byte[iLen];
                        nresult = _slmRuntime.slm_user_data_read(mHandle, LIC_USER_DATA_TYPE.PUB, pData, 0, iLen);
                        if (nresult == 0)
                        {
                            // Order matters here: GetBurnTime reads the dictionary just stored in
                            // Datas.
                            loginLicenseInfo.Datas = GetLicenseData(pData);
                            loginLicenseInfo.BurnTime = GetBurnTime(loginLicenseInfo.Datas);
                        }
                        else
                        {
                            errMsg = string.Format("slm_user_data_read Failure:0x{0:X8}", nresult);
                        }
                    }
                }
                else
                {
                    errMsg = string.Format("slm_user_data_getsize Failure:0x{0:X8}", nresult);
                }
            }
            catch
            {
                
            }
          
        }

        /// <summary>
        /// Get soft license info
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private LicenseInfo GetLoginSoftLicenseInfo(out string errMsg)
        {
            LicenseInfo softLicenseInfo = null;      
            errMsg = string.Empty;
            IntPtr ppRetInfo = IntPtr.Zero;
            uint nresult = _slmRuntime.slm_get_info(mHandle, INFO_TYPE.LICENSE_INFO, INFO_FORMAT_TYPE.JSON, ref ppRetInfo);
            if (nresult == 0)
            {
                try
                {
                    string strLicenseInfo = Marshal.PtrToStringAnsi(ppRetInfo);
                    JObject jobject = (JObject)JsonConvert.DeserializeObject(strLicenseInfo);
                    // A missing "user_guid" or "enable", or enable text other than true or false,
                    // throws here; softLicenseInfo stays null and errMsg gets the exception.
                    softLicenseInfo = new LicenseInfo(jobject["user_guid"].ToString(), "NA", false,bool.Parse(jobject["enable"].ToString()));
                    JToken sts = jobject.GetValue("start_time");
                    if(sts == null)
                    {
                        try
                        {
                            JToken spp = jobject.GetValue("span_time");
                            JToken stt = jobject.GetValue("first_use_time");

                            // Unlike EnumDongles, there is no fallback to the current time: a
                            // missing "first_use_time" or "span_time" gives a null token, the
                            // parse throws, and the inner catch leaves the times unset.
                            DateTime startTts = DateTimeOffset.FromUnixTimeSeconds(long.Parse(stt.ToString())).LocalDateTime;
                            DateTime endTts = startTts.AddSeconds(int.Parse(spp.ToString()));
                            softLicenseInfo.StartTime = startTts;
                            softLicenseInfo.EndTime = endTts;
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            DateTime startTts = DateTimeOffset.FromUnixTimeSeconds(long.Parse(jobject["start_time"].ToString())).LocalDateTime;
                            // Both values are parsed before either is assigned, so a missing
                            // "end_time" leaves StartTime unset as well.
                            DateTime endTts = DateTimeOffset.FromUnixTimeSeconds(long.Parse(jobject["end_time"].ToString())).LocalDateTime;
                            softLicenseInfo.StartTime = startTts;
                            softLicenseInfo.EndTime = endTts;
                        }
                        catch
                        {
                        }
                    }

                }
                catch(Exception e)
                {
                    errMsg += "Get license info error.Exception: " + e.ToString();
                }
                finally
                {
                    // Runs whether or not parsing succeeded, so after a successful slm_get_info
                    // the native buffer is released on every path; a failing free is ignored.
                    try
                    {
                        _slmRuntime.slm_free(ppRetInfo);
                    }
                    catch
                    {
                        
                    }
                }
            }
            else
            {
                errMsg = string.Format("slm_get_info(local_info) Failure:0x{0:X8}", nresult);
            }

            return softLicenseInfo;
        }

        /// <summary>
        /// The device is authorized by sn
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool LoginDongle(string sn, out string errMsg)
        {
            bool ret = false;
            errMsg = string.Empty;

            if (mIniResult)
            { 
                ST_LOGIN_PARAM stLogin = new ST_LOGIN_PARAM();
                stLogin.size = (uint)Marshal.SizeOf<ST_LOGIN_PARAM>(stLogin);
                stLogin.license_id = PRODUCT_ID;
                
                stLogin.login_flag = 8u;
                // Requires an even-length hex string; StringToHex describes how other input
                // behaves.
                stLogin.sn = StringToHex(sn);
                stLogin.login_mode = 9u; 

                IntPtr ppRetInfo = IntPtr.Zero;

                uint nresult = _slmRuntime.slm_login(ref stLogin, INFO_FORMAT_TYPE.STRUCT, ref mHandle, (ppRetInfo));
                if (nresult == 0)
                {
                    ret = true;
                    mIsLogin = true;
                }
                else
                {
                    ret = false;
                    errMsg = string.Format("Slm_Login Failure:0x{0:X8}", nresult);
                }
            }
            else
            {
                ret = false;
                errMsg = mIniErrMsg;
            }
            return ret;
        }

        /// <summary>
        /// Login the soft dongle
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool Login(out string errMsg)
        {
            bool ret = false;
            errMsg = string.Empty;

            if (mIniResult)
            { 
                ST_LOGIN_PARAM stLogin = new ST_LOGIN_PARAM();
                stLogin.size = (uint)Marshal.SizeOf<ST_LOGIN_PARAM>(stLogin);
                stLogin.license_id = PRODUCT_ID;
               
                stLogin.login_mode = 9u;
                IntPtr ppRetInfo = IntPtr.Zero;
                uint nresult = _slmRuntime.slm_login(ref stLogin, INFO_FORMAT_TYPE.STRUCT, ref mHandle, (ppRetInfo));
                if (nresult == 0)
                {
                    ret = true;
                    mIsLogin = true;
                }
                else
                {
                    ret = false;
                    errMsg = string.Format("Slm_Login Failure:0x{0:X8}", nresult);
                }
            }
            else
            {
                ret = false;
                errMsg = mIniErrMsg;
            }
            Debug.WriteLine("AAAAA Login");
            return ret;        
        }

        /// <summary>
        /// log out dongle 
        /// </summary>
        private void Logout()
        {
            if (!mIsLogin)
            {
                return;
            }

            try
            {
                Debug.WriteLine("AAAAA Logout");
                uint nresult = _slmRuntime.slm_logout(mHandle);
                if (nresult == 0)
                {
                    mIsLogin = false;
                }
            }
            catch
            {

            }        
        }

        /// <summary>
        /// StringToHex
        /// </summary>
        /// <param name="HexString"></param>
        /// <returns></returns>
        private byte[] StringToHex(string HexString)
        {
            byte[] bytes = new byte[HexString.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(HexString.Substring(i * 2, 2), 16);
            return bytes;
        }


        /// <summary>
        /// Decodes the bytes as UTF-8 and splits them on "_" into segments of the form
        /// key:v1,v2,... Example: "0:65,66_3:1" gives {0: [65, 66], 3: [1]}. Segments without ":"
        /// are skipped, a repeated key keeps its first list, and text after a second ":" is
        /// ignored. A non-numeric or empty value aborts parsing and returns the entries collected
        /// so far.
        /// </summary>
        private Dictionary<int, List<int>> GetLicenseData(byte[] originalBytes)
        {
            Dictionary<int, List<int>> datas = new Dictionary<int, List<int>>();
            try
            {
                string byteString = Encoding.UTF8.GetString(originalBytes);
                var datasTemp = byteString.Split('_');              
                foreach (var tempData in datasTemp)
                {
                    if (tempData.Contains(":"))
                    {
                        var tempArr = tempData.Split(':');
                        int index = int.Parse(tempArr[0]);
                        var pubDataIndexArr = tempArr[1].Split(',');
                        var pubList = new List<int>();
                        foreach (var pubIndex in pubDataIndexArr)
                        {                           
                            pubList.Add(int.Parse(pubIndex));
                        }

                        if (!datas.ContainsKey(index))
                        {
                            datas.Add(index, pubList);
                        }
                    }
                }              
            }
            catch
            {
               
            }
            return datas;
        }


        /// <summary>
        /// Looks only at key 0 and needs more than 126 values in it. Values 80 through 109, thirty
        /// in all, are taken as character codes. The '*' characters are removed, the rest is split
        /// on '-', and the first six fields become year, month, day, hour, minute and second. Too
        /// few fields, non-numeric fields or an out-of-range date give DateTime.MinValue.
        /// </summary>
        private DateTime GetBurnTime(Dictionary<int, List<int>> datas)
        {
            DateTime burnTime = DateTime.MinValue;

            try
            {
                if(datas.ContainsKey(0) && datas[0].Count > 126)
                {            
                    var sb = new StringBuilder();  
                    for (int index = 80;index<110;index++)
                    {
                        // Each stored integer becomes one UTF-16 character, so the values must be
                        // character codes, such as 45 for '-'.
                        sb.Append((char)datas[0][index]);
                    }

                    var burnTimeArr = sb.ToString().Replace("*", "").Split('-');
                    if(burnTimeArr.Length >= 6)
                    {
                        try 
                        {
                            burnTime = new DateTime(int.Parse(burnTimeArr[0]), int.Parse(burnTimeArr[1]), int.Parse(burnTimeArr[2]), int.Parse(burnTimeArr[3]), int.Parse(burnTimeArr[4]), int.Parse(burnTimeArr[5]));
                        }
                        catch
                        {
                            burnTime = DateTime.MinValue;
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
        /// Returns 0 for every message and ignores its arguments; it gives the init structure a
        /// valid function pointer.
        /// </summary>
        private uint ServiceCallBack(uint message, UIntPtr wparam, UIntPtr lparam)
        {
            uint ret = 0;
            return ret;
        }

        /// <summary>
        /// Static so the delegate outlives any single init; each init replaces it with a new
        /// delegate bound to the instance that ran it.
        /// </summary>
        private static callback mCallBack;

        /// <summary>
        /// Backing field for Instance; stays null until the first read.
        /// </summary>
        private static VirboxReaderHelper mInstance;
    }
}
