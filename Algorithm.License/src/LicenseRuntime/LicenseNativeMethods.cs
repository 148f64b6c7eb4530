/*
 * Binds the exports of a native runtime library that ships as separate 32-bit and 64-bit builds,
 * and sends each call to the build that matches the running process. Each export is declared
 * twice, once per build folder, importing the same ordinal with the same signature. A matching
 * internal wrapper then checks Is64BitProcess and forwards its arguments unchanged. The wrappers
 * hand back the native uint status as is, without checking it or throwing, so callers own all
 * error handling. Handles come out through ref IntPtr or ref uint outputs and are later fed into
 * other calls; the only state the class keeps is the bitness flag.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using SenseShield;
using DALMELIO.Service.License.Identify;

namespace LicenseRuntime
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal and its public extern methods
    /// are reachable only inside this assembly. Calling the wrappers further down keeps callers
    /// free of the per-bitness choice.
    /// </summary>
    class LicenseNativeMethods
    {
        /// <summary>
        /// EntryPoint "#1" imports by ordinal, not by name, so the binding rests on export numbers.
        /// Both builds must keep the same ordinal for the same signature. P/Invoke loads a library
        /// only when one of its imports is first called, so a process that only uses the wrappers
        /// loads just one of the two DLLs.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#1", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint InitializeX86(ref ST_INIT_PARAM init_parameter);

        /// <summary>
        /// StdCall only has an effect on the 32-bit build. On x64 there is a single native calling
        /// convention and this setting is ignored.
        /// </summary>
        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#1", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint InitializeX64(ref ST_INIT_PARAM init_parameter);

        /// <summary>
        /// info_handle is passed by reference so the native side can write a pointer-sized value
        /// back. IntPtr is 4 bytes in the x86 path and 8 in the x64 path, so the same declaration
        /// shape fits both builds.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#2", CallingConvention = CallingConvention.StdCall)]
        public static extern uint QueryFormatX86(uint feature_code, INFO_FORMAT_TYPE format_type, ref IntPtr info_handle);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#2", CallingConvention = CallingConvention.StdCall)]
        public static extern uint QueryFormatX64(uint feature_code, INFO_FORMAT_TYPE format_type, ref IntPtr info_handle);

        /// <summary>
        /// The login struct is passed by reference, so its managed layout must match the native
        /// one, and any field the native side writes appears in the caller's copy. p_feature_handle
        /// receives a 32-bit value of the kind most later calls take as their first feature_handle
        /// argument. identity goes across as a raw pointer.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#3", CallingConvention = CallingConvention.StdCall)]
        public static extern uint LoginX86(ref ST_LOGIN_PARAM login_param, INFO_FORMAT_TYPE format, ref uint p_feature_handle, IntPtr identity);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#3", CallingConvention = CallingConvention.StdCall)]
        public static extern uint LoginX64(ref ST_LOGIN_PARAM login_param, INFO_FORMAT_TYPE format, ref uint p_feature_handle, IntPtr identity);

        /// <summary>
        /// Takes the handle by reference, so whatever the native side writes into it replaces the
        /// caller's variable once the call returns.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#4", CallingConvention = CallingConvention.StdCall)]
        public static extern uint CloseSessionX86(ref IntPtr info_handle);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#4", CallingConvention = CallingConvention.StdCall)]
        public static extern uint CloseSessionX64(ref IntPtr info_handle);

        /// <summary>
        /// SetOption and GetOption take their handle as a 32-bit uint by value, unlike the IntPtr
        /// info handles above. Nothing is written back, and the only result is the returned status.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#5", CallingConvention = CallingConvention.StdCall)]
        public static extern uint SetOptionX86(uint feature_handle);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#5", CallingConvention = CallingConvention.StdCall)]
        public static extern uint SetOptionX64(uint feature_handle);

        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#6", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetOptionX86(uint info_handle);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#6", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetOptionX64(uint info_handle);

        /// <summary>
        /// Both handles go in by value as 32-bit uints and nothing comes back through the
        /// parameters.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#7", CallingConvention = CallingConvention.StdCall)]
        public static extern uint SetFlagsX86(uint new_info_handle, uint old_info_handle);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#7", CallingConvention = CallingConvention.StdCall)]
        public static extern uint SetFlagsX64(uint new_info_handle, uint old_info_handle);

        /// <summary>
        /// LPArray marshals each byte[] as a pointer to its first element and sends no length, so
        /// buffer_size is the only size the native side sees. It should not exceed either array's
        /// length. [In, Out] on output_buffer makes native writes visible in the managed array
        /// after the call.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#8", CallingConvention = CallingConvention.StdCall)]
        public static extern uint EncryptBlockX86(uint info_handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input_buffer, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] output_buffer, uint buffer_size);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#8", CallingConvention = CallingConvention.StdCall)]
        public static extern uint EncryptBlockX64(uint info_handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input_buffer, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] output_buffer, uint buffer_size);

        /// <summary>
        /// Same shape as EncryptBlock: one input array, one in-out output array and a single shared
        /// size for both.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#9", CallingConvention = CallingConvention.StdCall)]
        public static extern uint DecryptBlockX86(uint info_handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input_buffer, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] output_buffer, uint buffer_size);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#9", CallingConvention = CallingConvention.StdCall)]
        public static extern uint DecryptBlockX64(uint info_handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input_buffer, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] output_buffer, uint buffer_size);

        /// <summary>
        /// The size comes back through p_data_size, not the return value. A caller can use it to
        /// allocate the array later passed to ReadUserData with the same data type.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#10", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetUserDataLengthX86(uint feature_handle, LIC_USER_DATA_TYPE data_type, ref uint p_data_size);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#10", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetUserDataLengthX64(uint feature_handle, LIC_USER_DATA_TYPE data_type, ref uint p_data_size);

        /// <summary>
        /// [Out] lets the native side fill the caller's array, which must already be allocated.
        /// buffer_size is the only length given and index is passed beside it as a separate 32-bit
        /// value.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#11", CallingConvention = CallingConvention.StdCall)]
        public static extern uint ReadUserDataX86(uint feature_handle, LIC_USER_DATA_TYPE data_type, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint buffer_size, uint index);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#11", CallingConvention = CallingConvention.StdCall)]
        public static extern uint ReadUserDataX64(uint feature_handle, LIC_USER_DATA_TYPE data_type, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint buffer_size, uint index);

        /// <summary>
        /// Unlike ReadUserData, this takes no LIC_USER_DATA_TYPE, only the bytes, their size and an
        /// index.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#12", CallingConvention = CallingConvention.StdCall)]
        public static extern uint WriteUserDataX86(uint feature_handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint buffer_size, uint index);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#12", CallingConvention = CallingConvention.StdCall)]
        public static extern uint WriteUserDataX64(uint feature_handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint buffer_size, uint index);

        /// <summary>
        /// Same shape as QueryFormat plus an INFO_TYPE selector. The result lands in info_handle as
        /// a raw pointer, which the garbage collector does not track or free.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#13", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetInfoX86(uint feature_code, INFO_TYPE info_type, INFO_FORMAT_TYPE format_type, ref IntPtr info_handle);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#13", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetInfoX64(uint feature_code, INFO_TYPE info_type, INFO_FORMAT_TYPE format_type, ref IntPtr info_handle);

        /// <summary>
        /// command is marshaled as a null-terminated ANSI string in the system code page, so
        /// characters outside that code page do not survive the trip. input and output have their
        /// own sizes, and returned_size is written back by the native side.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#14", CallingConvention = CallingConvention.StdCall)]
        public static extern uint ExecuteCommandX86(uint feature_handle, [In, MarshalAs(UnmanagedType.LPStr)] string command, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input, uint input_size, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint output_size, ref uint returned_size);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#14", CallingConvention = CallingConvention.StdCall)]
        public static extern uint ExecuteCommandX64(uint feature_handle, [In, MarshalAs(UnmanagedType.LPStr)] string command, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input, uint input_size, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint output_size, ref uint returned_size);

        /// <summary>
        /// Takes two separate input arrays, each with its own size, plus an output array and its
        /// size. returned_size is written back.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#15", CallingConvention = CallingConvention.StdCall)]
        public static extern uint ExecuteExtendedX86(uint feature_handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] first_input, uint first_input_size, [In, MarshalAs(UnmanagedType.LPArray)] byte[] second_input, uint second_input_size, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint output_size, ref uint returned_size);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#15", CallingConvention = CallingConvention.StdCall)]
        public static extern uint ExecuteExtendedX64(uint feature_handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] first_input, uint first_input_size, [In, MarshalAs(UnmanagedType.LPArray)] byte[] second_input, uint second_input_size, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint output_size, ref uint returned_size);

        /// <summary>
        /// value is passed by reference so the native side can write the counter for the given
        /// index into the caller's variable.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#17", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetCounterX86(uint feature_handle, uint index, ref uint value);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#17", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetCounterX64(uint feature_handle, uint index, ref uint value);

        /// <summary>
        /// Takes no output parameter; the returned status is the only result.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#18", CallingConvention = CallingConvention.StdCall)]
        public static extern uint CheckFlagX86(uint feature_handle, uint flag);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#18", CallingConvention = CallingConvention.StdCall)]
        public static extern uint CheckFlagX64(uint feature_handle, uint flag);

        /// <summary>
        /// data goes across as a bare pointer with no size argument, so nothing in this signature
        /// tells the native side the array's length. The three uint parameters are passed by value,
        /// and result is written back by reference.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#19", CallingConvention = CallingConvention.StdCall)]
        public static extern uint VerifySignatureX86(uint feature_handle, uint param1, uint param2, uint param3, [In, MarshalAs(UnmanagedType.LPArray)] byte[] data, ref uint result);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#19", CallingConvention = CallingConvention.StdCall)]
        public static extern uint VerifySignatureX64(uint feature_handle, uint param1, uint param2, uint param3, [In, MarshalAs(UnmanagedType.LPArray)] byte[] data, ref uint result);

        /// <summary>
        /// Same parameter shape as VerifySignature: three uint values, a bare data pointer with no
        /// length, and a ref result.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#20", CallingConvention = CallingConvention.StdCall)]
        public static extern uint CreateSignatureX86(uint feature_handle, uint param1, uint param2, uint param3, [In, MarshalAs(UnmanagedType.LPArray)] byte[] data, ref uint result);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#20", CallingConvention = CallingConvention.StdCall)]
        public static extern uint CreateSignatureX64(uint feature_handle, uint param1, uint param2, uint param3, [In, MarshalAs(UnmanagedType.LPArray)] byte[] data, ref uint result);

        /// <summary>
        /// Takes the pointer by value, unlike CloseSession and DisposeHandle. The caller's IntPtr
        /// variable is therefore left unchanged by the call.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#21", CallingConvention = CallingConvention.StdCall)]
        public static extern uint FreeBufferX86(IntPtr buffer);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#21", CallingConvention = CallingConvention.StdCall)]
        public static extern uint FreeBufferX64(IntPtr buffer);

        /// <summary>
        /// The buffer is [In, Out], so its contents go to the native side and whatever is written
        /// comes back. read_size is written back by reference.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#22", CallingConvention = CallingConvention.StdCall)]
        public static extern uint ReadBlockX86(uint feature_handle, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint buffer_size, ref uint read_size);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#22", CallingConvention = CallingConvention.StdCall)]
        public static extern uint ReadBlockX64(uint feature_handle, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint buffer_size, ref uint read_size);

        /// <summary>
        /// Input and output are separate arrays with separate sizes, and output_length is written
        /// back by reference.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#23", CallingConvention = CallingConvention.StdCall)]
        public static extern uint TransformBlockX86(uint feature_handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input, uint input_size, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint output_size, ref uint output_length);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#23", CallingConvention = CallingConvention.StdCall)]
        public static extern uint TransformBlockX64(uint feature_handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input, uint input_size, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint output_size, ref uint output_length);

        /// <summary>
        /// Both buffer_size and returned_size are by reference, so the native side can overwrite
        /// the size the caller passed in as well as report a second count.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#24", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetRandomBytesX86(uint feature_handle, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, ref uint buffer_size, ref uint returned_size);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#24", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetRandomBytesX64(uint feature_handle, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, ref uint buffer_size, ref uint returned_size);

        /// <summary>
        /// The LED control struct is passed by reference, so its layout must match the native
        /// definition.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#25", CallingConvention = CallingConvention.StdCall)]
        public static extern uint SetLedControlX86(uint feature_handle, ref ST_LED_CONTROL led_control);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#25", CallingConvention = CallingConvention.StdCall)]
        public static extern uint SetLedControlX64(uint feature_handle, ref ST_LED_CONTROL led_control);

        /// <summary>
        /// Takes no handle at all, only two uint outputs filled by reference.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#26", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetVersionX86(ref uint api_version, ref uint runtime_version);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#26", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetVersionX64(ref uint api_version, ref uint runtime_version);

        /// <summary>
        /// name is marshaled as a null-terminated ANSI string, and a null string is passed as a
        /// null pointer. handle receives a pointer-sized value.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#27", CallingConvention = CallingConvention.StdCall)]
        public static extern uint OpenByNameX86([In, MarshalAs(UnmanagedType.LPStr)] string name, ref IntPtr handle);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#27", CallingConvention = CallingConvention.StdCall)]
        public static extern uint OpenByNameX64([In, MarshalAs(UnmanagedType.LPStr)] string name, ref IntPtr handle);

        /// <summary>
        /// key goes across as a bare pointer with no size argument, followed by an ANSI string name
        /// and a by-reference handle.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#28", CallingConvention = CallingConvention.StdCall)]
        public static extern uint OpenWithKeyX86([In, MarshalAs(UnmanagedType.LPArray)] byte[] key, [In, MarshalAs(UnmanagedType.LPStr)] string name, ref IntPtr handle);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#28", CallingConvention = CallingConvention.StdCall)]
        public static extern uint OpenWithKeyX64([In, MarshalAs(UnmanagedType.LPArray)] byte[] key, [In, MarshalAs(UnmanagedType.LPStr)] string name, ref IntPtr handle);

        /// <summary>
        /// The handle is by reference, so the native side can overwrite the caller's variable
        /// during disposal.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#29", CallingConvention = CallingConvention.StdCall)]
        public static extern uint DisposeHandleX86(ref IntPtr handle);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#29", CallingConvention = CallingConvention.StdCall)]
        public static extern uint DisposeHandleX64(ref IntPtr handle);

        /// <summary>
        /// Declared void, so no status comes back from this export, and the wrapper below has
        /// nothing to return either.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#30", CallingConvention = CallingConvention.StdCall)]
        public static extern void DestroyContextX86(IntPtr context);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#30", CallingConvention = CallingConvention.StdCall)]
        public static extern void DestroyContextX64(IntPtr context);

        /// <summary>
        /// The serial array is passed with no size argument, so its capacity is not told to the
        /// native side.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#31", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetSerialNumberX86([Out, MarshalAs(UnmanagedType.LPArray)] byte[] serial);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#31", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetSerialNumberX64([Out, MarshalAs(UnmanagedType.LPArray)] byte[] serial);

        /// <summary>
        /// Returns the pointer directly instead of a status. type and size are passed by value.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#32", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr AllocateBufferX86(uint type, uint size);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#32", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr AllocateBufferX64(uint type, uint size);

        /// <summary>
        /// Reads a value from this library's own export, not the Windows last-error code. None of
        /// these DllImports set SetLastError, so Marshal.GetLastWin32Error is not filled by them.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#33", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetLastErrorX86();

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#33", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetLastErrorX64();

        /// <summary>
        /// key, input and output each travel with their own size argument, and output_length is
        /// written back by reference.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#35", CallingConvention = CallingConvention.StdCall)]
        public static extern uint DecryptWithKeyX86(uint feature_handle,[In, MarshalAs(UnmanagedType.LPArray)] byte[] key, uint key_size,[In, MarshalAs(UnmanagedType.LPArray)] byte[] input, uint input_size,[Out, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint output_size, ref uint output_length);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#35", CallingConvention = CallingConvention.StdCall)]
        public static extern uint DecryptWithKeyX64(uint feature_handle,[In, MarshalAs(UnmanagedType.LPArray)] byte[] key, uint key_size,[In, MarshalAs(UnmanagedType.LPArray)] byte[] input, uint input_size,[Out, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint output_size, ref uint output_length);

        /// <summary>
        /// Takes a uint handle and a type selector, and writes a count back by reference.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#36", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetSlotCountX86(uint handle, uint type, ref uint count);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#36", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetSlotCountX64(uint handle, uint type, ref uint count);

        /// <summary>
        /// index picks the entry, and buffer is filled through [Out] up to buffer_size. flags is
        /// passed by value.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#37", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetSlotInfoX86(uint handle, uint index, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint buffer_size, uint flags);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#37", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetSlotInfoX64(uint handle, uint index, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint buffer_size, uint flags);

        /// <summary>
        /// Both name and value are marshaled as null-terminated ANSI strings. There is no handle,
        /// so this call is not tied to any session.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#38", CallingConvention = CallingConvention.StdCall)]
        public static extern uint SetStringOptionX86([In, MarshalAs(UnmanagedType.LPStr)] string name, [In, MarshalAs(UnmanagedType.LPStr)] string value);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#38", CallingConvention = CallingConvention.StdCall)]
        public static extern uint SetStringOptionX64([In, MarshalAs(UnmanagedType.LPStr)] string name, [In, MarshalAs(UnmanagedType.LPStr)] string value);

        /// <summary>
        /// Same shape as OpenByName, but it binds a different ordinal.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#39", CallingConvention = CallingConvention.StdCall)]
        public static extern uint OpenNamedHandleX86([In, MarshalAs(UnmanagedType.LPStr)] string name, ref IntPtr handle);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#39", CallingConvention = CallingConvention.StdCall)]
        public static extern uint OpenNamedHandleX64([In, MarshalAs(UnmanagedType.LPStr)] string name, ref IntPtr handle);

        /// <summary>
        /// Same as OpenNamedHandle with an extra flags value passed before the by-reference handle.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#40", CallingConvention = CallingConvention.StdCall)]
        public static extern uint OpenNamedHandleWithFlagsX86([In, MarshalAs(UnmanagedType.LPStr)] string name, uint flags, ref IntPtr handle);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#40", CallingConvention = CallingConvention.StdCall)]
        public static extern uint OpenNamedHandleWithFlagsX64([In, MarshalAs(UnmanagedType.LPStr)] string name, uint flags, ref IntPtr handle);

        /// <summary>
        /// input and output each carry their own size, and output_length is written back by
        /// reference.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#41", CallingConvention = CallingConvention.StdCall)]
        public static extern uint EncryptWithKeyX86(uint handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input, uint input_size, [In, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint output_size, ref uint output_length);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#41", CallingConvention = CallingConvention.StdCall)]
        public static extern uint EncryptWithKeyX64(uint handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input, uint input_size, [In, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint output_size, ref uint output_length);

        /// <summary>
        /// Two byte arrays, each with its own size, go in, and a pointer-sized key handle comes
        /// back by reference.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#42", CallingConvention = CallingConvention.StdCall)]
        public static extern uint DeriveKeyX86([In, MarshalAs(UnmanagedType.LPArray)] byte[] first, uint first_size, [In, MarshalAs(UnmanagedType.LPArray)] byte[] second, uint second_size, ref IntPtr key_handle);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#42", CallingConvention = CallingConvention.StdCall)]
        public static extern uint DeriveKeyX64([In, MarshalAs(UnmanagedType.LPArray)] byte[] first, uint first_size, [In, MarshalAs(UnmanagedType.LPArray)] byte[] second, uint second_size, ref IntPtr key_handle);

        /// <summary>
        /// cert_type selects what is read, buffer is filled through [Out], and cert_size is written
        /// back by reference.
        /// </summary>
        [DllImport("x86/slm_runtime_dev.dll", EntryPoint = "#43", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetCertificateX86(uint handle, CERT_TYPE cert_type, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint buffer_size, ref uint cert_size);

        [DllImport("x64/slm_runtime_dev.dll", EntryPoint = "#43", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetCertificateX64(uint handle, CERT_TYPE cert_type, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint buffer_size, ref uint cert_size);
        
        /// <summary>
        /// IntPtr.Size is 8 only in a 64-bit process and 4 in a 32-bit one, even on a 64-bit OS.
        /// The field is set once when the class is first used, and every wrapper reads it to choose
        /// the matching import.
        /// </summary>
        static bool Is64BitProcess = IntPtr.Size == 8;

        /// <summary>
        /// Passes the struct on by reference, so fields the native side fills end up in the
        /// caller's initParameter.
        /// </summary>
        internal static uint Initialize(ref ST_INIT_PARAM initParameter)
        {
            // Loading the other build's DLL into this process would throw BadImageFormatException,
            // so this branch is what keeps each call on the library matching the process.
            if (Is64BitProcess)
            {
                return InitializeX64(ref initParameter);
            }
            return InitializeX86(ref initParameter);
        }

        /// <summary>
        /// The IntPtr written by the chosen import flows straight back through the caller's
        /// infoHandle variable.
        /// </summary>
        internal static uint QueryFormat(uint featureCode, INFO_FORMAT_TYPE formatType, ref IntPtr infoHandle)
        {
            if (Is64BitProcess)
            {
                return QueryFormatX64(featureCode, formatType, ref infoHandle);
            }
            return QueryFormatX86(featureCode, formatType, ref infoHandle);
        }

        /// <summary>
        /// featureHandle is threaded by reference through the chosen import, so the value written
        /// there becomes the caller's handle for later feature calls.
        /// </summary>
        internal static uint Login(ref ST_LOGIN_PARAM loginParam, INFO_FORMAT_TYPE format, ref uint featureHandle, IntPtr identity)
        {
            if (Is64BitProcess)
            {
                return LoginX64(ref loginParam, format, ref featureHandle, identity);
            }
            return LoginX86(ref loginParam, format, ref featureHandle, identity);
        }

        /// <summary>
        /// The by-reference handle is handed on unchanged, so any value the native side writes
        /// reaches the caller's variable.
        /// </summary>
        internal static uint CloseSession(ref IntPtr infoHandle)
        {
            if (Is64BitProcess)
            {
                return CloseSessionX64(ref infoHandle);
            }
            return CloseSessionX86(ref infoHandle);
        }

        internal static uint SetOption(uint featureHandle)
        {
            if (Is64BitProcess)
            {
                return SetOptionX64(featureHandle);
            }
            return SetOptionX86(featureHandle);
        }

        internal static uint GetOption(uint infoHandle)
        {
            if (Is64BitProcess)
            {
                return GetOptionX64(infoHandle);
            }
            return GetOptionX86(infoHandle);
        }

        internal static uint SetFlags(uint newInfoHandle, uint oldInfoHandle)
        {
            if (Is64BitProcess)
            {
                return SetFlagsX64(newInfoHandle, oldInfoHandle);
            }
            return SetFlagsX86(newInfoHandle, oldInfoHandle);
        }

        /// <summary>
        /// How the arrays cross into native code is decided by the attributes on EncryptBlockX86
        /// and EncryptBlockX64. The attributes on this managed wrapper do not change the
        /// marshaling, so changes belong on the extern declarations.
        /// </summary>
        internal static uint EncryptBlock(uint infoHandle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] inputBuffer, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] outputBuffer, uint bufferSize)
        {
            if (Is64BitProcess)
            {
                return EncryptBlockX64(infoHandle, inputBuffer, outputBuffer, bufferSize);
            }
            return EncryptBlockX86(infoHandle, inputBuffer, outputBuffer, bufferSize);
        }

        /// <summary>
        /// Forwards both arrays and the single shared size unchanged. The same size applies to
        /// input and output.
        /// </summary>
        internal static uint DecryptBlock(uint infoHandle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] inputBuffer, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] outputBuffer, uint bufferSize)
        {
            if (Is64BitProcess)
            {
                return DecryptBlockX64(infoHandle, inputBuffer, outputBuffer, bufferSize);
            }
            return DecryptBlockX86(infoHandle, inputBuffer, outputBuffer, bufferSize);
        }

        /// <summary>
        /// Forwards dataSize by reference so the length written natively reaches the caller.
        /// </summary>
        internal static uint GetUserDataLength(uint featureHandle, LIC_USER_DATA_TYPE dataType, ref uint dataSize)
        {
            if (Is64BitProcess)
            {
                return GetUserDataLengthX64(featureHandle, dataType, ref dataSize);
            }
            return GetUserDataLengthX86(featureHandle, dataType, ref dataSize);
        }

        /// <summary>
        /// The caller's array is passed through as the same object, so bytes the native side writes
        /// land in it directly.
        /// </summary>
        internal static uint ReadUserData(uint featureHandle, LIC_USER_DATA_TYPE dataType, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint bufferSize, uint index)
        {
            if (Is64BitProcess)
            {
                return ReadUserDataX64(featureHandle, dataType, buffer, bufferSize, index);
            }
            return ReadUserDataX86(featureHandle, dataType, buffer, bufferSize, index);
        }

        /// <summary>
        /// Forwards buffer, size and index unchanged. No data type is involved.
        /// </summary>
        internal static uint WriteUserData(uint featureHandle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint bufferSize, uint index)
        {
            if (Is64BitProcess)
            {
                return WriteUserDataX64(featureHandle, buffer, bufferSize, index);
            }
            return WriteUserDataX86(featureHandle, buffer, bufferSize, index);
        }

        internal static uint GetInfo(uint featureCode, INFO_TYPE infoType, INFO_FORMAT_TYPE formatType, ref IntPtr infoHandle)
        {
            if (Is64BitProcess)
            {
                return GetInfoX64(featureCode, infoType, formatType, ref infoHandle);
            }
            return GetInfoX86(featureCode, infoType, formatType, ref infoHandle);
        }

        /// <summary>
        /// command is a managed string here and is turned into ANSI only by the extern's LPStr
        /// attribute at the native boundary.
        /// </summary>
        internal static uint ExecuteCommand(uint featureHandle, [In, MarshalAs(UnmanagedType.LPStr)] string command, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input, uint inputSize, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint outputSize, ref uint returnedSize)
        {
            if (Is64BitProcess)
            {
                return ExecuteCommandX64(featureHandle, command, input, inputSize, output, outputSize, ref returnedSize);
            }
            return ExecuteCommandX86(featureHandle, command, input, inputSize, output, outputSize, ref returnedSize);
        }

        /// <summary>
        /// All seven arguments are forwarded in the same order. returnedSize is carried back by
        /// reference.
        /// </summary>
        internal static uint ExecuteExtended(uint featureHandle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] firstInput, uint firstInputSize, [In, MarshalAs(UnmanagedType.LPArray)] byte[] secondInput, uint secondInputSize, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint outputSize, ref uint returnedSize)
        {
            if (Is64BitProcess)
            {
                return ExecuteExtendedX64(featureHandle, firstInput, firstInputSize, secondInput, secondInputSize, output, outputSize, ref returnedSize);
            }
            return ExecuteExtendedX86(featureHandle, firstInput, firstInputSize, secondInput, secondInputSize, output, outputSize, ref returnedSize);
        }

        /// <summary>
        /// The counter value written natively reaches the caller through the forwarded by-reference
        /// value.
        /// </summary>
        internal static uint GetCounter(uint featureHandle, uint index, ref uint value)
        {
            if (Is64BitProcess)
            {
                return GetCounterX64(featureHandle, index, ref value);
            }
            return GetCounterX86(featureHandle, index, ref value);
        }

        internal static uint CheckFlag(uint featureHandle, uint flag)
        {
            if (Is64BitProcess)
            {
                return CheckFlagX64(featureHandle, flag);
            }
            return CheckFlagX86(featureHandle, flag);
        }

        /// <summary>
        /// data carries no length in either import, so the wrapper adds no size check of its own.
        /// </summary>
        internal static uint VerifySignature(uint featureHandle, uint param1, uint param2, uint param3, [In, MarshalAs(UnmanagedType.LPArray)] byte[] data, ref uint result)
        {
            if (Is64BitProcess)
            {
                return VerifySignatureX64(featureHandle, param1, param2, param3, data, ref result);
            }
            return VerifySignatureX86(featureHandle, param1, param2, param3, data, ref result);
        }

        internal static uint CreateSignature(uint featureHandle, uint param1, uint param2, uint param3, [In, MarshalAs(UnmanagedType.LPArray)] byte[] data, ref uint result)
        {
            if (Is64BitProcess)
            {
                return CreateSignatureX64(featureHandle, param1, param2, param3, data, ref result);
            }
            return CreateSignatureX86(featureHandle, param1, param2, param3, data, ref result);
        }

        /// <summary>
        /// The pointer is forwarded by value, so the caller's variable keeps its old value after
        /// the call.
        /// </summary>
        internal static uint FreeBuffer(IntPtr buffer)
        {
            if (Is64BitProcess)
            {
                return FreeBufferX64(buffer);
            }
            return FreeBufferX86(buffer);
        }

        internal static uint ReadBlock(uint featureHandle, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint bufferSize, ref uint readSize)
        {
            if (Is64BitProcess)
            {
                return ReadBlockX64(featureHandle, buffer, bufferSize, ref readSize);
            }
            return ReadBlockX86(featureHandle, buffer, bufferSize, ref readSize);
        }

        internal static uint TransformBlock(uint featureHandle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input, uint inputSize, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint outputSize, ref uint outputLength)
        {
            if (Is64BitProcess)
            {
                return TransformBlockX64(featureHandle, input, inputSize, output, outputSize, ref outputLength);
            }
            return TransformBlockX86(featureHandle, input, inputSize, output, outputSize, ref outputLength);
        }

        /// <summary>
        /// Both sizes are forwarded by reference, so either can differ from what the caller passed
        /// once this returns.
        /// </summary>
        internal static uint GetRandomBytes(uint featureHandle, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, ref uint bufferSize, ref uint returnedSize)
        {
            if (Is64BitProcess)
            {
                return GetRandomBytesX64(featureHandle, buffer, ref bufferSize, ref returnedSize);
            }
            return GetRandomBytesX86(featureHandle, buffer, ref bufferSize, ref returnedSize);
        }

        internal static uint SetLedControl(uint featureHandle, ref ST_LED_CONTROL ledControl)
        {
            if (Is64BitProcess)
            {
                return SetLedControlX64(featureHandle, ref ledControl);
            }
            return SetLedControlX86(featureHandle, ref ledControl);
        }

        /// <summary>
        /// Needs no handle, so it can be called without any of the handles the other wrappers take.
        /// </summary>
        internal static uint GetVersion(ref uint apiVersion, ref uint runtimeVersion)
        {
            if (Is64BitProcess)
            {
                return GetVersionX64(ref apiVersion, ref runtimeVersion);
            }
            return GetVersionX86(ref apiVersion, ref runtimeVersion);
        }

        /// <summary>
        /// Forwards the string and the by-reference handle; a handle written natively reaches the
        /// caller.
        /// </summary>
        internal static uint OpenByName([In, MarshalAs(UnmanagedType.LPStr)] string name, ref IntPtr handle)
        {
            if (Is64BitProcess)
            {
                return OpenByNameX64(name, ref handle);
            }
            return OpenByNameX86(name, ref handle);
        }

        /// <summary>
        /// Forwards key, name and handle in the same order as both imports.
        /// </summary>
        internal static uint OpenWithKey([In, MarshalAs(UnmanagedType.LPArray)] byte[] key, [In, MarshalAs(UnmanagedType.LPStr)] string name, ref IntPtr handle)
        {
            if (Is64BitProcess)
            {
                return OpenWithKeyX64(key, name, ref handle);
            }
            return OpenWithKeyX86(key, name, ref handle);
        }

        /// <summary>
        /// The by-reference handle lets the native side overwrite the caller's variable during
        /// disposal.
        /// </summary>
        internal static uint DisposeHandle(ref IntPtr handle)
        {
            if (Is64BitProcess)
            {
                return DisposeHandleX64(ref handle);
            }
            return DisposeHandleX86(ref handle);
        }

        /// <summary>
        /// Uses if and else, not early returns like the other wrappers, because both imports are
        /// void and there is no status to return.
        /// </summary>
        internal static void DestroyContext(IntPtr context)
        {
            if (Is64BitProcess)
            {
                DestroyContextX64(context);
            }
            else
            {
                DestroyContextX86(context);
            }
        }

        /// <summary>
        /// Forwards the caller's array as is, with no size argument.
        /// </summary>
        internal static uint GetSerialNumber([Out, MarshalAs(UnmanagedType.LPArray)] byte[] serial)
        {
            if (Is64BitProcess)
            {
                return GetSerialNumberX64(serial);
            }
            return GetSerialNumberX86(serial);
        }

        /// <summary>
        /// Returns the native pointer itself, not a status. The caller holds it as a raw IntPtr
        /// that the garbage collector does not track.
        /// </summary>
        internal static IntPtr AllocateBuffer(uint type, uint size)
        {
            if (Is64BitProcess)
            {
                return AllocateBufferX64(type, size);
            }
            return AllocateBufferX86(type, size);
        }

        /// <summary>
        /// Gives whichever build is loaded its own error value. It does not read the Windows
        /// last-error code.
        /// </summary>
        internal static uint GetLastError()
        {
            if (Is64BitProcess)
            {
                return GetLastErrorX64();
            }
            return GetLastErrorX86();
        }

        /// <summary>
        /// Forwards all eight arguments unchanged, and outputLength comes back by reference.
        /// </summary>
        internal static uint DecryptWithKey(uint featureHandle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] key, uint keySize, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input, uint inputSize, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint outputSize, ref uint outputLength)
        {
            if (Is64BitProcess)
            {
                return DecryptWithKeyX64(featureHandle, key, keySize, input, inputSize, output, outputSize, ref outputLength);
            }
            return DecryptWithKeyX86(featureHandle, key, keySize, input, inputSize, output, outputSize, ref outputLength);
        }

        /// <summary>
        /// The count written natively is returned through the forwarded by-reference count.
        /// </summary>
        internal static uint GetSlotCount(uint handle, uint type, ref uint count)
        {
            if (Is64BitProcess)
            {
                return GetSlotCountX64(handle, type, ref count);
            }
            return GetSlotCountX86(handle, type, ref count);
        }

        /// <summary>
        /// Forwards handle, index, buffer, size and flags in import order.
        /// </summary>
        internal static uint GetSlotInfo(uint handle, uint index, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint bufferSize, uint flags)
        {
            if (Is64BitProcess)
            {
                return GetSlotInfoX64(handle, index, buffer, bufferSize, flags);
            }
            return GetSlotInfoX86(handle, index, buffer, bufferSize, flags);
        }

        /// <summary>
        /// Both strings are forwarded as managed strings and converted to ANSI only at the extern
        /// boundary.
        /// </summary>
        internal static uint SetStringOption([In, MarshalAs(UnmanagedType.LPStr)] string name, [In, MarshalAs(UnmanagedType.LPStr)] string value)
        {
            if (Is64BitProcess)
            {
                return SetStringOptionX64(name, value);
            }
            return SetStringOptionX86(name, value);
        }

        /// <summary>
        /// Same forwarding pattern as OpenByName, but it targets a different ordinal.
        /// </summary>
        internal static uint OpenNamedHandle([In, MarshalAs(UnmanagedType.LPStr)] string name, ref IntPtr handle)
        {
            if (Is64BitProcess)
            {
                return OpenNamedHandleX64(name, ref handle);
            }
            return OpenNamedHandleX86(name, ref handle);
        }

        /// <summary>
        /// flags sits between name and handle in the same order as both imports.
        /// </summary>
        internal static uint OpenNamedHandleWithFlags([In, MarshalAs(UnmanagedType.LPStr)] string name, uint flags, ref IntPtr handle)
        {
            if (Is64BitProcess)
            {
                return OpenNamedHandleWithFlagsX64(name, flags, ref handle);
            }
            return OpenNamedHandleWithFlagsX86(name, flags, ref handle);
        }

        /// <summary>
        /// Forwards input and output arrays with their sizes, and outputLength comes back by
        /// reference.
        /// </summary>
        internal static uint EncryptWithKey(uint handle, [In, MarshalAs(UnmanagedType.LPArray)] byte[] input, uint inputSize, [In, MarshalAs(UnmanagedType.LPArray)] byte[] output, uint outputSize, ref uint outputLength)
        {
            if (Is64BitProcess)
            {
                return EncryptWithKeyX64(handle, input, inputSize, output, outputSize, ref outputLength);
            }
            return EncryptWithKeyX86(handle, input, inputSize, output, outputSize, ref outputLength);
        }

        /// <summary>
        /// The key handle written natively reaches the caller through the forwarded by-reference
        /// keyHandle.
        /// </summary>
        internal static uint DeriveKey([In, MarshalAs(UnmanagedType.LPArray)] byte[] first, uint firstSize, [In, MarshalAs(UnmanagedType.LPArray)] byte[] second, uint secondSize, ref IntPtr keyHandle)
        {
            if (Is64BitProcess)
            {
                return DeriveKeyX64(first, firstSize, second, secondSize, ref keyHandle);
            }
            return DeriveKeyX86(first, firstSize, second, secondSize, ref keyHandle);
        }

        /// <summary>
        /// Forwards the certificate type, buffer and size. certSize returns by reference, and the
        /// status is passed back unchecked.
        /// </summary>
        internal static uint GetCertificate(uint handle, CERT_TYPE certType, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint bufferSize, ref uint certSize)
        {
            if (Is64BitProcess)
            {
                return GetCertificateX64(handle, certType, buffer, bufferSize, ref certSize);
            }
            return GetCertificateX86(handle, certType, buffer, bufferSize, ref certSize);
        }
    }
}
