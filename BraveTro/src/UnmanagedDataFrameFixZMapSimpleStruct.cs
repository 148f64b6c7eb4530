using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Drawing.Imaging;

namespace BraveTro
{
    /// <summary>
    /// Data frame structure for non-managed fix z map calculation result. May not includes auxiliary info.
    /// </summary>
    public unsafe struct UnmanagedDataFrameFixZMapSimpleStruct
    {
        /// <summary>
        /// Package head, see definition for more detail
        /// </summary>
        public HeadPackStructType FrameInfo;
        /// <summary>
        /// Data body pointer
        /// </summary>
        public byte* Data;
        /// <summary>
        /// Z Map
        /// </summary>
        public ushort* Z;
        /// <summary>
        /// Auxiliary white img data
        /// </summary>
        public byte* AuxiliaryWhite;
        /// <summary>
        /// Auxiliary RGB img data.
        /// </summary>
        public byte* AuxiliaryRGB;
        /// <summary>
        /// A pixel is valid only when its mask value is 0, so both the empty value 0 and the
        /// saturated value 65535 count as invalid.
        /// </summary>
        public static bool IsValid(ushort point)
        {
            return (GetMaskValue((ushort)(point)) == 0);
        }
        /// <summary>
        /// Maps a raw Z sample to a mask code: 0 gives 2, ushort.MaxValue gives 4, and every other
        /// value gives 0.
        /// </summary>
        public static byte GetMaskValue(ushort point)
        {
            if (point == 0)
                return (2);
            else if (point == ushort.MaxValue)
                return (4);
            else
                return (0);
        }
        /// <summary>
        /// Retrun gray scale png bitamp.
        /// </summary>
        /// <returns></returns>
        public Bitmap GetGrayBitmap()
        {
            // A null byte pointer is passed on purpose: this frame holds only a Z map, so there is
            // no per-point gray channel to read.
            Bitmap ret = Utils.GetGrayBitmap((FrameInfo), (byte*)null);
            return (ret);
        }
        /// <summary>
        /// Return auxiliary Bitmap in png format. For grayscale, see GetGrayBitmap.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Bitmap GetAuxiliaryBitmap(Auxiliary2DType type)
        {
            if (type == Auxiliary2DType.Gray)
                return (GetGrayBitmap());
            // Any type other than Gray or W selects the RGB buffer, which is null when the frame
            // carries no RGB image.
            return (Utils.GetAuxiliaryBitmap(type == Auxiliary2DType.W ? AuxiliaryWhite : AuxiliaryRGB,
                 type, (int)FrameInfo.DataInfo.XPixResolution, (int)FrameInfo.DataInfo.YPixResolution));
        }
        /// <summary>
        /// Return color coded depth Bitmap in png format. Set the top and bottom limit for color operation
        /// </summary>
        /// <param name="Max">Top limit of depth</param>
        /// <param name="Min">Bottom limit of depth</param>
        /// <returns></returns>
        public Bitmap GetColorDepthBitmap(float Max, float Min)
        {
            Bitmap ret = Utils.GetColorDepthBitmap(FrameInfo, Z, AuxiliaryWhite, Max, Min);
            return (ret);
        }
        /// <summary>
        /// Return valid Mask Bitmap png format. Valid areas are marked with "true".
        /// </summary>
        /// <returns></returns>
        public Bitmap GetValidMaskBitmap()
        {
            Bitmap retImg = Utils.GetValidMaskBitmap(FrameInfo, Z, AuxiliaryWhite);
            return (retImg);
        }
        /// <summary>
        /// Save current data frame into a *.data file. It can be reloaded by this software in the future.
        /// Managed data will work as well, check ManagedDataFrameFloat3DStruct.SaveDataFrame.
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="ColorDepthMin">Top limit of depth, float scan only.</param>
        /// <param name="ColorDepthMax">Bottom limit of depth, float scan only.</param>
        /// <returns></returns>
        public bool SaveDataFrame(string FileName, float ColorDepthMin = 0.0f, float ColorDepthMax = 0.0f)
        {
            // Data is the start of the whole block, so the Z map and any auxiliary images that
            // follow it are saved together.
            return (Utils.InternalSaveDataFrame(FrameInfo, Data, FileName, ColorDepthMin, ColorDepthMax));
        }
        /// <summary>
        /// Save current data frame as text point cloud (*.xyz, *.csv... All widely compatible).
        /// Unmanaged data only.
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public bool SaveTextPointCloud(string FileName)
        {
            return (Process.SaveTextPointCloud(FrameInfo, Z, FileName));
        }
        /// <summary>
        /// Free unmanaged data memeory. Use only for unmanaged data.
        /// </summary>
        /// <returns></returns>
        public bool FreeHGlobalMemory()
        {
            // Only Data is freed. Z, AuxiliaryWhite and AuxiliaryRGB point inside that same block,
            // so they must not be freed separately and are dangling afterwards.
            try
            {
                Marshal.FreeHGlobal((IntPtr)(Data));
                return (true);
            }
            catch
            {
                return (false);
            }
        }
        /// <summary>
        /// Copy all data to some pre allocated managed memory.
        /// </summary>
        /// <param name="ManagedDataFrame">Pre allocated managed ptr for data</param>
        public void CopyToManagedFixZMapSimple(ManagedDataFrameFixZMapSimpleStruct ManagedDataFrame)
        {
            // The whole block, Z map plus auxiliary images, goes into the managed Data array,
            // which must hold at least GetDataLen(FrameInfo) bytes.
            fixed (byte* ptr = ManagedDataFrame.Data)
            {
                Utils.CopyMemory((IntPtr)ptr, (IntPtr)Data, Utils.GetDataLen(FrameInfo));
            }
            // Pixel count, for example 1280 x 1024 gives 1310720. The uint product wraps silently
            // only for resolutions far above any sensor size.
            uint TempLen = (uint)FrameInfo.DataInfo.XPixResolution * (uint)FrameInfo.DataInfo.YPixResolution; 
            fixed(ushort* ptr = ManagedDataFrame.Z)
            {
                // The Z map starts at offset 0 of Data with 2 bytes per pixel, so 1310720 pixels
                // copy 2621440 bytes.
                Utils.CopyMemory((IntPtr)ptr, (IntPtr)Data, TempLen*2);
            }
            // The auxiliary images are copied only when their pointers are set, and the managed
            // arrays must already be allocated to the sizes used here.
            if (AuxiliaryWhite != null)
            {
                fixed (byte* ptr = ManagedDataFrame.AuxiliaryWhite)
                {
                    Utils.CopyMemory((IntPtr)ptr, (IntPtr)AuxiliaryWhite, TempLen);
                }
            }
            if (AuxiliaryRGB != null)
            {
                fixed (byte* ptr = ManagedDataFrame.AuxiliaryRGB)
                {
                    // The RGB image has 3 bytes per pixel, for example 3932160 bytes at 1280 x
                    // 1024.
                    Utils.CopyMemory((IntPtr)ptr, (IntPtr)AuxiliaryRGB, TempLen * 3);
                } 
            }
        }
    }
}
