/*
 * Binds one licence type's dongle runtime DLL by export ordinal and exposes it through
 * SlmRuntimeBase. Code holding a base reference reaches the overridden members, and each of them
 * forwards its arguments unchanged to an extern import and returns the native result as is. The
 * login import writes a session handle, and many other imports take that handle as their first
 * argument, so those calls depend on a handle obtained from slm_login first. Native pointers
 * written back through ref IntPtr parameters are handed on untouched. The only per-instance state
 * the class keeps is the array behind RuntimeAPIPassword.
 */
using System;
using System.Runtime.InteropServices;
using SenseShield;
using DALMELIO.Core.License;

namespace DALMELIO.Service.License.Identify
{
    /// <summary>
    /// Binds the dongle runtime for the DORDERIX licence type. Each base override passes straight
    /// through to the matching native import. The internal static wrappers are extra calls
    /// reachable only through this class by name.
    /// </summary>
    internal class SlmRuntimeDORDERIX : SlmRuntimeBase
    {
        /// <summary>
        /// Must be a const because DllImport attribute arguments have to be compile-time constants.
        /// It names the DLL inside the same DORDERIX folder that DllDirectory reports. The runtime
        /// loads the DLL on the first call to any import below, so an absent file surfaces as
        /// DllNotFoundException at that call, not when the object is constructed.
        /// </summary>
        private const string dll_name64 = "DORDERIX/slm_runtime_dev.dll";

        /// <summary>
        /// Returns the field's array reference itself, so a caller that writes into the returned
        /// array changes what every later read of this property sees.
        /// </summary>
        internal override byte[] RuntimeAPIPassword { get => _runtimeAPIPassword; }

        /// <summary>
        /// A relative folder name with one trailing backslash, the same folder that prefixes
        /// dll_name64, so code working only through SlmRuntimeBase still gets this licence type's
        /// folder.
        /// </summary>
        internal override string DllDirectory { get => "DORDERIX\\"; }

        /// <summary>
        /// Lets code that holds only an SlmRuntimeBase reference tell which licence type this
        /// instance binds.
        /// </summary>
        internal override LicenseEnum SlmRuntimeType => LicenseEnum.DORDERIX;

        /// <summary>
        /// Each instance gets its own 16-element array, and nothing in this class reassigns the
        /// field afterwards.
        /// </summary>
        private byte[] _runtimeAPIPassword = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };



        /// <summary>
        /// EntryPoint "#1" binds by export ordinal rather than by name, so every number in these
        /// attributes must match the DLL's export table, while the C# method names are free to
        /// differ. Passing ST_INIT_PARAM by ref sends the struct's address, so changes the native
        /// side makes come back in initParam.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#1", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint slm_init64(ref ST_INIT_PARAM initParam);

        /// <summary>
        /// The native side writes a pointer into license_desc in the representation chosen by
        /// format; nothing in this class reads or releases that memory.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#2", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_find_license64(uint license_id, INFO_FORMAT_TYPE format, ref IntPtr license_desc);

        /// <summary>
        /// The native side writes the session handle into slm_handle, and that value becomes the
        /// first argument of many imports below. auth is an opaque pointer passed straight through;
        /// IntPtr.Zero sends a null pointer.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#3", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_login64(ref ST_LOGIN_PARAM license_param, INFO_FORMAT_TYPE param_format, ref uint slm_handle, IntPtr auth);

        /// <summary>
        /// Takes no session handle; the only output is the pointer written into access_token.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#4", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_get_cloud_token64(ref IntPtr access_token);

        /// <summary>
        /// Takes the handle by value, so the caller's copy of the handle is not changed by this
        /// call.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#5", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_logout64(uint slm_handle);

