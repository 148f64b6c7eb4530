// Stand-in for the outside CodeMeter .NET licence API (class Api), written from its callers.
// There is no CodeMeter runtime here: every access is refused, so no container, licence or
// feature is ever found, and the last error says so.
using System;

namespace CodeMeter
{
    /// <summary>
    /// Handle to an opened CodeMeter entry. The stand-in never hands one out.
    /// </summary>
    public class HCMSysEntry
    {
    }

    public class Api
    {
        /// <summary>
        /// Error code the callers treat as "the entry holds no data" (not a failure).
        /// </summary>
        public const int cmErrNoEntry = 209;

        /// <summary>
        /// Error code of this stand-in: no CodeMeter runtime, hence no container.
        /// </summary>
        public const int cmErrNoRuntime = -1;

        private int _lastError;

        public static int CmSetVersion(int major, int minor, int build)
        {
            return (major << 24) | (minor << 16) | build;
        }

        /// <summary>
        /// Always refused: returns null and records that no runtime/container is present.
        /// </summary>
        public HCMSysEntry CmAccess2(CmAccessOption accessOption, CmAccess2 access)
        {
            return Refuse<HCMSysEntry>();
        }

        public object CmGetInfo(HCMSysEntry entry, CmGetInfoOption option)
        {
            return Refuse<object>();
        }

        public CmBoxInfo[] CmGetBoxes(HCMSysEntry entry, CmGetBoxesOption option)
        {
            _lastError = cmErrNoRuntime;
            return new CmBoxInfo[0];
        }

        public Version CmGetVersion(HCMSysEntry entry)
        {
            return Refuse<Version>();
        }

        /// <summary>
        /// Nothing was opened, so there is nothing to release.
        /// </summary>
        public bool CmRelease(HCMSysEntry entry)
        {
            _lastError = cmErrNoRuntime;
            return false;
        }

        public int CmGetLastErrorCode2()
        {
            return _lastError;
        }

        public string CmGetLastErrorText()
        {
            return _lastError == 0 ? string.Empty : "No CodeMeter runtime: no container, no licence.";
        }

        private T Refuse<T>() where T : class
        {
            _lastError = cmErrNoRuntime;
            return null;
        }
    }
}
