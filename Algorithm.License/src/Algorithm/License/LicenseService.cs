/*
 * Singleton license service that gets a license session from a dongle provider or, if that fails,
 * from a second provider. It copies the session's per-region feature bytes and answers feature and
 * license-state queries from that copy. Construction tries once synchronously, then a background
 * thread retries every five seconds until a session exists, parses the features, creates a
 * trial-expiry timer for trial licences and starts a two-hour watchdog. Each check validates the
 * session through the provider that supplied it, re-acquires it on failure, swaps in empty feature
 * data when none is available, and raises LicenseChangedEvent when the result changes. Dispose
 * sets the exit flag that the loops poll and clears the singleton.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using System.Runtime.CompilerServices;
using System.Threading;

using System;
using System.Linq;
using System.Text;
using DALMELIO.Service.License.Identify;
using Algorithm.WibuReader;
using System.Security.Cryptography;
using LicenseClient;
using Algorithm.LicenseProviders;
using App.Configuration;
using CodeMeterLicensing;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;

namespace Algorithm.License
{
    public sealed class LicenseService : IDisposable, ILicenseService
    {
        #region ctor
        /// <summary>
        /// Records a StartTrialLicenseTimer request so that Verify can start the trial timer when
        /// it creates it later; StopTrialLicenseTimer clears it.
        /// </summary>
        private bool bIsPause = false;

        // 20191225 修改 掉电后，测试许可续期半小时的时间最佳
        private int m_lTimeInterval2 = 1800 * 1000;// 单位毫秒
        /// <summary>
        /// Delay before the first watchdog retry after a failed check; later retries come every 60
        /// seconds. m_lTimeInterval3 (2 hours, 7,200,000 ms) is both the watchdog period after a
        /// successful check and the trial timer interval.
        /// </summary>
        private int m_lTimeInterval1 = 10 * 1000;        // 单位毫秒

        // 20191225 增加 掉电后增加测试版提醒
        private int m_lTimeInterval3 = 60 * 60 * 2 * 1000;        // 单位毫秒
        private static LicenseService _instance = null;
        /// <summary>
        /// The service is created lazily on first access, and creating it runs one synchronous
        /// license attempt, so that first access can block on the provider calls.
        /// </summary>
        public static LicenseService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LicenseService();
                }
                return _instance;
            }
        }

        private LicenseService()
        {
            m_bIsAppExiting = false;
            // One synchronous attempt: with false, Verify gives up after the first failed session
            // lookup instead of looping, so construction does not wait for a dongle.
            Verify(false);
            
            if (m_tCheckLicenseService == null)
            {
                m_tCheckLicenseService = new Thread(Verify);
                m_tCheckLicenseService.IsBackground = true;
            }
            // The thread runs Verify(true), which retries every five seconds until a session
            // exists or Dispose sets the exit flag; IsBackground keeps it from holding the process
            // open.
            m_tCheckLicenseService.Start(true);
        }
        #endregion


        /// <summary>
        /// The end time of the quota.
        /// </summary>
        public DateTime EffectiveTime
        {
            get
            {
                // DateTime.MinValue stands for "no session" here and in the other session time
                // properties.
                if (m_lsLicenseSession != null)
                {
                    return m_lsLicenseSession.GetExpiresAt();
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// The start time of the quota
        /// </summary>
        public DateTime BurningTime
        {
            get
            {
                if (m_lsLicenseSession != null)
                {
                    return m_lsLicenseSession.GetCreatedAt();
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Unknown with no session; Trial for a trial licence (feature 0 reads 0); DA_EDIT when the
        /// licence allows editing DA projects; unknown otherwise.
        /// </summary>
        public LicenseRole CurrentLicenseRole
        {
            get
            {
                if (m_lsLicenseSession == null)
                {
                    return LicenseRole.UnKnownable;
                }
                if (IsHavingTempLic())
                {
                    return LicenseRole.Trial;
                }
                return DAEditValid ? LicenseRole.DA_EDIT : LicenseRole.UnKnownable;
            }
        }

        /// <summary>
        /// Temporary for a trial licence, which is also what no licence reads as; Dev for a
        /// development licence, which marks DA projects; Official otherwise.
        /// </summary>
        public LicenseType CurrentLicenseType
        {
            get
            {
                if (IsHavingTempLic())
                {
                    return LicenseType.Temporary;
                }
                return IsDAProject ? LicenseType.Dev : LicenseType.Official;
            }
        }

        /// <summary>
        /// The solution-file version the licence allows: the licensed software edition.
        /// </summary>
        public int ZALNOVIOVersion
        {
            get { return CurrentVersion; }
        }

        /// <summary>
        /// If the Wibu license is active
        /// </summary>
        public bool LicenseEffective
        {
            get { return m_bIsLicEffective; }
            private set { this.m_bIsLicEffective = value; }
        }

        /// <summary>
        /// The type of license
        /// </summary>
        public int LicenseTypeDisplayValue
        {
            // Holds the 16-bit value ParseFeature builds from bytes 1 and 2 of region 0, or -1
            // before any data has been parsed.
            get { return m_iLicenseType; }
        }

        public string LicenseSerialInUsed
        {
            get
            {
                if (m_lsLicenseSession == null)
                {
                    return string.Empty;
                }
                else
                {
                    // Joins the session name and description with a hyphen, e.g. name A1 and
                    // description B2 give "A1-B2"; empty without a session.
                    return string.Format("{0}-{1}", m_lsLicenseSession.GetName(), m_lsLicenseSession.GetDescription());
                }
            }
        }

        /// <summary>
        /// The software edition
        /// </summary>
        public int CurrentVersion
        {
            get
            {
                return m_CurrentVersion;
            }
        }

        /// <summary>
        /// Wibu license for DA software, using the main program side reference
        /// </summary>
        public bool DAEditValid
        {
            get
            {
                bool bEnable = false;
                if (m_lsLicenseSession != null)
                {
                    // The flag keeps the value from the last ParseFeature, but it counts only
                    // while a session exists; without one this reads false, and IsDAProject
                    // behaves the same way.
                    bEnable = m_bDAEditValid;
                }
                return bEnable;
            }
        }

        public bool IsDAProject
        {
            get
            {
                bool bEnable = false;
                if (m_lsLicenseSession != null)
                {
                    bEnable = m_bIsDAProject;
                }
                return bEnable;
            }
        }

        /// <summary>
        /// Project number stored in the license
        /// </summary>
        public int ProjectNumber
        {
            get { return m_ProjectNumber; }
        }

        /// <summary>
        /// Whether the trial Wibu license has expired
        /// </summary>
        public bool TrialLicenseTimeout
        {
            get { return m_bTrialLicenseTimeout; }
        }

        public DateTime DongleOfflineTime
        {
            get
            {
                // DongleOfflineT starts at DateTime.MaxValue.
                return DongleOfflineT;
            }
        }

        public DateTime DangCurrentTime
        {
            get
            {
                if (m_lsLicenseSession != null)
                {
                    return m_lsLicenseSession.GetAccessedAt();
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
        }

        public bool IsWibuLicense
        {
            get
            {
                // True only when the session came from CodeMeterProvider, the second provider
                // InitializeWibuSession tries; a session from the dongle provider tried first
                // reads false.
                return m_wrapCodeMeterApi != null && (m_wrapCodeMeterApi is CodeMeterProvider);
            }
        }

        /// <summary>
        /// Waits up to two seconds for the license check to complete
        /// </summary>
        public void UpdateLicense()
        {
            // Blocks until the background Verify sets the event after its first full check, or
            // until two seconds pass; the wait result is ignored, so callers cannot tell a timeout
            // from completion.
            m_tResetWidhLicense.WaitOne(2000);
        }


        /// <summary>
        /// Starts the timer that discovers the expiry of the trial Wibu license.
        /// </summary>
        public void StartTrialLicenseTimer()
        {
            // If the timer has not been created yet, note the request so it is started on creation.
            this.bIsPause = true;
            // Enabled and Start both switch on the same timer; the Enabled check turns a second
            // call into a no-op.
            if (m_tTempLicenseService != null && !m_tTempLicenseService.Enabled)
            {
                m_tTempLicenseService.Enabled = true;
                m_tTempLicenseService.Start();
            }
        }

        /// <summary>
        /// Stops the timer that discovers the expiry of the trial Wibu license.
        /// </summary>
        public void StopTrialLicenseTimer()
        {
            this.bIsPause = false;
            if (m_tTempLicenseService != null && m_tTempLicenseService.Enabled)
            {
                m_tTempLicenseService.Enabled = false;
                m_tTempLicenseService.Stop();
            }
        }

        /// <summary>
        /// Whether the corresponding function is authorized
        /// </summary>
        /// <param name="featureIndex"></param>
        /// <returns></returns>
	  public bool CheckLicenseAvailable(int featureIndex)         
        {
            // -1 marks a feature that needs no licence and is always allowed.
            if (-1 == featureIndex) 
            {
                return true;
            }
            // Features are numbered 256 per region, e.g. 272 reads region 1, byte 16. Only a byte
            // of exactly 1 grants the feature. A missing region denies it, and so does having no
            // session, because m_dfFeatures defaults are not consulted here.
            int iRegionNo = featureIndex / 256;
            lock (m_sdSectorDataAsIneger)
            {
                if (m_sdSectorDataAsIneger.ContainsKey(iRegionNo))
                {
                    return ConvertByteToBool(m_sdSectorDataAsIneger[iRegionNo][featureIndex % 256]);
                }
                return false;
            }
        }


        /// <summary>
        /// The value of the corresponding function option.
        /// </summary>
        /// <param name="featureIndex"></param>
        /// <returns></returns>
        public int GetFeatureData (int featureIndex)        
        {
            // With a session, a missing region or byte reads 0; without a session the value comes
            // from m_dfFeatures.
            return GetFeatureData(featureIndex, 0);
        }

        /// <summary>
        /// A feature code is the index of its feature in the licence data.
        /// </summary>
        public int GetFeatureData(FeatureCodeType featureCodeType)
        {
            return GetFeatureData((int)featureCodeType);
        }

        /// <summary>
        /// Release the resources used by the program
        /// </summary>
        public void Dispose()
        {
            // Both timers are released before the exit flag is set; the watchdog callback and the
            // retry loop also check m_bIsAppExiting.
            if (m_tTempLicenseService != null)
            {
                m_tTempLicenseService.Stop();
                m_tTempLicenseService.Enabled = false;
                m_tTempLicenseService.Dispose();
                m_tTempLicenseService = null;
            }
            if (m_tWatchDogTimer != null)
            {
                try
                {
                    m_tWatchDogTimer.Dispose();
                }
                catch { }
                m_tWatchDogTimer = null;
            }

            // 置退出标志位为true
            m_bIsAppExiting = true;

            if (m_tCheckLicenseService != null)
            {
                try
                {
                    m_tCheckLicenseService.Abort();
                }
                catch { }
            }
            // Clearing the singleton means the next Instance access builds a fresh service and
            // runs the whole start-up check again.
            _instance = null;
        }

        private int GetFeatureData(int featureIndex, int defaultV)
        {
            // Without a session the fixed defaults answer: e.g. 336 reads 255, 256 reads 1, and
            // any index not listed, including 0, reads 0. That 0 makes IsHavingTempLic report a
            // trial licence.
            if (m_lsLicenseSession == null)
            {
                if (m_dfFeatures.ContainsKey(featureIndex))
                {
                    return m_dfFeatures[featureIndex];
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                int result = defaultV;
                // Uses the same 256-per-region split as CheckLicenseAvailable, e.g. 581 reads
                // region 2, byte 69 (2 * 256 + 69). A missing region, or a list no longer than the
                // byte index, yields defaultV.
                int iRegionNo = featureIndex / 256;
                int iIndex = featureIndex % 256;
                lock (m_sdSectorDataAsIneger)
                {
                    if (m_sdSectorDataAsIneger.ContainsKey(iRegionNo) && m_sdSectorDataAsIneger[iRegionNo].Count > iIndex)
                    {
                        result = m_sdSectorDataAsIneger[iRegionNo][iIndex];
                    }
                }
                return result;
            }
        }

        // True - 1
        // False - 0
        private bool ConvertByteToBool(int character)
        {
            // Only the exact value 1 is true; 0 and every other value, such as 255, are false.
            bool res = false;
            switch (character)
            {
                case 0:
                    res = false;
                    break;
                case 1:
                    res = true;
                    break;
                default:
                    res = false;
                    break;
            }
            return res;
        }

        // Compare the connected card serial number to the stored serial number.
        // If present, use the stored data to avoid reading the dog again.
        // In extreme cases, previously stored data can be reused until a new serial number is detected.
        private Dictionary<int, List<int>> GetDongleSectorData()
        {
            // With no session an empty map is returned, which hides every feature.
            if (m_lsLicenseSession == null)
            {
                return new Dictionary<int, List<int>>();
            }
            string sDongSerial = m_lsLicenseSession.GetName();
            // Cached data is keyed by the session name, so a dongle seen before reuses its first
            // reading; later changes in that session's item map are not picked up until the name
            // changes.
            if (g_dFeaturesRecords.ContainsKey(sDongSerial))
            {
                return g_dFeaturesRecords[sDongSerial];
            }
            else
            {
                // 拷贝
                Dictionary<int, List<int>> temp = new Dictionary<int, List<int>>();
                // Each region list is copied, so the cache and m_sdSectorDataAsIneger do not share
                // lists with the session's item map.
                lock (m_lsLicenseSession)
                {
                    foreach (int i in m_lsLicenseSession.GetItemMap().Keys)
                    {
                        temp.Add(i, new List<int>(m_lsLicenseSession.GetItemMap()[i]));
                    }
                }
                // 带入历史
                if (g_dFeaturesRecords.ContainsKey(sDongSerial))
                {
                    g_dFeaturesRecords[sDongSerial] = temp;
                }
                else
                {
                    g_dFeaturesRecords.Add(sDongSerial, temp);
                }
                return temp;
            }
        }

        public event EventHandler<bool> TrialLicenseTimeOutEvent
        {
            add
            {
                // Lock-free subscription: read the current delegate, build the combined one, and
                // swap it in only if the field still holds what was read. If another thread
                // changed the field in the meantime, CompareExchange returns the newer value and
                // the loop retries with it.
                EventHandler<bool> handler = m_trialLicenseTimeOutEvent;
                EventHandler<bool> current;
                do
                {
                    current = handler;
                    EventHandler<bool> changed = (EventHandler<bool>)Delegate.Combine(current, value);
                    handler = Interlocked.CompareExchange(ref m_trialLicenseTimeOutEvent, changed, current);
                }
                while ((object)handler != current);
            }
            remove
            {
                // Uses the same compare-and-swap retry as the add accessor, with Delegate.Remove.
                EventHandler<bool> handler = m_trialLicenseTimeOutEvent;
                EventHandler<bool> current;
                do
                {
                    current = handler;
                    EventHandler<bool> changed = (EventHandler<bool>)Delegate.Remove(current, value);
                    handler = Interlocked.CompareExchange(ref m_trialLicenseTimeOutEvent, changed, current);
                }
                while ((object)handler != current);
            }
        }

        public event EventHandler LicenseChangedEvent
        {
            add
            {
                // Uses the same compare-and-swap retry as the trial event's add accessor.
                EventHandler handler = m_licenseChangedEvent;
                EventHandler current;
                do
                {
                    current = handler;
                    EventHandler changed = (EventHandler)Delegate.Combine(current, value);
                    handler = Interlocked.CompareExchange(ref m_licenseChangedEvent, changed, current);
                }
                while ((object)handler != current);
            }
            remove
            {
                // Uses the same compare-and-swap retry, with Delegate.Remove.
                EventHandler handler = m_licenseChangedEvent;
                EventHandler current;
                do
                {
                    current = handler;
                    EventHandler changed = (EventHandler)Delegate.Remove(current, value);
                    handler = Interlocked.CompareExchange(ref m_licenseChangedEvent, changed, current);
                }
                while ((object)handler != current);
            }
        }

        /* ------------------
         *   Private Method
         * ------------------ */
        // Runs every 2 hours; on success the next check stays 2 hours away, otherwise it is retried after 10 seconds and then every minute
        private void VerifyT(object o)
        {
            try
            {
                // After Dispose the callback does nothing and leaves the timer schedule unchanged.
                if (m_bIsAppExiting)
                {
                    LogMessage(TraceLevel.Info, "the program is ready for exit ! ");
                    return;
                }
                LogMessage(TraceLevel.Info, "开始执行看门狗因素判断逻辑 ...");
                bool bRet = false;
                string strErrorInfo;
                bRet = Verify(out strErrorInfo);
                if (bRet)
                {
                    LogMessage(TraceLevel.Info, "license info is ok ! Setting the check time to 2 hours. ");
                    // Change resets both the due time and the period, so a recovered licence moves
                    // from the one-minute retry back to the two-hour cycle.
                    m_tWatchDogTimer.Change(m_lTimeInterval3, m_lTimeInterval3);
                }
                else
                {
                    LogMessage(TraceLevel.Error, "something wrong ! " + strErrorInfo);
                    // On failure the first retry comes after 10 seconds, then every 60 seconds
                    // until a check succeeds.
                    m_tWatchDogTimer.Change(m_lTimeInterval1, 60 * 1000);
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Cycle the task to detect the right to wipe
        /// </summary>
        private void Verify(object o)
        {
            try
            {
                // Reset so that UpdateLicense waits for this pass; the event is set again only
                // after a session is found and checked.
                m_tResetWidhLicense.Reset();
                string strErrorInfo;
                CacheSettings tWibuSession = null;
                // Clearing the last result means the first successful check below raises
                // LicenseChangedEvent.
                m_bLastRecord = false;

                LogMessage(System.Diagnostics.TraceLevel.Info, "Start encrypted lock initialization. ");
                // The loop ends when a session exists or the app exits; if the constructor's call
                // already set a session, the background pass goes straight to reading features.
                while (!m_bIsAppExiting && m_lsLicenseSession == null)
                {
                    tWibuSession = InitializeWibuSession(out strErrorInfo);
                    m_lsLicenseSession = tWibuSession;
                    if (m_lsLicenseSession == null)
                    {
                        // True from the background thread means retry every 5 seconds; false from
                        // the constructor means give up after one try and leave the retrying to
                        // the background thread.
                        if ((bool)o)
                        {
                            LogMessage(System.Diagnostics.TraceLevel.Error, "Failed to initialize encrypted lock, initialization failed. Error =  " + strErrorInfo);
                            Thread.Sleep(5000);
                        }
                        else 
                        {
                            LogMessage(System.Diagnostics.TraceLevel.Error, "Failed to initialize encrypted lock, the program is closed. Error =  " + strErrorInfo);
                            return;
                        }

                    }
                }
                LogMessage(System.Diagnostics.TraceLevel.Info, "The encryption lock has been initialized. Vendor code =  " + m_lsLicenseSession.GetName() + ",Encrypted AES Key =  " + m_lsLicenseSession.GetDescription());
                LogMessage(System.Diagnostics.TraceLevel.Info, "Start reading the encrypted lock information ...");
                lock (m_sdSectorDataAsIneger)
                {
                    // The feature copy must be filled before ParseFeature, which reads region 0 of
                    // it.
                    m_sdSectorDataAsIneger = GetDongleSectorData();
                }
                ParseFeature();
                LogMessage(System.Diagnostics.TraceLevel.Info, "The encrypted lock information has been read completely ...");
                // Trial detection uses the data just read: feature 0 reading 0 means a trial
                // licence. The timer is created once, and later passes skip this block because the
                // field is already set.
                if (!m_bIsAppExiting && m_tTempLicenseService == null && IsHavingTempLic())
                {
                    LogMessage(System.Diagnostics.TraceLevel.Info, "Start expiry detection of trial encrypted locks...");
                    m_tTempLicenseService = new System.Timers.Timer();
                    m_tTempLicenseService.AutoReset = true;
                    // With AutoReset and a two-hour interval, the timer raises the trial timeout
                    // event every two hours while it runs.
                    m_tTempLicenseService.Interval = m_lTimeInterval3;
                    m_tTempLicenseService.Elapsed += new System.Timers.ElapsedEventHandler(FnTempLicenseHandle);
                    // The start request is saved before the timer exists; restore it here.
                    if (this.bIsPause)
                    {
                        m_tTempLicenseService.Enabled = true;
                        m_tTempLicenseService.Start();
                    }
                }
                if (!m_bIsAppExiting)
                {
                    LogMessage(System.Diagnostics.TraceLevel.Info, "Start testing the validity period of hardware encryption locks. ");
                    // Validates the session through its provider; this also re-reads the features
                    // and raises LicenseChangedEvent on the first success.
                    Verify(out strErrorInfo);
                    // Releases UpdateLicense waiters, then the watchdog created next first fires
                    // two hours later; VerifyT adjusts its schedule after each check.
                    m_tResetWidhLicense.Set();

                    // 增加看门狗线程机制
                    m_tWatchDogTimer = new Timer(VerifyT, null, 7200*1000, 7200 * 1000);
                }

            }
            catch (Exception ex)
            {
                LogMessage(System.Diagnostics.TraceLevel.Error, $"Exception detected in authorization and encryption lock detection thread: the information = [{ex}]");
                // Any exception clears the feature copy, so CheckLicenseAvailable denies every
                // feature until a later pass reads data again.
                lock (m_sdSectorDataAsIneger)
                {
                    m_sdSectorDataAsIneger.Clear();
                }
            }
        }

        private void FnTempLicenseHandle(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Each elapsed tick only notifies subscribers; the service does not change its own
            // state here.
            LogMessage(System.Diagnostics.TraceLevel.Error, "临时加密锁到期  ");
            OnTrialLicenseTimeOutEvent();
            LogMessage(System.Diagnostics.TraceLevel.Error, "临时加密锁已经过期 - 退出完成 ");
        }

        private bool IsHavingTempLic()
        {
            // Trial means feature 0 reads 0. That includes the no-session default and a session
            // whose region 0 is missing or empty.
            int feature_data = GetFeatureData(0);
            return feature_data == 0;
        }

        /// <summary>
        /// The algorithms run in evaluation mode on a trial licence, which is also what no licence
        /// reads as, and without that limit on any other.
        /// </summary>
        public DALMELIO.Models.Base.Specific.Enums.VPAlgorithmMode VPAlgorithmMode
        {
            get
            {
                return IsHavingTempLic() ? DALMELIO.Models.Base.Specific.Enums.VPAlgorithmMode.Evaluative : DALMELIO.Models.Base.Specific.Enums.VPAlgorithmMode.Official;
            }
        }

        // Authentication expired
        private bool IsExpired(Dictionary<int, byte[]> sector_0_Data)
        {
            // The first byte of entry 0 decides: 0 means expired, and a missing entry or an empty
            // array also counts as expired.
            if (sector_0_Data.ContainsKey(0))
            {
                if (sector_0_Data[0].Length >= 1)
                {
                    return sector_0_Data[0][0] == 0;
                }
                else
                {
                    return true;
                }
            }
            return true;
        }
        /// <summary>
        /// Use for authentication authentication
        /// </summary>
        /// <param name="sector_0_Data"></param>
        /// <returns></returns>
        private bool IsOflineService(Dictionary<int, byte[]> sector_0_Data)
        {
            // The opposite default from IsExpired: only a first byte of 1 is true, and missing or
            // empty data reads false.
            if (sector_0_Data.ContainsKey(0))
            {
                if (sector_0_Data[0].Length >= 1)
                {
                    return sector_0_Data[0][0] == 1;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Validates the current license session and re-acquires it if the validation fails
        /// </summary>
        /// <param name="strErrorInfo"></param>
        /// <returns></returns>
        private bool Verify(out string strErrorInfo)
        {
            try
            {
                strErrorInfo = string.Empty;
                // Starts from the last reported result; every path below overwrites it.
                bool bRet = m_bLastRecord;
                // m_oSyncVerifyObj serialises checks coming from the background thread and from
                // the watchdog callback.
                lock (m_oSyncVerifyObj)
                {
                    // A null session, or a failed validation by the provider that supplied the
                    // session, triggers a fresh lookup from that same provider; the other provider
                    // is not tried here.
                    if (m_lsLicenseSession == null || !m_wrapCodeMeterApi.TryValidate(m_lsLicenseSession, out strErrorInfo))
                    {
                        LogMessage(TraceLevel.Error, "AES Key 不一致, try Re initialization ... " + strErrorInfo);
                        CacheSettings tNewWibuSession = m_wrapCodeMeterApi.TryGetLicense(out strErrorInfo);
                        if (tNewWibuSession == null)
                        {
                            bRet = false;
                            LogMessage(System.Diagnostics.TraceLevel.Error, "Failed to initialize encrypted lock, decrypted lock is considered to be lost, the program is closed. Error = " + strErrorInfo);
                        }
                        else 
                        {
                            lock (m_lsLicenseSession)
                            {
                                m_lsLicenseSession = tNewWibuSession;
                            }
                            LogMessage(TraceLevel.Info, "The encryption lock has been initialized. Vendor code = " + m_lsLicenseSession.GetName() + ",AES KEY = " + m_lsLicenseSession.GetDescription());
                            bRet = true;
                        }
                    }
                    else 
                    {
                        bRet = true;
                    }
                    // LicenseEffective follows the result of each check.
                    m_bIsLicEffective = bRet;
                    if (bRet)
                    {
                        lock (this.m_sdSectorDataAsIneger)
                        {
                            // On success the feature copy is refreshed and reparsed; for a serial
                            // already in the cache this returns the earlier reading.
                            this.m_sdSectorDataAsIneger = GetDongleSectorData();
                            ParseFeature();
                        }
                    }
                    else
                    {
                        lock (this.m_sdSectorDataAsIneger)
                        {
                            // On failure the empty backup map replaces the features, so
                            // CheckLicenseAvailable denies every indexed feature. While a session
                            // object is still held, GetFeatureData returns 0 and the service reads
                            // as a trial licence.
                            this.m_sdSectorDataAsIneger = m_dfBackUpFeatures;
                        }
                    }

                    // Only a change in the result notifies subscribers, so repeated failures or
                    // repeated successes raise nothing.
                    if (m_bLastRecord != bRet)
                    {
                        OnLicenseChangedEvent(bRet);
                        m_bLastRecord = bRet;
                    }
                }
                return bRet;
            }
            catch (Exception ex)
            {
                // Any exception returns false with its text; m_bIsLicEffective and the feature
                // data keep whatever the interrupted pass left.
                strErrorInfo = ex.ToString();
                return false;
            }
        }

        // Obtain authorization information
        private void ParseFeature()
        {
            // -1 stays the licence type when region 0 has at most one byte.
            int dwEndTime = -1;
            lock (this.m_sdSectorDataAsIneger)
            {
                if (!m_sdSectorDataAsIneger.ContainsKey(0)) return;
                if (m_sdSectorDataAsIneger[0].Count > 1)
                {
                    // Bytes 1 and 2 of region 0 form a little-endian 16-bit value, e.g. 16 and 2
                    // give 16 + 2 * 256 = 528.
                    dwEndTime = m_sdSectorDataAsIneger[0][1];
                    if (m_sdSectorDataAsIneger[0].Count > 2)
                    {
                        dwEndTime += m_sdSectorDataAsIneger[0][2] * 256;
                    }
                }
                m_iLicenseType = dwEndTime;
                // The remaining fields need at least 128 bytes in region 0; shorter data leaves
                // project number, version and DA flags at their previous values.
                if (m_sdSectorDataAsIneger[0].Count > 127)
                {
                    // Bytes 110 to 114 hold up to five character codes, and NUL padding is removed
                    // before parsing: e.g. '0','0','4','2',0 give "0042", which parses as 42. Text
                    // that does not parse leaves the previous project number.
                    StringBuilder sb = new StringBuilder();
                    // 16位加密锁里面的数据
                    for (int i = 110; i < 115; i++)
                    {
                        sb.Append((char)m_sdSectorDataAsIneger[0][i]);
                    }
                    string strHighEndInfo = sb.ToString().Replace("\0", "");
                    if (!string.IsNullOrEmpty(strHighEndInfo) && strHighEndInfo.Length > 0 && int.TryParse(strHighEndInfo, out int iRes))
                    {
                        m_ProjectNumber = iRes;
                    }
                    else
                    {
                        LogMessage(TraceLevel.Error, "无法识别高端范围值: " + strHighEndInfo);
                    }
                    // Version is feature 24 (region 0, byte 24); the DA flags are features 130 and
                    // 131 and are set only by a value of exactly 1. GetFeatureData takes the same
                    // lock again, which Monitor allows on the same thread.
                    m_CurrentVersion = GetFeatureData(24);
                    m_bIsDAProject = GetFeatureData(130) == 1;
                    m_bDAEditValid = GetFeatureData(131) == 1;
                }
            }
        }

        // Notifies the subscribers asynchronously that the trial license has timed out
        private void OnTrialLicenseTimeOutEvent()
        {
            // Each subscriber is started separately through BeginInvoke with a null sender and
            // false, and an exception thrown while starting one does not stop the rest.
            if (m_trialLicenseTimeOutEvent != null)
            {
                EventHandler<bool> trialLicenseTimeOutEventSubscriber;
                foreach (Delegate temp in m_trialLicenseTimeOutEvent.GetInvocationList())
                {
                    try
                    {
                        trialLicenseTimeOutEventSubscriber = (EventHandler<bool>)temp;
                        trialLicenseTimeOutEventSubscriber.BeginInvoke(null, false, null, null);
                    }
                    catch { }
                }
            }
        }
        private void OnLicenseChangedEvent(bool licenseValid)
        {
            if (m_licenseChangedEvent != null)
            {
                EventHandler licenseChangedEventSubscriber;
                foreach (Delegate temp in m_licenseChangedEvent.GetInvocationList())
                {
                    try
                    {
                        licenseChangedEventSubscriber = (EventHandler)temp;
                        // The validity flag is passed as the sender, boxed as bool, with null
                        // EventArgs, so handlers must read the result from sender.
                        licenseChangedEventSubscriber.BeginInvoke(licenseValid, null, null, null);
                    }
                    catch { }
                }
            }
        }

        private void ServerStartingDetector()
        {
        }

        /// <summary>
        /// Log output mechanism
        /// </summary>
        private void LogMessage(TraceLevel traceLevel, string strMessage)
        {
            // Output goes only to Debug.WriteLine, whose calls are compiled out of builds without
            // the DEBUG symbol.
            System.Diagnostics.Debug.WriteLine("正版软件加密锁服务：" + traceLevel.ToString() + strMessage);
        }

        /// <summary>
        /// Retrieve the current Wibu license
        /// </summary>
        /// <param name="strErrorInfo"></param>
        /// <returns></returns>
        private CacheSettings InitializeWibuSession(out string strErrorInfo)
        {
            // Providers are created once and kept across the five-second retries.
            if (m_wibuDongleHelper == null)
            {
                m_wibuDongleHelper = LicenseService2.GetInstance();
            }
            // The dongle provider is tried first. The second provider is tried only when the first
            // returns null, and in that case strErrorInfo holds the second provider's error.
            CacheSettings tWibuSession = m_wibuDongleHelper.TryGetLicense(out strErrorInfo);
            
            if (tWibuSession == null)
            {
                if (m_smartHelper == null)
                {
                    m_smartHelper = CodeMeterProvider.GetInstance();
                }
                tWibuSession = m_smartHelper.TryGetLicense(out strErrorInfo);
                if (tWibuSession != null)
                {
                    // The smart card or remote license is in use.
                    m_wrapCodeMeterApi = m_smartHelper;
                }
            }
            else
            {
                // m_wrapCodeMeterApi records the provider that supplied the session; Verify(out)
                // validates and re-acquires through it, and IsWibuLicense tests it. When both
                // providers fail, it keeps its earlier value.
                m_wrapCodeMeterApi = m_wibuDongleHelper;
            }
            return tWibuSession;
        }

        private EventHandler<bool> m_trialLicenseTimeOutEvent;
        private EventHandler m_licenseChangedEvent;
        // Watchdog timer that re-checks the license
        private Timer m_tWatchDogTimer;
        private System.DateTime DongleOfflineT = System.DateTime.MaxValue;
        private System.DateTime m_dtLastCheckTime = System.DateTime.MinValue;
        // License session in use
        private CacheSettings m_lsLicenseSession = null;
        // Signalled when a license check pass has completed
        private ManualResetEvent m_tResetWidhLicense = new ManualResetEvent(false);
        // Wibu dongle adapter
        private LicenseProviderBase m_wibuDongleHelper = null;
        // Wibu smart card adapter
        private LicenseProviderBase m_smartHelper = null;
        // Adapter that provided the current license
        private LicenseProviderBase m_wrapCodeMeterApi = null;
        // Wibu authorization status
        private bool m_bIsLicEffective = false;
        /// <summary>
        /// Result last reported through LicenseChangedEvent.
        /// </summary>
        private bool m_bLastRecord = false;
        //Authorized type
        private int m_iLicenseType = -1;
        // Line software version number
        private int m_CurrentVersion = 0;
        // Node number
        private int m_ProjectNumber = 0;
        // True if trial license is expiring
        private bool m_bTrialLicenseTimeout = false;
        // 如果当前是开发版本，用于Mark是否是DA的项目
        private bool m_bIsDAProject = false;
        // 如果是开发版本，用于是否开启三区编辑模式
        private bool m_bDAEditValid = false;
        private Thread m_tCheckLicenseService = null;
        /// <summary>
        /// volatile so that the background thread and the timer callbacks see the exit request made
        /// by Dispose.
        /// </summary>
        private volatile bool m_bIsAppExiting = false;
        private System.Timers.Timer m_tTempLicenseService = null;
        private volatile int m_lTempLicenseTime = 0;
        /// <summary>
        /// Feature values used only while no session exists: listed indexes read the given value
        /// and all others read 0.
        /// </summary>
        private readonly Dictionary<int, int> m_dfFeatures = new Dictionary<int, int>()
            //Default profile
            {
            { 256 , 1 },
            { 272 , 1 },
            { 288 , 1 },
            { 320 , 1 },
            {336 ,255},
            {337 ,255},
            {338 ,255},
            {339 ,255},
            {340 ,255},
            {341 ,255},
            {342 ,255},
            {343 ,255},
            {512 , 1 },
            {576 , 1 },
            {581 , 1 },
            {586 , 1 },
            {591 , 1 }
            };
        // Store a copy of the current track
        private Dictionary<int, List<int>> m_sdSectorDataAsIneger = new Dictionary<int, List<int>>();
        /// <summary>
        /// Empty map swapped in when a check fails; nothing in this class adds to it.
        /// </summary>
        private Dictionary<int, List<int>> m_dfBackUpFeatures = new Dictionary<int, List<int>>();
        // Sector data read per dongle serial number
        private Dictionary<string, Dictionary<int, List<int>>> g_dFeaturesRecords = new Dictionary<string, Dictionary<int, List<int>>>();
        private static LicenseService m_Instance = null;
        private static string g_sNetServer = string.Empty;
        private object m_oSyncVerifyObj = new object();
    }
}
