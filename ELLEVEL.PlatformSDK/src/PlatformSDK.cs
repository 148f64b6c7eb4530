/*
 * Finds an installed library folder through a registry shell command, links its dependency folders
 * beside the running program and adds them to assembly probing, then loads a core module through
 * the ICore interface and forwards solution, login and UI calls to it. The constructor works in a
 * fixed order: it makes sure a WPF Application exists, creates the links, maps library DLL names
 * to paths, hooks AssemblyResolve and only then creates the core. The resolver first checks
 * assemblies already loaded, then that map. GetWindowControl only finds controls after Load has
 * filled the window map from the core, and Dispose unhooks the resolver.
 */
namespace ELLEVEL.PlatformSDK
{
    using ELLEVEL.DevelopmentModulesMode;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Loads an assembly file and creates the first exported class that implements an interface
    /// with T's simple name, using its parameterless constructor.
    /// </summary>
    public sealed class ReflectionHelper<T>
    {
        public static T CreateObjectImplementedInterface(string assemblyFile)
        {
            T result = default(T);
            try
            {
                foreach (Type type in Assembly.LoadFrom(assemblyFile).ExportedTypes)
                {
                    // The match is by interface name only, so a class implementing a same-named
                    // interface from another assembly passes here; the cast then throws and the
                    // catch returns default.
                    if (type.IsClass && (typeof(T).Name != null) && (type.GetInterface(typeof(T).Name) != null))
                    {
                        return (T)Activator.CreateInstance(type);
                    }
                }
            }
            catch
            {
            }
            // Any load, reflection or cast failure ends here, and for an interface T the result is
            // null.
            return result;
        } 
    }

    public class ZalnovioSolution
    {
        #region Constructor

