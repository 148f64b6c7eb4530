/*
 * Declares the wizard's result codes and a native entry point that opens the wizard for a parent
 * window handle and a configuration file path, passed as an ANSI string.
 */
using System;
using System.Runtime.InteropServices;

namespace Automation.BDaq.Design
{
    internal class DaqNaviWizard
    {
        #region Enumerations
        public enum ErrorCodes : uint
        {
            Success = 0x00,

            Canceled = 0x10,

            Failed = 0x01,
            InvalidHostWindow = 0x11,

            InvalidConfigFilePath = 0x21,
            FailedToOpenConfigFileForRead = 0x31,
            InvalidConfigFile = 0x41,
            FailedToOpenConfigFileForWrite = 0x51,

            DriverError = 0x80000000,

            UndefinedError = 0xFFFFFFFF
        }
        #endregion

        #region Imported BioWizard methods
        /// <summary>
        /// The native result is cast straight to ErrorCodes, so a value not listed in the enum
        /// keeps its raw number.
        /// </summary>
        [DllImport("BioWizard.dll", EntryPoint = "AdxShowWizard", CharSet = CharSet.Ansi)]
        public static extern ErrorCodes Show(IntPtr parentWindow, string configFileFullPath);
        #endregion
    }
}
