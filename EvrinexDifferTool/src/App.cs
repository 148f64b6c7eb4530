/*
 * Starts the WPF application by merging a light or dark theme dictionary chosen from a persisted
 * appSettings value, then preparing assembly probing before base.OnStartup raises the Startup
 * event. When VPRO_ROOT is set, it creates three directory symbolic links inside the base
 * directory and registers their names as the app domain's private probing path, so later assembly
 * loads can search those folders. GetOrAddSetting reads a key and writes the default back to the
 * exe config the first time. OnExit detaches an AssemblyResolve handler that looks for a matching
 * DLL three levels above the base directory.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

namespace EvrinexDifferTool
{
    public partial class App : Application
    {
        /// <summary>
        /// Passed as dwFlags so Windows creates a directory link; a value of 0 would create a file
        /// link.
        /// </summary>
        private const UInt32 SYMBOLIC_LINK_FLAG_DIRECTORY = 0x1;

        /// <summary>
        /// Returns false on failure, and SetLastError lets Marshal.GetLastWin32Error report why;
        /// the private two-argument overload below wraps this call.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool CreateSymbolicLink(string lpSymlinkFileName, string lpTargetFileName, uint dwFlags);

        protected override void OnStartup(StartupEventArgs e)
        {
            // The comparison is exact and case-sensitive, so a stored "True" or "false" selects
            // the light theme; a missing key is saved as "true", so the first run is dark.
            var desiredTheme = GetOrAddSetting("DarkMode", "true") == "true" ? "/Resources/DarkMode.xaml" : "/Resources/LightMode.xaml";

            var dict = new ResourceDictionary() { Source = new Uri(desiredTheme, UriKind.Relative) };
            this.Resources.MergedDictionaries.Add(dict);

            this.PrepareCognexEnvironment();

            base.OnStartup(e);
        }

        public static string GetOrAddSetting(string key, string defaultValue)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            // The check reads the cached ConfigurationManager.AppSettings, not config, so
            // RefreshSection after saving is what lets later lookups see the new key without a
            // restart.
            if (ConfigurationManager.AppSettings[key] is null)
            {
                config.AppSettings.Settings.Add(key, defaultValue);
                // If the .config file cannot be written, Save throws, and nothing here or in
                // OnStartup catches it.
                config.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");

                return defaultValue;
            }

            return ConfigurationManager.AppSettings[key];
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string assemblyName = new AssemblyName(args.Name).Name + ".dll";
            string assemblyPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../bin", assemblyName);

            if (File.Exists(assemblyPath))
            {
                return Assembly.LoadFrom(assemblyPath);
            }

            return null;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            base.OnExit(e);
        }

        private void PrepareCognexEnvironment()
        {
            var vroo_root = Environment.GetEnvironmentVariable("VPRO_ROOT"); // cognex VPRO environment variables

            if (!string.IsNullOrEmpty(vroo_root))
            {
                // BaseDirectory is concatenated directly, so the link names land inside it only
                // when it ends with a separator, which is the usual case.
                var target_location = vroo_root + "\\bin";
                string newLinkName = "VisionProDependencies";
                string linkPath = AppDomain.CurrentDomain.BaseDirectory + newLinkName;

                // No link is created if a directory already exists at linkPath, so links from
                // earlier runs are kept as they are and never retargeted.
                CreateSymbolicLink(linkPath, target_location);


                var binDir = AppDomain.CurrentDomain.BaseDirectory + "../../../bin";
                var binLinkName = "DorleLiaDependencies";
                var binLink = AppDomain.CurrentDomain.BaseDirectory + binLinkName;

                CreateSymbolicLink(binLink, binDir);

                var binDirX64 = AppDomain.CurrentDomain.BaseDirectory + "../../../bin/x64";
                var binLinkNameX64 = "DorleLiaX64Dependencies";
                var binLinkX64 = AppDomain.CurrentDomain.BaseDirectory + binLinkNameX64;

                CreateSymbolicLink(binLinkX64, binDirX64);


                // These names are relative to the base directory and separated by semicolons, for
                // example
                // "VisionProDependencies;DorleLiaDependencies;DorleLiaX64Dependencies;".
                string dependenciesFolders = newLinkName + ";" + binLinkName + ";" + binLinkNameX64 + ";";

                AppDomain.CurrentDomain.SetData("PRIVATE_BINPATH", dependenciesFolders); //AppDomainSetup.PrivateBinPath
                AppDomain.CurrentDomain.SetData("BINPATH_PROBE_ONLY", dependenciesFolders);

                // Both members are non-public, so they are found by reflection; if either is
                // missing, only the SetData values above are set.
                var m = typeof(AppDomainSetup).GetMethod("UpdateContextProperty", BindingFlags.Static | BindingFlags.NonPublic);
                var getFusionContext = typeof(AppDomain).GetMethod("GetFusionContext", BindingFlags.Instance | BindingFlags.NonPublic);
                if (m != null && getFusionContext != null)
                {
                    // Set the new PrivateBinPath on the current app domain and on the fusion one.
                    m.Invoke(null, new object[] {
                    getFusionContext.Invoke(AppDomain.CurrentDomain, null),
                    "PRIVATE_BINPATH",
                    dependenciesFolders
                });
                }

            }
        }

        /// <summary>
        /// Any exception is swallowed and the bool result is ignored, so startup continues without
        /// the link.
        /// </summary>
        private void CreateSymbolicLink(string linkPath, string targetPath)
        {
            try
            {
                if (!Directory.Exists(linkPath))
                {
                    try
                    {
                        var result = CreateSymbolicLink(linkPath, targetPath, App.SYMBOLIC_LINK_FLAG_DIRECTORY);
                    }
                    catch (Exception)
                    {
                    }

                }
                else
                {
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
