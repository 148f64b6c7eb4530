/*
 * Detects which license reader has a usable license and remembers its type and folder, so that
 * requests for the licensing assemblies can be sent to that folder. AutoIni fills the shared
 * instance, stores the work path and runs CheckLicense. CheckLicense probes each type in
 * _checkOrder through IsLicenseAvailable. The first hard license wins; otherwise the first soft
 * one found is kept. CurrentDomain_AssemblyResolve then reads LicenseType and
 * AvailableLicenseDirectory from that shared instance. Dispose detaches the resolver and disposes
 * whichever readers were created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DALMELIO.Core;
using DALMELIO.Core.License;

namespace DALMELIO.Service.License.Identify
{
    public class LicenseIdentify : IDisposable
    {
        /// <summary>
        /// CheckLicense sets this only when a license is found; while it stays None, AutoIni and
        /// the resolver use the fallback folders instead of AvailableLicenseDirectory.
        /// </summary>
        public LicenseEnum LicenseType { get; set; } = LicenseEnum.None;
        private static LicenseIdentify _instance;
        public static LicenseIdentify Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new LicenseIdentify();
                return _instance;
            }
        }
        /// <summary>
        /// This is the probe order for CheckLicense, and it also breaks ties among soft licenses:
        /// if Virbox2 and Wibu both report soft licenses, Virbox2 is kept because it comes first.
        /// </summary>
        private List<LicenseEnum> _checkOrder = new List<LicenseEnum>() {
            LicenseEnum.Virbox, LicenseEnum.Virbox2, LicenseEnum.Wibu};
        public string AvailableLicenseDirectory { get; private set; }
        /// 得到授权信息
        public static LicenseIdentify AutoIni(string workPath)
        {
            if (_instance == null)
                _instance = new LicenseIdentify();

            _instance.InitializeWorkPath(workPath);
            _instance.CheckLicense();
            string licenceDllFilePath = string.Empty;
            string zalnovioDllFilePath = string.Empty;
            // These paths follow the same folder choice as the resolver: the fixed x64 folder when
            // nothing was found, else the detected directory under the application base.
            if (_instance.LicenseType == LicenseEnum.None)
            {
                licenceDllFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "x64\\DALMELIO.Services.License.dll");
                zalnovioDllFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "x64\\DALMELIO.Services.Zalnovio.dll");
            }
            else
            {
                // If AvailableLicenseDirectory is a rooted path, Path.Combine drops the base
                // directory and uses it as given.
                licenceDllFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _instance.AvailableLicenseDirectory, "DALMELIO.Services.License.dll");
                zalnovioDllFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _instance.AvailableLicenseDirectory, "DALMELIO.Services.Zalnovio.dll");
            }
            return _instance;
        }
        /// <summary>
        /// SaveOrderList writes this file into _workDirectory.
        /// </summary>
        const string _orderFileName = "CheckOrder.txt";
        private string _workDirectory = string.Empty;
        private VirboxReaderHelper _virboxReader;
        /// <summary>
        /// The helper is fetched only on first use, so Dispose disposes a reader only if a probe
        /// actually touched it.
        /// </summary>
        private VirboxReaderHelper VirboxReader
        {
            get
            {
                if (_virboxReader == null)
                    _virboxReader = VirboxReaderHelper.Instance;
                return _virboxReader;
            }
        }
        private WibuReaderHelper _wibuReader;
        private WibuReaderHelper WibuReader
        {
            get
            {
                if (_wibuReader == null)
                    _wibuReader = WibuReaderHelper.Instance;
                return _wibuReader;
            }
        }
        /// <summary>
        /// Redirects loading of the licensing and Zalnovio libraries to the folder chosen by detection;
        /// names are matched on the simple name before the first comma.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name == null)
                return null;
            string assemblyName = string.Empty;
            string dllFilePath = string.Empty;
            assemblyName = args.Name.Split(new char[] { ',' })[0];

            if (assemblyName.Contains("DALMELIO.Services.License") || assemblyName.Contains("DALMELIO.Services.Zalnovio"))
            {
                if (_instance.LicenseType == LicenseEnum.None)
                {
                    // With no detected license, the ReaderType setting chooses the folder (0 when
                    // unset): 0 gives x64, any other value gives Wibu.
                    if (ResourceManager.GetValue<int>("License", "ReaderType", 0) == 0)
                        dllFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "x64\\" + assemblyName + ".dll");
                    else
                        dllFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wibu\\" + assemblyName + ".dll");
                }
                else
                {
                    dllFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _instance.AvailableLicenseDirectory, assemblyName + ".dll");
                }
            }
            else if (assemblyName.Contains("UserMessage"))
                dllFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyName + ".dll");
            try
            {
                // An empty path means the request is not one of the handled assemblies; returning
                // null leaves the runtime to report its usual load failure.
                if (string.IsNullOrEmpty(dllFilePath))
                    return null;
                if (File.Exists(dllFilePath))
                    return Assembly.LoadFrom(dllFilePath);
                Logger.ForceWriteLine("License dll not exist:" + dllFilePath);
                Logger.Flush();
                return null;
            }
            catch (Exception ex)
            {
                Logger.ForceWriteLine("AssemblyResolve error:" + ex.Message);
                Logger.Flush();
                return null;
            }

        }
        public void InitializeWorkPath(string workPath)
        {
            _workDirectory = workPath;
        }
        public LicenseEnum CheckLicense()
        {
            LicenseEnum availableLicenseType = LicenseEnum.None;
            List<KeyValuePair<LicenseEnum, string>> availableList = new List<KeyValuePair<LicenseEnum, string>>();
            for (int i = 0; i < _checkOrder.Count; i++)
            {
                if (IsLicenseAvailable(_checkOrder[i], out string availableLicenseDirectory, out LicenseInfo foundLicense))
                {
                    // A hard license ends the search at once; soft licenses are only collected in
                    // probe order for the fallback below.
                    if (foundLicense.IsHardLicense)
                    {
                        availableLicenseType = _checkOrder[i];
                        LicenseType = availableLicenseType;
                        AvailableLicenseDirectory = availableLicenseDirectory;
                        break;
                    }
                    else
                    {
                        availableList.Add(new KeyValuePair<LicenseEnum, string>(_checkOrder[i], availableLicenseDirectory));
                    }
                }
            }
            // With no hard license, the earliest soft one is used; if nothing is found at all,
            // LicenseType and AvailableLicenseDirectory keep the values from any earlier call,
            // while the return value is None.
            if (availableLicenseType == LicenseEnum.None && availableList.Count > 0)
            {
                availableLicenseType = availableList[0].Key;
                AvailableLicenseDirectory = availableList[0].Value;
                LicenseType = availableLicenseType;
            }
            return availableLicenseType;
        }
        public void Dispose()
        {
            // Errors while detaching or disposing the readers are swallowed, so Dispose does not
            // throw.
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
                _virboxReader?.Dispose();
                _wibuReader?.Dispose();
            }
            catch
            {
            }

        }

        private bool IsLicenseAvailable(LicenseEnum licenseType, out string dllDirectory, out LicenseInfo foundLicense)
        {
            dllDirectory = string.Empty;
            foundLicense = null;
            try
            {
                switch (licenseType)
                {
                    case LicenseEnum.Virbox:
                    case LicenseEnum.Virbox2:
                        // Virbox and Virbox2 share one reader, which switches its API password to
                        // match the type being probed; after a full pass it stays set to the last
                        // Virbox type checked.
                        if (VirboxReader.CurrentSlmRuntimeType != licenseType)
                            VirboxReader.ChangeAPIPassword(licenseType);
                        foundLicense = VirboxReader.FindLicense(out string virboy_deviceObject, out dllDirectory);
                        return foundLicense != null;
                    case LicenseEnum.Wibu:
                        foundLicense = WibuReader.FindLicense(out string d1, out dllDirectory);
                        return foundLicense != null;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        private void SaveOrderList(LicenseEnum licenseType)
        {
            // The file is overwritten with a single line holding the enum name, e.g. "Wibu".
            string fileName = System.IO.Path.Combine(_workDirectory, _orderFileName);
            using (StreamWriter writer = new StreamWriter(fileName, false))
            {
                writer.WriteLine(licenseType.ToString());
            }
        }
    }
}
