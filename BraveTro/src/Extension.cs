/*
 * Loads a data frame from a managed FileStream through a native library, and also exposes the
 * library's XML settings load and save. For a load, the stream is wrapped in a BinaryReader held
 * in a static field, and the library gets a callback that pulls bytes from that reader as it needs
 * them. A zeroed native buffer the size of the frame struct is filled by the library, copied back
 * into a managed struct and freed. Because the reader is static, shared state, one load must
 * finish before another starts.
 */
using System;
using System.Runtime.InteropServices;

namespace BraveTro
{
    public class Extension
    {
        private const string DLL_NAME = "ObvoToS_API.dll";
        private static System.IO.BinaryReader m_BinReader = null;
        /// <summary>
        /// Held in a static field so the delegate stays reachable for as long as native code may
        /// call through its function pointer.
        /// </summary>
        private static unsafe CustomStreamReadImpl m_ReadImpl = FileStreamReadImpl;

       [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public unsafe delegate void CustomStreamReadImpl(byte* Dest, uint Len);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ObvoToS_Ext_CreateCustomStream(CustomStreamReadImpl Impl, int Len);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Ext_DestructCustomStream(IntPtr Instance);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Ext_LoadFromCustomStream(IntPtr DataFrame, IntPtr Stream, out int LoadLength, out float ColorDepthMin, out float ColorDepthMax);
        [DllImport(DLL_NAME, EntryPoint = "ObvoToS_Ext_LoadSettingFromXML", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool LoadSettingFromXML(string Filepath, ref SettingsStructType Setings);
        [DllImport(DLL_NAME, EntryPoint = "ObvoToS_Ext_SaveSettingToXML", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SaveSettingToXML(string Filepath, SettingsStructType Setings);

        unsafe private static void FileStreamReadImpl(byte* Dest, UInt32 Len)
        {
            // With no load in progress the callback writes nothing. Near the end of the stream,
            // ReadBytes can return fewer than Len bytes, and only those are copied.
            if (m_BinReader == null) return; byte[] Data = m_BinReader.ReadBytes((int)Len);
            System.Runtime.InteropServices.Marshal.Copy(Data, 0, (IntPtr)Dest, Data.Length);

        }
        unsafe static public bool LoadUnmanagedDataFrameUndefined_FileStream(System.IO.FileStream fs, out UnmanagedDataFrameUndefinedStruct DataFrame, out int Size, out float ColorDepthMin, out float ColorDepthMax, bool NeedCheckDataLength = true)
        {
            DataFrame = new UnmanagedDataFrameUndefinedStruct();
            Size = 0;
            ColorDepthMin = 0.0f;
            ColorDepthMax = 0.0f;
            try
            {
                m_BinReader = new System.IO.BinaryReader(fs);
                long Len = fs.Length;

                // The full file length is passed so the native side knows how many bytes it may
                // request through the callback.
                IntPtr Stream = ObvoToS_Ext_CreateCustomStream(m_ReadImpl, (int)Len);

                IntPtr dataframe = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(DataFrame));
                // Every byte of the buffer is zeroed, so any field the library leaves unwritten
                // reads back as zero.
                for (int i = 0; i < System.Runtime.InteropServices.Marshal.SizeOf(DataFrame); i++) System.Runtime.InteropServices.Marshal.WriteByte(dataframe + i, 0);
                ObvoToS_Ext_LoadFromCustomStream(dataframe, Stream, out Size, out ColorDepthMin, out ColorDepthMax);

                // The struct is copied out before the buffer is freed on the next line.
                DataFrame = (UnmanagedDataFrameUndefinedStruct)System.Runtime.InteropServices.Marshal.PtrToStructure(dataframe, typeof(UnmanagedDataFrameUndefinedStruct));
                System.Runtime.InteropServices.Marshal.FreeHGlobal(dataframe);

                // Clearing the reader turns any later callback into a no-op.
                m_BinReader = null;
                ObvoToS_Ext_DestructCustomStream(Stream);
                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Runs ObvoToS.LoadDll before the first use of any member of Extension.
        /// </summary>
        static Extension()
        {
            ObvoToS.LoadDll();
        }
    }
}
