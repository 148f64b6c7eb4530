using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DALMELIO.UVC
{
    /// <summary>
    /// Lists the video input devices that Windows' system device enumerator reports, by friendly
    /// name, in the order that OpenCV's capture indices follow. Off Windows, or where the
    /// enumerator can't be created, the list is empty.
    /// </summary>
    public static class EnumDevices
    {
        private static readonly Guid SystemDeviceEnum = new Guid("62BE5D10-60EB-11d0-BD3B-00A0C911CE86");
        private static readonly Guid VideoInputDeviceCategory = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");

        public static IEnumerable<string> Devices
        {
            get
            {
                var names = new List<string>();
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    return names;
                IEnumMoniker monikers = null;
                try
                {
                    var type = Type.GetTypeFromCLSID(SystemDeviceEnum);
                    var devEnum = type == null ? null : Activator.CreateInstance(type) as ICreateDevEnum;
                    var category = VideoInputDeviceCategory;
                    // S_FALSE (1) with a null enumerator means the category is empty.
                    if (devEnum == null || devEnum.CreateClassEnumerator(ref category, out monikers, 0) != 0 || monikers == null)
                        return names;

                    var one = new IMoniker[1];
                    while (monikers.Next(1, one, IntPtr.Zero) == 0)
                    {
                        var bagId = typeof(IPropertyBag).GUID;
                        one[0].BindToStorage(null, null, ref bagId, out object bagObject);
                        if (bagObject is IPropertyBag bag && bag.Read("FriendlyName", out object name, IntPtr.Zero) == 0)
                            names.Add(name as string);
                        Marshal.ReleaseComObject(one[0]);
                    }
                }
                catch (Exception ex) when (ex is COMException || ex is NotSupportedException || ex is NotImplementedException || ex is TypeLoadException)
                {
                }
                finally
                {
                    if (monikers != null)
                        Marshal.ReleaseComObject(monikers);
                }
                return names;
            }
        }

        [ComImport, Guid("29840822-5B84-11D0-BD3B-00A0C911CE86"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ICreateDevEnum
        {
            [PreserveSig]
            int CreateClassEnumerator([In] ref Guid category, out IEnumMoniker enumMoniker, [In] int flags);
        }

        [ComImport, Guid("55272A00-42CB-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IPropertyBag
        {
            [PreserveSig]
            int Read([In, MarshalAs(UnmanagedType.LPWStr)] string propertyName, [Out, MarshalAs(UnmanagedType.Struct)] out object value, [In] IntPtr errorLog);

            [PreserveSig]
            int Write([In, MarshalAs(UnmanagedType.LPWStr)] string propertyName, [In, MarshalAs(UnmanagedType.Struct)] ref object value);
        }
    }
}
