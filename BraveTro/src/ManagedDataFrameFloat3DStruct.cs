using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.IO;

namespace BraveTro
{
    /// <summary>
    /// Managed standard data struct
    /// </summary>
    public struct ManagedDataFrameFloat3DStruct
    {
        /// <summary>
        /// Package head, see definition for more detail
        /// </summary>
        public HeadPackStructType FrameInfo;
        /// <summary>
        /// Data body pointer
        /// </summary>
        public DataPointFloat3DStruct[] Data;
        /// <summary>
        /// Auxiliary white img data
        /// </summary>
        public byte[] AuxiliaryWhite;
        /// <summary>
        /// Auxiliary RGB img data.
        /// </summary>
        public byte[] AuxiliaryRGB;
        /// <summary>
        /// Convert to managed fix 3D
        /// </summary>
        /// <returns></returns>
        public ManagedDataFrameFix3DStruct ToManagedFix3D()
        {
            // Converts float coordinates to 16-bit fixed steps using the frame's
            // PointScaleSetting. Each step is (value - origin) / increment.
            ManagedDataFrameFix3DStruct ret = new ManagedDataFrameFix3DStruct();
            if (Data == null)
                throw new IOException("Illegal data conversion, souce data is null.");
            ret.FrameInfo = (FrameInfo);
            uint TempLen = (uint)FrameInfo.DataInfo.XPixResolution * (uint)FrameInfo.DataInfo.YPixResolution;
            ret.Data = (new DataPointFix3DStruct[TempLen]);
            if (AuxiliaryWhite != null)
            {
                ret.AuxiliaryWhite = new byte[AuxiliaryWhite.Length];
                AuxiliaryWhite.CopyTo(ret.AuxiliaryWhite, 0);
            }
            else
            {
                ret.AuxiliaryWhite = null;
            }
            if (AuxiliaryRGB != null)
            {
                ret.AuxiliaryRGB = new byte[AuxiliaryRGB.Length];
                AuxiliaryRGB.CopyTo(ret.AuxiliaryRGB, 0);
            }
            else
            {
                ret.AuxiliaryRGB = null;
            }
            // Only the format tag is changed. The scale settings are copied as they are, so the
            // fixed values can be turned back into the same coordinates.
            ret.FrameInfo.DataInfo.DataFormat = DataFormatType.FixPointCloud;
            // The settings are captured in one immutable object so that every parallel iteration
            // reads the same values.
            var s = new
            {
                SourcePtr = (Data),
                TargetPtr = (ret.Data),
                X0Pos = (FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos),
                XIncrement=(FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement),
                Y0Pos=(FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos),
                YIncrement=(FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement),
                Z0Pos=(FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos),
                ZIncrement=(FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement)
            };
            // This is the largest coordinate a ushort step can represent. For example, an origin
            // of -10 with an increment of 0.001 gives about 55.535.
            float XMax = s.X0Pos + s.XIncrement * ushort.MaxValue;
            float YMax = s.Y0Pos + s.YIncrement * ushort.MaxValue;
            float ZMax = s.Z0Pos + s.ZIncrement * ushort.MaxValue;
            // Each index writes only its own target element, so the iterations do not depend on
            // one another.
            Parallel.For(0, TempLen, (Idx) =>
            {
                s.TargetPtr[Idx].Gray = (s.SourcePtr[Idx].Gray);
                s.TargetPtr[Idx].Mask = (s.SourcePtr[Idx].Mask);
                // Values at or below the origin clamp to 0, and values at or above the maximum
                // clamp to 65535, with mask bit 4 set in both cases.
                if (s.SourcePtr[Idx].X <= s.X0Pos)
                {
                    s.TargetPtr[Idx].Mask |= 4;
                    s.TargetPtr[Idx].X = (0);
                }
                else if (s.SourcePtr[Idx].X >= XMax)
                {
                    s.TargetPtr[Idx].Mask |= 4;
                    s.TargetPtr[Idx].X = (ushort.MaxValue);
                }
                else
                {
                    // The source mask is copied before the axes are checked, and an in-range axis
                    // keeps any bit 4 set by another axis.
                    s.TargetPtr[Idx].Mask |= (s.SourcePtr[Idx].Mask);
                    // The cast truncates toward zero, so the value is rounded down to the step
                    // below.
                    s.TargetPtr[Idx].X = (ushort)((s.SourcePtr[Idx].X - s.X0Pos) / (s.XIncrement));
                }
                if (s.SourcePtr[Idx].Y <= s.Y0Pos)
                {
                    s.TargetPtr[Idx].Mask |= 4;
                    s.TargetPtr[Idx].Y = (0);
                }
                else if (s.SourcePtr[Idx].Y >= YMax)
                {
                    s.TargetPtr[Idx].Mask |= 4;
                    s.TargetPtr[Idx].Y = (ushort.MaxValue);
                }
                else
                {
                    s.TargetPtr[Idx].Mask |= (s.SourcePtr[Idx].Mask);
                    s.TargetPtr[Idx].Y = (ushort)((s.SourcePtr[Idx].Y - s.Y0Pos) / (s.YIncrement));
                }
                if (s.SourcePtr[Idx].Z <= s.Z0Pos)
                {
                    s.TargetPtr[Idx].Mask |= 4;
                    s.TargetPtr[Idx].Z = (0);
                }
                else if (s.SourcePtr[Idx].Z >= ZMax)
                {
                    s.TargetPtr[Idx].Mask |= 4;
                    s.TargetPtr[Idx].Z = (ushort.MaxValue);
                }
                else
                {
                    s.TargetPtr[Idx].Mask |= (s.SourcePtr[Idx].Mask);
                    s.TargetPtr[Idx].Z = (ushort)((s.SourcePtr[Idx].Z - s.Z0Pos) / (s.ZIncrement));
                }
            });
            return (ret);
        }
        /// <summary>
        /// Convert to unmanaged float 3D. *** REMIND: REMEMBER to call the FreeHGlobalMemory method before exit application. ***
        /// </summary>
        /// <returns></returns>
        public unsafe UnmanagedDataFrameFloat3DStruct ToUnmanagedFloat3D()
        {
            if (Data == null)
                throw new IOException("Illegal data conversion, souce data is null.");
            if (DataFormatType.FloatPointCloud != FrameInfo.DataInfo.DataFormat)
                throw new IOException("Illegal data conversion, DataFormat error.");
            UnmanagedDataFrameFloat3DStruct ret = new UnmanagedDataFrameFloat3DStruct();
            ret.FrameInfo = (FrameInfo);
            uint TempLen = Utils.Get3DDataLen(FrameInfo.DataInfo);
            uint TotalLen = Utils.GetDataLen(FrameInfo);
            // One block holds the body and both auxiliary images. The caller must call
            // FreeHGlobalMemory on the result.
            ret.Data = (DataPointFloat3DStruct*)(Marshal.AllocHGlobal((int)TotalLen));
            fixed(DataPointFloat3DStruct* ptr = Data)
            {
                Utils.CopyMemory((IntPtr)ret.Data, (IntPtr)ptr, TempLen);
            }
            int TempPixLen = FrameInfo.DataInfo.XPixResolution * FrameInfo.DataInfo.YPixResolution;
            if (AuxiliaryWhite != null)
            {
                // The white image follows the body, and the RGB image follows the white image when
                // one exists, matching the unmanaged layout.
                ret.AuxiliaryWhite = (byte*)ret.Data + TempLen;
                fixed (byte* ptr = AuxiliaryWhite)
                {
                    // The managed arrays must be at least width x height bytes for white and 3
                    // times that for RGB, or the copy reads past them.
                    Utils.CopyMemory((IntPtr)ret.AuxiliaryWhite, (IntPtr)ptr, (uint)TempPixLen);
                }
            }
            else
            {
                ret.AuxiliaryWhite = null;
            }
            if (AuxiliaryRGB != null)
            {
                ret.AuxiliaryRGB = ret.AuxiliaryWhite!=null?(byte*)ret.Data + TempLen + TempPixLen : (byte*)ret.Data + TempLen;
                fixed (byte* ptr = AuxiliaryRGB)
                {
                    Utils.CopyMemory((IntPtr)ret.AuxiliaryRGB, (IntPtr)ptr, (uint)(TempPixLen * 3));
                }
            }
            else
            {
                ret.AuxiliaryRGB = null;
            }
            return (ret);
        }
        /// <summary>
        /// Get point-cloud grayscale bitmap in bmp format.
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap GetGrayBitmap()
        {
            return (Utils.GetGrayBitmap(FrameInfo, Data));
        }
        /// <summary>
        /// Return auxiliary Bitmap in png format. For grayscale, see GetGrayBitmap.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public System.Drawing.Bitmap GetAuxiliaryBitmap(Auxiliary2DType type)
        {
            if (type == Auxiliary2DType.Gray)
                return (GetGrayBitmap());
            return(Utils.GetAuxiliaryBitmap(type == Auxiliary2DType.W ? AuxiliaryWhite : AuxiliaryRGB,
                 type, (int)FrameInfo.DataInfo.XPixResolution, (int)FrameInfo.DataInfo.YPixResolution));
        }
        /// <summary>
        /// Return color coded depth Bitmap. Set the top and bottom limit for color operation
        /// </summary>
        /// <param name="Max">Top limit of depth</param>
        /// <param name="Min">Bottom limit of depth</param>
        /// <returns></returns>
        public System.Drawing.Bitmap GetColorDepthBitmap(float Max, float Min)
        {
            return (Utils.GetColorDepthBitmap(FrameInfo, Data, Max, Min));
        }
        /// <summary>
        /// Get the valid mask map (NOT HDR MASK). The valid pixels
        /// are marked with white color.
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap GetValidMaskBitmap()
        {
            return (Utils.GetValidMaskBitmap(FrameInfo, Data));
        }
        /// <summary>
        /// Get the HDR mask map. Overlappping invalid pixels are marked with white color.
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap GetHDRMaskBitmap()
        {
            return (Utils.GetHDRMaskBitmap(FrameInfo, Data));
        }
        /// <summary>
        /// Save current data frame into a *.data file. It can be reloaded by this software in the future.
        /// Unmanaged data will work as well, check UnmanagedDataFrameFloat3DStruct.SaveDataFrame.
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="ColorDepthMin">Top limit of depth, float scan only.</param>
        /// <param name="ColorDepthMax">Bottom limit of depth, float scan only.</param>
        /// <returns></returns>
        public unsafe bool SaveDataFrame(string FileName, float ColorDepthMin = 0.0f, float ColorDepthMax = 0.0f)
        {
            // A temporary unmanaged copy is made because the save routine takes a raw byte
            // pointer, and it is freed right after saving.
            UnmanagedDataFrameFloat3DStruct a = ToUnmanagedFloat3D();
            bool ret = Utils.InternalSaveDataFrame(a.FrameInfo, (byte*)a.Data, FileName, ColorDepthMin, ColorDepthMax);
            a.FreeHGlobalMemory();
            return (ret);
        }
        /// <summary>
        /// Save current data frame as text point cloud (*.xyz, *.csv... All widely compatible).
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public unsafe bool SaveTextPointCloud(string FileName)
        {
            return (Process.SaveTextPointCloud(FrameInfo, Data, FileName));
        }
    }
}
