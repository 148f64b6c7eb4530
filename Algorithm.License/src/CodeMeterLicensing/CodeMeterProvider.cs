/*
 * Enumerates the CodeMeter licenses on the local machine, filters them to two firm codes, and
 * exposes the newest usable one through a lazily created single instance. TryGetLicense and
 * TryValidate both start with the private GetLicenses(out string). That method lists network
 * clusters and rebuilds the serial-keyed _productItemDictionary and _cmLicenses caches under
 * _cLiceseLockObject. It then fills each container's CmLicense list through RetryGetLicenses,
 * FindCmLicenseTokens and SetCmLicenses. ValidateLicense and the expiry post-processing only see
 * what the last enumeration stored, so every check must follow an enumeration. When _isDebugMode
 * is set, a license report parsed by LicenseReportParser serves as a second source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using CodeMeter;
using Algorithm.WibuReader;
using DALMELIO.Service.License.Identify;
using Algorithm.LicenseProviders;
using App.Configuration;
using LicenseReportParsing;
using Records;

namespace CodeMeterLicensing
{
    /// <summary>
    /// CodeMeter 6 ライセンス管理クラス
    /// </summary>
    internal sealed class CodeMeterProvider : LicenseProviderBase
    {
        public override string GetDisplayName()
        {
            // 決して変更しないこと
            return "CodeMeter 6 ライセンス管理";
        }

        /// <summary>
        /// Guards the one-time creation of _instance in GetInstance.
        /// </summary>
        static object _lockObject = new object();

        static CodeMeterProvider _instance = null;

        /// <summary>
        /// Created in the constructor; if creating it throws, the exception is swallowed and the
        /// field stays null, so the enumeration's own catch turns every later call into an empty
        /// result.
        /// </summary>
        Api _cmApi;

        /// <summary>
        /// Holds the result of the most recent enumeration; each call replaces it rather than
        /// merging into it.
        /// </summary>
        List<SegmentRecord> _licenses = new List<SegmentRecord>();

        /// <summary>
        /// Maps a container serial to the first record seen for it in the latest enumeration;
        /// FindCmLicenseTokens only inspects boxes whose serial is a key here, and it takes the
        /// firm code from that record.
        /// </summary>
        Dictionary<uint, SegmentRecord> _productItemDictionary = new Dictionary<uint, SegmentRecord>();

        /// <summary>
        /// Maps a container serial to the CmLicense entries SetCmLicenses built for it; each serial
        /// starts with an empty list, and the list is read by ValidateLicense and the expiry
        /// post-processing.
        /// </summary>
        Dictionary<uint, List<CmLicense>> _cmLicenses = new Dictionary<uint, List<CmLicense>>();

        /// <summary>
        /// Serialises the whole enumeration, because it clears and refills both dictionaries and
        /// opens several CodeMeter handles one after another.
        /// </summary>
        object _cLiceseLockObject = new object();

        /// <summary>
        /// When true, an empty enumeration or a failed validation falls back to the parsed license
        /// report.
        /// </summary>
        bool _isDebugMode = false;

        /// <summary>
        /// Only the API object is set up here; both dictionaries stay empty until the first
        /// enumeration.
        /// </summary>
        private CodeMeterProvider()
        {
            try
            {
                _cmApi = new Api();
                _isDebugMode = false;
                Debug.WriteLine(string.Format("_isDebugMode = {0}", _isDebugMode));
            }
            catch
            {
            }
        }

        /// <summary>
        /// シングルトン
        /// </summary>
        /// <returns></returns>
        public static CodeMeterProvider GetInstance()
        {
            // The unlocked check skips the lock once the instance exists; the second check inside
            // the lock stops two threads that both saw null from each creating one.
            if (null == _instance)
            {
                lock (_lockObject)
                {
                    if (null == _instance)
                    {
                        _instance = new CodeMeterProvider();
                    }
                }
            }

            return _instance;
        }

        /// <summary>
        /// ライセンスティークンドングルを取得する
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns>取得されたドングルがない場合は、<code>null</code></returns>
        public override CacheSettings TryGetLicense(out string errorMessage)
        {
            // Candidates are split into two lists: records with mask 3 go to listLicense and all
            // others to listToken, and listLicense wins whenever it is non-empty.
            CacheSettings retVal = null;
            List<SegmentRecord> listLicense;
            List<SegmentRecord> listToken;
            GetLicenses(out listLicense, out listToken, out errorMessage);

            // With the debug flag on and nothing found, this waits one second and rebuilds both
            // lists from the license report instead of CodeMeter.
            if (_isDebugMode)
            {
                if (0 == listLicense.Count && 0 == listToken.Count)
                {
                    Thread.Sleep(1000);
                    RetryGetLicenses(out listLicense, out listToken, out errorMessage);
                }
            }

            if (listLicense.Count > 0)
            {
                retVal = listLicense[0];
                if (listLicense.Count > 1)
                {
                    // With several candidates, the one with the latest GetCreatedAt wins, that
                    // value being the date parsed from entry data; records whose date could not be
                    // read carry DateTime.MinValue and sort last. OrderByDescending keeps equal
                    // dates in their original order, so the earlier-listed record is chosen.
                    var list = listLicense.OrderByDescending(x => x.GetCreatedAt()).ToList();
                    retVal = list.ElementAt(0);
                }
            }
            else if (listToken.Count > 0)
            {
                retVal = listToken[0];
                if (listToken.Count > 1)
                {
                    var list = listToken.OrderByDescending(x => x.GetCreatedAt()).ToList();
                    retVal = list.ElementAt(0);
                }
            }
            else
            {
                // With no candidate the result is null, and errorMessage carries whatever
                // GetLicenses reported.
                retVal = null;
            }

            return retVal;
        }

        /// <summary>
        /// 指定したライセンスティークンドングルが有効か確認する
        /// </summary>
        /// <param name="dongle"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool TryValidate(CacheSettings dongle, out string errorMessage)
        {
            errorMessage = null;

            // Anything that is not a SegmentRecord, including null, is rejected with a null
            // errorMessage.
            SegmentRecord license = dongle as SegmentRecord;

            if (null == license)
            {
                return false;
            }

            // Re-enumerates CodeMeter instead of relying on cached state, so a container that is
            // no longer listed makes the record invalid.
            bool ret = ActiveLicense(license, out errorMessage);
            if (!ret && _isDebugMode)
            {
                // With the debug flag on, a failed check is retried against the license report for
                // this record.
                return RetryActiveLicense(license, out errorMessage);
            }

            return ret;
        }

        /// <summary>
        /// すべてのライセンスティークンドングルのリストを取得する
        /// </summary>
        /// <param name="licenseList"></param>
        /// <param name="tokenList"></param>
        /// <param name="errorMessage"></param>
        private void GetLicenses(out List<SegmentRecord> licenseList, out List<SegmentRecord> tokenList, out string errorMessage)
        {
            // Both lists are created before enumeration, so callers can read Count even when
            // nothing was found.
            licenseList = new List<SegmentRecord>();
            tokenList = new List<SegmentRecord>();
            // Refreshes _productItemDictionary and _cmLicenses, which ValidateLicense below
            // depends on.
            var store = this.GetLicenses(out errorMessage);

            if (store.Count > 0)
            {
                // Keeps records whose Tertiary value, later passed on as the firm code, is one of
                // the two accepted codes, and whose Quaternary value, passed on as the product
                // code, is 1.
                var licenses = store.Where(x => (x.Tertiary() == 6000885 || x.Tertiary() == 6001684) && x.Quaternary() == 1).ToList();
                foreach (var license in licenses)
                {
                    if (this.ValidateLicense(license.Primary(), license.Secondary(), license.Quaternary(), license))
                    {
                        // errorMessage is overwritten by each entry read, so after the loop it
                        // reflects the read for the last validated record, or null if that read
                        // succeeded.
                        Dictionary<int, List<int>> tokenData = this.GetEntryData(license.Tertiary(), license.Quaternary(), CmConvert.ToGlobalEntryOption(64), license.Primary(), license.Secondary(), out errorMessage);
                        // Entry 0 of the product item data supplies the creation date used for
                        // ranking, and its first value supplies the enabled flag; the whole map is
                        // kept on the record.
                        DateTime date = this.TryGetExpirationDate(tokenData);
                        license.SetCreatedAt(date);
                        license.SetEnabled(TryGetBorrowAccessFlag(tokenData));
                        license.SetItemMap(tokenData);
                        // Primary returns the mask given when the record was built; mask 3 goes to
                        // the license list and any other mask to the token list.
                        if (license.Primary() == 3) licenseList.Add(license); else tokenList.Add(license);
                    }
                }

                // The message is set only when CodeMeter listed containers but none passed
                // validation; an empty store keeps the message from the enumeration.
                if (0 == licenseList.Count && 0 == tokenList.Count)
                {
                    errorMessage = "Licenses that can be used with this product will not be found. Check the product.";
                }
            }

            if (!string.IsNullOrEmpty(errorMessage)) Debug.WriteLine("ERROR " + errorMessage);
        }

        /// <summary>
        /// Valid only when a fresh enumeration still lists the same mask and serial, and the
        /// container's cached CmLicense entries still hold a usable, unexpired product item for the
        /// record's product code.
        /// </summary>
        private bool ActiveLicense(SegmentRecord license, out string errorMessage)
        {
            var store = this.GetLicenses(out errorMessage);

            if (store.Any(x => x.Primary() == license.Primary() && x.Secondary() == license.Secondary())
                && this.ValidateLicense(license.Primary(), license.Secondary(), license.Quaternary(), license))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// CodeMeter に登録されているライセンスの一覧を取得する
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private List<SegmentRecord> GetLicenses(out string errorMessage)
        {
            // Returns each accepted cluster as a new SegmentRecord; on an exception, the records
            // added so far are returned and the handle is released if possible.
            List<SegmentRecord> retList = new List<SegmentRecord>();
            HCMSysEntry entry = null;
            errorMessage = string.Empty;

            try
            {
                lock (_cLiceseLockObject)
                {
                    // A subsystem-level handle to the local CodeMeter runtime, used here only to
                    // read network cluster information.
                    CmAccess2 cmAccess = new CmAccess2();
                    cmAccess.Ctrl = CmAccess.Option.SubSystem;
                    entry = _cmApi.CmAccess2(CmAccessOption.Local, cmAccess);
                    if (null == entry)
                    {
                        errorMessage = string.Format("CodeMeter could not be accessed. [{0}]", _cmApi.CmGetLastErrorText());
                        return retList;
                    }

                    // Cleared before refilling, so serials from an earlier enumeration cannot
                    // validate licenses that are no longer present.
                    _productItemDictionary.Clear();
                    _cmLicenses.Clear();

                    CmNetInfoCluster[] clusters = (CmNetInfoCluster[])_cmApi.CmGetInfo(entry, CmGetInfoOption.CmeNetworkInformation);
                    foreach (CmNetInfoCluster cluster in clusters)
                    {
                        // Skips clusters with firm code 99, clusters with any firm code other than
                        // the two accepted ones, and mask 3 clusters carrying either of the two
                        // listed serials.
                        bool skip = cluster.FirmCode == 99
                            || (cluster.FirmCode != 6000885 && cluster.FirmCode != 6001684)
                            || (cluster.Mask == 3 && cluster.Serial == 4853185)
                            || (cluster.Mask == 3 && cluster.Serial == 4852840);
                        if (skip)
                        {
                            continue;
                        }

                        SegmentRecord record = new SegmentRecord(cluster.Mask, cluster.Serial, cluster.FirmCode, cluster.ProductCode);
                        retList.Add(record);
                        // Several clusters can share a serial, one per product item; each becomes
                        // its own record, but only the first one registers the serial and its
                        // empty CmLicense list.
                        if (!_productItemDictionary.ContainsKey(cluster.Serial))
                        {
                            _productItemDictionary.Add(cluster.Serial, record);
                            _cmLicenses.Add(cluster.Serial, new List<CmLicense>());
                        }
                    }

                    // A failed release only sets the message; processing continues because the
                    // records are already collected.
                    if (!_cmApi.CmRelease(entry))
                    {
                        errorMessage = string.Format("CodeMeter could not be released. [{0}]", _cmApi.CmGetLastErrorText());
                    }

                    // Must run after the dictionaries are filled: it looks up each box by serial
                    // in _productItemDictionary and replaces that serial's list in _cmLicenses
                    // with freshly read CmLicense entries.
                    RetryGetLicenses();

                    foreach (SegmentRecord record in retList)
                    {
                        // Each record takes its dates from the first CmLicense of its container,
                        // whichever product item that is, so records sharing a serial get the same
                        // dates.
                        if (_cmLicenses.ContainsKey(record.Secondary()) && _cmLicenses[record.Secondary()].Count > 0)
                        {
                            CmLicense cmLicense = _cmLicenses[record.Secondary()].ElementAt(0);

                            // DateTime.MinValue marks an unset start; ModifiedAt is then left
                            // unset, and the start-plus-lifetime expiry below is skipped.
                            if (DateTime.MinValue != cmLicense.StartTime)
                            {
                                record.SetModifiedAt(cmLicense.StartTime.ToLocalTime());
                            }

                            record.SetRevision(cmLicense.UsagePeriodLifeSeconds);

                            // An effective expiration time from CodeMeter is used when present;
                            // otherwise expiry is the start plus the lifetime in days, so a
                            // lifetime of 2,592,000 seconds divided by 86,400 gives 30 days after
                            // the start.
                            if (null != cmLicense.EffectiveExpirationTime)
                            {
                                record.SetExpiresAt(cmLicense.EffectiveExpirationTime.ToDateTime().ToLocalTime());
                            }
                            else if (DateTime.MinValue != cmLicense.StartTime)
                            {
                                record.SetExpiresAt(record.GetModifiedAt().AddDays(record.Revision() / 86400u));
                            }

                            // Zero means no firm precise time; otherwise CmTime unpacks the value
                            // into calendar fields, and ToLocalTime treats the resulting
                            // unspecified-kind DateTime as UTC.
                            if (0 != cmLicense.FirmPreciseTime)
                            {
                                CmTime cmTime = new CmTime();
                                cmTime.SetTime(Convert.ToUInt32(cmLicense.FirmPreciseTime));
                                DateTime firmTime = new DateTime((int)cmTime.Year, (int)cmTime.Month, (int)cmTime.Day, (int)cmTime.Hours, (int)cmTime.Minutes, (int)cmTime.Seconds);
                                record.SetAccessedAt(firmTime.ToLocalTime());
                            }
                        }
                    }

                    // Publishes this run's list as the cached result, replacing the previous one.
                    lock (_licenses)
                    {
                        _licenses.Clear();
                        _licenses = retList;
                    }
                }
            }
            catch (Exception)
            {
                // The handle is still null if the failure came before access succeeded; any error
                // from the release itself is ignored.
                try
                {
                    _cmApi.CmRelease(entry);
                }
                catch
                {
                }
            }

            return retList;
        }

        /// <summary>
        /// A serial with no cached CmLicense list is invalid, as is one whose list has no item with
        /// the given product code that either has licenses or is marked forever. A record whose
        /// ExpiresAt is set and already past is invalid even when such an item exists.
        /// </summary>
        private bool ValidateLicense(uint mask, uint serial, uint productCode, SegmentRecord license)
        {
            var isValid = false;

            if (_cmLicenses.ContainsKey(serial))
            {
                if (_cmLicenses[serial].Any(x => (x.TotalLicenses > 0 || x.IsForeverDongle) && x.ProductCode == productCode))
                {
                    if (DateTime.MinValue != license.GetExpiresAt() && license.GetExpiresAt() < DateTime.Now) return false;
                    isValid = true;
                }
                else
                {
                    isValid = false;
                }
            }
            else
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Opens one product item by firm code, product code, mask and serial, and returns its
        /// entry data keyed by the index held in the top 16 bits of each entry's Ctrl. On any
        /// exception, the entries collected so far are returned and errorMessage stays null.
        /// </summary>
        private Dictionary<int, List<int>> GetEntryData(uint firmCode, uint productCode, GlobalEntryOption globaloption, uint mask, uint licenseSerialCode, out string errorMessage)
        {
            Dictionary<int, List<int>> retData = new Dictionary<int, List<int>>();
            errorMessage = null;

            try
            {
                HCMSysEntry entry;
                CmAccess2 ac2 = new CmAccess2();
                ac2.Ctrl = CmAccess.Option.NoUserLimit | CmAccess.Option.Force;
                ac2.FirmCode = firmCode;
                ac2.ProductCode = productCode;
                ac2.BoxMask = (ushort)mask;
                ac2.SerialNumber = licenseSerialCode;
                ac2.UsedRuntimeVersion = (uint)Api.CmSetVersion(6, 0, 0);
                entry = this._cmApi.CmAccess2(CmAccessOption.Local, ac2);

                if (null == entry)
                {
                    // 取得できない場合は、ライセンスに置いてないメッセージを返す
                    errorMessage = string.Format("License not found. [{0}, {1:X}, {2:X}]", _cmApi.CmGetLastErrorText(), firmCode, productCode);
                    return retData;
                }

                // ドングルセルが書き込まれているデータが欲しいため、オプションはCmGetInfoOption.CmeEntryDataを設定する
                CmEntryData[] entryData = (CmEntryData[])_cmApi.CmGetInfo(entry, CmGetInfoOption.CmeEntryData);
                // An empty array with last error code 209 is not treated as an error, so an empty
                // map is returned with no message; any other code returns an empty map together
                // with a message.
                if (0 == entryData.Length)
                {
                    if (209 != (int)_cmApi.CmGetLastErrorCode2())
                    {
                        // 取得できない場合は、ライセンスに置いてないメッセージを返す
                        errorMessage = string.Format("License not found. [{0}, {1:X}, {2:X}]", _cmApi.CmGetLastErrorText(), firmCode, productCode);

                        _cmApi.CmRelease(entry);

                        return retData;
                    }
                }

                for (int i = 0; i < entryData.Length; i++)
                {
                    // Only entries whose global entry option matches the requested one are kept.
                    if (globaloption != CmConvert.ToGlobalEntryOption(entryData[i].Ctrl))
                    {
                        continue;
                    }

                    // The index is Ctrl shifted right by 16, so a Ctrl of 0x00050040 gives index
                    // 5; the first entry with an index above 127 ends the scan, and later entries
                    // are ignored.
                    int index_test = (int)(entryData[i].Ctrl >> 16);
                    if (index_test > 127) break;

                    // Copies only DataLen bytes, dropping any unused tail of a larger Data buffer;
                    // each byte becomes an int from 0 to 255.
                    byte[] data = new byte[entryData[i].DataLen];
                    Array.Copy(entryData[i].Data, data, data.Length);

                    // When two entries share an index, the first one is kept.
                    if (!retData.ContainsKey(index_test))
                    {
                        retData.Add(index_test, data.Select(b => (int)b).ToList());
                    }
                }

                _cmApi.CmRelease(entry);

            }
            catch
            {
            }

            return retData;
        }

        /// <summary>
        /// 有効期限を取得する
        /// </summary>
        /// <param name="entryData"></param>
        /// <returns>取得できる場合は、<code>DateTime</code>、取得できない場合は、<code>DateTime.MinValue</code></returns>
        private DateTime TryGetExpirationDate(Dictionary<int, List<int>> entryData)
        {
            // Reads positions 80 to 109 of entry 0 as hyphen-separated year, month, day, hour,
            // minute and second text after spaces are removed; any failure yields
            // DateTime.MinValue.
            DateTime date = DateTime.MinValue;

            try
            {
                // Entry 0 must hold at least 127 values, even though only positions 80 to 109 are
                // read.
                if ((entryData.ContainsKey(0) && (entryData[0].Count > 126)))
                {
                    StringBuilder str = new StringBuilder();
                    // Each int is cast directly to a char, so each stored byte becomes one
                    // character.
                    for (int i = 80; i < 110; i++)
                    {
                        str.Append((char)entryData[0][i]);
                    }

                    string[] temp = str.ToString().Replace(" ", string.Empty).Split('-');
                    // With three to five parts, indexing a missing part throws and the inner catch
                    // leaves the remaining fields at zero, so text with only a year, month and day
                    // gives midnight of that day.
                    if (temp.Length >= 3)
                    {
                        int year = 0, month = 0, day = 0, hour = 0, min = 0, sec = 0;
                        try
                        {
                            year = int.Parse(temp[0]);
                            month = int.Parse(temp[1]);
                            day = int.Parse(temp[2]);
                            hour = int.Parse(temp[3]);
                            min = int.Parse(temp[4]);
                            sec = int.Parse(temp[5]);
                        }
                        catch
                        {
                        }
                        // A non-numeric year, month or day stops parsing with zeros left in place,
                        // which the DateTime constructor rejects; the outer catch then returns
                        // DateTime.MinValue.
                        date = new DateTime(year, month, day, hour, min, sec);
                    }
                }
            }
            catch
            {
            }

            return date;
        }

        /// <summary>
        /// True only when entry 0 exists, is non-empty and has 1 as its first value; a missing or
        /// empty entry 0 gives false.
        /// </summary>
        private bool TryGetBorrowAccessFlag(Dictionary<int, List<int>> entryData)
        {
            if (
                (!entryData.ContainsKey(0) || entryData[0].Count < 1)
            )
            {
                return false;
            }

            return entryData[0][0] == 1;
        }

        /// <summary>
        /// Rebuilds the per-serial CmLicense lists in _cmLicenses for the local server and also
        /// looks up usage status; the returned dictionary is the shared field itself.
        /// </summary>
        private Dictionary<uint, List<CmLicense>> RetryGetLicenses()
        {
            // When the version query fails this is null; FindCmLicenseTokens then throws on it and
            // swallows the exception, leaving each serial with an empty list so that nothing
            // validates.
            CmServer server = RetryGetCmServer();

            FindCmLicenseTokens(server, true);

            return _cmLicenses;
        }

        private CmServer RetryGetCmServer()
        {
            CmServer retServer = null;

            try
            {
                // Opens a short-lived local handle only to read the runtime version, and releases
                // it before building the server description.
                HCMSysEntry cmAccess = this.GetHCMSysEntry(new CmServerBase("localhost"));
                Version version = this._cmApi.CmGetVersion(cmAccess);
                this._cmApi.CmRelease(cmAccess);

                retServer = new CmServer("localhost", version);
            }
            catch
            {
            }

            return retServer;
        }

        /// <summary>
        /// For each box on the server whose serial the latest enumeration registered, builds its
        /// CmLicense list and replaces that serial's entry in _cmLicenses. A failure on one box is
        /// swallowed and leaves that serial's previous list in place; a failure to open the server
        /// handle skips all boxes.
        /// </summary>
        private void FindCmLicenseTokens(CmServer server, bool retriveCmUser)
        {
            List<CmLicense> licenses = new List<CmLicense>();
            try
            {
                HCMSysEntry cmAccess = this.GetHCMSysEntry(server);
                CmBoxInfo[] boxes = (CmBoxInfo[])_cmApi.CmGetBoxes(cmAccess, CmGetBoxesOption.Undefined);

                foreach (CmBoxInfo boxInfo in boxes)
                {
                    try
                    {
                        if (this._productItemDictionary.ContainsKey(boxInfo.SerialNumber))
                        {
                            List<CmLicense> cmLicenses = new List<CmLicense>();
                            // The firm code comes from the record registered for this serial, so
                            // SetCmLicenses opens the container under that firm code only.
                            this.SetCmLicenses(server, cmLicenses, boxInfo, this._productItemDictionary[boxInfo.SerialNumber].Tertiary());
                            this._cmLicenses[boxInfo.SerialNumber] = cmLicenses;
                            licenses.AddRange(cmLicenses);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Runs after all boxes are read, because it matches the combined list against
                // cluster data, and before the server handle is released.
                if (retriveCmUser)
                {
                    // Floatライセンスの場合の使用しているユーザを取得する
                    this.LookupCmLicenseTokenUsageStatus(cmAccess, licenses);
                }

                _cmApi.CmRelease(cmAccess);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// CodeMeter へのアクセスハンドルを取得する
        /// </summary>
        /// <param name="server"></param>
        private HCMSysEntry GetHCMSysEntry(CmServerBase server)
        {
            // Subsystem-level access: "localhost" selects a local connection and any other address
            // a LAN connection to that server name. A null result throws, so callers' catch blocks
            // handle a runtime that cannot be reached.
            CmAccess2 cmAccess = new CmAccess2();
            cmAccess.Ctrl = CmAccess.Option.SubSystem;

            CmAccessOption accessOption = CmAccessOption.Local;
            if (server.IpAddress != "localhost")
            {
                accessOption = CmAccessOption.Lan;
                cmAccess.Servername = server.IpAddress;
            }

            HCMSysEntry retEntry = _cmApi.CmAccess2(accessOption, cmAccess);
            if (null == retEntry)
            {
                throw new Exception("HCMSysEntry object is null.");
            }

            return retEntry;
        }

        /// <summary>
        /// ライセンスを取得する
        /// </summary>
        /// <param name="server"></param>
        /// <param name="cmLicenses"></param>
        /// <param name="cmBox"></param>
        /// <param name="firmCode"></param>
        private void SetCmLicenses(CmServer server, List<CmLicense> cmLicenses, CmBoxInfo cmBox, uint firmCode)
        {
            // Opens the container under the firm code and lists its product items. For each item
            // it opens a separate handle to read transfer options, box information and entry data,
            // then adds one CmLicense. Any exception ends the loop but keeps the items already
            // added, and the container handle is released in finally when it was opened.
            CmContainerBase cmCont = new CmContainerBase(cmBox.BoxMask, cmBox.SerialNumber, server);
            HCMSysEntry cmAccess = null;
            try
            {
                cmAccess = GetCmAccess(cmCont, firmCode);
                CmPiEntryBase[] cmPis = (CmPiEntryBase[])_cmApi.CmGetInfo(cmAccess, CmGetInfoOption.CmeLicenseList);

                foreach (CmPiEntryBase pi in cmPis)
                {
                    // Entries with product code 0 and items whose transfer status is Emptied do
                    // not become licenses.
                    if (0 == (pi.ProductCode) || (CmBoxEntry2.Status.Emptied == pi.TransferStatus))
                    {
                        continue;
                    }

                    CmAccess2 cmAccess2 = new CmAccess2();
                    cmAccess2.Servername = server.IpAddress;
                    cmAccess2.BoxMask = cmBox.BoxMask;
                    cmAccess2.SerialNumber = cmBox.SerialNumber;
                    cmAccess2.FirmCode = firmCode;
                    cmAccess2.ProductCode = pi.ProductCode;
                    cmAccess2.ProductItemReference = pi.ProductItemRef;
                    // The |= adds the two options to whatever Ctrl value a new CmAccess2 starts
                    // with.
                    cmAccess2.Ctrl |= CmAccess.Option.NoUserLimit | CmAccess.Option.Force;

                    CmAccessOption cmAccessOption = CmAccessOption.Local;
                    if (server.IpAddress != "localhost")
                    {
                        cmAccessOption = CmAccessOption.Lan;
                        cmAccess2.Servername = server.IpAddress;
                    }

                    // Items that cannot be opened are skipped without an error.
                    var cmAccess3 = _cmApi.CmAccess2(cmAccessOption, cmAccess2);
                    if (null == cmAccess3)
                    {
                        continue;
                    }

                    CmLtTransferOptions cmLtTransferOptions = (CmLtTransferOptions)_cmApi.CmGetInfo(cmAccess3, CmGetInfoOption.CmeCmptInformation);
                    CmBoxEntry2 cmBoxEntry2 = (CmBoxEntry2)_cmApi.CmGetInfo(cmAccess3, CmGetInfoOption.CmeBoxInformation2);
                    CmEntryData[] cmDatas = (CmEntryData[])_cmApi.CmGetInfo(cmAccess3, CmGetInfoOption.CmeEntryData);

                    // Items whose ProductItemRef differs from ModuleRef are released and skipped.
                    if (cmBoxEntry2.ProductItemRef != cmBoxEntry2.ModuleRef)
                    {
                        _cmApi.CmRelease(cmAccess3);
                        continue;
                    }

                    // No transfer options gives StandardLicense; Borrow with positive depth gives
                    // BorrowServer, and Borrow with depth 0 gives BorrowClient; Move with depth 0
                    // gives MoveTarget.
                    CmLicenseTransferType type = CmLicenseTransferType.StandardLicense;
                    uint maxBorrowPeriod = 0;
                    string[] transferTargetIds = new string[0];

                    if (null != cmLtTransferOptions)
                    {
                        if (cmLtTransferOptions.TransferType == CmLtTransferOptions.eTransferType.Borrow)
                        {
                            if (cmLtTransferOptions.TransferDepth > 0)
                            {
                                type = CmLicenseTransferType.BorrowServer;
                                maxBorrowPeriod = cmLtTransferOptions.MaxBorrowPeriod;
                                transferTargetIds = this.GetTransferTargetIds(cmLtTransferOptions);
                            }
                            else
                            {
                                type = CmLicenseTransferType.BorrowClient;
                            }
                        }
                        else if (cmLtTransferOptions.TransferType == CmLtTransferOptions.eTransferType.Move)
                        {
                            if (cmLtTransferOptions.TransferDepth > 0)
                            {
                                type = CmLicenseTransferType.MoveSender;
                                transferTargetIds = this.GetTransferTargetIds(cmLtTransferOptions);

                                // A Move sender with a nonzero transfer serial is first marked
                                // MoveIntermediate, then set back to MoveSender if any history
                                // entry has a status other than Undefined.
                                if (cmBoxEntry2.TransferSerialNumber != 0)
                                {
                                    type = CmLicenseTransferType.MoveIntermediate;

                                    CmLtHistory[] cmLtHistory = (CmLtHistory[])_cmApi.CmGetInfo(cmAccess3, CmGetInfoOption.CmeCmptObservation);

                                    foreach (CmLtHistory ltHistory in cmLtHistory)
                                    {
                                        if (CmLtHistory.HistoryStatus.Undefined != ltHistory.Status)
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

                    // The transfer serial count is read only for BorrowServer items; all other
                    // items report 0.
                    uint usageTransferSerialNumberCount = 0;
                    if (type == CmLicenseTransferType.BorrowServer)
                    {
                        usageTransferSerialNumberCount = TransferSerialCount(cmAccess3);
                    }

                    // Counts the history entries with Error, Closed or Usage status.
                    uint reminadingLicenseCount = this.GetReminadingLicenseCount(cmAccess3);

                    // Released before the CmLicense is built, because every value it needs has
                    // already been read from this handle.
                    _cmApi.CmRelease(cmAccess3);

                    {
                        string note = string.Empty;

                        foreach (CmEntryData cmData in cmDatas)
                        {
                            // The note comes from the entry data whose global entry option is
                            // 0x400, decoded as UTF-16 little-endian. Its length is capped at both
                            // DataLen and the buffer size, and when several entries match, the
                            // last one wins.
                            if ((int)CmConvert.ToGlobalEntryOption(cmData.Ctrl) == 0x400)
                            {
                                note = Encoding.Unicode.GetString(cmData.Data, 0, Math.Min((int)cmData.DataLen, cmData.Data.Length));
                            }

                        }

                        // The container version is built from the box's major and minor version.
                        System.Version version = new System.Version(cmBox.MajorVersion, cmBox.MinorVersion);

                        CmLicense cmLicense = new CmLicense(new CmContainer(cmBox.BoxMask, cmBox.SerialNumber,
                            server, version, "", null), cmBoxEntry2.FirmCode, cmBoxEntry2.ProductCode, cmBoxEntry2.ProductItemRef,
                            cmBoxEntry2.LicenseQuantity, type, maxBorrowPeriod, note,
                            usageTransferSerialNumberCount, reminadingLicenseCount, transferTargetIds);
                        // Expiration, usage period and firm precise time are copied onto the
                        // license for the expiry and access-time values derived after enumeration.
                        cmLicense.SetBorrowExpirationTime(cmBoxEntry2.TransferBorrowExpirationTime);
                        cmLicense.SetExpirationTime(cmBoxEntry2.ExpirationTime);
                        cmLicense.SetUsagePeriod(cmBoxEntry2.UsagePeriodStartTime, cmBoxEntry2.UsagePeriodLifeTime);
                        cmLicense.FirmPreciseTime = cmBoxEntry2.FirmPreciseTime;
                        cmLicenses.Add(cmLicense);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (null != cmAccess)
                {
                    try
                    {
                        _cmApi.CmRelease(cmAccess);
                    }
                    catch
                    {
                    }

                }
            }

            return;
        }

        /// <summary>
        /// For each license, finds the clusters with the same product item reference, serial, mask
        /// and firm code. It gathers "user@client" pairs from extended user entries that match the
        /// same four keys, then stores the total, free and used counts along with those users. If
        /// several clusters match one license, the last one's counts win.
        /// </summary>
        private void LookupCmLicenseTokenUsageStatus(HCMSysEntry cmAccess, List<CmLicense> cmLicenses)
        {
            CmNetInfoCluster[] cmNetInfoClusters = (CmNetInfoCluster[])_cmApi.CmGetInfo(cmAccess, CmGetInfoOption.CmeNetworkInformation);
            CmNetInfoUserExt[] cmNetInfoUserExts = (CmNetInfoUserExt[])_cmApi.CmGetInfo(cmAccess, CmGetInfoOption.CmeNetworkInformationExtUsers);

            foreach (CmLicense lic in cmLicenses)
            {
                foreach (CmNetInfoCluster cluster in cmNetInfoClusters)
                {
                    if (lic.ProductItemReference == cluster.ProductItemRef
                        && lic.Serial == cluster.Serial
                        && lic.Mask == cluster.Mask
                        && lic.FirmCode == cluster.FirmCode)
                    {
                        List<string> usageList = new List<string>();

                        // find CmUser
                        foreach (CmNetInfoUserExt extInfo in cmNetInfoUserExts)
                        {
                            if (lic.ProductItemReference == extInfo.ProductItemRef
                            && lic.Serial == extInfo.Serial
                            && lic.Mask == extInfo.Mask
                            && lic.FirmCode == extInfo.FirmCode)
                            {
                                usageList.Add(string.Format("{0}@{1}", extInfo.Credential.Username, extInfo.ClientAddress));
                            }
                        }

                        uint total = cluster.TotalLicenses;
                        uint currentUsing = cluster.UsedLicenses;
                        uint free = cluster.FreeLicenses;

                        // Distinct removes repeats, so two sessions by the same user from the same
                        // client appear once.
                        lic.SetUsageStatus(total, free, usageList.Distinct().ToArray(), currentUsing);
                    }
                }
            }
        }

        /// <summary>
        /// プロダクトアイテムを含むアクセスオブジェクトを取得するための関数
        /// </summary>
        /// <param name="container"></param>
        /// <param name="firmCode"></param>
        /// <returns></returns>
        private HCMSysEntry GetCmAccess(CmContainerBase container, uint firmCode)
        {
            // Container-level access with product code 0, so the handle can list every product
            // item of the container instead of a single product.
            CmAccess2 accessStruct = new CmAccess2();
            accessStruct.BoxMask = container.Mask;
            accessStruct.SerialNumber = container.Serial;
            accessStruct.FirmCode = firmCode;
            accessStruct.ProductCode = 0;
            accessStruct.Ctrl |= CmAccess.Option.Force;
            accessStruct.Ctrl |= CmAccess.Option.NoUserLimit;

            CmAccessOption op = CmAccessOption.Local;
            // A null server selects LocalLan, "localhost" keeps Local, and any other address
            // selects Lan with that server name.
            if (container.Server == null)
            {
                op = CmAccessOption.LocalLan;
            }
            else if (container.Server.IpAddress != "localhost")
            {
                // herein, network entry
                op = CmAccessOption.Lan;
                accessStruct.Servername = container.Server.IpAddress;
            }

            HCMSysEntry cmAccess = _cmApi.CmAccess2(op, accessStruct);
            if (null == cmAccess)
            {
                // Throws with the container text and the firm code; SetCmLicenses catches this
                // exception.
                throw (new Exception(string.Format("HCMSysEntry is null : ({0}, FIRMCODE:{1})", container.ToString(), accessStruct.FirmCode)));
            }

            return cmAccess;
        }

        /// <summary>
        /// Drops entries equal to "-1" and returns the rest in their original order; an empty
        /// TargetIds gives an empty array.
        /// </summary>
        private string[] GetTransferTargetIds(CmLtTransferOptions cmTransferOptions)
        {
            List<string> transferTargetIds = new List<string>();

            foreach (string targetId in cmTransferOptions.TargetIds)
            {
                if (targetId != "-1")
                {
                    transferTargetIds.Add(targetId);
                }
            }

            return transferTargetIds.ToArray();
        }

        /// <summary>
        /// 使用時間の借用対象になったライセンスのシリアル番号数を数え上げます
        /// </summary>
        /// <param name="cmAccess"></param>
        /// <returns></returns>
        private uint TransferSerialCount(HCMSysEntry cmAccess)
        {
            // Counts the history entries whose status is anything other than Undefined.
            CmLtHistory[] cmLtHistory = (CmLtHistory[])_cmApi.CmGetInfo(cmAccess, CmGetInfoOption.CmeCmptObservation);
            uint borrowedLicenseSerialCount = 0;

            foreach (CmLtHistory ltHistory in cmLtHistory)
            {
                if (CmLtHistory.HistoryStatus.Undefined != ltHistory.Status)
                {
                    borrowedLicenseSerialCount++;
                }
            }

            return borrowedLicenseSerialCount;
        }

        private uint GetReminadingLicenseCount(HCMSysEntry cmAccess)
        {
            CmLtHistory[] cmLtHistory = (CmLtHistory[])_cmApi.CmGetInfo(cmAccess, CmGetInfoOption.CmeCmptObservation);
            uint remainingNum = 0;

            foreach (CmLtHistory ltHistory in cmLtHistory)
            {
                // Only Error, Closed and Usage statuses are counted; Undefined and any other
                // status are left out.
                if (CmLtHistory.HistoryStatus.Error == ltHistory.Status
                    || CmLtHistory.HistoryStatus.Closed == ltHistory.Status
                    || CmLtHistory.HistoryStatus.Usage == ltHistory.Status)
                {
                    remainingNum++;
                }
            }

            return remainingNum;
        }

        /// <summary>
        /// Builds candidate records from the parsed license report instead of CodeMeter. Keys
        /// containing "CmCci" become mask 3 records with firm code 6001684 in the license list, and
        /// keys containing "CmActLicense" become mask 130 records with firm code 6000885 in the
        /// token list. Both use product code 1 and take the date, flag and item map from the
        /// report's entry data.
        /// </summary>
        private void RetryGetLicenses(out List<SegmentRecord> licenseList, out List<SegmentRecord> tokenList, out string errorMessage)
        {
            licenseList = new List<SegmentRecord>();
            tokenList = new List<SegmentRecord>();
            errorMessage = string.Empty;

            try
            {
                Dictionary<string, DateTime> expirations = new Dictionary<string, DateTime>();
                var logins = LicenseReportParser.ParseLicenseReport(out expirations);

                if (logins.Count > 0)
                {
                    foreach (var token in logins.Keys)
                    {
                        if (token.Contains("CmCci"))
                        {
                            // The serial is the text between the first and second hyphen of the
                            // key, so a key like CmCci-123-x gives serial 123; a key with no
                            // hyphen or a non-numeric part throws and is caught below.
                            var license = new SegmentRecord(3, uint.Parse(token.Split('-')[1]), 6001684, 1);

                            var entryData = logins[token];
                            DateTime date = this.TryGetExpirationDate(entryData);
                            license.SetCreatedAt(date);

                            license.SetEnabled(this.TryGetBorrowAccessFlag(entryData));
                            license.SetItemMap(entryData);
                            licenseList.Add(license);
                        }
                        else if (token.Contains("CmActLicense"))
                        {
                            var license = new SegmentRecord(130, uint.Parse(token.Split('-')[1]), 6000885, 1);
                            // Expiry is set one day before the report's expiration for this key; a
                            // key missing from expirations throws and stops the loop.
                            license.SetExpiresAt(expirations[token].AddDays(-1));
                            var entryData = logins[token];
                            DateTime date = this.TryGetExpirationDate(entryData);
                            license.SetCreatedAt(date);

                            license.SetEnabled(this.TryGetBorrowAccessFlag(entryData));
                            license.SetItemMap(entryData);
                            tokenList.Add(license);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Records added before the exception stay in the lists, and the full exception
                // text is returned.
                errorMessage = ex.ToString();
                Debug.WriteLine("ERROR " + ex.Message);
            }
        }

        /// <summary>
        /// Looks up the report by the text "mask : serial", for example "3 : 123" for a mask 3
        /// record with serial 123.
        /// </summary>
        private bool RetryActiveLicense(SegmentRecord license, out string errorMessage)
        {
            return LicenseReportParser.TryGetReport(string.Format("{0} : {1}", license.Primary(), license.Secondary()), out errorMessage);
        }
    }
}