        public ZalnovioSolution()
        {
            // WPF controls need an Application; OnExplicitShutdown keeps it running when windows
            // close, because this host never shuts it down.
            if (Application.Current == null)
            {
                Application app = new Application();
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            }

            // The links and probe paths must exist before the map is built or any assembly is
            // resolved from them.
            SetRefPath();

            // 划分DCCK库名和dll具体路径
            mELLEVELDllNamePathDictionary = this.GetELLEVELDllNamePathDictionary();

            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(this.CurrentDomain_AssemblyResolve);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(this.CurrentDomain_AssemblyResolve);

            // The core DLL sits under the parent of the library folder; a null core makes Load
            // throw when it sets the root path.
            mCore = ReflectionHelper<ICore>.CreateObjectImplementedInterface(
                    Path.Combine(VspRootDirectory.Parent.FullName, DEVELOPMENTMODULESMODE_DLL_PATH));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Closes any open solution, points the core at the library root, initializes it once per
        /// instance, loads the solution and caches the core's window controls; exceptions reach the
        /// caller.
        /// </summary>
        public bool Load(string solutionPath)
        {
            bool isValid = true;
            try
            {
                this.Close();

                mCore.ELLEVELLibraryRootPath = VspRootDirectory.FullName;

                if (!_isInitialized)
                {
                    mCore.Initialize();
                    _isInitialized = true;
                }

                isValid = mCore.Load(solutionPath);

                // Replaces the empty map created with the field, so window lookups reflect the
                // last loaded solution.
                _windowNameControlPairs = mCore?.WindowNameControlPairs;
            }
            catch (Exception ex)
            {
                isValid = false;
                throw ex;
            }

            return isValid;
        }

        public void TurnOn()
        {
            this.mCore?.TurnOn();
        }

        public void TurnOff()
        {
            this.mCore?.TurnOff();
        }

        public bool Login(string name, string password)
        {
            return mCore.Login(name, password);
        }

        public void Logout()
        {
            mCore.Logout();
        }

        /// <summary>
        /// Unknown window names give null rather than an exception.
        /// </summary>
        public UserControl GetWindowControl(string windowName)
        {
            UserControl uc = null;
            if (_windowNameControlPairs.ContainsKey(windowName))
            {
                uc = _windowNameControlPairs[windowName];
            }
            return uc;
        }

        public UserControl CreateDisplayUI()
        {
            return mCore?.CreateDisplayUI();
        }

        public void Close()
        {
            mCore?.Close();
        }

        /// <summary>
        /// Clears the cached controls and unhooks the resolver before disposing the core.
        /// </summary>
        public void Dispose()
        {
            _windowNameControlPairs.Clear();

            AppDomain.CurrentDomain.AssemblyResolve -= this.CurrentDomain_AssemblyResolve;

            this.mCore?.Dispose();
        }

        #endregion

        #region Private Methods

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool CreateSymbolicLink(string lpSymlinkFileName, string lpTargetFileName, uint dwFlags);

        private void SetRefPath()
        {
            // Every link is made in the program's base directory, so the probe list below can name
            // the links as relative folders.
            CreateLink("ELLEVELDependencies", ReferencedPath);
            
            // VPRO
            string vprorootpath = Environment.GetEnvironmentVariable("VPRO_ROOT");
            if (!string.IsNullOrEmpty(vprorootpath))
            {
                // This link is made only when the VPRO_ROOT environment variable is set, and it
                // points at that folder's bin subfolder.
                CreateLink("VisionProDependencies", vprorootpath + "\\bin");
            }
            
            CreateLink("LMI", ReferencedPath+"\\LMI");
            CreateLink("VTT", ReferencedPath+"\\VTT");
            CreateLink("CsDlls", ReferencedPath+"\\CsDlls");
            CreateLink("ObvoToS", ReferencedPath+"\\ObvoToS");

            string probePaths = "ELLEVELDependencies;VisionProDependencies;LMI;VTT;CsDlls;ObvoToS;";
            AppDomain.CurrentDomain.SetData("PRIVATE_BINPATH", probePaths);
            AppDomain.CurrentDomain.SetData("BINPATH_PROBE_ONLY", probePaths);
            // These non-public members push the new private path into the domain's binding
            // context; if either is missing the step is skipped and only SetData applies.
            MethodInfo updateContextProperty = typeof(AppDomainSetup).GetMethod("UpdateContextProperty", BindingFlags.Static | BindingFlags.NonPublic);
            MethodInfo getFusionContext = typeof(AppDomain).GetMethod("GetFusionContext", BindingFlags.NonPublic | BindingFlags.Instance);
            if (updateContextProperty != null && getFusionContext != null)
            {
                updateContextProperty.Invoke(null, new object[3]
                {
                    getFusionContext.Invoke(AppDomain.CurrentDomain, null),
                    "PRIVATE_BINPATH",
                    probePaths
                });
            }
        }

        private void CreateLink(string linkName, string feferencedPath)
        {
            string linkPath = AppDomain.CurrentDomain.BaseDirectory + "\\" + linkName;

            // The flag value 1 requests a directory link; the return value is ignored, so an
            // existing link or a failed call leaves things as they are.
            CreateSymbolicLink(linkPath, feferencedPath, 1);//有改变文件可以实时改变，CreateHardLink不起效果
        }

        /// <summary>
        /// Cached on first use; its Parent locates the core module.
        /// </summary>
        private DirectoryInfo VspRootDirectory
        {
            get
            {
                if (mVspRootDirectory == null)
                {
                    mVspRootDirectory = new DirectoryInfo(this.ReferencedPath);
                }
                return mVspRootDirectory;
            }
        }

        /// <summary>
        /// Keys are file names with ".dll" removed, for example "Foo.dll" gives "Foo"; the
        /// extension test is case-sensitive, and a missing folder throws, which fails the
        /// constructor.
        /// </summary>
        private Dictionary<string, string> GetELLEVELDllNamePathDictionary()
        {
            Dictionary<string, string> ellevelDllNamePathDictionary = new Dictionary<string, string>();
            if (Directory.Exists(this.ReferencedPath))
            {
                DirectoryInfo directory = new DirectoryInfo(ReferencedPath);
                foreach (FileInfo fileInfo in directory.GetFiles())
                {
                    if (fileInfo.Extension == ".dll" && !ellevelDllNamePathDictionary.ContainsKey(fileInfo.Name))
                    {
                        ellevelDllNamePathDictionary.Add(fileInfo.Name.Replace(".dll", ""), fileInfo.FullName);
                    }
                }
            }
            else
            {
                throw (new Exception("Can not find ELLEVEL Library"));
            }

            return ellevelDllNamePathDictionary;
        }

        private string ReferencedPath
        {
            get
            {
                if (string.IsNullOrEmpty(_referencedPath))
                {
                    // The first value under this command key holds a quoted program path; for
                    // "X:\Tool\App.exe" "%1" the split on quotes gives X:\Tool\App.exe at index 1
                    // and the folder X:\Tool.
                    string keyPath = @"ZALNOVIOFileTypeV4\shell\Edit\command";
                    Microsoft.Win32.RegistryKey regKey;
                    regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyPath, false);
                    if (regKey != null)
                    {
                        string[] valueNames = regKey.GetValueNames();
                        if (valueNames != null && valueNames.Length != 0)
                        {
                            object o = regKey.GetValue(valueNames[0]);
                            if (o != null)
                            {
                                string[] sREGOwersProgram = o.ToString().Split('"');
                                _referencedPath = Path.GetDirectoryName(sREGOwersProgram[1]);
                            }
                        }
                        regKey.Close();
                    }
                }
                // Stays empty when the key or value is missing, so the registry is read again on
                // the next get.
                return _referencedPath;
            }
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly result = null;
            try
            {
                string name = args.Name.Split(',')[0];
                result = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.FullName.Split(',')[0] == name);
                if (null == result && mELLEVELDllNamePathDictionary.ContainsKey(name))
                {
                    result = Assembly.LoadFrom(mELLEVELDllNamePathDictionary[name]);
                }
            }
            catch
            {
                // Returning null lets the runtime report its usual load failure.
                result = null;
            }
            return result;
        }

        #endregion

        #region Fields
        private const uint SYMBOLIC_LINK_FLAG_DIRECTORY = 0x1;
        private string _referencedPath = string.Empty;
        private ICore mCore;
        private DirectoryInfo mVspRootDirectory;
        private IDictionary<string, string> mELLEVELDllNamePathDictionary;

        private const string DEVELOPMENTMODULESMODE_DLL_PATH = @"Dev\Modules\ELLEVEL.DevelopmentModules.dll";

        IDictionary<string, UserControl> _windowNameControlPairs = new Dictionary<string, UserControl>();

        /// <summary>
        /// Keeps Initialize from running again when Load is called more than once on the same
        /// instance.
        /// </summary>
        private bool _isInitialized = false;//暂时补偿方案
        #endregion
    }
}
