using System;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;

namespace BraveTro
{
    /// <summary>
    /// Container for data package, undefined type
    /// </summary>
    public unsafe struct UnmanagedDataFrameUndefinedStruct
    {
        /// <summary>
        /// Package head
        /// </summary>
        public HeadPackStructType FrameInfo;
        /// <summary>
        /// Main data body
        /// </summary>
        public byte* Data;
        /// <summary>
        /// Create data copy, unmanaged
        /// </summary>
        /// <returns></returns>
        public UnmanagedDataFrameUndefinedStruct GetCopy()
        {
            // Makes a deep copy in newly allocated HGlobal memory. The caller owns it and must
            // release it with DestroyCopy.
            UnmanagedDataFrameUndefinedStruct Ret = new UnmanagedDataFrameUndefinedStruct();
            Ret.FrameInfo = (FrameInfo);
            // The body length is followed by the white image (1 byte per pixel) and then the RGB
            // image (3 bytes per pixel). At 1280 x 1024 each adds 1310720 or 3932160 bytes.
            int totalSize = (int)Utils.Get3DDataLen(FrameInfo.DataInfo);
            if (FrameInfo.HasAuxiliaryWhiteImage)
                totalSize += FrameInfo.DataInfo.XPixResolution * FrameInfo.DataInfo.YPixResolution;
            if (FrameInfo.HasAuxiliaryRGBImage)
                totalSize += 3 * FrameInfo.DataInfo.XPixResolution * FrameInfo.DataInfo.YPixResolution;
            // The total is kept as an int for AllocHGlobal, so a block larger than int.MaxValue
            // cannot be allocated here.
            Ret.Data = (byte*)(Marshal.AllocHGlobal(totalSize));
            Utils.CopyMemory((IntPtr)Ret.Data, (IntPtr)Data, (uint)totalSize);
            return (Ret);
        }
        /// <summary>
        /// Destroy current copy. Only unmanaged structure is able to call this method.
        /// </summary>
        /// <returns></returns>
        public bool DestroyCopy()
        {
            try
            {
                // Use this only on memory that came from AllocHGlobal, such as a GetCopy result.
                // Freeing a block owned by someone else corrupts that owner's memory.
                Marshal.FreeHGlobal((IntPtr)Data);
                return (true);
            }
            catch
            {
                return (false);
            }
        }
        /// <summary>
        /// Convert to unmanaged float 3D
        /// </summary>
        /// <returns></returns>
        public UnmanagedDataFrameFloat3DStruct ToUnmanagedFloat3D()
        {
            // These conversions only reinterpret the pointer without copying, so the result shares
            // Data and must not be freed on its own.
            if (FrameInfo.DataInfo.DataFormat != DataFormatType.FloatPointCloud)
                throw new IOException("Illegal data conversion, please check data format before call the conversion method. For unmanaged data, conversion between float & fix format is not supported.");
            UnmanagedDataFrameFloat3DStruct Ret = new UnmanagedDataFrameFloat3DStruct();
            Ret.FrameInfo = FrameInfo;
            Ret.Data = ((DataPointFloat3DStruct*)Data);
            GetAuxiliaryImagePtr(Ret.FrameInfo, (byte*)Ret.Data, out Ret.AuxiliaryWhite, out Ret.AuxiliaryRGB);
            return (Ret);
        }
        /// <summary>
        /// Convert to unmanaged fix 3D
        /// </summary>
        /// <returns></returns>
        public UnmanagedDataFrameFix3DStruct ToUnmanagedFix3D()
        {
            if (FrameInfo.DataInfo.DataFormat != DataFormatType.FixPointCloud)
                throw new IOException("Illegal data conversion, please check data format before call the conversion method. For unmanaged data, conversion between float & fix format is not supported.");
            UnmanagedDataFrameFix3DStruct Ret = new UnmanagedDataFrameFix3DStruct();
            Ret.FrameInfo = FrameInfo;
            Ret.Data = ((DataPointFix3DStruct*)Data);
            GetAuxiliaryImagePtr(Ret.FrameInfo, (byte*)Ret.Data, out Ret.AuxiliaryWhite, out Ret.AuxiliaryRGB);
            return (Ret);
        }
        /// <summary>
        /// Convert to unmanaged fix z map
        /// </summary>
        /// <returns></returns>
        public unsafe UnmanagedDataFrameFixZMapStruct ToUnmanagedFixZMap()
        {
            if (FrameInfo.DataInfo.DataFormat != DataFormatType.FixZMap)
                throw new IOException("Illegal data conversion, please check data format before call the conversion method. For unmanaged data, conversion between float & fix format is not supported.");
            UnmanagedDataFrameFixZMapStruct Ret = new UnmanagedDataFrameFixZMapStruct();
            Ret.FrameInfo = FrameInfo;
            Ret.Data = ((DataPointFixZMapStruct*)Data);
            GetAuxiliaryImagePtr(Ret.FrameInfo, (byte*)Ret.Data, out Ret.AuxiliaryWhite, out Ret.AuxiliaryRGB);
            return (Ret);
        }
        /// <summary>
        /// Convert to unmanaged fix z map simple
        /// </summary>
        /// <returns></returns>
        public unsafe UnmanagedDataFrameFixZMapSimpleStruct ToUnmanagedFixZMapSimple()
        {
            if (FrameInfo.DataInfo.DataFormat != DataFormatType.FixZMapSimple)
                throw new IOException("Illegal data conversion, please check data format before call the conversion method. For unmanaged data, conversion between float & fix format is not supported.");
            UnmanagedDataFrameFixZMapSimpleStruct Ret = new UnmanagedDataFrameFixZMapSimpleStruct();
            Ret.FrameInfo = FrameInfo;
            // Here Z and Data share the same address, because the Z map is the body of this
            // format.
            Ret.Data = Data;
            Ret.Z = (ushort*)Data;
            GetAuxiliaryImagePtr(Ret.FrameInfo, Ret.Data, out Ret.AuxiliaryWhite, out Ret.AuxiliaryRGB);
            return (Ret);
        }
        /// <summary>
        /// Convert to unmanaged 2D
        /// </summary>
        /// <returns></returns>
        public UnmanagedDataFrame2DStruct ToUnmanaged2D()
        {
            if (FrameInfo.DataInfo.DataFormat != DataFormatType.Image2D)
                throw new IOException("Illegal data conversion, please check data format before call the conversion method.");
            // The result shares the same block as this frame, and no copy is made.
            return (new UnmanagedDataFrame2DStruct
            {
                FrameInfo = FrameInfo,
                Data = Data
            });
        }
        /// <summary>
        /// Convert to managed 2D
        /// </summary>
        /// <returns></returns>
        public ManagedDataFrame2DStruct ToManaged2D()
        {
            if (FrameInfo.DataInfo.DataFormat != DataFormatType.Image2D)
                throw new IOException("Illegal data conversion, please check data format before call the conversion method.");
            ManagedDataFrame2DStruct ret = new ManagedDataFrame2DStruct();
            ret.FrameInfo = FrameInfo;
            // The managed array copies only the body length, so any trailing auxiliary images are
            // not included.
            ret.Data = new byte[Utils.Get3DDataLen(FrameInfo.DataInfo)];
            fixed(byte* ptr = ret.Data)
            {
                Utils.CopyMemory((IntPtr)ptr, (IntPtr)Data, Utils.Get3DDataLen(FrameInfo.DataInfo));
            }
            return (ret);
        }
        /// <summary>
        /// Copy a float point cloud into managed memory; a FixZMapSimple frame is turned into
        /// points through its managed copy.
        /// </summary>
        public ManagedDataFrameFloat3DStruct ToManagedFloat3D()
        {
            if (FrameInfo.DataInfo.DataFormat == DataFormatType.FixZMapSimple)
                return ToManagedFixZMapSimple().ToManagedFloat3D();
            UnmanagedDataFrameFloat3DStruct src = ToUnmanagedFloat3D();
            int count = FrameInfo.DataInfo.XPixResolution * FrameInfo.DataInfo.YPixResolution;
            ManagedDataFrameFloat3DStruct ret = new ManagedDataFrameFloat3DStruct();
            ret.FrameInfo = FrameInfo;
            ret.Data = new DataPointFloat3DStruct[count];
            ret.AuxiliaryWhite = src.AuxiliaryWhite != null ? new byte[count] : null;
            ret.AuxiliaryRGB = src.AuxiliaryRGB != null ? new byte[count * 3] : null;
            src.CopyToManagedFloat3D(ret);
            return (ret);
        }
        /// <summary>
        /// Copy a FixZMapSimple frame (Z map, then the auxiliary images) into managed memory.
        /// </summary>
        public ManagedDataFrameFixZMapSimpleStruct ToManagedFixZMapSimple()
        {
            UnmanagedDataFrameFixZMapSimpleStruct src = ToUnmanagedFixZMapSimple();
            int count = FrameInfo.DataInfo.XPixResolution * FrameInfo.DataInfo.YPixResolution;
            ManagedDataFrameFixZMapSimpleStruct ret = new ManagedDataFrameFixZMapSimpleStruct();
            ret.FrameInfo = FrameInfo;
            ret.Z = new ushort[count];
            ret.AuxiliaryWhite = src.AuxiliaryWhite != null ? new byte[count] : null;
            ret.AuxiliaryRGB = src.AuxiliaryRGB != null ? new byte[count * 3] : null;
            ret.Data = new byte[count * 2 + (ret.AuxiliaryWhite != null ? count : 0) + (ret.AuxiliaryRGB != null ? count * 3 : 0)];
            fixed (byte* p = ret.Data) Utils.CopyMemory((IntPtr)p, (IntPtr)Data, (uint)ret.Data.Length);
            fixed (ushort* p = ret.Z) Utils.CopyMemory((IntPtr)p, (IntPtr)Data, (uint)count * 2);
            if (ret.AuxiliaryWhite != null) fixed (byte* p = ret.AuxiliaryWhite) Utils.CopyMemory((IntPtr)p, (IntPtr)src.AuxiliaryWhite, (uint)count);
            if (ret.AuxiliaryRGB != null) fixed (byte* p = ret.AuxiliaryRGB) Utils.CopyMemory((IntPtr)p, (IntPtr)src.AuxiliaryRGB, (uint)count * 3);
            return (ret);
        }
        /// <summary>
        /// Save current data frame into a *.data file. It can be reloaded by this software in the future.
        /// Managed data will work as well, check ManagedDataFrameFloat3DStruct.SaveDataFrame.
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="ColorDepthMin">Top limit of depth, float scan only.</param>
        /// <param name="ColorDepthMax">Bottom limit of depth, float scan only.</param>
        /// <returns></returns>
        public unsafe bool SaveDataFrame(string FileName, float ColorDepthMin = 0.0f, float ColorDepthMax = 0.0f)
        {
            return (Utils.InternalSaveDataFrame(FrameInfo, (byte*)Data, FileName, ColorDepthMin, ColorDepthMax));
        }
        /// <summary>
        /// Save current data frame as text point cloud (*.xyz, *.csv... All widely compatible).
        /// Unmanaged data only.
        /// </summary> 
        /// <param name="FileName"></param>
        /// <returns></returns>
        public bool SaveTextPointCloud(string FileName)
        {
            // Each branch first converts to the typed view for the stored format and then lets
            // that type write the text point cloud.
            if(FrameInfo.DataInfo.DataFormat == DataFormatType.FixPointCloud)
            {
                return(ToUnmanagedFix3D().SaveTextPointCloud(FileName));
            }
            else if(FrameInfo.DataInfo.DataFormat == DataFormatType.FloatPointCloud)
            {
                return (ToUnmanagedFloat3D().SaveTextPointCloud(FileName));
            }
            else if(FrameInfo.DataInfo.DataFormat == DataFormatType.FixZMap)
            {
                return (ToUnmanagedFixZMap().SaveTextPointCloud(FileName));
            }
            else if(FrameInfo.DataInfo.DataFormat == DataFormatType.FixZMapSimple)
            {
                return (ToUnmanagedFixZMapSimple().SaveTextPointCloud(FileName));
            }    
            else
                throw new IOException("Cannot save 2D image to text point cloud.");
        }
        /// <summary>
        /// Load a *.data formated data frame from file. Please make sure you called Utils.LoadDotNetDLL before contining.
        /// Managed data will work as well, check ManagedDataFrameFloat3DStruct.SaveDataFrame.
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="FileName"></param>
        /// <param name="ColorDepthMin"></param>
        /// <param name="ColorDepthMax"></param>
        /// <returns></returns>
        public static bool LoadDataFrame(out UnmanagedDataFrameUndefinedStruct Data, string FileName, out float ColorDepthMin,
            out float ColorDepthMax)
        {
            return (Utils.LoadUnmanagedDataFrameUndefined(out Data, FileName, out ColorDepthMin, out ColorDepthMax));
        }
        /// <summary>
        /// Parse auxiliary data image pointer from data.
        /// </summary>
        /// <param name="frameInfo"></param>
        /// <param name="data"></param>
        /// <param name="auxiliaryWhite"></param>
        /// <param name="auxiliaryRGB"></param>
        private unsafe void GetAuxiliaryImagePtr(HeadPackStructType frameInfo, byte* data, out byte* auxiliaryWhite, out byte* auxiliaryRGB)
        {
            // Every format not listed before the else, FixZMapSimple included, is treated as 2
            // bytes (one ushort) per pixel.
            int baseOffset = 0, bodySize = 0;
            if (frameInfo.DataInfo.DataFormat == DataFormatType.FloatPointCloud)
                bodySize = sizeof(DataPointFloat3DStruct);
            else if (frameInfo.DataInfo.DataFormat == DataFormatType.FixPointCloud)
                bodySize = sizeof(DataPointFix3DStruct);
            else if (frameInfo.DataInfo.DataFormat == DataFormatType.FixZMap)
                bodySize = sizeof(DataPointFixZMapStruct);
            else
                bodySize = sizeof(ushort);
            // The body takes bodySize x width x height bytes. For example, a 2-byte Z map at 1280
            // x 1024 takes 2621440 bytes.
            int bodyOffset = bodySize * frameInfo.DataInfo.XPixResolution * frameInfo.DataInfo.YPixResolution;
            if (frameInfo.HasAuxiliaryWhiteImage)
            {
                // The layout is body, then the white image if present, then the RGB image if
                // present. Each image starts only after the ones before it.
                auxiliaryWhite = (byte*)(data + bodyOffset);
                // baseOffset stays 0 when there is no white image, so the RGB image then starts
                // directly after the body.
                baseOffset = frameInfo.DataInfo.XPixResolution * frameInfo.DataInfo.YPixResolution;
            }
            else
            {
                auxiliaryWhite = null;
            }
            if (frameInfo.HasAuxiliaryRGBImage)
                auxiliaryRGB = (byte*)(data + baseOffset + bodyOffset);
            else
                auxiliaryRGB = null;
        }
    }
}