        [DllImport(dll_name64, EntryPoint = "#6", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_keep_alive64(uint slm_handle);

        [DllImport(dll_name64, EntryPoint = "#7", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_check_module64(uint slm_handle, uint module_id);

        /// <summary>
        /// len travels separately from the arrays, so the native side works on the count it is
        /// given, not on either array's Length.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#8", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_encrypt64(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] inbuffer, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] outbuffer, uint len);

        [DllImport(dll_name64, EntryPoint = "#9", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_decrypt64(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] inbuffer, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] outbuffer, uint len);

        /// <summary>
        /// The size written back into pmem_size can be used to allocate the readbuf passed to
        /// slm_user_data_read64, where offset and len pick the range read.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#10", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_user_data_getsize64(uint slm_handle, LIC_USER_DATA_TYPE type, ref uint pmem_size);

        [DllImport(dll_name64, EntryPoint = "#11", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_user_data_read64(uint slm_handle, LIC_USER_DATA_TYPE type, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] readbuf, uint offset, uint len);

        [DllImport(dll_name64, EntryPoint = "#12", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_user_data_write64(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] writebuf, uint offset, uint len);

        /// <summary>
        /// info_type selects what is queried and format selects how it comes back; result receives
        /// a native pointer rather than managed data.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#13", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_get_info64(uint slm_handle, INFO_TYPE info_type, INFO_FORMAT_TYPE format, ref IntPtr result);

        /// <summary>
        /// exfname marshals as a null-terminated ANSI string (LPStr). outsize gives the native side
        /// the capacity of poutbuf, and a count comes back through pretsize.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#14", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_execute_static64(uint slm_handle, [In][MarshalAs(UnmanagedType.LPStr)] string exfname, [In][MarshalAs(UnmanagedType.LPArray)] byte[] inbuf, uint insize, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] poutbuf, uint outsize, ref uint pretsize);

        /// <summary>
        /// Same shape as the static variant, except that the code arrives as exf_buffer with an
        /// explicit exf_size instead of a name.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#15", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_execute_dynamic64(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] exf_buffer, uint exf_size, [In][MarshalAs(UnmanagedType.LPArray)] byte[] inbuf, uint insize, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] poutbuf, uint outsize, ref uint pretsize);

        /// <summary>
        /// The mem_id written back here is the identifier that the free, read and write imports
        /// below take alongside the session handle.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#17", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_mem_alloc64(uint slm_handle, uint size, ref uint mem_id);

        [DllImport(dll_name64, EntryPoint = "#18", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_mem_free64(uint slm_handle, uint mem_id);

        [DllImport(dll_name64, EntryPoint = "#19", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_mem_read64(uint slm_handle, uint mem_id, uint offset, uint len, [In][MarshalAs(UnmanagedType.LPArray)] byte[] readbuff, ref uint readlen);

        /// <summary>
        /// Like the read import, this takes an explicit offset and len, and a count comes back
        /// through numberofbyteswritten.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#20", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_mem_write64(uint slm_handle, uint mem_id, uint offset, uint len, [In][MarshalAs(UnmanagedType.LPArray)] byte[] writebuff, ref uint numberofbyteswritten);

        /// <summary>
        /// One of the few imports that take no session handle; only the auth pointer is passed.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#21", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_is_debug64(IntPtr auth);

        /// <summary>
        /// buff_size states the capacity of device_cert, and return_size comes back with a count
        /// from the native side.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#22", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_get_device_cert64(uint slm_handle, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] device_cert, uint buff_size, ref uint return_size);

        /// <summary>
        /// verify_data_size and signature_buf_size are passed separately from the arrays;
        /// signature_size is written back by ref.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#23", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_sign_by_device64(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] verify_data, uint verify_data_size, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] signature, uint signature_buf_size, ref uint signature_size);

        /// <summary>
        /// rand is filled by the native side, and lock_time and pc_time both come back by ref.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#24", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_adjust_time_request64(uint slm_handle, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] rand, ref uint lock_time, ref uint pc_time);

        [DllImport(dll_name64, EntryPoint = "#25", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_led_control64(uint slm_handle, ref ST_LED_CONTROL led_ctrl);

        /// <summary>
        /// Needs neither a session handle nor any setup argument; both version numbers are written
        /// back by ref.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#26", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_get_version64(ref uint api_version, ref uint ss_version);

        [DllImport(dll_name64, EntryPoint = "#27", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_update64([In][MarshalAs(UnmanagedType.LPStr)] string d2c_pkg, ref IntPtr error_msg);

        /// <summary>
        /// Takes lock_sn as a byte array, whereas slm_d2c_update_inside64 takes a parameter of the
        /// same name as an LPStr string.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#28", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_update_ex64([In][MarshalAs(UnmanagedType.LPArray)] byte[] lock_sn, [In][MarshalAs(UnmanagedType.LPStr)] string d2c_pkg, ref IntPtr error_msg);

        /// <summary>
        /// Writes device_info back as a pointer, whereas slm_enum_license_id64 and
        /// slm_get_license_info64 take device_info as a string.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#29", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_enum_device64(ref IntPtr device_info);

        /// <summary>
        /// The only import here that returns void, so it yields no status code; it takes an IntPtr
        /// like the ones other imports write through their ref IntPtr parameters.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#30", CallingConvention = CallingConvention.StdCall)]
        public static extern void slm_free64(IntPtr buffer);

        [DllImport(dll_name64, EntryPoint = "#31", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_get_developer_id64([Out][MarshalAs(UnmanagedType.LPArray)] byte[] buffer);

        /// <summary>
        /// Returns the pointer itself rather than a status code. error_code has the same uint type
        /// as every other import's result, and the pointer is handed back unread, leaving any
        /// conversion to a string to the caller.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#32", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr slm_error_format64(uint error_code, uint language_id);

        /// <summary>
        /// Takes no arguments at all, so it acts on no particular session handle.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#33", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_cleanup64();

        /// <summary>
        /// Code and input go in with explicit sizes, output is filled up to outbuf_size, and a
        /// value is written back into the by-ref parameter named language_id.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#35", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_snippet_execute64(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] d2c_pkg, uint code_size, [In][MarshalAs(UnmanagedType.LPArray)] byte[] input, uint input_size, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] output, uint outbuf_size, ref uint language_id);

        /// <summary>
        /// Pairs with slm_pub_data_read64 in the same way the user-data size and read imports pair,
        /// but keyed by license_id as well as the handle.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#36", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_pub_data_getsize64(uint slm_handle, uint license_id, ref uint pmem_size);

        [DllImport(dll_name64, EntryPoint = "#37", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_pub_data_read64(uint slm_handle, uint license_id, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] readbuf, uint offset, uint len);

        [DllImport(dll_name64, EntryPoint = "#38", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_d2c_update_inside64([In][MarshalAs(UnmanagedType.LPStr)] string lock_sn, [In][MarshalAs(UnmanagedType.LPStr)] string inside_file);

        /// <summary>
        /// device_info is marshalled as a null-terminated ANSI string, and the result arrives as a
        /// pointer in license_ids.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#39", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_enum_license_id64([In][MarshalAs(UnmanagedType.LPStr)] string device_info, ref IntPtr license_ids);

        [DllImport(dll_name64, EntryPoint = "#40", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_get_license_info64([In][MarshalAs(UnmanagedType.LPStr)] string device_info, uint license_id, ref IntPtr license_info);

        /// <summary>
        /// signature is marked [In] only here, and the length produced comes back through
        /// signature_length, bounded by max_buf_size.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#41", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_license_sign64(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] sign_data, uint sign_length, [In][MarshalAs(UnmanagedType.LPArray)] byte[] signature, uint max_buf_size, ref uint signature_length);

        /// <summary>
        /// Needs no session handle; data and signature go in with explicit lengths, and a pointer
        /// comes back in sign_info.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#42", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_license_verify64([In][MarshalAs(UnmanagedType.LPArray)] byte[] sign_data, uint sign_length, [In][MarshalAs(UnmanagedType.LPArray)] byte[] signature, uint signature_length, ref IntPtr sign_info);

        /// <summary>
        /// cert_type selects which certificate is requested; cert_size is the buffer capacity and
        /// cert_len is written back.
        /// </summary>
        [DllImport(dll_name64, EntryPoint = "#43", CallingConvention = CallingConvention.StdCall)]
        public static extern uint slm_get_cert64(uint slm_handle, CERT_TYPE cert_type, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] cert, uint cert_size, ref uint cert_len);



        //调用dll
        #region 重写方法

        internal override uint slm_init(ref ST_INIT_PARAM initParam)
        {
            // Reached through virtual dispatch when the caller holds an SlmRuntimeBase reference.
            // Forwarding initParam by ref means native writes land in the caller's struct, not in
            // a copy local to this frame.
            return slm_init64(ref initParam);
        }

        internal override uint slm_find_license(uint license_id, INFO_FORMAT_TYPE format, ref IntPtr license_desc)
        {
            return slm_find_license64(license_id, format, ref license_desc);
        }

        internal override uint slm_login(ref ST_LOGIN_PARAM license_param, INFO_FORMAT_TYPE param_format, ref uint slm_handle, IntPtr auth)
        {
            // Forwarding slm_handle by ref is what lets the handle written by the native login
            // reach the caller's variable.
            return slm_login64(ref license_param, param_format, ref slm_handle, auth);
        }
        internal override uint slm_logout(uint slm_handle)
        {
            // Passes the handle by value, so the caller's variable is left as it was.
            return slm_logout64(slm_handle);
        }

        internal override uint slm_user_data_getsize(uint slm_handle, LIC_USER_DATA_TYPE type, ref uint pmem_size)
        {
            // The size returned here is what a caller can use to size the buffer passed to
            // slm_user_data_read.
            return slm_user_data_getsize64(slm_handle, type, ref pmem_size);
        }

        internal override uint slm_user_data_read(uint slm_handle, LIC_USER_DATA_TYPE type, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] readbuf, uint offset, uint len)
        {
            // The attributes on this parameter sit on a managed override; the marshalling is set
            // by the extern slm_user_data_read64 that receives the array.
            return slm_user_data_read64(slm_handle, type, readbuf, offset, len);
        }

        internal override uint slm_get_info(uint slm_handle, INFO_TYPE info_type, INFO_FORMAT_TYPE format, ref IntPtr result)
        {
            // Passes result by ref so the native pointer reaches the caller; this override does
            // not read or free it.
            return slm_get_info64(slm_handle, info_type, format, ref result);
        }

        internal override uint slm_enum_device(ref IntPtr device_info)
        {
            // Hands the caller the device pointer unchanged; conversion to the string form used by
            // slm_get_license_info is left to the caller.
            return slm_enum_device64(ref device_info);
        }
        internal override uint slm_cleanup()
        {
            // Forwards with no arguments and returns the native code unchanged.
            return slm_cleanup64();
        }

        internal override uint slm_get_license_info([In][MarshalAs(UnmanagedType.LPStr)] string device_info, uint license_id, ref IntPtr license_info)
        {
            // The LPStr attribute here does not marshal anything itself; the string is marshalled
            // when it is passed on to slm_get_license_info64.
            return slm_get_license_info64(device_info, license_id, ref license_info);
        }

        internal override void slm_free(IntPtr buffer)
        {
            // Returns nothing, so callers get no status code from this release path.
            slm_free64(buffer);
        }

        internal static uint slm_get_cloud_token(ref IntPtr access_token)
        {
            // Unlike the overrides above, this static wrapper is not reachable through an
            // SlmRuntimeBase reference.
            return slm_get_cloud_token64(ref access_token);
        }

        internal static uint slm_keep_alive(uint slm_handle)
        {
            // Forwards the handle by value and returns the native code as is.
            return slm_keep_alive64(slm_handle);
        }

        internal static uint slm_check_module(uint slm_handle, uint module_id)
        {
            return slm_check_module64(slm_handle, module_id);
        }

        internal static uint slm_encrypt(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] inbuffer, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] outbuffer, uint len)
        {
            // Keeps the same argument order as the import: handle, input, output, then len.
            return slm_encrypt64(slm_handle, inbuffer, outbuffer, len);
        }

        internal static uint slm_decrypt(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] inbuffer, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] outbuffer, uint len)
        {
            return slm_decrypt64(slm_handle, inbuffer, outbuffer, len);
        }

        internal static uint slm_user_data_write(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] writebuf, uint offset, uint len)
        {
            return slm_user_data_write64(slm_handle, writebuf, offset, len);
        }

        internal static uint slm_execute_static(uint slm_handle, [In][MarshalAs(UnmanagedType.LPStr)] string exfname, [In][MarshalAs(UnmanagedType.LPArray)] byte[] inbuf, uint insize, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] poutbuf, uint outsize, ref uint pretsize)
        {
            return slm_execute_static64(slm_handle, exfname, inbuf, insize, poutbuf, outsize, ref pretsize);
        }

        internal static uint slm_execute_dynamic(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] exf_buffer, uint exf_size, [In][MarshalAs(UnmanagedType.LPArray)] byte[] inbuf, uint insize, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] poutbuf, uint outsize, ref uint pretsize)
        {
            return slm_execute_dynamic64(slm_handle, exf_buffer, exf_size, inbuf, insize, poutbuf, outsize, ref pretsize);
        }

        internal static uint slm_mem_alloc(uint slm_handle, uint size, ref uint mem_id)
        {
            // The mem_id written back here is what slm_mem_free, slm_mem_read and slm_mem_write
            // expect.
            return slm_mem_alloc64(slm_handle, size, ref mem_id);
        }

        internal static uint slm_mem_free(uint slm_handle, uint mem_id)
        {
            return slm_mem_free64(slm_handle, mem_id);
        }

        internal static uint slm_mem_read(uint slm_handle, uint mem_id, uint offset, uint len, [In][MarshalAs(UnmanagedType.LPArray)] byte[] readbuff, ref uint readlen)
        {
            return slm_mem_read64(slm_handle, mem_id, offset, len, readbuff, ref readlen);
        }

        internal static uint slm_mem_write(uint slm_handle, uint mem_id, uint offset, uint len, [In][MarshalAs(UnmanagedType.LPArray)] byte[] readbuff, ref uint readlen)
        {
            // Its readbuff and readlen parameters are passed into the import's writebuff and
            // numberofbyteswritten positions.
            return slm_mem_write64(slm_handle, mem_id, offset, len, readbuff, ref readlen);
        }

        internal static uint slm_is_debug(IntPtr auth)
        {
            return slm_is_debug64(auth);
        }

        internal static uint slm_get_device_cert(uint slm_handle, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] device_cert, uint buff_size, ref uint return_size)
        {
            return slm_get_device_cert64(slm_handle, device_cert, buff_size, ref return_size);
        }

        internal static uint slm_sign_by_device(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] verify_data, uint verify_data_size, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] signature, uint signature_buf_size, ref uint signature_size)
        {
            return slm_sign_by_device64(slm_handle, verify_data, verify_data_size, signature, signature_buf_size, ref signature_size);
        }

        internal static uint slm_adjust_time_request(uint slm_handle, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] rand, ref uint lock_time, ref uint pc_time)
        {
            return slm_adjust_time_request64(slm_handle, rand, ref lock_time, ref pc_time);
        }

        internal static uint slm_led_control(uint slm_handle, ref ST_LED_CONTROL led_ctrl)
        {
            return slm_led_control64(slm_handle, ref led_ctrl);
        }

        internal static uint slm_get_version(ref uint api_version, ref uint ss_version)
        {
            // No handle is needed, so this can be called without any prior login.
            return slm_get_version64(ref api_version, ref ss_version);
        }

        internal static uint slm_update([In][MarshalAs(UnmanagedType.LPStr)] string d2c_pkg, ref IntPtr error_msg)
        {
            return slm_update64(d2c_pkg, ref error_msg);
        }

        internal static uint slm_update_ex([In][MarshalAs(UnmanagedType.LPArray)] byte[] lock_sn, [In][MarshalAs(UnmanagedType.LPStr)] string d2c_pkg, ref IntPtr error_msg)
        {
            return slm_update_ex64(lock_sn, d2c_pkg, ref error_msg);
        }

        internal static uint slm_get_developer_id([Out][MarshalAs(UnmanagedType.LPArray)] byte[] buffer)
        {
            return slm_get_developer_id64(buffer);
        }

        internal static IntPtr slm_error_format(uint error_code, uint language_id)
        {
            // Returns the native pointer unread; this class never converts it into a managed
            // string.
            return slm_error_format64(error_code, language_id);
        }

        internal static uint slm_snippet_execute(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] d2c_pkg, uint code_size, [In][MarshalAs(UnmanagedType.LPArray)] byte[] input, uint input_size, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] output, uint outbuf_size, ref uint language_id)
        {
            return slm_snippet_execute64(slm_handle, d2c_pkg, code_size, input, input_size, output, outbuf_size, ref language_id);
        }

        internal static uint slm_pub_data_getsize(uint slm_handle, uint license_id, ref uint pmem_size)
        {
            return slm_pub_data_getsize64(slm_handle, license_id, ref pmem_size);
        }

        internal static uint slm_pub_data_read(uint slm_handle, uint license_id, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] readbuf, uint offset, uint len)
        {
            return slm_pub_data_read64(slm_handle, license_id, readbuf, offset, len);
        }

        internal static uint slm_d2c_update_inside([In][MarshalAs(UnmanagedType.LPStr)] string lock_sn, [In][MarshalAs(UnmanagedType.LPStr)] string inside_file)
        {
            return slm_d2c_update_inside64(lock_sn, inside_file);
        }

        internal static uint slm_enum_license_id([In][MarshalAs(UnmanagedType.LPStr)] string device_info, ref IntPtr license_ids)
        {
            // device_info is passed through to be marshalled as an LPStr string, and the pointer
            // written into license_ids reaches the caller.
            return slm_enum_license_id64(device_info, ref license_ids);
        }

        internal static uint slm_license_sign(uint slm_handle, [In][MarshalAs(UnmanagedType.LPArray)] byte[] sign_data, uint sign_length, [In][MarshalAs(UnmanagedType.LPArray)] byte[] signature, uint max_buf_size, ref uint signature_length)
        {
            return slm_license_sign64(slm_handle, sign_data, sign_length, signature, max_buf_size, ref signature_length);
        }

        internal static uint slm_license_verify([In][MarshalAs(UnmanagedType.LPArray)] byte[] sign_data, uint sign_length, [In][MarshalAs(UnmanagedType.LPArray)] byte[] signature, uint signature_length, ref IntPtr sign_info)
        {
            return slm_license_verify64(sign_data, sign_length, signature, signature_length, ref sign_info);
        }

        internal static uint slm_get_cert(uint slm_handle, CERT_TYPE cert_type, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] cert, uint cert_size, ref uint cert_len)
        {
            // Like every wrapper in this region, this returns the native status unchanged and
            // throws nothing of its own; failures show up only in the returned code.
            return slm_get_cert64(slm_handle, cert_type, cert, cert_size, ref cert_len);
        }

        #endregion


    }
}
