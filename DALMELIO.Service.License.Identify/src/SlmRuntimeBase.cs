/*
 * Declares a base for runtime wrappers whose slm_ methods, by default, return 0 or do nothing and
 * leave their ref arguments as passed. A subclass overrides the calls it supports. It must also
 * supply its DLL directory, its API password bytes and the LicenseEnum it stands for.
 */
using SenseShield;
using System;
using System.Runtime.InteropServices;
using DALMELIO.Core.License;

namespace DALMELIO.Service.License.Identify
{
    internal abstract class SlmRuntimeBase
    {
        internal virtual uint slm_find_license(uint license_id, INFO_FORMAT_TYPE format, ref IntPtr license_desc)
        {
            // Unless a subclass overrides this, license_desc comes back unchanged along with
            // status 0.
            return 0U;
        }
        internal virtual uint slm_enum_device(ref IntPtr device_info)
        {
            return 0U;
        }
        internal virtual uint slm_get_license_info([In][MarshalAs(UnmanagedType.LPStr)] string device_info, uint license_id, ref IntPtr license_info)
        {
            return 0U;
        }
        internal virtual uint slm_user_data_getsize(uint slm_handle, LIC_USER_DATA_TYPE type, ref uint pmem_size)
        {
            return 0U;
        }
        internal virtual uint slm_user_data_read(uint slm_handle, LIC_USER_DATA_TYPE type, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] readbuf, uint offset, uint len)
        {
            return 0U;
        }
        internal virtual uint slm_get_info(uint slm_handle, INFO_TYPE info_type, INFO_FORMAT_TYPE format, ref IntPtr result)
        {
            return 0U;
        }

        internal virtual uint slm_login(ref ST_LOGIN_PARAM license_param, INFO_FORMAT_TYPE param_format, ref uint slm_handle, IntPtr auth)
        {
            return 0U;
        }
        internal virtual uint slm_logout(uint slm_handle)
        {
            return 0U;
        }
        internal virtual uint slm_init(ref ST_INIT_PARAM initParam)
        {
            return 0U;
        }
        internal virtual uint slm_cleanup()
        {
            return 0U;
        }
        /// <summary>
        /// By default no buffer is released; a subclass that hands out native buffers must override
        /// this.
        /// </summary>
        internal virtual void slm_free(IntPtr buffer)
        {
        }
        /// <summary>
        /// Each subclass must provide these three values.
        /// </summary>
        internal abstract string DllDirectory { get; }
        internal abstract byte[] RuntimeAPIPassword { get; }
        internal abstract LicenseEnum SlmRuntimeType { get; }
    }
}
