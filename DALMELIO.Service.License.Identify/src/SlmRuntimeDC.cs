using System;
using System.Runtime.InteropServices;
using SenseShield;
using DALMELIO.Core.License;

namespace DALMELIO.Service.License.Identify
{
    /// <summary>
    /// Binds the default dongle runtime, the slm_runtime_dev library in the x64 folder, with the same
    /// export ordinals as SlmRuntimeDORDERIX. Only the calls the readers make are imported. Without
    /// that library every call throws DllNotFoundException, which the readers catch as "no licence".
    /// </summary>
    internal class SlmRuntimeDC : SlmRuntimeBase
    {
        private const string dll_name64 = "x64/slm_runtime_dev.dll";

        internal override byte[] RuntimeAPIPassword { get => _runtimeAPIPassword; }

        internal override string DllDirectory { get => "x64\\"; }

        internal override LicenseEnum SlmRuntimeType => LicenseEnum.VirboxDC;

        private byte[] _runtimeAPIPassword = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        [DllImport(dll_name64, EntryPoint = "#1", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint slm_init64(ref ST_INIT_PARAM initParam);

        [DllImport(dll_name64, EntryPoint = "#2", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint slm_find_license64(uint license_id, INFO_FORMAT_TYPE format, ref IntPtr license_desc);

        [DllImport(dll_name64, EntryPoint = "#3", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint slm_login64(ref ST_LOGIN_PARAM license_param, INFO_FORMAT_TYPE param_format, ref uint slm_handle, IntPtr auth);

        [DllImport(dll_name64, EntryPoint = "#5", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint slm_logout64(uint slm_handle);

        [DllImport(dll_name64, EntryPoint = "#10", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint slm_user_data_getsize64(uint slm_handle, LIC_USER_DATA_TYPE type, ref uint pmem_size);

        [DllImport(dll_name64, EntryPoint = "#11", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint slm_user_data_read64(uint slm_handle, LIC_USER_DATA_TYPE type, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] readbuf, uint offset, uint len);

        [DllImport(dll_name64, EntryPoint = "#13", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint slm_get_info64(uint slm_handle, INFO_TYPE info_type, INFO_FORMAT_TYPE format, ref IntPtr result);

        [DllImport(dll_name64, EntryPoint = "#29", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint slm_enum_device64(ref IntPtr device_info);

        [DllImport(dll_name64, EntryPoint = "#30", CallingConvention = CallingConvention.StdCall)]
        internal static extern void slm_free64(IntPtr buffer);

        [DllImport(dll_name64, EntryPoint = "#33", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint slm_cleanup64();

        [DllImport(dll_name64, EntryPoint = "#40", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint slm_get_license_info64([In][MarshalAs(UnmanagedType.LPStr)] string device_info, uint license_id, ref IntPtr license_info);

        internal override uint slm_init(ref ST_INIT_PARAM initParam) => slm_init64(ref initParam);

        internal override uint slm_find_license(uint license_id, INFO_FORMAT_TYPE format, ref IntPtr license_desc) => slm_find_license64(license_id, format, ref license_desc);

        internal override uint slm_login(ref ST_LOGIN_PARAM license_param, INFO_FORMAT_TYPE param_format, ref uint slm_handle, IntPtr auth) => slm_login64(ref license_param, param_format, ref slm_handle, auth);

        internal override uint slm_logout(uint slm_handle) => slm_logout64(slm_handle);

        internal override uint slm_user_data_getsize(uint slm_handle, LIC_USER_DATA_TYPE type, ref uint pmem_size) => slm_user_data_getsize64(slm_handle, type, ref pmem_size);

        internal override uint slm_user_data_read(uint slm_handle, LIC_USER_DATA_TYPE type, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] readbuf, uint offset, uint len) => slm_user_data_read64(slm_handle, type, readbuf, offset, len);

        internal override uint slm_get_info(uint slm_handle, INFO_TYPE info_type, INFO_FORMAT_TYPE format, ref IntPtr result) => slm_get_info64(slm_handle, info_type, format, ref result);

        internal override uint slm_enum_device(ref IntPtr device_info) => slm_enum_device64(ref device_info);

        internal override void slm_free(IntPtr buffer) => slm_free64(buffer);

        internal override uint slm_cleanup() => slm_cleanup64();

        internal override uint slm_get_license_info([In][MarshalAs(UnmanagedType.LPStr)] string device_info, uint license_id, ref IntPtr license_info) => slm_get_license_info64(device_info, license_id, ref license_info);
    }
}
