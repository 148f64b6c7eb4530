/*
 * Finds and rechecks CodeMeter licenses for two firm codes and product code 1, first through the
 * CodeMeter .NET API and, when EnableCMD is set, through WibuDosManager. FindLicense and
 * IsLicenseExist both start with GetSerialsListing. That method enumerates network info clusters
 * and rebuilds mAllLicenseDic and mCmLicenseDic. It then calls ListAllLocalLicenses, which walks
 * the localhost containers and fills each serial's CmLicense list with product items, transfer
 * type and usage counts. Those lists supply start, end, usage-period and current times to each
 * WibuLicenseInfo. IsLicenseAvaliable reads the same lists, so it is only meaningful after a
 * listing has run. Enumeration and the rebuild of this shared state happen under mAccessLocker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using CodeMeter;
using Algorithm.WibuReader;
using Newtonsoft.Json;

namespace DALMELIO.Service.License.Identify
{
    sealed class WibuReaderHelper : IDisposable
    {
        /// <summary>
        /// Replaced by each successful listing in GetSerialsListing; the swap happens under a lock
        /// taken on the old list object.
        /// </summary>
        List<WibuLicenseInfo> mAllLicenseInfos = new List<WibuLicenseInfo>();
        /// <summary>
        /// Keyed by container serial. Only the first WibuLicenseInfo seen for a serial is stored,
        /// and its firm code is later used to open that container's firm item.
        /// </summary>
        Dictionary<UInt32, WibuLicenseInfo> mAllLicenseDic = new Dictionary<UInt32, WibuLicenseInfo>();
        /// <summary>
        /// Runs parallel to mAllLicenseDic: each listed serial starts with an empty list, which is
        /// replaced by the product-item licenses read from the matching localhost container.
        /// </summary>
        Dictionary<UInt32, List<CmLicense>> mCmLicenseDic = new Dictionary<UInt32, List<CmLicense>>();
        /// <summary>
        /// Stays null if creating the API throws. The listing methods then fail inside their own
        /// try blocks and return empty results.
        /// </summary>
        CodeMeter.Api _cmApi = null;

        #region Singleton

        static WibuReaderHelper mInstance = null;
        static object mInstanceLocker = new object();
        public static WibuReaderHelper Instance
        {
            get
            {
                // Fast path without locking once the instance exists; the second check inside the
                // lock stops two threads that both saw null from creating two instances.
                if (mInstance == null)
                {
                    lock (mInstanceLocker)
                    {
                        if (mInstance == null)
                        {
                            mInstance = new WibuReaderHelper();
                        }
                    }
                }

                return mInstance;
            }
        }

        WibuReaderHelper()
        {
            try
            {
                _cmApi = new CodeMeter.Api();
                // The command fallback starts disabled and is only switched on through EnableCMD.
                mEnableCMD = false;
            }
            catch { }
        }
        #endregion

        #region License type define

        /// <summary>
        /// Only these two firm codes are enumerated. The mask/serial pairs below name two
        /// containers that GetSerialsListing skips.
        /// </summary>
        const UInt32 FIRM_CODE_SOFT = 6000885;
        const UInt32 FIRM_CODE_HARD = 6001684;
        const UInt32 FSB_MASK_SOFT = 3;
        const UInt32 FSB_MASK_HARD = 3;
        const UInt32 FSB_SERIAL_SOFT = 4853185;
        const UInt32 FSB_SERIAL_HARD = 4852840;
        /// <summary>
        /// A listed license must carry this product code to be counted by ListLicenseByAPI or the
        /// CMD listing.
        /// </summary>
        const UInt32 PRODUCT_CODE = 1;

        #endregion

        /// <summary>
        /// Handed back as dllDirectory whenever FindLicense returns a license, whether hardware or
        /// software.
        /// </summary>
        internal string DllDirectory
        {
            get
            {
                return "Wibu\\";
            }
        }

        /// <summary>
        /// Serialises the whole enumeration in GetSerialsListing, including the clear-and-refill of
        /// both dictionaries.
        /// </summary>
        object mAccessLocker = new object();

        bool mEnableCMD = false;
        public bool EnableCMD
        {
            get => mEnableCMD;
            set => mEnableCMD = value;
        }

        /// <summary>
        /// 检索Wibu加密狗
        /// </summary>
        public LicenseInfo FindLicense(out string errMsg, out string dllDirectory)
        {
            dllDirectory = string.Empty;
            LicenseInfo license = null;
            List<WibuLicenseInfo> hardwareLicenses = null, softwareLicenses = null;

            // ListLicenseByAPI always creates both out lists, so the Count checks below never see
            // null.
            this.ListLicenseByAPI(out hardwareLicenses, out softwareLicenses, out errMsg);
            // The fallback runs only when it is enabled and the API produced no license of either
            // kind, after a one-second pause. Its errMsg replaces the API's message.
            if (mEnableCMD && hardwareLicenses.Count == 0 && softwareLicenses.Count == 0)
            {
                Thread.Sleep(1000);
                this.ListLicenseByCMD(out hardwareLicenses, out softwareLicenses, out errMsg);
            }
            // Hardware wins over software, and within each list the first entry in enumeration
            // order is returned.
            if (hardwareLicenses.Count > 0)
            {
                license = hardwareLicenses[0];
                license.IsHardLicense = true;
                dllDirectory = this.DllDirectory;
            }
            else if (softwareLicenses.Count > 0)
            {
                license = softwareLicenses[0];
                license.IsHardLicense = false;
                dllDirectory = this.DllDirectory;
            }
            else
            {
                license = null;
                // Wraps whichever listing ran last. If the CMD listing ran without throwing,
                // errMsg was empty, giving "Fail to get license from API and CMD. Error: ".
                errMsg = "Fail to get license from API" + (mEnableCMD ? " and CMD" : string.Empty) + ". Error: " + errMsg;
            }

            return license;
        }


        public bool IsLicenseExist(LicenseInfo license, out string errMsg)
        {
            errMsg = null;

            // Licenses of any other type return false with errMsg left null.
            var wibuLicense = license as WibuLicenseInfo;
            if (wibuLicense == null)
                return false;

            // The CMD check runs only if the API says no and the fallback is enabled; its errMsg
            // then replaces the API one.
            var isExist = this.IsLicenseExistByAPI(wibuLicense, out errMsg);
            if (!isExist && mEnableCMD)
                return this.IsLicenseExistByCMD(wibuLicense, out errMsg);
            return isExist;
        }

        public void Dispose()
        {
        }


        void ListLicenseByAPI(out List<WibuLicenseInfo> hardwareLicenses, out List<WibuLicenseInfo> softwareLicenses, out string errMsg)
        {
            // Both lists are created before anything can fail, so callers always receive non-null
            // lists.
            hardwareLicenses = new List<WibuLicenseInfo>();
            softwareLicenses = new List<WibuLicenseInfo>();

            // This call also refreshes mCmLicenseDic, which IsLicenseAvaliable depends on below.
            var serials = GetSerialsListing(out errMsg);
            if (serials.Count > 0)
            {
                // GetSerialsListing already keeps only the two firm codes; this filter adds the
                // product-code requirement.
                var licenses = serials.Where(p => (p.FirmCode == FIRM_CODE_SOFT || p.FirmCode == FIRM_CODE_HARD) && p.ProductCode == PRODUCT_CODE);
                foreach (var item in licenses)
                {
                    if (IsLicenseAvaliable(item.Mask, item.SerialNumber, item.ProductCode, item))
                    {
                        // Every license whose mask equals FSB_MASK_HARD (3) goes to the hardware
                        // list, and any other mask goes to software.
                        if (item.Mask == FSB_MASK_HARD)
                        {
                            hardwareLicenses.Add(item);
                        }
                        else
                        {
                            softwareLicenses.Add(item);
                        }
                    }
                }

                // "No valid license" is set only when serials were listed but none passed. An
                // empty listing keeps GetSerialsListing's own message.
                if (hardwareLicenses.Count == 0 && softwareLicenses.Count == 0)
                {
                    errMsg = "No valid license";
                }
            }

            // The prefix is added only when there is an error, so a clean but empty listing leaves
            // errMsg empty.
            if (!string.IsNullOrEmpty(errMsg))
            {
                errMsg = "List licenses from API error: " + errMsg;
            }
        }

        /// <summary>
        /// 判断License是否存在
        /// </summary>
        bool IsLicenseExistByAPI(WibuLicenseInfo license, out string errMsg)
        {
            // A fresh listing refreshes mCmLicenseDic before the availability check runs.
            var serials = GetSerialsListing(out errMsg);
            // The match uses mask and serial only. Availability is then judged with the caller's
            // product code and the caller's own EndTime, not the freshly listed one.
            var serial = serials.Any(p => p.Mask == license.Mask && p.SerialNumber == license.SerialNumber);

            if (serial && IsLicenseAvaliable(license.Mask, license.SerialNumber, license.ProductCode, license))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取加密锁列表
        /// </summary>
        List<WibuLicenseInfo> GetSerialsListing(out string errMsg)
        {
            var licenses = new List<WibuLicenseInfo>();
            HCMSysEntry hcmseSystem = null;
            errMsg = String.Empty;
            try
            {
                lock (mAccessLocker)
                {
                    // ask the subsystem for all its containers
                    var cmAccess2 = new CodeMeter.CmAccess2();
                    // The system-level handle is opened with remote access allowed.
                    cmAccess2.Ctrl = CmAccess.Option.eAllowRemoteAccess;
                    hcmseSystem = _cmApi.CmAccess2(CmAccessOption.cmSystem, cmAccess2);
                    // Returning here skips the clear below, so both dictionaries keep the content
                    // of the previous listing.
                    if (hcmseSystem == null)
                    {
                        errMsg = string.Format("CmAccess2(): {0}.", _cmApi.CmGetLastErrorText());
                        return licenses;
                    }

                    #region 枚举加密狗
                    // Both dictionaries are cleared before re-enumeration so that serials no
                    // longer present disappear.
                    mAllLicenseDic.Clear();
                    mCmLicenseDic.Clear();
                    var cmnis = (CmNetInfoCluster[])_cmApi.CmGetInfo(hcmseSystem, CmGetInfoOption.cmGetInfoNetInfo);
                    foreach (var cmni in cmnis)
                    {
                        // Skipped are clusters with firm code 99, those with any other firm code
                        // outside the two constants, and the two specific mask/serial containers.
                        if (cmni.FirmCode == 99
                            || (cmni.FirmCode != FIRM_CODE_SOFT && cmni.FirmCode != FIRM_CODE_HARD)
                            || (cmni.Mask == FSB_MASK_SOFT && cmni.Serial == FSB_SERIAL_SOFT)
                            || (cmni.Mask == FSB_MASK_HARD && cmni.Serial == FSB_SERIAL_HARD))
                        {
                            continue;
                        }
                        var license = new WibuLicenseInfo(cmni.Mask, cmni.Serial, cmni.FirmCode, cmni.ProductCode);
                        licenses.Add(license);
                        // A serial can appear in several clusters. Each cluster adds its own
                        // WibuLicenseInfo to the list, but only the first one is registered in the
                        // dictionaries.
                        if (!mAllLicenseDic.ContainsKey(cmni.Serial))
                        {
                            mAllLicenseDic.Add(cmni.Serial, license);
                            mCmLicenseDic.Add(cmni.Serial, new List<CmLicense>());
                        }
                    }

                    // release the handle
                    if (!_cmApi.CmRelease(hcmseSystem))
                    {
                        // A failed release only records the message; the enumeration result is
                        // still used.
                        errMsg = string.Format("CmRelease(): {0}.", _cmApi.CmGetLastErrorText());
                    }
                    #endregion

                    // Must follow the dictionary rebuild, because only containers whose serials
                    // are in mAllLicenseDic get their license lists filled.
                    ListAllLocalLicenses();

                    foreach (var license in licenses)
                    {
                        // Each WibuLicenseInfo takes its times from the first CmLicense of its
                        // serial, whatever that entry's product code.
                        if (mCmLicenseDic.ContainsKey(license.SerialNumber) && mCmLicenseDic[license.SerialNumber].Count > 0)
                        {
                            // A start time of MinValue means no usage-period start was reported,
                            // so StartTime is left unchanged.
                            if (DateTime.MinValue != mCmLicenseDic[license.SerialNumber].ElementAt(0).StartTime)
                            {
                                license.StartTime = mCmLicenseDic[license.SerialNumber].ElementAt(0).StartTime.ToLocalTime();
                            }

                            license.UsagePeriod = mCmLicenseDic[license.SerialNumber].ElementAt(0).UsagePeriodLifeSeconds;

                            // An explicit effective expiration wins. Otherwise the end is the
                            // start plus the whole days in UsagePeriod: 2,592,000 seconds / 86,400
                            // gives 30 days, while 129,600 seconds gives just 1 because integer
                            // division drops the half day.
                            if (mCmLicenseDic[license.SerialNumber].ElementAt(0).EffectiveExpirationTime != null)
                            {
                                license.EndTime = mCmLicenseDic[license.SerialNumber].ElementAt(0).EffectiveExpirationTime.ToDateTime().ToLocalTime();
                            }
                            else if (DateTime.MinValue != mCmLicenseDic[license.SerialNumber].ElementAt(0).StartTime)
                            {
                                license.EndTime = license.StartTime.AddDays(license.UsagePeriod / (24 * 60 * 60));
                            }

                            // The CmTime fields build a DateTime of unspecified kind, which
                            // ToLocalTime treats as UTC.
                            if (mCmLicenseDic[license.SerialNumber].ElementAt(0).FirmPreciseTime != 0)
                            {
                                var cmTime = new CodeMeter.CmTime();
                                cmTime.SetTime(Convert.ToUInt32(mCmLicenseDic[license.SerialNumber].ElementAt(0).FirmPreciseTime));
                                var cmDate = new DateTime((int)cmTime.Year, (int)cmTime.Month, (int)cmTime.Day, (int)cmTime.Hours, (int)cmTime.Minutes, (int)cmTime.Seconds);
                                license.CurrentTime = cmDate.ToLocalTime();
                            }
                        }
                    }

                    // Clear empties the previous list before the reference is swapped, and later
                    // lockers lock the new list object.
                    lock (mAllLicenseInfos)
                    {
                        mAllLicenseInfos.Clear();
                        mAllLicenseInfos = licenses;
                    }
                }
            }
            catch
            {
                // On any exception, the licenses gathered so far are returned. The release attempt
                // may hit a null or already released handle, and its error is swallowed.
                try
                {
                    _cmApi.CmRelease(hcmseSystem);
                }
                catch { }
            }

            return licenses;
        }

        /// <summary>
        /// 获取自定义数据
        /// </summary>
        Dictionary<int, List<int>> GetProtectedData(UInt32 firmCode, UInt32 productCode, GlobalEntryOption entryOption, UInt32 mask, UInt32 serial, out string errMsg)
        {
            // Maps an entry index, taken from the upper 16 bits of the entry's Ctrl, to that
            // entry's bytes widened to ints.
            var data = new Dictionary<int, List<int>>();
            errMsg = null;
            try
            {
                // connect subsystem
                var cmAccess2 = new CmAccess2();
                cmAccess2.Ctrl = CmAccess.Option.eUseRtVm | CmAccess.Option.eUseAsRt;            // the Ctrl option bits
                cmAccess2.FirmCode = firmCode;                  // the company number
                cmAccess2.ProductCode = productCode;          // the product number
                cmAccess2.BoxMask = (UInt16)mask;
                cmAccess2.SerialNumber = serial;
                // The runtime version is set through CmSetVersion(6, 0, 0).
                cmAccess2.UsedRuntimeVersion = (uint)CodeMeter.Api.CmSetVersion(6, 0, 0);

                var hcmseSystem = _cmApi.CmAccess2(CmAccessOption.cmSystem, cmAccess2);
                if (hcmseSystem == null)
                {
                    errMsg = string.Format("CmAccess2({1}:{2}): {0}.", _cmApi.CmGetLastErrorText(), firmCode, productCode);
                    return data;
                }

                var cmeds = (CmEntryData[])_cmApi.CmGetInfo(hcmseSystem, CmGetInfoOption.cmGetInfoEntries);
                // An empty entry list with last error code 209 falls through to return an empty
                // map without an error. Any other code records an error and releases the handle
                // first.
                if (cmeds.Length == 0)
                {
                    if (209 != _cmApi.CmGetLastErrorCode2())
                    {
                        errMsg = string.Format("CmGetInfo failed on ({1}:{2}): {0}", _cmApi.CmGetLastErrorText(), firmCode, productCode);
                        // release the licensing subsystem
                        _cmApi.CmRelease(hcmseSystem);
                        return data;
                    }
                }

                for (int i = 0; i < cmeds.Length; ++i)
                {
                    // Casting -1 sets every GlobalEntryOption bit, so Ctrl is masked down to its
                    // option bits before being compared with the requested option.
                    if (entryOption == CmConvert.ToGlobalEntryOption(cmeds[i].Ctrl & CmConvert.Cast(unchecked((GlobalEntryOption)(-1)))))
                    {
                        // For example, Ctrl 0x00050000 combined with the option bits yields index
                        // 5.
                        var index = (int)(cmeds[i].Ctrl >> 16);
                        // An index above 127 ends the whole scan rather than skipping that one
                        // entry.
                        if (index > 127)
                        {
                            break;
                        }
                        var array = new byte[cmeds[i].DataLen];
                        Array.Copy(cmeds[i].Data, array, array.Length);
                        // If an index repeats, the first entry's data is kept.
                        if (!data.ContainsKey(index))
                        {
                            data.Add(index, array.Select(p => (int)p).ToList());
                        }
                    }
                }

                // release the licensing subsystem
                _cmApi.CmRelease(hcmseSystem);
            }
            catch { }
            // Exceptions are swallowed, so a failure returns whatever entries were collected
            // before it.
            return data;
        }

        /// <summary>
        /// 判定License是否可用
        /// </summary>
        bool IsLicenseAvaliable(UInt32 mask, UInt32 serial, UInt32 productCode, WibuLicenseInfo licenseInfo)
        {
            // Serials that the last listing did not register are never available.
            if (mCmLicenseDic.ContainsKey(serial))
            {
                // Requires at least one CmLicense with the same product code that has a positive
                // total license count or is a forever dongle. An EndTime of MinValue is treated as
                // no expiry.
                if (mCmLicenseDic[serial].Any(p => (p.TotalLicenses > 0 || p.IsForeverDongle) && p.ProductCode == productCode) == true)
                {
                    //如果加密锁实际上操作时间已经大于过期时间，也认为不可用
                    if (licenseInfo.EndTime != DateTime.MinValue && licenseInfo.EndTime < DateTime.Now)
                    {
                        return false;
                    }
                    return true;
                }
            }

            return false;
        }


        DateTime GetBurningTime(Dictionary<int, List<int>> data)
        {
            var startTime = DateTime.MinValue;
            try
            {
                // Entry 0 must hold more than 126 values; characters 80 to 109 are read as a
                // dash-separated date and time with NULs stripped.
                if (data.ContainsKey(0) && data[0].Count > 100 + 26)
                {
                    var sb = new StringBuilder();
                    for (int j = 80; j < 110; j++)
                    {
                        sb.Append((char)data[0][j]);
                    }
                    var dts = sb.ToString().Replace("\0", "").Split('-');
                    if (dts.Length >= 3)
                    {
                        int year = 0, month = 0, day = 0, hour = 0, minute = 0, second = 0;
                        // Parts are parsed in order. With only three parts, dts[3] throws after
                        // the date is parsed, leaving the time at midnight. A failure in a date
                        // part leaves zeros that make the DateTime constructor throw, and the
                        // outer catch then returns MinValue.
                        try
                        {
                            year = int.Parse(dts[0]); month = int.Parse(dts[1]); day = int.Parse(dts[2]);
                            hour = int.Parse(dts[3]); minute = int.Parse(dts[4]); second = int.Parse(dts[5]);
                        }
                        catch
                        { }
                        startTime = new DateTime(year, month, day, hour, minute, second);
                    }
                }
            }
            catch { }
            return startTime;
        }

        /// <summary>
        /// 判断是否是官方加密锁(官方加密锁首字符为01)
        /// </summary>
        bool IsOfficalLicense(Dictionary<int, List<int>> data)
        {
            // A missing or empty entry 0 counts as not official; otherwise only the first value is
            // compared with 1.
            if (!data.ContainsKey(0) || data[0].Count < 1)
            {
                return false;
            }
            return data[0][0] == 0x01;
        }

        /// <summary>
        /// Only the localhost server is queried; the returned map is the shared mCmLicenseDic.
        /// </summary>
        Dictionary<UInt32, List<CmLicense>> ListAllLocalLicenses()
        {
            // first we have to find all servers in local network ...
            CmServer localhostServer = ListLocalServers();
            // then we have to list all licenses on these servers
            ListLicensesSingleServer(localhostServer, true);

            return mCmLicenseDic;
        }

        CmServer ListLocalServers()
        {
            CmServer localhostServer = null;

            try
            {
                // The handle is opened only to read the runtime version and is released right
                // away. Any failure returns null.
                HCMSysEntry localhostEntry = GetHandleSubsystem(new CmServerBase("localhost"));
                System.Version localhostVersion = _cmApi.CmGetVersion(localhostEntry);
                _cmApi.CmRelease(localhostEntry);

                localhostServer = new CmServer("localhost", localhostVersion);
            }
            catch
            { }

            return localhostServer;
        }

        void ListLicensesSingleServer(CmServer server, bool includeUserInformation)
        {
            // Collects the licenses of every inspected container so that usage figures can be
            // attached in one pass.
            var cmLicenses = new List<CmLicense>();
            try
            {
                HCMSysEntry HCMSysEntry = GetHandleSubsystem(server);

                // ... and list boxes on this server ...
                CmBoxInfo[] cmBoxInfos = (CmBoxInfo[])_cmApi.CmGetBoxes(HCMSysEntry, CmGetBoxesOption.cmGetBoxesAllContainer);

                // Containers whose serial was not listed are skipped, and each inspected one is
                // opened with the firm code of the first license listed for that serial.
                foreach (CmBoxInfo cmBoxInfo in cmBoxInfos)
                {
                    try
                    {
                        // ... and list licenses on this container
                        if (mAllLicenseDic.ContainsKey(cmBoxInfo.SerialNumber))
                        {
                            var licenses = new List<CmLicense>();
                            ListLicensesSingleContainer(server, licenses, cmBoxInfo, mAllLicenseDic[cmBoxInfo.SerialNumber].FirmCode);
                            // Replaces the empty list created during enumeration. A container that
                            // fails keeps whatever list it had.
                            mCmLicenseDic[cmBoxInfo.SerialNumber] = licenses;
                            cmLicenses.AddRange(licenses);
                        }
                    }
                    catch (Exception)
                    { }
                }
                if (includeUserInformation == true)
                {
                    // Must run before the handle below is released, because usage information is
                    // queried through it.
                    GetCurrentUsageInformation(cmLicenses, HCMSysEntry);
                }

                // release the database
                _cmApi.CmRelease(HCMSysEntry);
            }
            catch (Exception)
            { }
        }

        HCMSysEntry GetHandleSubsystem(CmServerBase server)
        {
            var cmAccess2 = new CmAccess2();
            cmAccess2.Ctrl = CmAccess.Option.eAllowRemoteAccess;                       // the Ctrl option bits
            CmAccessOption cmAccessOption = CmAccessOption.cmSystem; // access a "CmSystem" aka Subsystem

            // Localhost uses a system handle; any other address opens a remote handle by server
            // name.
            if ("localhost" != server.IpAddress)
            {
                cmAccessOption = CmAccessOption.cmRemote;              // access a remote container
                cmAccess2.Servername = server.IpAddress;       // the humanreadable computername or a string containing the IP-Address
            }

            HCMSysEntry hcmsysentry = _cmApi.CmAccess2(cmAccessOption, cmAccess2);
            if (hcmsysentry == null)
            {
                // A null handle becomes an exception, so callers need their own catch.
                throw new Exception("Subsystem Access Failed.");
            }

            return hcmsysentry;
        }


        void ListLicensesSingleContainer(CmServer server, List<CmLicense> cmLicenses, CmBoxInfo boxInfo, UInt32 firmCode)
        {
            // ... and list all firm items
            var cmContainerBase = new CmContainerBase(boxInfo.BoxMask, boxInfo.SerialNumber, server);

            HCMSysEntry HCMSysEntry = null;
            try
            {
                // Throws if the firm code is missing on this container. The catch below ends the
                // scan, and the finally block releases the handle.
                HCMSysEntry = GetHandleFirmItem(cmContainerBase, firmCode);

                // retrieve firm item information
                CmPiEntryBase[] cmProductItems = (CmPiEntryBase[])_cmApi.CmGetInfo(HCMSysEntry, CmGetInfoOption.cmGetInfoProductItems);

                foreach (CmPiEntryBase cmProductItem in cmProductItems)
                {
                    // ignore the firmitems and licenses which are "not usable" or "transferred"
                    if (0 == Convert.ToInt32(cmProductItem.ProductCode)
                        || CmBoxEntry2.Status.eTRANSFERRED == cmProductItem.TransferStatus)
                    {
                        continue;
                    }

                    var cmAccess2 = new CmAccess2();

                    cmAccess2.Servername = server.IpAddress;                               // the humanreadable computername or a string containing the IP-Address
                    cmAccess2.BoxMask = boxInfo.BoxMask;                                     // the container identification - mask part (upper 2 Bytes of Logistic-Number)
                    cmAccess2.SerialNumber = boxInfo.SerialNumber;                           // the container identification - serial number part (lower 4 Bytes of Logistic-Number)
                    cmAccess2.FirmCode = firmCode;                          // the company number required for assignment
                    cmAccess2.ProductCode = cmProductItem.ProductCode;  // the product number required for assignment
                    cmAccess2.ProductItemReference = cmProductItem.ProductItemRef;  // the product item reference required for assignment

                    cmAccess2.Ctrl |= CmAccess.Option.eUseAsRt;
                    cmAccess2.Ctrl |= CmAccess.Option.eUseRtVm;

                    CmAccessOption nCmAcclOption = CmAccessOption.cmSystem;
                    if ("localhost" != server.IpAddress)
                    {
                        nCmAcclOption = CmAccessOption.cmRemote; // access a remote container
                        cmAccess2.Servername = server.IpAddress; // the humanreadable computername or a string containing the IP-Address
                    }

                    HCMSysEntry CmFirmItem = _cmApi.CmAccess2(nCmAcclOption, cmAccess2);
                    if (CmFirmItem == null)
                    {
                        // Items whose handle cannot be opened are skipped without an error.
                        continue;
                    }

                    // retrieve license transfer information
                    var cmLicenseTransferOptions = (CmLtTransferOptions)_cmApi.CmGetInfo(CmFirmItem, CmGetInfoOption.cmGetInfoTransferLicense);

                    // retrieve remaining firm item information
                    var cmBoxEntry2 = (CmBoxEntry2)_cmApi.CmGetInfo(CmFirmItem, CmGetInfoOption.cmGetInfoPiEntry);

                    var entryDatas = (CmEntryData[])_cmApi.CmGetInfo(CmFirmItem, CmGetInfoOption.cmGetInfoEntries);

                    // ignore firmitems when it is not usual license code
                    // => with such a unusual license code it is not possible to remotely request a license
                    if (cmBoxEntry2.ProductItemRef != cmBoxEntry2.ModuleRef)
                    {
                        _cmApi.CmRelease(CmFirmItem);
                        continue;
                    }

                    // first determine what kind of license it is ...
                    CmLicenseTransferType type = CmLicenseTransferType.StandardLicense;
                    UInt32 maxBorrowTime = 0;
                    string[] transferTargetIds = new string[] { };
                    // No transfer options gives StandardLicense. A borrow with depth above 0 gives
                    // BorrowServer and records the period and targets; at depth 0 it gives
                    // BorrowClient. A move at depth 0 gives MoveTarget.
                    if (null != cmLicenseTransferOptions)
                    {
                        if (CmLtTransferOptions.eTransferType.eBorrow == cmLicenseTransferOptions.TransferType)
                        {
                            if (0 < cmLicenseTransferOptions.TransferDepth)
                            {
                                type = CmLicenseTransferType.BorrowServer;
                                maxBorrowTime = cmLicenseTransferOptions.MaxBorrowPeriod;
                                transferTargetIds = retrieveTargetCmContainerIds(cmLicenseTransferOptions);
                            }
                            else
                            {
                                type = CmLicenseTransferType.BorrowClient;
                            }
                        }
                        else if (CmLtTransferOptions.eTransferType.eMove == cmLicenseTransferOptions.TransferType)
                        {
                            if (0 < cmLicenseTransferOptions.TransferDepth)
                            {
                                type = CmLicenseTransferType.MoveSender;
                                transferTargetIds = retrieveTargetCmContainerIds(cmLicenseTransferOptions);

                                // A move sender with a transfer serial becomes MoveIntermediate,
                                // unless some history entry has a nonzero status, which sets it
                                // back to MoveSender.
                                if (0 != cmBoxEntry2.TransferSerialNumber)
                                {
                                    type = CmLicenseTransferType.MoveIntermediate;

                                    // we have to check whether the license has already been moved
                                    var cmLtHistories = (CmLtHistory[])_cmApi.CmGetInfo(CmFirmItem, CmGetInfoOption.cmGetInfoTransferHistory);

                                    foreach (CmLtHistory cmLtHistory in cmLtHistories)
                                    {
                                        if (0 != (Int32)(cmLtHistory.Status))
                                        {
                                            type = CmLicenseTransferType.MoveSender;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                type = CmLicenseTransferType.MoveTarget;
                            }
                        }
                    }

                    // ... then retrieve specific information
                    UInt32 borrowedLicenses = 0;
                    if (CmLicenseTransferType.BorrowServer == type)
                    {
                        borrowedLicenses = GetAmountOfBorrowedLicenses(CmFirmItem);
                    }
                    // Both counts query the item handle, so they must run before it is released.
                    UInt32 notConfirmedTransfers = GetAmountOfNotConfirmedTransfers(CmFirmItem);

                    _cmApi.CmRelease(CmFirmItem);

                    string name = "";
                    // The last licensor entry wins. Its bytes are decoded as UTF-16 and then cut
                    // to DataLen characters.
                    foreach (CmEntryData entryData in entryDatas)
                    {
                        if (CmConvert.ToGlobalEntryOption(entryData.Ctrl) == GlobalEntryOption.cmGeoLicensor)
                        {
                            name = System.Text.Encoding.Unicode.GetString(entryData.Data).Substring(0, Convert.ToInt32(entryData.DataLen));
                        }
                    }

                    var cmContainerVersion = new System.Version(boxInfo.MajorVersion, boxInfo.MinorVersion);
                    var cmContainer = new CmContainer(boxInfo.BoxMask, boxInfo.SerialNumber, server, cmContainerVersion, "", null);
                    var cmLicense = new CmLicense(cmContainer,
                        cmBoxEntry2.FirmCode,
                        cmBoxEntry2.ProductCode,
                        cmBoxEntry2.ProductItemRef,
                        cmBoxEntry2.LicenseQuantity,
                        type,
                        maxBorrowTime,
                        name,
                        borrowedLicenses,
                        notConfirmedTransfers,
                        transferTargetIds
                        );

                    // These expiration and usage-period values are what GetSerialsListing later
                    // copies onto WibuLicenseInfo.
                    cmLicense.SetBorrowExpirationTime(cmBoxEntry2.TransferBorrowExpirationTime);
                    cmLicense.SetExpirationTime(cmBoxEntry2.ExpirationTime);
                    cmLicense.SetUsagePeriod(cmBoxEntry2.UsagePeriodStartTime, cmBoxEntry2.UsagePeriodLifeTime);
                    cmLicense.FirmPreciseTime = cmBoxEntry2.FirmPreciseTime;
                    cmLicenses.Add(cmLicense);
                }
            }
            catch
            { }
            finally
            {
                // release the licensing subsystem
                if (null != HCMSysEntry)
                {
                    try { _cmApi.CmRelease(HCMSysEntry); }
                    catch { }
                }
            }
        }

        void GetCurrentUsageInformation(List<CmLicense> licenses, HCMSysEntry hcmseSystem)
        {
            // ... and the currently used licenses
            var cmNetInfoCluster = (CmNetInfoCluster[])_cmApi.CmGetInfo(hcmseSystem, CmGetInfoOption.cmGetInfoNetInfo);
            var cmNetInfoUserExt = (CmNetInfoUserExt[])_cmApi.CmGetInfo(hcmseSystem, CmGetInfoOption.cmGetInfoNetInfoUserExt);
            // first determine all the information ...
            foreach (CmLicense license in licenses)
            {
                foreach (CmNetInfoCluster cmNetInfoClusterItem in cmNetInfoCluster)
                {
                    // A cluster matches on product item reference, serial, mask and firm code. If
                    // several clusters match, the last one's status remains.
                    if (license.ProductItemReference == cmNetInfoClusterItem.ProductItemRef
                        && license.Serial == cmNetInfoClusterItem.Serial
                        && license.Mask == cmNetInfoClusterItem.Mask
                        && license.FirmCode == cmNetInfoClusterItem.FirmCode
                        )
                    {
                        var cmNetInfoUserExtItems = new List<CodeMeter.CmNetInfoUserExt>();
                        var clientNames = new List<string>();
                        foreach (CmNetInfoUserExt cmNetInfoUserExtItem in cmNetInfoUserExt)
                        {
                            if (license.ProductItemReference == cmNetInfoUserExtItem.ProductItemRef
                                 && license.Serial == cmNetInfoUserExtItem.Serial
                                 && license.Mask == cmNetInfoUserExtItem.Mask
                                 && license.FirmCode == cmNetInfoUserExtItem.FirmCode
                                 )
                            {
                                // Each user is recorded as "name(address)", and Distinct below
                                // drops repeats.
                                clientNames.Add(string.Format("{0}({1})", cmNetInfoUserExtItem.Credential.Username, cmNetInfoUserExtItem.ClientAddress));
                            }
                        }
                        UInt32 usageLicenses = cmNetInfoClusterItem.TotalLicenses;
                        UInt32 usedLicenses = cmNetInfoClusterItem.UsedLicenses;
                        UInt32 freeLicenses = cmNetInfoClusterItem.FreeLicenses;
                        String cmLicenseId = String.Format("{0}-{1}", license.Mask, license.Serial);
                        license.SetUsageStatus(usageLicenses, freeLicenses, clientNames.Distinct().ToArray(), usedLicenses);
                    }
                }
            }
        }

        HCMSysEntry GetHandleFirmItem(CmContainerBase cmContainerBase, UInt32 firmCode)
        {
            var cmAccess2 = new CmAccess2();
            cmAccess2.BoxMask = cmContainerBase.Mask;
            cmAccess2.SerialNumber = cmContainerBase.Serial;
            cmAccess2.FirmCode = firmCode;
            cmAccess2.ProductCode = 0;                                // currently no information is available
            cmAccess2.Ctrl |= CmAccess.Option.eUseRtVm;                      // the Ctrl option bits
            cmAccess2.Ctrl |= CmAccess.Option.eUseAsRt;
            CmAccessOption cmAccessOption = CmAccessOption.cmSystem;   // access a "CmSystem" aka Subsystem
            // No server means the cmFirmItem option; localhost means a system handle; any other
            // address means remote access.
            if (null == cmContainerBase.Server)                      // CmContainerBase as base for CmContainer...
            {
                cmAccessOption = CmAccessOption.cmFirmItem;   // obsolete
            }
            else if ("localhost" != cmContainerBase.Server.IpAddress)
            {
                cmAccessOption = CmAccessOption.cmRemote;        // access a remote container
                cmAccess2.Servername = cmContainerBase.Server.IpAddress; // the humanreadable computername or a string containing the IP-Address
            }

            HCMSysEntry cfi = _cmApi.CmAccess2(cmAccessOption, cmAccess2);
            if (cfi == null)
            {
                // Callers must catch this; ListLicensesSingleContainer ends that container's scan
                // when it is thrown.
                throw new Exception(String.Format("Firm Code {1} in CmContainer {0} not found.", cmContainerBase.ToString(), cmAccess2.FirmCode));
            }

            return cfi;
        }

        string[] retrieveTargetCmContainerIds(CmLtTransferOptions transferOptions)
        {
            var tc = new List<string>();
            foreach (String nId in transferOptions.TargetIds)
            {
                // Target ids consisting of four NUL characters are dropped.
                if (nId != "\0\0\0\0")
                {
                    tc.Add(nId);
                }
            }
            return tc.ToArray();
        }

        UInt32 GetAmountOfBorrowedLicenses(HCMSysEntry hcmseLicense)
        {
            // retrieve borrowing information
            var cmLtHistories = (CmLtHistory[])_cmApi.CmGetInfo(hcmseLicense, CmGetInfoOption.cmGetInfoTransferHistory);
            UInt32 borrowedLicenses = 0;
            foreach (CmLtHistory cmLtHistory in cmLtHistories)
            {
                // Every history entry with a nonzero status counts as one borrowed license.
                if (0 != (Int32)(cmLtHistory.Status))
                {
                    borrowedLicenses++;
                }
            }
            return borrowedLicenses;
        }

        UInt32 GetAmountOfNotConfirmedTransfers(HCMSysEntry hcmseLicense)
        {
            // retrieve transfer confirmation information
            var cmLtHistories = (CmLtHistory[])_cmApi.CmGetInfo(hcmseLicense, CmGetInfoOption.cmGetInfoTransferHistory);
            UInt32 notConfirmedTransfers = 0;
            foreach (CmLtHistory cmLtHistory in cmLtHistories)
            {
                // Running, rolled-back and overwrite entries count as unconfirmed; all other
                // statuses are ignored.
                if (CmLtHistory.HistoryStatus.eRUNNING == cmLtHistory.Status
                    || CmLtHistory.HistoryStatus.eROLLED_BACK == cmLtHistory.Status
                    || CmLtHistory.HistoryStatus.eOVERWRITE == cmLtHistory.Status)
                {
                    notConfirmedTransfers++;
                }
            }
            return notConfirmedTransfers;
        }


        void ListLicenseByCMD(out List<WibuLicenseInfo> hardwareLicenses, out List<WibuLicenseInfo> softwareLicenses, out string errMsg)
        {
            hardwareLicenses = new List<WibuLicenseInfo>();
            softwareLicenses = new List<WibuLicenseInfo>();
            errMsg = string.Empty;

            try
            {
                Dictionary<string, DateTime> licenses;
                // Keys have the form "mask-serial", and each maps to a DateTime.
                var serials = WibuDosManager.ListSerials(out licenses);
                if (serials.Count > 0)
                {
                    foreach (var item in serials.Keys)
                    {
                        //前面的产品项是试用锁，过滤掉
                        if (item.Contains($"{FSB_MASK_HARD}-"))
                        {
                            // A key such as "3-1234567" yields mask 3, serial 1234567, the
                            // hardware firm code and product code 1.
                            var license = new WibuLicenseInfo(FSB_MASK_HARD, uint.Parse(item.Split('-')[1]), FIRM_CODE_HARD, PRODUCT_CODE);
                            hardwareLicenses.Add(license);
                        }
                        else if (item.Contains("130-"))
                        {// 软件锁的获取方式是130-[软加密锁编号]
                            var license = new WibuLicenseInfo(130, uint.Parse(item.Split('-')[1]), FIRM_CODE_SOFT, PRODUCT_CODE)
                            {
                                // The listed date minus one day becomes the end, so the software
                                // license counts as ending the day before that date.
                                EndTime = licenses[item].AddDays(-1),
                            };
                            softwareLicenses.Add(license);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a serial that fails to parse, keeps the licenses added so
                // far and records the message.
                errMsg = "Get license from CMD error. Exception = " + ex.Message;
            }
        }

        bool IsLicenseExistByCMD(WibuLicenseInfo license, out string errMsg)
        {
            // Looks up the same "mask-serial" key format that the listing produces: mask 3 and
            // serial 42 give "3-42".
            return WibuDosManager.IsSerialExist($"{license.Mask}-{license.SerialNumber}", out errMsg);
        }
    }
}
