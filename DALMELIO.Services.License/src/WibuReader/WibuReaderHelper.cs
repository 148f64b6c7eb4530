/*
 * Finds CodeMeter licenses for two firm codes and picks one to report, through a singleton that is
 * created on first use. FindLicense asks the CodeMeter API first. GetSerialsListing lists the
 * network containers, filters them, and rebuilds the shared dictionaries mAllLicenseDic and
 * mCmLicenseDic under mAccessLocker. ListAllLocalLicenses fills in the per-serial CmLicense lists,
 * which IsLicenseAvaliable then reads to keep only serials with a matching product and no passed
 * end time. Protected data read for each kept license gives a burn time and an official flag, and
 * any hardware license beats every software one. If the API yields nothing and EnableCMD is on,
 * the WibuDosManager command-line path runs after a one-second pause, and IsLicenseExist uses the
 * same API-then-command-line order for one license.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Service.License.Identify;
using Algorithm.WibuReader;
using DALMELIO.Services.License;
using VirboxReader;
using WibuReader;

namespace WibuReader
{
    /// <summary>
    /// License reader exposed only through Instance, so every caller shares the same dictionaries,
    /// cached list and CodeMeter API object.
    /// </summary>
    internal sealed class WibuReaderHelper : LicenseReaderBase
    {
        #region Member
        // Contains all available licenses of software protection.
        private List<WibuLicenseInfo> mAllLicenseInfos = new List<WibuLicenseInfo>();
        /// <summary>
        /// Keyed by container serial and rebuilt on each GetSerialsListing call; when two
        /// containers share a serial, the first one listed is kept and its firm code is used later
        /// by ListLicensesSingleServer.
        /// </summary>
        private Dictionary<uint, WibuLicenseInfo> mAllLicenseDic = new Dictionary<uint, WibuLicenseInfo>();
        /// <summary>
        /// Each listed serial gets an empty list in GetSerialsListing, which
        /// ListLicensesSingleServer replaces for boxes it finds on the local server; a serial whose
        /// list stays empty is rejected by IsLicenseAvaliable.
        /// </summary>
        private Dictionary<uint, List<CmLicense>> mCmLicenseDic = new Dictionary<uint, List<CmLicense>>();
        /// <summary>
        /// Serializes GetSerialsListing, so one call cannot clear the two dictionaries while
        /// another call is still filling or reading them.
        /// </summary>
        private object mAccessLocker = new object();
        /// <summary>
        /// Read once in the constructor from the License/EnableCMD setting, defaulting to false; it
        /// gates the command-line fallback in FindLicense and IsLicenseExist.
        /// </summary>
        private bool mEnableCMD = false;
        /// <summary>
        /// One API object serves every handle opened in this class; if the constructor throws
        /// before it is assigned, it stays null and each API method fails inside its own try block.
        /// </summary>
        private CodeMeter.Api _cmApi;

        // Specify parameters to access a specific dongle type.
        private const uint FIRM_CODE_SOFT = 6000885;
        /// <summary>
        /// ListLicenseByAPI keeps only containers with one of these firm codes; ListLicenseByCMD
        /// gives the hard code to mask 3 entries and the soft code to mask 130 entries.
        /// </summary>
        private const uint FIRM_CODE_HARD = 6001684;
        // Specify the configuration of a wildcard specification.
        private const uint FSB_MASK_SOFT = (uint)3;
        /// <summary>
        /// Each mask is paired with the serial below it, and GetSerialsListing skips any container
        /// matching such a pair.
        /// </summary>
        private const uint FSB_MASK_HARD = (uint)3;
        // Specify the configuration of a wildcard specification.
        //(6000885-2-14) => 4853185; (6001684-3-1) => 4852840
        private const uint FSB_SERIAL_SOFT = 4853185;
        private const uint FSB_SERIAL_HARD = 4852840;

        /// <summary>
        /// ListLicenseByAPI accepts only licenses with this product code, and ListLicenseByCMD
        /// assigns it to every entry it builds.
        /// </summary>
        private const uint PRODUCT_CODE = 1;

        #endregion

        #region Singleton Pattern
        /// <summary>
        /// Created lazily by Instance and never replaced afterwards.
        /// </summary>
        private static WibuReaderHelper mInstance = null;
        private static object mInstanceLocker = new object();

        /// <summary>
        /// All failures are swallowed here: if creating the API throws, _cmApi stays null; if
        /// reading the setting throws, mEnableCMD stays false.
        /// </summary>
        private WibuReaderHelper()
        {
            try
            {
                _cmApi = new CodeMeter.Api();
                mEnableCMD = ResourceManager.GetValue<bool>("License", "EnableCMD", false);
                Logger.ForceWriteLine($"EnableCMD = {mEnableCMD}");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner test stops two threads that both saw null from each building one.
        /// </summary>
        public static WibuReaderHelper Instance
        {
            get
            {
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

        #endregion

        public override string ReaderType => "Wibu Reader";

        /// <summary>
        /// Returns null when no license is found; errMsg holds the error from the last listing path
        /// that ran.
        /// </summary>
        public override LicenseInfo FindLicense(out string errMsg)
        {
            LicenseInfo licenseData = null;

            List<WibuLicenseInfo> hardwareLicenses, softwareLicenses;

            // Must run before the fallback check, because it also refreshes the dictionaries that
            // IsLicenseAvaliable reads.
            ListLicenseByAPI(out hardwareLicenses, out softwareLicenses, out errMsg);
            // The command-line path runs only when the API found no license of either kind, and
            // its errMsg replaces the API's.
            if (mEnableCMD && hardwareLicenses.Count == 0 && softwareLicenses.Count == 0)
            {
                // Waits one second before starting the command-line listing.
                System.Threading.Thread.Sleep(1000);

                ListLicenseByCMD(out hardwareLicenses, out softwareLicenses, out errMsg);
            }

            // Any hardware license wins over any number of software licenses.
            if (hardwareLicenses.Count > 0)
            {
                licenseData = hardwareLicenses[0];
                if (hardwareLicenses.Count > 1)
                {
                    // OrderByDescending is a stable sort, so the latest BurnTime wins and ties
                    // keep discovery order; a license whose burn time could not be parsed keeps
                    // DateTime.MinValue and sorts last.
                    var orderedList = hardwareLicenses.OrderByDescending(p => p.BurnTime);
                    licenseData = orderedList.ElementAt(0);
                }
            }
            else if (softwareLicenses.Count > 0)
            {
                licenseData = softwareLicenses[0];
                if (softwareLicenses.Count > 1)
                {
                    var orderedList = softwareLicenses.OrderByDescending(p => p.BurnTime);
                    licenseData = orderedList.ElementAt(0);
                }
            }
            else
            {
                licenseData = null;
                // The log mentions CMD only when the fallback was enabled, so the message tells
                // which paths were tried.
                Logger.WriteLineError($"Fail to get license from API{(mEnableCMD ? " and CMD" : "")}. Error: {errMsg}");
            }

            return licenseData;
        }

        /// <summary>
        /// Returns false with errMsg null when the argument is not a WibuLicenseInfo.
        /// </summary>
        public override bool IsLicenseExist(LicenseInfo license, out string errMsg)
        {
            errMsg = null;

            WibuLicenseInfo licenseInfo = license as WibuLicenseInfo;
            if (licenseInfo == null)
            {
                return false;
            }

            // Runs a full fresh listing, which also rebuilds the shared dictionaries.
            var exist = IsLicenseExistByAPI(licenseInfo, out errMsg);
            // The command line is asked only when the API reports the license missing and the
            // fallback is enabled.
            if (!exist && mEnableCMD)
            {
                return IsLicenseExistByCMD(licenseInfo, out errMsg);
            }
            else
            {
                return exist;
            }
        }

        #region Read by CodeMeter API
        /// <summary>
        /// Both output lists are always created, even when listing fails, so callers can read Count
        /// safely.
        /// </summary>
        private void ListLicenseByAPI(out List<WibuLicenseInfo> hardwareLicenses, out List<WibuLicenseInfo> softwareLicenses, out string errMsg)
        {
            hardwareLicenses = new List<WibuLicenseInfo>();
            softwareLicenses = new List<WibuLicenseInfo>();

            // Rebuilds mAllLicenseDic and mCmLicenseDic and sets StartTime, EndTime and
            // UsagePeriod on each entry before the availability checks below use them.
            var licenses = GetSerialsListing(out errMsg);
            if (licenses.Count > 0)
            {
                // Filters on both firm codes and product code 1; the excluded mask/serial pairs
                // were already dropped during the listing.
                var filteredLicenses = licenses.Where(p => (p.FirmCode == FIRM_CODE_SOFT || p.FirmCode == FIRM_CODE_HARD)
                && p.ProductCode == PRODUCT_CODE);

                foreach (var licenseInfo in filteredLicenses)
                {
                    // Passes the license object itself so the check uses the EndTime that
                    // GetSerialsListing computed for it.
                    if (IsLicenseAvaliable(licenseInfo.Mask, licenseInfo.SerialNumber, licenseInfo.ProductCode, licenseInfo))
                    {
                        // errMsg is overwritten on each pass, so after the loop it reflects only
                        // the last GetProtectedData call (null on success).
                        var dataDics = GetProtectedData(licenseInfo.FirmCode, licenseInfo.ProductCode, CodeMeter.GlobalEntryOption.cmGblEntryUnique, licenseInfo.Mask, licenseInfo.SerialNumber, out errMsg);
                        // GetBurningTime and IsOfficalLicense both read protected-data item 0, so
                        // a failed read leaves BurnTime at MinValue and IsOfficalLicense false.
                        var burnTime = GetBurningTime(dataDics);

                        licenseInfo.BurnTime = burnTime;
                        licenseInfo.IsOfficalLicense = IsOfficalLicense(dataDics);
                        licenseInfo.Datas = dataDics;

                        // Sorted by mask alone: mask 3 counts as hardware and every other mask as
                        // software.
                        if (licenseInfo.Mask == 3)
                        {
                            hardwareLicenses.Add(licenseInfo);
                        }
                        else
                        {
                            softwareLicenses.Add(licenseInfo);
                        }
                    }
                }

                // Set only when the listing had entries; an empty listing leaves the message
                // GetSerialsListing produced.
                if (hardwareLicenses.Count == 0 && softwareLicenses.Count == 0)
                {
                    errMsg = "No valid license";
                }
            }

            // Logs whichever message survived, including a CmRelease failure from the listing or a
            // protected-data error from the last license.
            if (!string.IsNullOrEmpty(errMsg))
            {
                Logger.WriteLineError("List licenses from API error: " + errMsg );
            }
        }

        /// <summary>
        /// Matches on mask and serial in a fresh listing, but the expiry test uses the EndTime
        /// already stored in the passed license, not the newly listed one.
        /// </summary>
        private bool IsLicenseExistByAPI(WibuLicenseInfo license, out string errMsg)
        {
            var licenses = GetSerialsListing(out errMsg);
            if (licenses.Any(p => p.Mask == license.Mask && p.SerialNumber == license.SerialNumber)
                && IsLicenseAvaliable(license.Mask, license.SerialNumber, license.ProductCode, license))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Retrieves a list of serial numbers registered on the local CodeMeter server at the time the method is called.
        /// </summary>
        /// <returns>List of existing serial numbers</returns>
        List<WibuLicenseInfo> GetSerialsListing(out string errMsg)
        {
            // Returned as-is in every outcome; after an exception it holds whatever was added
            // before the failure.
            List<WibuLicenseInfo> lstSerial = new List<WibuLicenseInfo>();
            // For the subsystem access, an CmAccess2 instance is used and filled with the parameters from view.
            CodeMeter.HCMSysEntry hcmseSubsystem = null;

            // Starts empty so callers can use IsNullOrEmpty; only an access or release failure
            // sets it, and exceptions are not copied into it.
            errMsg = string.Empty;
            try
            {
                // Covers the whole rebuild, including ListAllLocalLicenses, so the dictionaries
                // and the cached list change together.
                lock (mAccessLocker)
                {
                    // Network search lets the system handle list containers served by other
                    // CodeMeter servers as well as local ones.
                    CodeMeter.CmAccess2 cmAccessDefaultContainer = new CodeMeter.CmAccess2
                    {
                        Ctrl = CodeMeter.CmAccess.Option.cmAccNetworkSearch,
                    };

                    //The connection can be stable if access to the subsystem occurs with CmGetInfo cmiGetLocalInfo, which is invalid when the subsystem is removed.
                    hcmseSubsystem = _cmApi.CmAccess2(CodeMeter.CmAccessOption.cmAccSystem, cmAccessDefaultContainer);
                    // Returning here skips the clearing below, so the dictionaries keep the
                    // previous call's contents.
                    if (hcmseSubsystem == null)
                    {
                        errMsg = string.Format("CmAccess2(): {0}.", _cmApi.CmGetLastErrorText());
                        return lstSerial;
                    }

                    // Cleared only after the handle is obtained, so a failed access never leaves
                    // empty dictionaries behind.
                    mAllLicenseDic.Clear();
                    mCmLicenseDic.Clear();

                    // Each cluster entry describes one container entry; the same container can
                    // show up once for each firm or product.
                    var containerData = (CodeMeter.CmNetInfoCluster[])_cmApi.CmGetInfo(hcmseSubsystem, CodeMeter.CmGetInfoOption.cmiNetDongles);
                    foreach (var container in containerData)
                    {
                        // Skips firm code 99, any firm code other than the two accepted ones, and
                        // the two excluded mask/serial pairs.
                        if ((container.FirmCode == 99) || !(container.FirmCode == FIRM_CODE_SOFT || container.FirmCode == FIRM_CODE_HARD) || (container.Mask == FSB_MASK_SOFT && container.Serial == FSB_SERIAL_SOFT) || (container.Mask == FSB_MASK_HARD && container.Serial == FSB_SERIAL_HARD))
                        {
                            continue;
                        }

                        WibuLicenseInfo license = new WibuLicenseInfo(container.Mask, container.Serial, container.FirmCode, container.ProductCode);

                        // Added even when the serial is already in the dictionary, so the returned
                        // list can repeat a serial while the dictionary holds only its first
                        // entry.
                        lstSerial.Add(license);

                        // Guards against duplicate-key exceptions when one container appears in
                        // several cluster entries.
                        if (!mAllLicenseDic.ContainsKey(container.Serial))
                        {
                            mAllLicenseDic.Add(container.Serial, license);
                            mCmLicenseDic.Add(container.Serial, new List<CmLicense>());
                        }
                    }

                    // The subsystem handle is released before ListAllLocalLicenses opens its own
                    // handles; a failed release only sets errMsg and the listing goes on.
                    if (!_cmApi.CmRelease(hcmseSubsystem))
                    {
                        errMsg = string.Format("CmRelease(): {0}.", _cmApi.CmGetLastErrorText());
                    }

                    // Has to follow the dictionary rebuild, because it fills mCmLicenseDic only
                    // for serials that mAllLicenseDic holds.
                    ListAllLocalLicenses();

                    // Only the first CmLicense of each serial supplies the times, even when a
                    // container holds several licenses.
                    foreach (var license in lstSerial)
                    {
                        if (mCmLicenseDic.ContainsKey(license.SerialNumber)
                            && mCmLicenseDic[license.SerialNumber].Count > 0)
                        {
                            // DateTime.MinValue marks a license with no usage-period start, so
                            // StartTime keeps its default.
                            if (DateTime.MinValue != mCmLicenseDic[license.SerialNumber].ElementAt(0).StartTime)
                            {
                                license.StartTime = mCmLicenseDic[license.SerialNumber].ElementAt(0).StartTime.ToLocalTime();
                            }

                            license.UsagePeriod = mCmLicenseDic[license.SerialNumber].ElementAt(0).UsagePeriodLifeSeconds;
                            // An effective expiration time is preferred; otherwise the end is
                            // start plus the usage period in whole days, for example 2,592,000
                            // seconds / 86400 = 30 days.
                            if (mCmLicenseDic[license.SerialNumber].ElementAt(0).EffectiveExpirationTime != null)
                            {
                                license.EndTime = mCmLicenseDic[license.SerialNumber].ElementAt(0).EffectiveExpirationTime.ToDateTime().ToLocalTime();
                            }
                            else if (DateTime.MinValue != mCmLicenseDic[license.SerialNumber].ElementAt(0).StartTime)
                            {
                                license.EndTime = license.StartTime.AddDays(license.UsagePeriod / 86400);
                            }

                            // Zero means the container reported no precise time, so CurrentTime
                            // keeps its default.
                            if (mCmLicenseDic[license.SerialNumber].ElementAt(0).FirmPreciseTime != 0)
                            {
                                CodeMeter.CmTime time = new CodeMeter.CmTime();
                                time.SetTime(Convert.ToUInt32(mCmLicenseDic[license.SerialNumber].ElementAt(0).FirmPreciseTime));
                                // The DateTime built here has Kind Unspecified, which ToLocalTime
                                // treats as UTC when converting.
                                DateTime currTime = new DateTime(time.Year, time.Month, time.Day, time.Hours, time.Minutes, time.Seconds);
                                license.CurrentTime = currTime.ToLocalTime();
                            }
                        }
                    }

                    // The cached list is replaced by the new list rather than refilled.
                    lock (mAllLicenseInfos)
                    {
                        mAllLicenseInfos.Clear();
                        mAllLicenseInfos = lstSerial;
                    }
                }
            }
            catch (Exception ex)
            {
                // Releases the subsystem handle if it was opened; the inner try also absorbs the
                // failure when the handle is still null.
                try
                {
                    //Closing the handle to prevent a memory leak
                    _cmApi.CmRelease(hcmseSubsystem);
                }
                catch (Exception)
                {
                }
            }

            return lstSerial;
        }

        /// <summary>
        /// Returns the protected data keyed by item index, each value being the entry's bytes
        /// widened to ints; on failure it returns an empty or partial dictionary.
        /// </summary>
        private Dictionary<int, List<int>> GetProtectedData(uint firmCode, uint productCode, CodeMeter.GlobalEntryOption entryOption, uint mask, uint serial, out string errMsg)
        {
            Dictionary<int, List<int>> dataDics = new Dictionary<int, List<int>>();
            errMsg = null;

            CodeMeter.HCMSysEntry hcmseSystem;
            hcmseSystem = null;
            try
            {
                CodeMeter.CmAccess2 cmAccessDefaultContainer;
                // Opens the one container given by mask and serial, for the given firm and
                // product, with no user limit and an optional firm code, stating runtime version
                // 6.0.0.
                cmAccessDefaultContainer = new CodeMeter.CmAccess2
                {
                    Ctrl = CodeMeter.CmAccess.Option.cmAccNoUserLimit | CodeMeter.CmAccess.Option.cmAccOptionalFirmCode,
                    FirmCode = firmCode,
                    ProductCode = productCode,
                    BoxMask = (ushort)mask,
                    SerialNumber = serial,
                    UsedRuntimeVersion = (uint)CodeMeter.Api.CmSetVersion(0x06, 0x00, 0x00),
                };

                hcmseSystem = _cmApi.CmAccess2(CodeMeter.CmAccessOption.cmAccSystem, cmAccessDefaultContainer);

                // An access failure returns an empty dictionary with errMsg naming the firm and
                // product codes.
                if (hcmseSystem == null)
                {
                    errMsg = string.Format("CmAccess2({1}:{2}): {0}.", _cmApi.CmGetLastErrorText(), firmCode, productCode);
                    return dataDics;
                }

                var cmEntryDataDefaultOption = (CodeMeter.CmEntryData[])_cmApi.CmGetInfo(hcmseSystem, CodeMeter.CmGetInfoOption.cmiProtectedData);
                // An empty result with cmErrNoEntry is not an error: the loop below simply does
                // not run and an empty dictionary comes back.
                if (cmEntryDataDefaultOption.Length == 0)
                {
                    if (!(CodeMeter.Api.cmErrNoEntry == _cmApi.CmGetLastErrorCode2()))
                    {
                        errMsg = string.Format("CmGetInfo failed on ({1}:{2}): {0}", _cmApi.CmGetLastErrorText(), firmCode, productCode);

                        _cmApi.CmRelease(hcmseSystem);
                        return dataDics;
                    }
                }

                for (int i = 0; i < cmEntryDataDefaultOption.Length; i++)
                {
                    // The create-for-transfer bit is masked off before comparing, so entries match
                    // the requested option whether or not that bit is set.
                    if (entryOption == CodeMeter.CmConvert.ToGlobalEntryOption(cmEntryDataDefaultOption[i].Ctrl & CodeMeter.CmConvert.Cast(~CodeMeter.GlobalEntryOption.cmGblEntryCreateForTransfer)))
                    {
                        // The item index comes from the upper 16 bits of Ctrl.
                        var item = (int)(cmEntryDataDefaultOption[i].Ctrl >> 16);
                        // The first index above 127 ends the whole scan, so any later entries are
                        // not read.
                        if (item > 127)
                        {
                            break;
                        }

                        // Copies only DataLen bytes, because the Data buffer can be longer than
                        // the valid content.
                        byte[] data = new byte[cmEntryDataDefaultOption[i].DataLen];
                        Array.Copy(cmEntryDataDefaultOption[i].Data, data, data.Length);
                        // For duplicate indices the first entry wins.
                        if (!dataDics.ContainsKey(item))
                        {
                            dataDics.Add(item, data.Select(p => (int)p).ToList());
                        }
                    }
                }

                // Released on the success path only; exceptions fall to the empty catch and return
                // what was gathered, with errMsg null.
                _cmApi.CmRelease(hcmseSystem);
            }
            catch (Exception)
            {
            }

            return dataDics;
        }

        /// <summary>
        /// True only when the serial has a CmLicense with the given product code and either a
        /// positive total or the forever flag, and the license's EndTime is unset or not yet
        /// passed; for example, an EndTime of yesterday gives false.
        /// </summary>
        private bool IsLicenseAvaliable(uint mask, uint serial, uint productCode, WibuLicenseInfo licenseInfo)
        {
            if (mCmLicenseDic.ContainsKey(serial))
            {
                if (mCmLicenseDic[serial].Any(p => (p.TotalLicenses > 0 || p.IsForeverDongle) && p.ProductCode == productCode))
                {
                    if (licenseInfo.EndTime != DateTime.MinValue && licenseInfo.EndTime < DateTime.Now)
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns DateTime.MinValue whenever item 0 is missing, too short, or does not form a
        /// valid date.
        /// </summary>
        private DateTime GetBurningTime(Dictionary<int, List<int>> data)
        {
            var burnTime = DateTime.MinValue;

            try
            {
                // Needs at least 127 values in item 0 before reading characters 80 to 109.
                if (data.ContainsKey(0) && data[0].Count > 126)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 80; i < 110; i++)
                    {
                        sb.Append((char)data[0][i]);
                    }

                    // NUL padding is stripped, and the text is split on '-' into year, month, day,
                    // hour, minute and second.
                    var time = sb.ToString().Replace("\0", "").Split('-');
                    // With only three parts, reading time[3] throws into the inner catch, so hour,
                    // minute and second stay 0 and the result is midnight of that day.
                    if (time.Length >= 3)
                    {
                        var year = 0;
                        var month = 0;
                        var day = 0;
                        var hour = 0;
                        var minute = 0;
                        var second = 0;

                        // Parsing stops at the first bad part and keeps the values parsed so far;
                        // if the year fails, every value stays 0.
                        try
                        {
                            year = int.Parse(time[0]);
                            month = int.Parse(time[1]);
                            day = int.Parse(time[2]);
                            hour = int.Parse(time[3]);
                            minute = int.Parse(time[4]);
                            second = int.Parse(time[5]);
                        }
                        catch
                        {

                        }

                        // An invalid combination, such as year 0 or month 13, makes the
                        // constructor throw, and the outer catch leaves burnTime at MinValue.
                        burnTime = new DateTime(year, month, day, hour, minute, second);
                    }
                }
            }
            catch
            {

            }

            return burnTime;
        }

        /// <summary>
        /// Official means the first value of item 0 equals 1; a missing or empty item 0 counts as
        /// not official.
        /// </summary>
        private bool IsOfficalLicense(Dictionary<int, List<int>> data)
        {
            if (!data.ContainsKey(0) || data[0].Count < 1)
            {
                return false;
            }

            return data[0][0] == 1;
        }

        /// <summary>
        /// Build a temporary access handle and discover any locally-accessible CmContainer instances
        /// </summary>
        /// <returns></returns>
        private Dictionary<uint, List<CmLicense>> ListAllLocalLicenses()
        {
            // Create temporary handle
            // Get local server for processing
            CmServer cmServer = ListLocalServers();
            // If ListLocalServers returned null, GetHandleSubsystem throws on the null server and
            // the catch swallows it, so every serial's CmLicense list stays empty.
            ListLicensesSingleServer(cmServer, true);

            // Returns the shared dictionary itself, not a copy.
            return mCmLicenseDic;
        }

        /// <summary>
        /// Create a connect handle and grab the server version from it.
        /// Store the result in a CmServer instance.
        /// </summary>
        /// <returns>CmServer instance with server details. null if server is not available</returns>

        private CmServer ListLocalServers()
        {
            // Stays null on any failure, which the caller does not check.
            CmServer cmServer = null;
            try
            {
                // The handle is opened only to read the server version and is released right away.
                var hCMSys = GetHandleSubsystem(new CmServerBase("localhost"));
                var ver = _cmApi.CmGetVersion(hCMSys);
                _cmApi.CmRelease(hCMSys);
                cmServer = new CmServer("localhost", ver);
            }
            catch
            {

            }

            return cmServer;
        }

        /// <summary>
        /// Build a temporary access handle and list all the CmContainer licenses and firm codes available.
        /// Serialize the result in an internal collection.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="includeUserInformation"></param>
        private void ListLicensesSingleServer(CmServer server, bool includeUserInformation)
        {
            // Gathers licenses from every matched box so usage information can be attached in one
            // pass.
            List<CmLicense> cmLicenses = new List<CmLicense>();

            try
            {
                CodeMeter.HCMSysEntry hcmseSystem = GetHandleSubsystem(server);

                // Lists every box on the server, including boxes GetSerialsListing filtered out;
                // the check below drops those.
                CodeMeter.CmBoxInfo[] arBoxInfos = _cmApi.CmGetBoxes(hcmseSystem, CodeMeter.CmGetBoxesOption.Default);

                foreach (CodeMeter.CmBoxInfo cmBoxInfo in arBoxInfos)
                {
                    try
                    {
                        // Only serials kept by GetSerialsListing are read, and the firm code comes
                        // from that listing entry.
                        if (mAllLicenseDic.ContainsKey(cmBoxInfo.SerialNumber))
                        {
                            List<CmLicense> licensesBox = new List<CmLicense>();
                            // Retrieve licenses for each CmContainer and add to overall result
                            ListLicensesSingleContainer(server, licensesBox, cmBoxInfo, mAllLicenseDic[cmBoxInfo.SerialNumber].FirmCode);
                            // Replaces the empty list added during the listing, so
                            // IsLicenseAvaliable now sees this box's licenses.
                            mCmLicenseDic[cmBoxInfo.SerialNumber] = licensesBox;
                            cmLicenses.AddRange(licensesBox);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Usage data is fetched on the same system handle, before that handle is released.
                if (includeUserInformation)
                {
                    // Now match the CmUserInfo slots to licenses
                    GetCurrentUsageInformation(cmLicenses, hcmseSystem);
                }

                // Close system entry to allow server/subsystem shutdown
                _cmApi.CmRelease(hcmseSystem);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Throws when access fails; every caller catches it, so a failure means no data rather
        /// than an error.
        /// </summary>
        private CodeMeter.HCMSysEntry GetHandleSubsystem(CmServerBase server)
        {
            CodeMeter.CmAccess2 cmAccessDefaultContainer = new CodeMeter.CmAccess2
            {
                Ctrl = CodeMeter.CmAccess.Option.cmAccNetworkSearch,
            };

            CodeMeter.CmAccessOption accessOption = CodeMeter.CmAccessOption.cmAccSystem;
            // The literal "localhost" selects local system access; any other address selects
            // network access to that server.
            if (server.IpAddress != "localhost")
            {
                accessOption = CodeMeter.CmAccessOption.cmAccNetwork;
                cmAccessDefaultContainer.Servername = server.IpAddress;
            }

            CodeMeter.HCMSysEntry hcmseSubsystem = _cmApi.CmAccess2(accessOption, cmAccessDefaultContainer);

            if (hcmseSubsystem == null)
            {
                throw new Exception("Subsystem Access Failed.");
            }

            return hcmseSubsystem;
        }

        /// <summary>
        /// Appends each license item of one box to cmLicenses; all errors are swallowed and only
        /// the licenses added before a failure remain.
        /// </summary>
        private void ListLicensesSingleContainer(CmServer server, List<CmLicense> cmLicenses, CodeMeter.CmBoxInfo boxInfo, uint firmCode)
        {
            // Convert internal CmBoxInfo into local CmContainer instance
            CmContainerBase cmContainerBase = new CmContainerBase(boxInfo.BoxMask, boxInfo.SerialNumber, server);
            // Declared outside the try so the finally block can release it however the loop ends.
            CodeMeter.HCMSysEntry hcmseFirm = null;
            try
            {
                // get firm instance for specific CmContainer
                hcmseFirm = GetHandleFirmItem(cmContainerBase, firmCode);

                // for each embedded product, there is a CmPiEntry instance
                // description, references contained data, e.g. license quantity, license model
                CodeMeter.CmPiEntryBase[] arPiEntries = (CodeMeter.CmPiEntryBase[])_cmApi.CmGetInfo(hcmseFirm, CodeMeter.CmGetInfoOption.cmiPIEnumeration);

                // Product code 0 is the firm item itself, and entries still in transfer are
                // skipped.
                foreach (CodeMeter.CmPiEntryBase cmPiEntry in arPiEntries)
                {
                    if (cmPiEntry.ProductCode != 0 && !(cmPiEntry.TransferStatus == CodeMeter.CmBoxEntry2.Status.InTransfer))
                    {
                        // Build the CmAccess2 instance from parameters of the current CmPiEntry instance.
                        CodeMeter.CmAccess2 cmAccessProductItem = new CodeMeter.CmAccess2
                        {
                            Servername = server.IpAddress,
                            BoxMask = boxInfo.BoxMask,
                            SerialNumber = boxInfo.SerialNumber,
                            FirmCode = firmCode,
                            ProductCode = cmPiEntry.ProductCode,
                            ProductItemReference = cmPiEntry.ProductItemRef,
                        };
                        cmAccessProductItem.Ctrl |= CodeMeter.CmAccess.Option.cmAccOptionalFirmCode; //access even if this firm code is not accessible (required to access transferred licenses)
                        cmAccessProductItem.Ctrl |= CodeMeter.CmAccess.Option.cmAccNoUserLimit; // needed for cmGetInfo(cmiLtGetTransferData)
                        // Same local/network choice as GetHandleSubsystem, based on the server
                        // address.
                        CodeMeter.CmAccessOption accessOptionProductItem = CodeMeter.CmAccessOption.cmAccSystem;
                        if (server.IpAddress != "localhost")
                        {
                            accessOptionProductItem = CodeMeter.CmAccessOption.cmAccNetwork;
                            cmAccessProductItem.Servername = server.IpAddress;
                        }

                        CodeMeter.HCMSysEntry hcmseLicense = _cmApi.CmAccess2(accessOptionProductItem, cmAccessProductItem);

                        // A product item that cannot be opened is skipped without stopping the
                        // rest of the box.
                        if (hcmseLicense == null)
                        {
                            continue;
                        }

                        // Retrieve additional CmProductInfo.dat information
                        CodeMeter.CmLtTransferOptions ltTransferOptions = (CodeMeter.CmLtTransferOptions)_cmApi.CmGetInfo(hcmseLicense, CodeMeter.CmGetInfoOption.cmiLtGetTransferData);
                        // Box entry and protected data are both read on the same handle before it
                        // is released.
                        CodeMeter.CmBoxEntry2 cmBoxEntry2 = (CodeMeter.CmBoxEntry2)_cmApi.CmGetInfo(hcmseLicense, CodeMeter.CmGetInfoOption.cmiBoxEntry);
                        CodeMeter.CmEntryData[] cmEntryData = (CodeMeter.CmEntryData[])_cmApi.CmGetInfo(hcmseLicense, CodeMeter.CmGetInfoOption.cmiProtectedData);

                        if (cmBoxEntry2.ProductItemRef != cmBoxEntry2.ModuleRef)
                        {
                            // only license items are added (protecteditems are omitted)
                            // they are accessed again by the license item - they are included in Entries[] instance
                            _cmApi.CmRelease(hcmseLicense);
                            continue;
                        }

                        // Defaults used when there are no transfer options: a standard license
                        // with no borrow period and no targets.
                        CmLicenseTransferType licenseTransferType = CmLicenseTransferType.StandardLicense;
                        uint maxBorrowPeriod = 0;
                        string[] transferTargetIdentifier = new string[] { };

                        if (ltTransferOptions != null)
                        {
                            // For borrowing, a positive transfer depth marks the side that lends
                            // licenses and a depth of 0 marks the side that received one.
                            if (ltTransferOptions.TransferType == CodeMeter.CmLtTransferOptions.eTransferType.cmLtBorrowing)
                            {
                                // CmContainer, where Borrow is available - can be used for borrowing
                                if (ltTransferOptions.TransferDepth > 0)
                                {
                                    // transfer is issued from license owner to empty CmContainer; CmContainer that is able to receive
                                    licenseTransferType = CmLicenseTransferType.BorrowServer;
                                    maxBorrowPeriod = ltTransferOptions.MaxBorrowPeriod;
                                    // Target ids are gathered only for the lending side.
                                    transferTargetIdentifier = retrieveTargetCmContainerIds(ltTransferOptions);
                                }
                                else
                                {
                                    // CmContainer, where a CmLicense residues - has been transferred from owner
                                    licenseTransferType = CmLicenseTransferType.BorrowClient;
                                }
                            }
                            else if (ltTransferOptions.TransferType == CodeMeter.CmLtTransferOptions.eTransferType.cmLtMoving)
                            {
                                // if there are any transfer options
                                if (ltTransferOptions.TransferDepth > 0)
                                {
                                    // depth indicates that there is some consecutive path; means, it is in a growing mode
                                    licenseTransferType = CmLicenseTransferType.MoveSender;
                                    // Target ids are taken before the serial test below, which may
                                    // change the type to intermediate.
                                    transferTargetIdentifier = retrieveTargetCmContainerIds(ltTransferOptions);

                                    // A nonzero transfer serial makes the license intermediate,
                                    // but any history entry whose status is not ePrePrReceived
                                    // turns it back into a sender.
                                    if (cmBoxEntry2.TransferSerialNumber != 0)
                                    {
                                        // originally sent license (SN indicates initial SN) where some depth was done
                                        licenseTransferType = CmLicenseTransferType.MoveIntermediate;
                                        CodeMeter.CmLtHistory[] cmLtHistories = (CodeMeter.CmLtHistory[])_cmApi.CmGetInfo(hcmseLicense, CodeMeter.CmGetInfoOption.cmiLtGetLicenseReferences);

                                        foreach (CodeMeter.CmLtHistory cmLtHistory in cmLtHistories)
                                        {
                                            if (cmLtHistory.Status != CodeMeter.CmLtHistory.HistoryStatus.ePrePrReceived)
                                            {
                                                //return to original sender was done
                                                licenseTransferType = CmLicenseTransferType.MoveSender;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // For moving, a depth of 0 marks the receiving side.
                                    licenseTransferType = CmLicenseTransferType.MoveTarget;
                                }
                            }
                        }

                        // Borrowed counts are queried only for the lending side and stay 0
                        // otherwise.
                        uint currentlyBorrowedLicenses = 0;
                        if (licenseTransferType == CmLicenseTransferType.BorrowServer)
                        {
                            // Contains the current borrow information
                            currentlyBorrowedLicenses = GetAmountOfBorrowedLicenses(hcmseLicense);
                        }
                        // Contains all licenses that has not been confirmed
                        uint notConfirmedTransfers = GetAmountOfNotConfirmedTransfers(hcmseLicense);

                        // Released after the last query on this handle; the description below uses
                        // the protected data already copied into cmEntryData.
                        _cmApi.CmRelease(hcmseLicense);

                        // Retrieve the description of this license from the CmEntryData instance
                        string descriptionString = "";
                        // If several entries have option value 1024, the last one sets the
                        // description.
                        foreach (var data in cmEntryData)
                        {
                            if ((int)(CodeMeter.CmConvert.ToGlobalEntryOption(data.Ctrl)) == 1024)
                            {
                                descriptionString = Encoding.Unicode.GetString(data.Data).Substring(0, (int)data.DataLen);
                            }
                        }

                        // Build CmLicense instance with the retrieved information
                        var version = new Version((int)boxInfo.MajorVersion, (int)boxInfo.MinorVersion);
                        // The container is given an empty name and null as its last argument, with
                        // version numbers taken from the box info.
                        CmLicense cmLicense = new CmLicense(new CmContainer(boxInfo.BoxMask, boxInfo.SerialNumber, server, version, "", null), cmBoxEntry2.FirmCode, cmBoxEntry2.ProductCode, cmBoxEntry2.ProductItemRef, cmBoxEntry2.LicenseQuantity, licenseTransferType, maxBorrowPeriod, descriptionString, currentlyBorrowedLicenses, notConfirmedTransfers, transferTargetIdentifier);
                        cmLicense.SetBorrowExpirationTime(cmBoxEntry2.TransferBorrowExpirationTime);
                        cmLicense.SetExpirationTime(cmBoxEntry2.ExpirationTime);
                        cmLicense.SetUsagePeriod(cmBoxEntry2.UsagePeriodStartTime, cmBoxEntry2.UsagePeriodLifeTime);
                        cmLicense.FirmPreciseTime = cmBoxEntry2.FirmPreciseTime;

                        cmLicenses.Add(cmLicense);
                    }
                }
            }
            catch { }
            finally
            {
                if (hcmseFirm != null)
                {
                    try
                    {
                        _cmApi.CmRelease(hcmseFirm);
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Attaches to each license the total, free and used counts and the user list from the
        /// cluster entry with the same product item reference, serial, mask and firm code.
        /// </summary>
        private void GetCurrentUsageInformation(List<CmLicense> licenses, CodeMeter.HCMSysEntry hcmseSystem)
        {
            // Access NetInfoCluster and NetInfoUserExt datastructure in order to grab current usage information
            CodeMeter.CmNetInfoCluster[] netInfoCluster = (CodeMeter.CmNetInfoCluster[])_cmApi.CmGetInfo(hcmseSystem, CodeMeter.CmGetInfoOption.cmiNetDongles);
            // Both arrays are fetched once and searched for every license.
            CodeMeter.CmNetInfoUserExt[] userExtensions = (CodeMeter.CmNetInfoUserExt[])_cmApi.CmGetInfo(hcmseSystem, CodeMeter.CmGetInfoOption.cmiNetClients);

            foreach (CmLicense license in licenses)
            {
                foreach (CodeMeter.CmNetInfoCluster cluster in netInfoCluster)
                {
                    if (license.ProductItemReference == cluster.ProductItemRef && license.Serial == cluster.Serial && license.Mask == cluster.Mask && license.FirmCode == cluster.FirmCode)
                    {
                        // found the license. Parse the details and save it to the container object
                        List<CodeMeter.CmNetInfoUserExt> userInformation = new List<CodeMeter.CmNetInfoUserExt>();
                        List<string> usernames = new List<string>();

                        // Each matching client adds a "username(address)" string, and duplicates
                        // are removed before storing.
                        foreach (CodeMeter.CmNetInfoUserExt userExt in userExtensions)
                        {
                            if (license.ProductItemReference == userExt.ProductItemRef && license.Serial == userExt.Serial && license.Mask == userExt.Mask && license.FirmCode == userExt.FirmCode)
                            {
                                usernames.Add(String.Format("{0}({1})", userExt.Credential.Username, userExt.ClientAddress));
                            }
                        }

                        uint total = cluster.TotalLicenses;
                        uint used = cluster.UsedLicenses;
                        uint free = cluster.FreeLicenses;
                        string identifier = String.Format("{0}-{1}", license.Mask, license.Serial);
                        license.SetUsageStatus(total, free, usernames.Distinct().ToArray(), used);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the firm item of one container, with product code 0 and no user limit, and throws
        /// when it cannot be opened.
        /// </summary>
        private CodeMeter.HCMSysEntry GetHandleFirmItem(CmContainerBase cmContainerBase, uint firmCode)
        {
            //For the firm item access, a CmAccess2 instance is used and filled with data.
            CodeMeter.CmAccess2 cmAccessFirmItem = new CodeMeter.CmAccess2
            {
                BoxMask = cmContainerBase.Mask,
                SerialNumber = cmContainerBase.Serial,
                FirmCode = firmCode,
                ProductCode = 0, // 0 is FI Access
            };
            cmAccessFirmItem.Ctrl |= CodeMeter.CmAccess.Option.cmAccNoUserLimit;
            cmAccessFirmItem.Ctrl |= CodeMeter.CmAccess.Option.cmAccOptionalFirmCode; //access even if this firm code is not accessible (required to access transferred licenses)

            // A null server selects session access, "localhost" selects system access, and any
            // other address selects network access through that server name.
            CodeMeter.CmAccessOption accessOptionFirmItem = CodeMeter.CmAccessOption.cmAccSystem;

            if (cmContainerBase.Server == null)
            {
                accessOptionFirmItem = CodeMeter.CmAccessOption.cmAccSession;
            }
            else if (cmContainerBase.Server.IpAddress != "localhost")
            {
                accessOptionFirmItem = CodeMeter.CmAccessOption.cmAccNetwork;
                cmAccessFirmItem.Servername = cmContainerBase.Server.IpAddress;
            }

            CodeMeter.HCMSysEntry hcmseFirmItem = _cmApi.CmAccess2(accessOptionFirmItem, cmAccessFirmItem);

            if (hcmseFirmItem == null)
            {
                // ListLicensesSingleContainer catches this, so the box simply contributes no
                // licenses.
                throw new Exception(string.Format("Firm Code {1} in CmContainer {0} not found.", cmContainerBase.ToString(), cmAccessFirmItem.FirmCode));
            }

            return hcmseFirmItem;
        }

        /// <summary>
        /// Returns the transfer target ids, leaving out entries made of four NUL characters.
        /// </summary>
        private string[] retrieveTargetCmContainerIds(CodeMeter.CmLtTransferOptions transferOptions)
        {
            List<string> lstTargetId = new List<string>();
            foreach (var target in transferOptions.TargetIds)
            {
                if (target != "\0\0\0\0")
                {
                    lstTargetId.Add(target);
                }
            }
            return lstTargetId.ToArray();
        }

        /// <summary>
        /// Counts history entries whose status is not ePrePrReceived.
        /// </summary>
        private uint GetAmountOfBorrowedLicenses(CodeMeter.HCMSysEntry hcmseLicense)
        {
            CodeMeter.CmLtHistory[] ltHistories = (CodeMeter.CmLtHistory[])_cmApi.CmGetInfo(hcmseLicense, CodeMeter.CmGetInfoOption.cmiLtGetLicenseReferences);

            uint borrowed = 0;
            foreach (CodeMeter.CmLtHistory ltHistory in ltHistories)
            {
                if (ltHistory.Status != CodeMeter.CmLtHistory.HistoryStatus.ePrePrReceived)
                {
                    borrowed++;
                }
            }

            return borrowed;
        }

        /// <summary>
        /// Counts history entries in the ePrePrSent, eSent or eCancelRequestedByOwner states.
        /// </summary>
        private uint GetAmountOfNotConfirmedTransfers(CodeMeter.HCMSysEntry hcmseLicense)
        {
            CodeMeter.CmLtHistory[] ltHistories = (CodeMeter.CmLtHistory[])_cmApi.CmGetInfo(hcmseLicense, CodeMeter.CmGetInfoOption.cmiLtGetLicenseReferences);

            uint unconfirmed = 0;
            foreach (CodeMeter.CmLtHistory ltHistory in ltHistories)
            {
                if ((ltHistory.Status == CodeMeter.CmLtHistory.HistoryStatus.ePrePrSent || ltHistory.Status == CodeMeter.CmLtHistory.HistoryStatus.eSent) || ltHistory.Status == CodeMeter.CmLtHistory.HistoryStatus.eCancelRequestedByOwner)
                {
                    unconfirmed++;
                }
            }

            return unconfirmed;
        }
        #endregion

        #region Read by CodeMeter Command Line
        /// <summary>
        /// Builds licenses from the keys returned by WibuDosManager.ListSerials, which take the
        /// form mask-serial; unlike the API path, no availability or expiry check is applied.
        /// </summary>
        private void ListLicenseByCMD(out List<WibuLicenseInfo> hardwareLicenses, out List<WibuLicenseInfo> softwareLicenses, out string errMsg)
        {
            hardwareLicenses = new List<WibuLicenseInfo>();
            softwareLicenses = new List<WibuLicenseInfo>();
            errMsg = string.Empty;

            try
            {
                Dictionary<string, DateTime> serialExpireDates = new Dictionary<string, DateTime>();
                Dictionary<string, Dictionary<int, List<int>>> lstInfo = WibuDosManager.ListSerials(out serialExpireDates);

                if (lstInfo.Count > 0)
                {
                    foreach (var serialInfo in lstInfo.Keys)
                    {
                        // The "3-" test runs first, so any key containing "3-" is treated as a
                        // hardware container with the hard firm code and product code 1.
                        if (serialInfo.Contains("3-"))
                        {
                            // The serial is the second dash-separated part; if it fails to parse,
                            // the exception ends the loop, keeping licenses added so far and
                            // setting errMsg.
                            WibuLicenseInfo licenseInfo = new WibuLicenseInfo(3, uint.Parse(serialInfo.Split('-')[1]), FIRM_CODE_HARD, 1);
                            var data = lstInfo[serialInfo];
                            var burnTime = GetBurningTime(data);

                            licenseInfo.BurnTime = burnTime;
                            licenseInfo.IsOfficalLicense = IsOfficalLicense(data);
                            licenseInfo.Datas = data;

                            hardwareLicenses.Add(licenseInfo);
                        }
                        else if (serialInfo.Contains("130-"))
                        {
                            WibuLicenseInfo licenseInfo = new WibuLicenseInfo(130, uint.Parse(serialInfo.Split('-')[1]), FIRM_CODE_SOFT, 1);
                            // The end time is the listed expiry date minus one day; a key missing
                            // from serialExpireDates throws and ends the loop in the same way.
                            licenseInfo.EndTime = serialExpireDates[serialInfo].AddDays(-1);

                            var data = lstInfo[serialInfo];
                            var burnTime = GetBurningTime(data);

                            licenseInfo.BurnTime = burnTime;
                            licenseInfo.IsOfficalLicense = IsOfficalLicense(data);
                            licenseInfo.Datas = data;

                            softwareLicenses.Add(licenseInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to errMsg, while only the message is logged.
                errMsg = ex.ToString();
                Logger.WriteLineError("Get license from CMD error. Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Asks WibuDosManager about the key "mask-serial", for example mask 3 with serial 12345
        /// gives "3-12345".
        /// </summary>
        private bool IsLicenseExistByCMD(WibuLicenseInfo license, out string errMsg)
        {
            return WibuDosManager.IsSerialExist($"{license.Mask}-{license.SerialNumber}", out errMsg);
        }
        #endregion
    }
}
