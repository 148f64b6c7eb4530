/*
 * Keeps one shared manager that finds a Virbox license through VirboxReaderHelper and copies its
 * region data into mDatas (region key to byte values), which GetFeatureData reads. The constructor
 * makes one attempt that does not wait, then starts a background thread that retries every second
 * until a license is found. Once a license is found, the data is loaded, the license type is
 * worked out from feature 0, and a timer starts that rechecks the license. Each check replaces
 * mDatas with the license data or with an empty set. Copied data is cached per license SN, and
 * Dispose stops the timer and the thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VirboxReader;
using VirboxLicenseInfo = DALMELIO.Service.License.Identify.LicenseInfo;

namespace SenseLicenseHelper
{
    public sealed class LicenseManager : IDisposable
    {
        /// <summary>
        /// Stays NoLicense until UpdateLicenseType first runs, which needs a license to have been
        /// found once.
        /// </summary>
        LicenseType mCurrentLicenseType = LicenseType.NoLicense;

        /// <summary>
        /// Set only by Dispose; it ends the wait loop in UpdateProtectedData and makes later timer
        /// callbacks return at once.
        /// </summary>
        bool mNeedExit;
        /// <summary>
        /// Null until a FindLicense call succeeds; UpdateLicenseStatus swaps in another license
        /// when this one is no longer present.
        /// </summary>
        VirboxLicenseInfo mCurrentLicense;

        //regionKey-data
        Dictionary<int, List<int>> mDatas = new Dictionary<int, List<int>>();
        VirboxReaderHelper mLicenseReader;
        /// <summary>
        /// Result of the last status check; UpdateProtectedData resets it to false before
        /// searching.
        /// </summary>
        bool mLicenseExist;
        Thread mUpdateThread;
        static LicenseManager mInstance;

        //保存以前许可的数据
        // 软盘sn：data
        Dictionary<string,Dictionary<int,List<int>>> mDatasCache = new Dictionary<string, Dictionary<int, List<int>>>();
        /// <summary>
        /// Created only after a license is found; CheckLicense changes its interval and Dispose
        /// releases it.
        /// </summary>
        Timer mCheckLicenseTimer;

        /// <summary>
        /// Created on first access; after Dispose sets mInstance to null, the next access builds a
        /// new manager with a new update thread.
        /// </summary>
        public static LicenseManager Instance
        {
            get
            {
                if (mInstance == null)
                {

                    mInstance = new LicenseManager();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// The first pass does not wait, so data may already be loaded when the constructor
        /// returns; the thread then runs the waiting pass.
        /// </summary>
        LicenseManager()
        {
            mNeedExit = false;
            mLicenseReader = VirboxReaderHelper.Instance;
            UpdateProtectedData(false);

            if (mUpdateThread == null)
            {
                mUpdateThread = new Thread(UpdateLicenseProc);
                mUpdateThread.IsBackground = true;
            }

            mUpdateThread.Start();
        }

        /// <summary>
        /// With waitValid true, it sleeps 1 s after each failed FindLicense until one succeeds or
        /// mNeedExit is set; with false, it returns after the first failure without starting the
        /// timer.
        /// </summary>
        void UpdateProtectedData(bool waitValid = true)
        {
            try
            {
                string errMsg;
                VirboxLicenseInfo tempLicense = null;
                mLicenseExist = false;

                WriteLog(LogLevel.Fatal, "[UpdateProtectedDataBegin]");

                // If an earlier pass already found a license, the loop is skipped and the data and
                // timer setup run again.
                while (false == mNeedExit && mCurrentLicense == null)
                {
                    tempLicense = mLicenseReader.FindLicense(out errMsg);
                    mCurrentLicense = tempLicense;
                    if (mCurrentLicense == null)
                    {
                        if (waitValid)
                        {
                            WriteLog(LogLevel.Fatal, "[NoLicense]" + errMsg);
                            Thread.Sleep(1000);
                        }
                        else
                        {
                            WriteLog(LogLevel.Fatal, "[FindLicense fail]" + errMsg);
                            return;
                        }
                    }
                }

                WriteLog(LogLevel.Fatal, string.Format("[FindLicense Successfully:SN({0}) HardwareID ({1})]", mCurrentLicense.SN, mCurrentLicense.SerialNo));

                WriteLog(LogLevel.Fatal, "[GetProtectedData]");
                lock (mDatas)
                {
                    // GetProtectedData returns the cached copy if this SN was loaded before.
                    mDatas = GetProtectedData();
                }

                UpdateLicenseTypeDisplayValue();
                UpdateLicenseType();
                WriteLog(LogLevel.Fatal, "[UpdateLicenseType End]");

                if (false == mNeedExit)
                {
                    WriteLog(LogLevel.Fatal, "[StartCheckLicenseTimer]");
                    // One check runs now, so the status does not depend on waiting for the first
                    // timer tick.
                    UpdateLicenseStatus(out errMsg);
                    mCheckLicenseTimer = new Timer(CheckLicense, null, CHECK_LICENSE_TIMER_FLUSH_DUR, CHECK_LICENSE_TIMER_FLUSH_DUR);
                }
            }
            catch (Exception exp)
            {
                WriteLog(LogLevel.Fatal, "[Exception] " + exp.ToString());

                lock (mDatas)
                {
                    mDatas.Clear();
                }
            }
        }

        /// <summary>
        /// Timer callback: after a successful check the two-hour period is restored; after a
        /// failure it fires again in 10 s and then every minute until a check succeeds.
        /// </summary>
        void CheckLicense(object state)
        {
            try
            {
                if (mNeedExit)
                {
                    WriteLog(LogLevel.Fatal, "[Exit CheckLicense]");
                    return;
                }

                WriteLog(LogLevel.Fatal, "[CheckLicense]");
                string errMsg;
                if (UpdateLicenseStatus(out errMsg))
                {
                    WriteLog(LogLevel.Fatal, "[CheckLicenseSuccess]");
                    mCheckLicenseTimer.Change(CHECK_LICENSE_TIMER_FLUSH_DUR, CHECK_LICENSE_TIMER_FLUSH_DUR);
                }
                else
                {
                    WriteLog(LogLevel.Fatal, "[CheckLicenseFailed]" + errMsg);
                    mCheckLicenseTimer.Change(10 * 1000, 1 * 60 * 1000);
                }
            }
            catch { }
        }

        void WriteLog(LogLevel level, string message)
        {
        }

        /// <summary>
        /// If the current license still exists, the result is true; otherwise any license
        /// FindLicense returns is adopted. With a license present, mDatas is reloaded; without one,
        /// mDatas becomes the empty set, so every GetFeatureData call returns 0 and feature 0 of 0
        /// sets the type to TrialLicense.
        /// </summary>
        bool UpdateLicenseStatus(out string errMsg)
        {
            try
            {
                errMsg = string.Empty;
                bool result = mLicenseExist;
                // mUpdateLocker keeps two status checks from running at the same time.
                lock (mUpdateLocker)
                {
                    if (mCurrentLicense == null || false == mLicenseReader.IsLicenseExist(mCurrentLicense, out errMsg))
                    {
                        WriteLog(LogLevel.Error, "[License Not Found]" + errMsg);
                        VirboxLicenseInfo lic = mLicenseReader.FindLicense(out errMsg);
                        if (lic == null)
                        {
                            result = false;
                            WriteLog(LogLevel.Error, "[FindLicenseFailed]" + errMsg);
                        }
                        else
                        {
                            // Same object GetProtectedData locks while copying, so a copy is not
                            // taken while the license is being replaced.
                            lock (mCurrentLicense)
                            {
                                mCurrentLicense = lic;
                            }
                            WriteLog(LogLevel.Fatal, string.Format("[FindLicense Successfully:SN({0}) HardwareID ({1})]", mCurrentLicense.SN, mCurrentLicense.SerialNo));
                            result = true;
                        }
                    }
                    else
                    {
                        result = true;
                    }
                    if (result)
                    {
                        lock (mDatas)
                        {
                            mDatas = GetProtectedData();
                        }
                    }
                    else
                    {
                        lock (mDatas)
                        {
                            mDatas = mEmptyData;
                        }
                    }

                    UpdateLicenseType();
                    UpdateLicenseTypeDisplayValue();
                    if (mLicenseExist != result)
                    {
                        mLicenseExist = result;
                    }
                }
                return result;
            }
            catch (Exception exp)
            {
                errMsg = exp.ToString();
                return false;
            }
        }

        /// <summary>
        /// Shared by every UpdateLicenseStatus call.
        /// </summary>
        object mUpdateLocker = new object();
        /// <summary>
        /// One empty set is reused whenever no license is found.
        /// </summary>
        Dictionary<int, List<int>> mEmptyData = new Dictionary<int, List<int>>();

        public LicenseType CurrentLicenseType
        {
            get
            {
                return mCurrentLicenseType;
            }
        }


        /// <summary>
        /// Reads region 0, byte 0: 0 gives TrialLicense, 1 gives OfficalLicense, anything else
        /// gives UnDefined. A missing region or byte also reads as 0.
        /// </summary>
        void UpdateLicenseType()
        {
            int licType = GetFeatureData(0);
            if (licType == 0)
            {
                mCurrentLicenseType = LicenseType.TrialLicense;
            }
            else if (0x01 == licType)
            {
                mCurrentLicenseType = LicenseType.OfficalLicense;
            }
            else
            {
                mCurrentLicenseType = LicenseType.UnDefined;
            }
        }

        // 第一个字节是License类型，当License类型为1的时候，第二个和第三个字节用于显示
        void UpdateLicenseTypeDisplayValue()
        {
            // Bytes 1 and 2 of region 0 form a little-endian value: 5 and 2 give 5 + 2*256 = 517;
            // with only byte 1 present it is that byte alone; with fewer bytes it stays -1.
            var displayLicenseType = -1;
            lock (mDatas)
            {
                if (mDatas.ContainsKey(0) && mDatas[0].Count > 1)
                {
                    displayLicenseType = mDatas[0][1];
                    if (mDatas[0].Count > 2)
                    {
                        displayLicenseType += mDatas[0][2] * 256;
                    }
                }
            }
        }

        /// <summary>
        /// Splits the index into region = index / 256 and byte = index % 256, so 515 reads region
        /// 2, byte 3. A missing region or a list that is too short returns 0, the same as a stored
        /// 0.
        /// </summary>
        public int GetFeatureData(int featureIndex)
        {
            int result = 0;
            int regionKey = featureIndex / 256;
            int byteIndex = featureIndex % 256;

            lock (mDatas)
            {
                if (mDatas.ContainsKey(regionKey) && mDatas[regionKey].Count > byteIndex)
                {
                    return mDatas[regionKey][byteIndex];
                }
            }

            return result;
        }

        #region IDisposable Members

        /// <summary>
        /// The timer is released first so no new check starts, then mNeedExit is set and the thread
        /// is aborted; exceptions from either step are ignored.
        /// </summary>
        public void Dispose()
        {
            if (null != mCheckLicenseTimer)
            {
                try
                {
                    mCheckLicenseTimer.Dispose();
                }
                catch
                { }
                mCheckLicenseTimer = null;
            }

            mNeedExit = true;
            if (mUpdateThread != null)
            {
                try
                {
                    mUpdateThread.Abort();
                }
                catch { }
            }
            mInstance = null;
        }

        /// <summary>
        /// Two hours in milliseconds (7,200,000).
        /// </summary>
        const int CHECK_LICENSE_TIMER_FLUSH_DUR = 2 * 60 * 60 * 1000;

        #endregion

        /// <summary>
        /// Each region list is copied into a new List, so the result does not share lists with the
        /// license object. Once an SN is cached, later calls return that first copy and do not
        /// reread the license.
        /// </summary>
        Dictionary<int, List<int>> GetProtectedData()
        {
            if (mCurrentLicense == null) return new Dictionary<int, List<int>>();

            string key = mCurrentLicense.SN; //SensePlus许可是范围许可，软盘编号唯一
            if (mDatasCache.ContainsKey(key))
            {
                return mDatasCache[key];
            }
            Dictionary<int, List<int>> datasReturn = new Dictionary<int, List<int>>();

            lock (mCurrentLicense)
            {
                foreach (int index in mCurrentLicense.Datas.Keys)
                {
                    datasReturn.Add(index, new List<int>(mCurrentLicense.Datas[index]));
                }
            }

            // The key was absent at the earlier check, so this normally takes the Add branch.
            if (mDatasCache.ContainsKey(key))
            {
                mDatasCache[key] = datasReturn;
            }
            else
            {
                mDatasCache.Add(key, datasReturn);
            }

            return datasReturn;
        }

        /// <summary>
        /// Thread body, so the waiting pass does not block the constructor's caller.
        /// </summary>
        void UpdateLicenseProc()
        {
            UpdateProtectedData();
        }
    }
}
