/*
 * Finds the installed Cognex VisionPro version and license tier. Once the Zalnovio version and
 * license are set and atom loading finishes, it warns through the messenger service about atoms
 * that failed to load. Initialize takes the version from the assembly and reads licensed feature
 * names by reflection on the thread pool. Loading runs from StartLoadAtom, through any number of
 * AddFailedCogAtom calls, to LoadAtomCompleted. Each of the three completion points (license read,
 * Zalnovio info set, loading finished) runs the check under _lock, so the warning comes from
 * whichever of them arrives last.
 */
using Cognex.VisionPro;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.CognexExt
{
    internal class CognexInfoService : ICognexInfoService
    {
        /// <summary>
        /// Starts as the name of None rather than null, so the blank-license test in the check
        /// already passes; _readLicenseReady is what holds the check back until the read finishes.
        /// </summary>
        private string _license = CognexLicenseType.None.ToString();
        private bool _readLicenseReady;
        private bool _loadLicenseReady;
        /// <summary>
        /// Names of atoms that failed in the current loading round, kept free of duplicates and
        /// emptied by every check.
        /// </summary>
        private List<string> _failedCogAtoms = new List<string>();
        /// <summary>
        /// Serialises the ready flags, the Zalnovio properties and the failed-atom list between the
        /// license continuation and callers on other threads.
        /// </summary>
        private object _lock = new object();
        public string CogVersion { get; private set; }
        public string CogLicense { get { return _license; } }
        public string ZalnovioCogVersion { get; private set; }
        public string ZalnovioCogLicense { get; private set; }
        public async void Initialize()
        {
            _readLicenseReady = false;
            Stopwatch watch = new Stopwatch();
            watch.Start();
            try
            {
                // The version of the assembly that defines ICogImage stands for the installed
                // VisionPro version.
                CogVersion = typeof(ICogImage).Assembly.GetName().Version.ToString();
                // The continuation sets the license and the ready flag under the lock so a
                // concurrent SetZalnovioCogInfo or LoadAtomCompleted sees a consistent state before the
                // check runs.
                await GetLicenseType().ContinueWith(t =>
                {
                    lock (_lock)
                    {
                        _license = t.Result.ToString();
                        _readLicenseReady = true;
                        CheckIsCompatibleAndPopup();
                    }
                    // Raised after the lock is released, so handlers do not run while _lock is
                    // held.
                    Changed?.Invoke(this, new EventArgs());
                });
            }
            finally
            {
                watch.Stop();
            }
        }

        public event EventHandler Changed;

        /// <summary>
        /// Any exception, including one from a missing Cognex type or a non-string feature entry,
        /// is swallowed and leaves whatever tier was reached before it, None if nothing matched.
        /// </summary>
        private static async Task<CognexLicenseType> GetLicenseType()
        {
            CognexLicenseType license = CognexLicenseType.None;
            await Task.Run(() =>
            {
                string message = string.Empty;

                try
                {
                    var names = ReadLicenseFromAssembly();
                    if (names != null)
                    {
                        foreach (var f in names)
                        {
                            message += $"{f}" + ",\r\n\t";
                        }
                        // Names are lowercased and matched by substring, with "max" tested first
                        // and ending the scan at the top tier. The other matches only raise the
                        // tier by the enum's numeric order, so a weaker feature seen later never
                        // lowers it. For example, "OCRMax" becomes "ocrmax" and sets Max at once,
                        // even though it also contains "ocr".
                        foreach (var item in names)
                        {
                            string s = ((string)item).ToLower();
                            if (s.Contains("max"))
                            {
                                license = CognexLicenseType.Max;
                                break;
                            }
                            else if (s.Contains("ocr"))
                            {
                                if (license < CognexLicenseType.Plus)
                                {
                                    license = CognexLicenseType.Plus;
                                }
                            }
                            else if (s.Contains("patquick"))
                            {
                                if (license < CognexLicenseType.BPQ)
                                {
                                    license = CognexLicenseType.BPQ;
                                }
                            }
                            else if (s.Contains("blob"))
                            {
                                if (license < CognexLicenseType.Base)
                                {
                                    license = CognexLicenseType.Base;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            });
            return license;
        }

        /// <summary>
        /// Tries CogLicense.GetLicensedFeatures(true, false) and falls back to
        /// CogMisc.GetLicensedFeatures(true) only when the CogLicense type is absent. A missing
        /// method, or a result that is not an ICollection, yields null. If CogMisc is absent too,
        /// GetMethod on null throws into GetLicenseType's catch.
        /// </summary>
        private static ICollection ReadLicenseFromAssembly()
        {
            Assembly cogAssembly = typeof(ICogImage).Assembly;
            Type cogLicenseType = cogAssembly.GetType("Cognex.VisionPro.CogLicense");
            if (cogLicenseType != null)
            {
                MethodInfo licenseFunc = cogLicenseType.GetMethod("GetLicensedFeatures");
                return licenseFunc?.Invoke(null, new object[] { true, false }) as ICollection;
            }

            cogLicenseType = cogAssembly.GetType("Cognex.VisionPro.CogMisc");
            MethodInfo licenseFunc2 = cogLicenseType.GetMethod("GetLicensedFeatures");
            return licenseFunc2?.Invoke(null, new object[] { true }) as ICollection;

        }

        public void SetZalnovioCogInfo(string version, string license)
        {
            lock (_lock)
            {
                ZalnovioCogLicense = license;
                ZalnovioCogVersion = version;
                CheckIsCompatibleAndPopup();
            }
            Changed?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Callers hold _lock. Nothing happens until all four values are non-blank and both ready
        /// flags are set, and a warning is posted only when at least one atom failed. Exceptions,
        /// such as those from a missing messenger service, are swallowed.
        /// </summary>
        private void CheckIsCompatibleAndPopup()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ZalnovioCogVersion) ||
                    string.IsNullOrWhiteSpace(CogVersion) ||
                    string.IsNullOrWhiteSpace(ZalnovioCogLicense) ||
                    string.IsNullOrWhiteSpace(CogLicense) ||
                    !_readLicenseReady ||
                    !_loadLicenseReady)
                {
                    return;
                }
                if (_failedCogAtoms.Count > 0)
                {
                    var service = ServiceManager.Instance.GetService<IMessengerService>();
                    string message = $"{string.Join(", ", _failedCogAtoms)} {TranslateHelper.Translate("CognexInfo.LoadFailed")},";
                    message += $"\r\n{TranslateHelper.Translate("CognexInfo.CognexVersionAndLicenseNotCompatibleWithZalnovio")}:";
                    message += $"\r\n{TranslateHelper.Translate("CognexInfo.CognexVersion")}: {CogVersion}\t{TranslateHelper.Translate("CognexInfo.CognexLicense")}: {CogLicense}";
                    message += $"\r\n{TranslateHelper.Translate("CognexInfo.ZalnovioCogVersion")}: {ZalnovioCogVersion}\t{TranslateHelper.Translate("CognexInfo.ZalnovioCogLicense")}: {ZalnovioCogLicense}";
                    message += $"\r\n{TranslateHelper.Translate("CognexInfo.More")}";
                    service.AddMessage(TranslateHelper.Translate("CognexInfo.CogCompatibility"), message,
                        MessageType.Warning, SenderType.None);
                }
            }
            catch
            {

            }
            finally
            {
                // Runs on every call, the early return included, so failures recorded before all
                // completion points have arrived are dropped, and each failure is reported at most
                // once.
                _failedCogAtoms.Clear();
            }
        }
        public void AddFailedCogAtom(string atomName)
        {
            if (string.IsNullOrWhiteSpace(atomName))
            {
                return;
            }
            lock (_lock)
            {
                if (!_failedCogAtoms.Contains(atomName))
                {
                    _failedCogAtoms.Add(atomName);
                }
            }
        }
        public void ClearFailedCogAtom()
        {
            lock (_lock)
            {
                _failedCogAtoms.Clear();
            }
        }

        /// <summary>
        /// Clears the loading flag so no check can warn while atoms are still loading; it is
        /// written without taking _lock.
        /// </summary>
        public void StartLoadAtom()
        {
            _loadLicenseReady = false;
        }

        public void LoadAtomCompleted()
        {
            lock (_lock)
            {
                _loadLicenseReady = true;
                CheckIsCompatibleAndPopup();
                _failedCogAtoms.Clear();
            }
        }
    }

}
