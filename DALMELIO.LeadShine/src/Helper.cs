/*
 * Detects the card driver by querying WMI for Plug and Play entities whose description contains a
 * fixed driver name, and caches the answer. HasDriver runs CheckDriverWMI on its first read and
 * returns the stored result afterwards. Nothing in this class clears the cache, so a device
 * plugged in later is not seen by HasDriver. Every outcome of the check, including an exception,
 * is written to RunningLog and ends in true or false rather than a throw.
 */
using System;
using System.Collections.Generic;
using System.Management; // For checking the USB devices
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;

namespace DALMELIO.LeadShine.IOCard
{
    class Helper
    {
        /// <summary>
        /// Null means the check has not run yet. After the first read of HasDriver it holds that
        /// check's result.
        /// </summary>
        private static bool? _hasDriver = null;

        public static bool HasDriver
        {
            get
            {
                if (_hasDriver == null)
                {
                    _hasDriver = CheckDriverWMI();
                }
                // The field is always non-null at this point, so the default value is never used.
                return _hasDriver.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Check if ISO640 device is connected and driver is properly installed
        /// </summary>
        /// <returns>True if device is present and driver is OK, False otherwise</returns>
        public static bool CheckDriverWMI()
        {
            try
            {
                // Search for PnP devices with our leisaidriver name lol
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    "SELECT * FROM Win32_PnPEntity WHERE Description LIKE '%leisaidriver1230%'");

                // Count is tested first so that "no matching entity" and "entity present but not
                // working" are logged as different warnings.
                ManagementObjectCollection devices = searcher.Get();

                if (devices.Count > 0)
                {
                    foreach (ManagementObject device in devices)
                    {
                        string? status = device["Status"]?.ToString();
                        string? errorCode = device["ConfigManagerErrorCode"]?.ToString();

                        // 0 means no problem with the device
                        if (errorCode == "0")
                        {
                            // A missing or empty Status is accepted as well as "OK". The first
                            // entity that passes both tests ends the search with true.
                            if (status == "OK" || status == null || string.IsNullOrEmpty(status))
                            {
                                RunningLog.WriteInfo(VPModule.ANY, "LeadShineIO", "ISO0640 device found and driver installed correctly");
                                return true;
                            }
                        }
                    }

                    // This is reached only when every matching entity had a nonzero error code or
                    // a Status other than OK, null or empty.
                    RunningLog.WriteWarning(VPModule.ANY, "LeadShineIO", "ISO0640 device found but there might be issues with the driver");
                    return false;
                }
                else
                {
                    RunningLog.WriteWarning(VPModule.ANY, "LeadShineIO", "ISO0640 device not found");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any WMI failure, such as a query exception, is reported as "no driver" and does
                // not propagate.
                RunningLog.WriteError(VPModule.ANY, "IOCard", "LeadShineIO", "0x0070003F", "Exception occurred while checking ISO0640 device: " + ex.Message);
                return false;
            }
        }
    }
}
