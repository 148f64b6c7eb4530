/*
 * Answers whether a program is installed and where, by reading the Windows uninstall entries under
 * HKEY_LOCAL_MACHINE in both the native and the Wow6432Node view. The first lookup scans the
 * registry and caches display names per uninstall key plus a display-name-to-install-location map;
 * later lookups read only the cache. A shared lock serializes the scan and every lookup, and a
 * configuration flag can make the scan write its results to Dump.log.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using DALMELIO.Core;

namespace DALMELIO.Models.Base.Specific.Device
{
    public static class DriverCheck
    {
        private static object _locker = new object();
        private static readonly bool _isDumpInstalledPrograms = false;
        /// <summary>
        /// Reads the dump flag once, from section FactoryDebug, key DumpInstalledPrograms, with
        /// false as the default.
        /// </summary>
        static DriverCheck()
        {
            _isDumpInstalledPrograms = ResourceManager.GetValue<bool>("FactoryDebug",
                "DumpInstalledPrograms",
                false);
        }


        private static List<string> mDriverNameList = new List<string>();

        /// <summary>
        /// Keys compare case-insensitively and the first install location recorded for a display
        /// name is kept, so a name found under both uninstall keys maps to the native-view path,
        /// which is scanned first.
        /// </summary>
        private static Dictionary<string, string> _programPath =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps each uninstall key path that was read to its display names; an empty dictionary
        /// means no scan has filled it yet.
        /// </summary>
        private static Dictionary<string, List<string>> _programs = new Dictionary<string, List<string>>();
        private static void InitPrograms()
        {

            // Checked once without the lock to skip locking after the cache is filled, and again
            // inside it so only one thread scans. If neither key could be read the cache stays
            // empty and the next call scans again.
            if (_programs.Count != 0)
            {
                return;
            }
            lock (_locker)
            {
                if (_programs.Count != 0)
                {
                    return;
                }

                string[] keys = new string[]
                {
                    @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
                    @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
                };
                foreach (var key in keys)
                {
                    // A key that cannot be opened or read is left out of _programs without
                    // stopping the other key.
                    try
                    {
                        var hKey = Registry.LocalMachine;
                        var list = new List<string>();
                        var software = hKey.OpenSubKey(key);
                        if (software != null)
                        {
                            foreach (var subkey in software.GetSubKeyNames())
                            {
                                // One unreadable entry is skipped so the rest of the key is still
                                // listed.
                                try
                                {
                                var soft = software.OpenSubKey(subkey);
                                if (soft != null)
                                {
                                    // Entries without a DisplayName are ignored; an
                                    // InstallLocation is stored only when non-empty.
                                    object displayName = soft.GetValue("DisplayName", string.Empty);
                                    object installPath = soft.GetValue("InstallLocation");
                                    if (displayName != null && !string.IsNullOrEmpty(displayName.ToString()))
                                    {
                                        list.Add(displayName.ToString());
                                        if (installPath != null && !string.IsNullOrEmpty(installPath.ToString())
                                                                && !_programPath.ContainsKey(displayName.ToString()))
                                            _programPath.Add(displayName.ToString(), installPath.ToString());
                                    }
                                }
                                }
                                catch { }
                            }
                        }
                        software.Close();
                        _programs.Add(key, list);
                    }
                    catch { }
                }

                Dump();
            }
        }

        /// <summary>
        /// Writes only when the flag is set, to Dump.log relative to the current directory: first
        /// every name-to-path pair, then each uninstall key followed by its display names.
        /// </summary>
        private static void Dump()
        {
            if (!_isDumpInstalledPrograms)
                return;
            using (var fs = File.OpenWrite("Dump.log"))
            {
                using (var sw = new StreamWriter(fs))
                {
                    sw.WriteLine("ProgramPath");
                    foreach (var kv in _programPath)
                    {
                        sw.WriteLine($"[{kv.Key}] = [{kv.Value}]");
                    }

                    sw.WriteLine();
                    sw.WriteLine("Programs");
                    foreach (var kv in _programs)
                    {
                        sw.WriteLine(kv.Key);
                        foreach (var item in kv.Value)
                        {
                            sw.WriteLine(item);
                        }

                        sw.WriteLine();
                    }
                }
            }

        }

        /// <summary>
        /// Matches case-insensitive substrings across both keys, so "driver" matches a display name
        /// such as "Camera Driver x64".
        /// </summary>
        public static bool HasInstallProgram(string programName)
        {
            InitPrograms();
            lock (_locker)
            {
                foreach (var kv in _programs)
                {
                    if (kv.Value.Where(x => x.IndexOf(programName, StringComparison.OrdinalIgnoreCase) >= 0).Any())
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Tries an exact, case-insensitive key first, then the first display name containing
        /// programName in dictionary enumeration order, and returns an empty string when nothing
        /// matches. A program with no recorded InstallLocation is never found here even when
        /// HasInstallProgram reports it.
        /// </summary>
        public static string GetInstallProgramPath(string programName)
        {
            InitPrograms();
            lock (_locker)
            {
                if (_programPath.ContainsKey(programName))
                {
                    return _programPath[programName];
                }
                var list = _programPath.Where(c => c.Key.IndexOf(programName, StringComparison.OrdinalIgnoreCase) >= 0);
                if (list.Any())
                {
                    return list.First().Value;
                }
                return "";
            }
        }
    }
}
