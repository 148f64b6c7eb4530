/*
 * Hosts a core object created by reflection from a development-modules assembly and forwards
 * solution lifecycle calls to it. The constructor first makes sure a WPF Application exists. It
 * then creates directory symbolic links in the application base directory that point into a
 * library folder found through the registry, and adds those links to the private probing path.
 * Next it maps the DLL names in that folder to full paths and hooks AssemblyResolve, all before
 * the core is created, so the core's own dependencies can be found while it loads.
 * GetWindowControl only returns controls after Load has copied the core's window map. Dispose
 * clears that map, unhooks the resolver and disposes the core.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DALMELIO.DevelopmentModulesMode;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace DALMELIO.PlatformSDK
{
    public class ZalnovioSolution
    {
        /// <summary>
        /// Passed as dwFlags so that every link made by CreateLink is a directory link rather than
        /// a file link.
        /// </summary>
        private const UInt32 SYMBOLIC_LINK_FLAG_DIRECTORY = 0x1;

        /// <summary>
        /// CreateLink ignores the return value, so construction goes on whether or not a link was
        /// actually made.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool CreateSymbolicLink(string lpSymlinkFileName, string lpTargetFileName, UInt32 dwFlags);
        /// <summary>
        /// Resolved against the parent of the library root directory in the constructor.
        /// </summary>
        private const string DEVELOPMENTMODULESMODE_DLL_PATH = "Dev\\Modules\\DALMELIO.DevelopmentModules.dll";
        /// <summary>
        /// Stays null when the reflection helper finds no class implementing ICore; methods that
        /// call it without ?. then throw.
        /// </summary>
        private ICore mCore = null;
        private string mReferencedPath = string.Empty;
        /// <summary>
        /// Keys are DLL file names without ".dll" and values are full paths; it is built once in
        /// the constructor and read by the resolve handler.
        /// </summary>
        private IDictionary<string, string> mELLEVELDllNamePathDictionary = null;
        private DirectoryInfo mVspRootDirectory = null;
        private IDictionary<string, UserControl> _windowNameControlPairs = new Dictionary<string, UserControl>();
        /// <summary>
        /// Makes mCore.Initialize run only on the first Load, however many solutions are loaded
        /// afterwards.
        /// </summary>
        private bool _isInitialized = false;

        public ZalnovioSolution()
        {

            //Run Dispatcher logic before the IsEverythingReady state of development mode
            //
            if (Application.Current == null)
            {
                // Constructing an Application sets Application.Current, which the next line relies
                // on; OnExplicitShutdown keeps it alive when windows close.
                var app = new Application();
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            }


            // The order matters: links and probing paths come first, then the name map, then the
            // resolver, because loading the core can trigger resolution that needs all three.
            SetRefPath();
            mELLEVELDllNamePathDictionary = GetELLEVELDllNamePathDictionary();
            //include assemblies not listed in the path settings of the configuration file
            //
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            // The removal just before this keeps the handler from being attached twice; delegates
            // for the same method and instance compare equal, so the removal matches.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);



            // The helper swallows any load or creation failure and returns null, so mCore may be
            // null from here on.
            mCore = ReflectionHelper<ICore>.CreateObjectImplementedInterface(Path.Combine(VspRootDirectory.Parent.FullName, DEVELOPMENTMODULESMODE_DLL_PATH));
        }
        /// <summary>
        /// Load vsltn solution file
        /// </summary>
        /// <param name="solutionPath"></param>
        /// <returns></returns>
        public bool Load(string solutionPath)
        {
            bool retVal = true;
            try
            {
                // Any previously loaded solution is closed before the new one is loaded.
                Close();

                //ELLEVELRoot Directory=Vpro Path      
                mCore.ELLEVELLibraryRootPath = VspRootDirectory.FullName;

                if (!_isInitialized)
                {
                    mCore.Initialize();
                    _isInitialized = true;
                }


                // A false result can only come from the core; exceptions are rethrown after retVal
                // is set, so they still reach the caller.
                retVal = mCore.Load(solutionPath);
                // Replaces the local map with the core's own map, so lookups reflect the solution
                // just loaded.
                _windowNameControlPairs = mCore?.WindowNameControlPairs;

            }
            catch (Exception ex)
            {
                retVal = false;
                throw ex;
            }
            return retVal;
        }
        public void TurnOn()
        {
            // The ?. makes TurnOn and TurnOff do nothing when no core exists, unlike Login and
            // Logout.
            mCore?.TurnOn();

        }
        public void TurnOff()
        {
            mCore?.TurnOff();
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
        /// GetWindowControl
        /// </summary>
        ///<param name="windowName"></param>
        ///<return></return>
        public UserControl GetWindowControl(string windowName)
        {
            UserControl uc = null;      
            // Unknown names, or any call made before a Load, give null.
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
        /// <summary>
        ///Close Solution
        /// </summary>
        public void Close()
        {
            mCore?.Close();         
        }
        /// <summary>
        /// Dispose Solution by VPSMAIN_UI project
        /// </summary>      
        public void Dispose()
        {        
            _windowNameControlPairs.Clear();
            // Unhooks the same handler the constructor attached, so later resolution no longer
            // uses the name map.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            mCore?.Dispose();
        }

        
        #region private 
        /// <summary>
        /// Set the library path required for the product run
        /// </summary>
        private void SetRefPath()
        {
            // Each link name here also appears in the private bin path string below, which is how
            // probing reaches the target folders.
            CreateLink("ELLEVELDependencies", ReferencedPath);

            // The VisionPro link is only created when VPRO_ROOT is set, although its name stays in
            // the probing list either way.
            string visionProReferencedPath = Environment.GetEnvironmentVariable("VPRO_ROOT");
            if (!string.IsNullOrEmpty(visionProReferencedPath))
            {
                //VisionPro/bin 
                CreateLink("VisionProDependencies", visionProReferencedPath + "\\bin");
            }

            CreateLink("LMI", ReferencedPath + "\\LMI");
            CreateLink("VTT", ReferencedPath + "\\VTT");
            CreateLink("CsDlls", ReferencedPath + "\\CsDlls");
            CreateLink("ObvoToS", ReferencedPath + "\\ObvoToS");

            // A semicolon-separated list of folders relative to the application base directory;
            // both SetData calls and the fusion update use it.
            string zalnovioProjectPrivateBinPath = "ELLEVELDependencies;VisionProDependencies;LMI;VTT;CsDlls;ObvoToS;";
            //// PRIVATE_BINPATH 
            /// DLL load bypass test is bypass => private bypass path setting
            AppDomain.CurrentDomain.SetData("PRIVATE_BINPATH", zalnovioProjectPrivateBinPath);
            //// BINPATH_PROBE_ONLY
            /// Bypass test DLL is not version checked        
            AppDomain.CurrentDomain.SetData("BINPATH_PROBE_ONLY", zalnovioProjectPrivateBinPath);

            // 
            // - Use AppDomain.SetData to modify the environment's PRIVATE_BINPATH and BINPATH_PROBE_ONLY variables.(Not Update, Workable)
            // - Use the UpdateContextProperty method to modify the PRIVATE_BINPATH property of the current application domain context "Unprecedented in the  business".
            var infoUpdateProperty = typeof(AppDomainSetup).GetMethod("UpdateContextProperty", BindingFlags.NonPublic | BindingFlags.Static);
            // Both methods are non-public and looked up by reflection; if either is missing on the
            // running framework, the step is skipped and only the SetData values remain.
            var infoGetFusionContext = typeof(AppDomain).GetMethod("GetFusionContext", BindingFlags.NonPublic | BindingFlags.Instance);
            if (infoUpdateProperty != null && infoGetFusionContext != null)
            {
                // Writes the path into the current domain's fusion context so that later probing
                // uses the new private bin path.
                infoUpdateProperty.Invoke(null, new object[] { infoGetFusionContext.Invoke(AppDomain.CurrentDomain, null), "PRIVATE_BINPATH", zalnovioProjectPrivateBinPath });
            }

        }

        private void CreateLink(string linkName, string feferencedPath)
        {
            // The link is placed directly under the application base directory and named after
            // linkName.
            var currentDomainBaseDirectoryLibraryPath = AppDomain.CurrentDomain.BaseDirectory + "\\" + linkName;
            CreateSymbolicLink(currentDomainBaseDirectoryLibraryPath, feferencedPath, SYMBOLIC_LINK_FLAG_DIRECTORY);
        }

        /// <summary>
        /// VPRO root path setting
        /// </summary>
        private DirectoryInfo VspRootDirectory
        {
            get
            {
                if (mVspRootDirectory == null)
                {
                    // Cached on first use, so ReferencedPath is read from the registry only once
                    // for this property.
                    mVspRootDirectory = new DirectoryInfo(ReferencedPath);
                }
                return mVspRootDirectory;
            }
        }
        /// <summary>
        /// ELLEVEL path setting for assembly resolve func
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetELLEVELDllNamePathDictionary()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            ////DCCKlibrary root path=ReferencedPath
            if (Directory.Exists(ReferencedPath))
            {
                DirectoryInfo ellevelFileDirectory = new DirectoryInfo(ReferencedPath);

                // Only files at the top level are listed; DLLs in subfolders such as LMI do not
                // enter the map.
                FileInfo[] fileInfoList = ellevelFileDirectory.GetFiles();
                foreach (FileInfo fileInfo in fileInfoList)
                {
                    if (fileInfo.Extension == ".dll")
                    {
                        if (!result.ContainsKey(fileInfo.Name))
                        {
                            // For example, "Foo.dll" is stored under the key "Foo", which matches
                            // the simple name taken in the resolve handler.
                            result.Add(fileInfo.Name.Replace(".dll", ""), fileInfo.FullName);
                        }
                    }
                }
            }
            else
            {
                // This is reached from the constructor, so the object cannot be built when the
                // library folder is absent.
                throw new Exception("Can not find ELLEVEL Library");
            }
            return result;
        }
        private string ReferencedPath
        {
            get
            {
                // The result is cached only when non-empty, so a failed registry lookup is retried
                // on every access and returns an empty string.
                if (string.IsNullOrEmpty(mReferencedPath))
                {
                    RegistryKey cr = Registry.ClassesRoot;
                    // Opened read-only, since only a read is needed.
                    RegistryKey oc = cr.OpenSubKey(@"ZALNOVIOFileTypeV4\shell\Edit\command", false);
                    if (oc != null)
                    {
                       
                        string[] vn = oc.GetValueNames();
                        if (vn != null && vn.Length > 0)
                        {
                            // Only the first value under the command key is read.
                            object value = oc.GetValue(vn[0]);
                            if (value != null)
                            {
                                // For a value such as "\"C:\X\app.exe\" \"%1\"", splitting on
                                // quotes puts C:\X\app.exe at index 1, and its directory C:\X
                                // becomes the library root.
                                string[] split = value.ToString().Split('\"');
                                mReferencedPath = Path.GetDirectoryName(split[1]);
                            }
                        }
                        oc.Close();
                    }
                }
                return mReferencedPath;
            }
        }
        /// <summary>
        /// Handler for dependency resolution proceeds
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly = null;
            try
            {
                string name = args.Name.Split(',')[0];             
                // An assembly that is already loaded with the same simple name is returned,
                // whatever its version.
                assembly = AppDomain.CurrentDomain.GetAssemblies().
                    FirstOrDefault(x => x.FullName.Split(',')[0] == name);
                                  
                if (null == assembly)
                {
                    if (mELLEVELDllNamePathDictionary.ContainsKey(name))
                    {
                        assembly=Assembly.LoadFrom(mELLEVELDllNamePathDictionary[name]);                        
                    }
                   
                }
            }
            catch
            {
                // Any failure returns null, leaving the runtime to report its usual load error.
                assembly = null;
            }
            return assembly;
        }
        #endregion

    }
}
