/*
 * Holds captured sensor frames in managed arrays and turns them into other forms: metric float
 * point clouds, one unmanaged memory block for saving, preview bitmaps and text point clouds.
 * Three 3D frame kinds differ in how points are stored. The full fixed-point cloud stores X, Y and
 * Z per point. The Z map stores only Z, with X and Y rebuilt from the sensor grid. The simple Z
 * map packs raw 16-bit depths in a byte buffer. Each save copies the frame into one HGlobal block
 * (point data, then optional white bytes, then optional RGB bytes), hands it to
 * Utils.InternalSaveDataFrame and frees it. A 2D frame and a 32-word debug record complete the
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading.Tasks;


namespace BraveTro
{
    /// <summary>
    /// A managed 3D frame whose points carry integer X, Y and Z that are scaled to real units with
    /// the offset and increment values in FrameInfo.PostProcessSettings.PointScaleSetting.
    /// </summary>
    public struct ManagedDataFrameFix3DStruct
    {
        /// <summary>
        /// Header for the frame. DataInfo gives the XPixResolution by YPixResolution grid and the
        /// DataFormat tag, which the conversions check and rewrite.
        /// </summary>
        public HeadPackStructType FrameInfo;
        /// <summary>
        /// Row-major grid of points: pixel (x, row) sits at index x + row * XPixResolution, so the
        /// length must be at least XPixResolution * YPixResolution.
        /// </summary>
        public DataPointFix3DStruct[] Data;
        /// <summary>
        /// Optional white image, one byte per pixel. Null means the frame has none.
        /// </summary>
        public byte[] AuxiliaryWhite;
        /// <summary>
        /// Optional RGB image, three bytes per pixel. Null means the frame has none.
        /// </summary>
        public byte[] AuxiliaryRGB;

        //浮点化
        public ManagedDataFrameFloat3DStruct ToManagedFloat3D()
        {
            // Builds a new frame with float coordinates. The header and both auxiliary images are
            // copied into new arrays, so the result shares no arrays with this frame.
            ManagedDataFrameFloat3DStruct managedFrame = new ManagedDataFrameFloat3DStruct();

            // Without source points there is nothing to scale, so the conversion fails with an
            // IOException instead of a null reference error deep inside the parallel loop.
            if (this.Data == null)
            {
                throw new System.IO.IOException("Illegal data conversion, souce data is null.");
            }

            //以下代码非常重要！切勿修改
            managedFrame.FrameInfo = this.FrameInfo;
            // Point count comes from the header, not from Data.Length. With a 640 x 480 header,
            // 307200 output points are made and Data must hold at least that many.
            UInt32 pointsCount = (UInt32)this.FrameInfo.DataInfo.XPixResolution * (UInt32)this.FrameInfo.DataInfo.YPixResolution;
            managedFrame.Data = new DataPointFloat3DStruct[pointsCount];     //分配内存
            // The auxiliary arrays are cloned with their own lengths, not resized to the point
            // count.
            if (this.AuxiliaryWhite != null)
            {
                managedFrame.AuxiliaryWhite = new byte[this.AuxiliaryWhite.Length];
                this.AuxiliaryWhite.CopyTo(managedFrame.AuxiliaryWhite, 0);
            }
            else
            {
                managedFrame.AuxiliaryWhite = null;
            }
            if (this.AuxiliaryRGB != null)
            {
                managedFrame.AuxiliaryRGB = new byte[this.AuxiliaryRGB.Length];
                this.AuxiliaryRGB.CopyTo(managedFrame.AuxiliaryRGB, 0);
            }
            else
            {
                managedFrame.AuxiliaryRGB = null;
            }

            //头部信息必须修改数据格式为BaseDataFormatType
            managedFrame.FrameInfo.DataInfo.DataFormat = DataFormatType.FloatPointCloud;

            // The format tag on the copy has just been set to FloatPointCloud, so later code
            // treats the result as a float cloud while this frame keeps its fixed-point tag.
            DataPointFix3DStruct[] srcPtr = this.Data;
            DataPointFloat3DStruct[] desPtr = managedFrame.Data;

            // Each axis has its own origin and step, read once before the loop so every worker
            // uses the same values.
            float X0Pos, XIncrement, Y0Pos, YIncrement, Z0Pos, ZIncrement;
            X0Pos = this.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
            XIncrement = this.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement;
            Y0Pos = this.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
            YIncrement = this.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement;
            Z0Pos = this.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
            ZIncrement = this.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

            //为了提升速度，此处使用并行处理
            Parallel.For(0, pointsCount, (Idx) =>
            {
                // Each index is written by one iteration only, so the parallel workers never touch
                // the same element. Gray and Mask pass through unchanged.
                desPtr[Idx].Gray = srcPtr[Idx].Gray;
                desPtr[Idx].Mask = srcPtr[Idx].Mask;
                // Linear scaling per axis. For example, X0Pos = -10, XIncrement = 0.01 and a raw X
                // of 1500 give -10 + 1500 * 0.01 = 5.0.
                desPtr[Idx].X = X0Pos + srcPtr[Idx].X * XIncrement;
                desPtr[Idx].Y = Y0Pos + srcPtr[Idx].Y * YIncrement;
                desPtr[Idx].Z = Z0Pos + srcPtr[Idx].Z * ZIncrement;
            });

            return managedFrame;
        }

        //非托管
        unsafe public UnmanagedDataFrameFix3DStruct ToUnmanagedFix3D()
        {
            // Same null guard as the float conversion. The format check below also refuses a frame
            // whose header is not tagged FixPointCloud.
            if (this.Data == null)
            {
                throw new System.IO.IOException("Illegal data conversion, souce data is null.");
            }
            if (DataFormatType.FixPointCloud != this.FrameInfo.DataInfo.DataFormat)
            {
                throw new System.IO.IOException("Illegal data conversion, DataFormat error.");
            }
            //分配内存
            UnmanagedDataFrameFix3DStruct res = new UnmanagedDataFrameFix3DStruct();
            //以下代码非常重要！切勿修改
            res.FrameInfo = this.FrameInfo;
            // len is the byte size of the point array alone, and FixLen is the size of the whole
            // block. Auxiliary images are placed after the first len bytes.
            UInt32 len = Utils.Get3DDataLen(this.FrameInfo.DataInfo);
            UInt32 FixLen = Utils.GetDataLen(this.FrameInfo);
            // The block comes from Marshal.AllocHGlobal, so the caller owns it and must release it
            // with FreeHGlobalMemory, as SaveDataFrame does.
            res.Data = (DataPointFix3DStruct*)(void*)System.Runtime.InteropServices.Marshal.AllocHGlobal((Int32)FixLen);
            // The managed array is pinned only while the copy runs, so the garbage collector
            // cannot move it mid-copy.
            fixed (DataPointFix3DStruct* src = this.Data)
            {
                Utils.CopyMemory(new IntPtr(res.Data), new IntPtr(src), len);
            }

            // One byte per pixel for white and three for RGB set the offsets and copy sizes below.
            Int32 pointsCount = (Int32)this.FrameInfo.DataInfo.XPixResolution * (Int32)this.FrameInfo.DataInfo.YPixResolution;
            if (this.AuxiliaryWhite != null)
            {
                // White bytes start right after the point data. For a 640 x 480 frame they fill
                // offsets len to len + 307199.
                res.AuxiliaryWhite = (byte*)(new IntPtr(res.Data).ToPointer()) + (Int32)len;

                fixed (byte* src = this.AuxiliaryWhite)
                {
                    Utils.CopyMemory(new IntPtr(res.AuxiliaryWhite), new IntPtr(src), (UInt32)pointsCount);
                }
            }
            else
            {
                res.AuxiliaryWhite = null;
            }
            if (this.AuxiliaryRGB != null)
            {
                // RGB follows the white image when there is one, and otherwise takes its place
                // right after the point data. This keeps the block packed with no gaps.
                if (res.AuxiliaryWhite != null)
                {
                    res.AuxiliaryRGB = (byte*)(new IntPtr(res.Data).ToPointer()) + (Int32)len + pointsCount;
                }
                else
                {
                    res.AuxiliaryRGB = (byte*)(new IntPtr(res.Data).ToPointer()) + (Int32)len;
                }

                fixed (byte* src = this.AuxiliaryRGB)
                {
                    // Copies three bytes per pixel, so a 640 x 480 frame moves 921600 RGB bytes.
                    Utils.CopyMemory(new IntPtr(res.AuxiliaryRGB), new IntPtr(src), (UInt32)pointsCount * 3);
                }
            }
            else
            {
                res.AuxiliaryRGB = null;
            }
            return res;
        }

        public Bitmap GetGrayBitmap()
        {
            // Builds the gray image from the per-point Gray values in Data.
            return Utils.GetGrayBitmap(this.FrameInfo, this.Data);
        }
        public Bitmap GetAuxiliaryBitmap(Auxiliary2DType type)
        {
            // Gray is drawn from the point data. W and other values pick the white or RGB array,
            // which may be null when the frame has no such image.
            if (type == Auxiliary2DType.Gray)
                return GetGrayBitmap();

            return Utils.GetAuxiliaryBitmap(type == Auxiliary2DType.W ? this.AuxiliaryWhite : this.AuxiliaryRGB, type, this.FrameInfo.DataInfo.XPixResolution, this.FrameInfo.DataInfo.YPixResolution);
        }
        public Bitmap GetColorDepthBitmap(Single Max, Single Min)
        {
            // Max and Min set the depth range that Utils maps to colors.
            return Utils.GetColorDepthBitmap(this.FrameInfo, this.Data, Max, Min);
        }
        public Bitmap GetValidMaskBitmap()
        {
            return Utils.GetValidMaskBitmap(this.FrameInfo, this.Data);
        }
        public Bitmap GetHDRMaskBitmap()
        {
            return Utils.GetHDRMaskBitmap(this.FrameInfo, this.Data);
        }

        /// <summary>
        /// Goes through an unmanaged copy because InternalSaveDataFrame takes a raw pointer to the
        /// packed block. The block is freed as soon as the save returns, and the saver's result is
        /// passed back unchanged.
        /// </summary>
        unsafe public bool SaveDataFrame(string FileName, Single ColorDepthMin = 0, Single ColorDepthMax = 0)
        {
            //转成非托管数据:
            var unmanagedFrame = this.ToUnmanagedFix3D();
            //调用非托管的保存方法:
            Boolean isOK = Utils.InternalSaveDataFrame(unmanagedFrame.FrameInfo, (byte*)unmanagedFrame.Data, FileName, ColorDepthMin, ColorDepthMax);
            //释放内存:
            unmanagedFrame.FreeHGlobalMemory();

            return isOK;
        }

        public bool SaveTextPointCloud(string FileName)
        {
            // Writes the points as text through Process.SaveTextPointCloud using this frame's
            // header.
            return Process.SaveTextPointCloud(this.FrameInfo, this.Data, FileName);
        }
    }

    /// <summary>
    /// A managed Z map frame. Each point stores only Z, Gray and Mask, and X and Y are computed
    /// from the pixel's place on the sensor grid.
    /// </summary>
    public struct ManagedDataFrameFixZMapStruct
    {
        public HeadPackStructType FrameInfo;
        public DataPointFixZMapStruct[] Data;
        public byte[] AuxiliaryWhite;
        public byte[] AuxiliaryRGB;

        //浮点化
        public ManagedDataFrameFloat3DStruct ToManagedFloat3D()
        {
            // Produces a float point cloud. Auxiliary arrays are cloned and the format tag becomes
            // FloatPointCloud, as in the full 3D conversion.
            ManagedDataFrameFloat3DStruct managedFrame = new ManagedDataFrameFloat3DStruct();

            if (this.Data == null)
            {
                throw new System.IO.IOException("Illegal data conversion, souce data is null.");
            }

            //以下代码非常重要！切勿修改
            managedFrame.FrameInfo = this.FrameInfo;
            // Width is read once because it is both the loop bound and the row stride in the index
            // formula.
            int xResolution = this.FrameInfo.DataInfo.XPixResolution;
            int yResolution = this.FrameInfo.DataInfo.YPixResolution;
            int pointsCount = xResolution * yResolution;
            managedFrame.Data = new DataPointFloat3DStruct[pointsCount];     //分配内存
            if (this.AuxiliaryWhite != null)
            {
                managedFrame.AuxiliaryWhite = new byte[this.AuxiliaryWhite.Length];
                this.AuxiliaryWhite.CopyTo(managedFrame.AuxiliaryWhite, 0);
            }
            else
            {
                managedFrame.AuxiliaryWhite = null;
            }
            if (this.AuxiliaryRGB != null)
            {
                managedFrame.AuxiliaryRGB = new byte[this.AuxiliaryRGB.Length];
                this.AuxiliaryRGB.CopyTo(managedFrame.AuxiliaryRGB, 0);
            }
            else
            {
                managedFrame.AuxiliaryRGB = null;
            }

            //头部信息必须修改数据格式为BaseDataFormatType
            managedFrame.FrameInfo.DataInfo.DataFormat = DataFormatType.FloatPointCloud;

            DataPointFixZMapStruct[] srcPtr = this.Data;
            DataPointFloat3DStruct[] desPtr = managedFrame.Data;


            // When BinningState is 1 the binned sensor size is used, so the X and Y steps match
            // the reduced pixel grid.
            uint sensorWidth = this.FrameInfo.BasicSetings.BinningState == 1 ? this.FrameInfo.DeviceInfo.SensorBinningWidth : this.FrameInfo.DeviceInfo.SensorWidth;
            uint sensorHeight = this.FrameInfo.BasicSetings.BinningState == 1 ? this.FrameInfo.DeviceInfo.SensorBinningHeight : this.FrameInfo.DeviceInfo.SensorHeight;

            //通过头部数据计算XY轴分辨率:
            float xIncrement = Math.Abs(this.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos * 2) / sensorWidth;
            // The X step spans twice the X0Pos magnitude over the sensor width. For example, X0Pos
            // = -50 on a 1000-pixel sensor gives 100 / 1000 = 0.1 per pixel. The Y step has a
            // negated sign, so Y falls as the row number rises.
            float yIncrement = -Math.Abs(this.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / sensorHeight;

            //读取Z轴的放缩范围:
            float zIncrement = this.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

            //计算其实XY坐标:
            float x0 = this.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos + xIncrement * Math.Min(sensorWidth * this.FrameInfo.BasicSetings.ROIX0Ratio / 255, sensorWidth - xResolution);
            // The region's starting pixel is the ratio scaled by sensor size over 255, capped so
            // the region fits. With X0Pos = -50, a step of 0.1, a sensor width of 1000, ROIX0Ratio
            // 51 and a width of 600, the start is min(200, 400) = 200 and x0 = -50 + 0.1 * 200 =
            // -30. Y starts at the negated Y0Pos. With Y0Pos = -40, a step of -0.1 and an offset
            // of 100, y0 = 40 - 10 = 30.
            float y0 = -this.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos + yIncrement * Math.Min(sensorHeight * this.FrameInfo.BasicSetings.ROIY0Ratio / 255, sensorHeight - yResolution);
            float z0 = this.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;

            //为了提升速度，此处使用并行处理
            Parallel.For(0, xResolution, (xIdx) =>
            {
                // Columns run in parallel and each task walks its column top to bottom. Every
                // output index belongs to exactly one column, so no two workers write the same
                // element.
                for (int row = 0; row < yResolution; row++)
                {
                    // Row-major index: pixel (3, 2) in a 640-wide frame is 3 + 2 * 640 = 1283.
                    int totalIdx = xIdx + (row * xResolution);
                    desPtr[totalIdx].Gray = srcPtr[totalIdx].Gray;
                    desPtr[totalIdx].Mask = srcPtr[totalIdx].Mask;

                    // Continuing the example, column 5 gives X = -30 + 5 * 0.1 = -29.5. Row 4
                    // gives Y = 30 + 4 * -0.1 = 29.6.
                    desPtr[totalIdx].X = x0 + (xIdx * xIncrement);
                    desPtr[totalIdx].Y = y0 + (row * yIncrement);
                    // Only Z comes from the stored value, scaled like the full 3D frame with Z0Pos
                    // and ZIncrement.
                    desPtr[totalIdx].Z = z0 + (srcPtr[totalIdx].Z * zIncrement);
                }
            });

            return managedFrame;
        }

        //非托管
        unsafe public UnmanagedDataFrameFixZMapStruct ToUnmanagedFixZMap()
        {
            // Accepts only frames tagged FixZMap. The block layout below is the same as in
            // ToUnmanagedFix3D.
            if (this.Data == null)
            {
                throw new System.IO.IOException("Illegal data conversion, souce data is null.");
            }
            if (DataFormatType.FixZMap != this.FrameInfo.DataInfo.DataFormat)
            {
                throw new System.IO.IOException("Illegal data conversion, DataFormat error.");
            }
            //分配内存
            UnmanagedDataFrameFixZMapStruct res = new UnmanagedDataFrameFixZMapStruct();
            //以下代码非常重要！切勿修改
            res.FrameInfo = this.FrameInfo;
            UInt32 len = Utils.Get3DDataLen(this.FrameInfo.DataInfo);
            UInt32 FixLen = Utils.GetDataLen(this.FrameInfo);
            // HGlobal memory sized to the full block. The caller must free it through
            // FreeHGlobalMemory.
            res.Data = (DataPointFixZMapStruct*)(void*)System.Runtime.InteropServices.Marshal.AllocHGlobal((Int32)FixLen);
            fixed (DataPointFixZMapStruct* src = this.Data)
            {
                Utils.CopyMemory(new IntPtr(res.Data), new IntPtr(src), len);
            }

            Int32 pointsCount = (Int32)this.FrameInfo.DataInfo.XPixResolution * (Int32)this.FrameInfo.DataInfo.YPixResolution;
            if (this.AuxiliaryWhite != null)
            {
                // White bytes follow the point data, and RGB follows the white bytes when both
                // exist.
                res.AuxiliaryWhite = (byte*)(new IntPtr(res.Data).ToPointer()) + (Int32)len;

                fixed (byte* src = this.AuxiliaryWhite)
                {
                    Utils.CopyMemory(new IntPtr(res.AuxiliaryWhite), new IntPtr(src), (UInt32)pointsCount);
                }
            }
            else
            {
                res.AuxiliaryWhite = null;
            }
            if (this.AuxiliaryRGB != null)
            {
                if (res.AuxiliaryWhite != null)
                {
                    // The offset adds pointsCount because the white image before it takes one byte
                    // per pixel.
                    res.AuxiliaryRGB = (byte*)(new IntPtr(res.Data).ToPointer()) + (Int32)len + pointsCount;
                }
                else
                {
                    res.AuxiliaryRGB = (byte*)(new IntPtr(res.Data).ToPointer()) + (Int32)len;
                }

                fixed (byte* src = this.AuxiliaryRGB)
                {
                    Utils.CopyMemory(new IntPtr(res.AuxiliaryRGB), new IntPtr(src), (UInt32)pointsCount * 3);
                }
            }
            else
            {
                res.AuxiliaryRGB = null;
            }
            return res;
        }

        public Bitmap GetGrayBitmap()
        {
            // Gray, depth color, valid mask and HDR mask images are all built by Utils from this
            // frame's point array.
            return Utils.GetGrayBitmap(this.FrameInfo, this.Data);
        }
        public Bitmap GetAuxiliaryBitmap(Auxiliary2DType type)
        {
            if (type == Auxiliary2DType.Gray)
                return GetGrayBitmap();

            // Chooses the white or RGB array unless Gray is asked for, which comes from the point
            // data instead.
            return Utils.GetAuxiliaryBitmap(type == Auxiliary2DType.W ? this.AuxiliaryWhite : this.AuxiliaryRGB, type, this.FrameInfo.DataInfo.XPixResolution, this.FrameInfo.DataInfo.YPixResolution);
        }
        public Bitmap GetColorDepthBitmap(Single Max, Single Min)
        {
            return Utils.GetColorDepthBitmap(this.FrameInfo, this.Data, Max, Min);
        }
        public Bitmap GetValidMaskBitmap()
        {
            return Utils.GetValidMaskBitmap(this.FrameInfo, this.Data);
        }
        public Bitmap GetHDRMaskBitmap()
        {
            return Utils.GetHDRMaskBitmap(this.FrameInfo, this.Data);
        }

        /// <summary>
        /// Converts to one unmanaged block, saves it, then frees it before returning the saver's
        /// result.
        /// </summary>
        unsafe public bool SaveDataFrame(string FileName, Single ColorDepthMin = 0, Single ColorDepthMax = 0)
        {
            //转成非托管数据:
            var unmanagedFrame = this.ToUnmanagedFixZMap();
            //调用非托管的保存方法:
            Boolean isOK = Utils.InternalSaveDataFrame(unmanagedFrame.FrameInfo, (byte*)unmanagedFrame.Data, FileName, ColorDepthMin, ColorDepthMax);
            //释放内存:
            unmanagedFrame.FreeHGlobalMemory();

            return isOK;
        }

        public bool SaveTextPointCloud(string FileName)
        {
            // Text export through Process.SaveTextPointCloud using the Z map points.
            return Process.SaveTextPointCloud(this.FrameInfo, this.Data, FileName);
        }
    }

    /// <summary>
    /// A compact Z map frame: each pixel is a raw 16-bit depth with no stored gray or mask.
    /// Validity is encoded in the depth value itself.
    /// </summary>
    public struct ManagedDataFrameFixZMapSimpleStruct
    {
        public HeadPackStructType FrameInfo;
        /// <summary>
        /// Raw frame bytes. When this frame is converted to unmanaged form, all FixLen bytes are
        /// copied from here, so the auxiliary data must already sit behind the depth words.
        /// </summary>
        public byte[] Data;
        //Z坐标，与Data地址重合:
        public UInt16[] Z;
        /// <summary>
        /// White image, one byte per pixel. The float conversion reads it as the gray value of each
        /// point.
        /// </summary>
        public byte[] AuxiliaryWhite;
        public byte[] AuxiliaryRGB;

        /// <summary>
        /// A raw depth counts as valid only when it is neither 0 nor 0xFFFF.
        /// </summary>
        public static bool IsValid(UInt16 point)
        {
            return (GetMaskValue(point) == 0);
        }
        /// <summary>
        /// 0 is reported as TooClose and 0xFFFF as TooFar. Any other value returns 0, the valid
        /// state.
        /// </summary>
        public static byte GetMaskValue(UInt16 point)
        {
            if (point == 0)
                return (byte)SingleDataPointState.TooClose;
            else if (point == 0xFFFF)
                return (byte)SingleDataPointState.TooFar;

            return 0;
        }

        //浮点化
        public ManagedDataFrameFloat3DStruct ToManagedFloat3D()
        {
            // Builds a float point cloud from the raw depths, using the same sensor-grid X and Y
            // rules as the Z map frame.
            ManagedDataFrameFloat3DStruct managedFrame = new ManagedDataFrameFloat3DStruct();

            if (this.Data == null)
            {
                throw new System.IO.IOException("Illegal data conversion, souce data is null.");
            }

            //以下代码非常重要！切勿修改
            managedFrame.FrameInfo = this.FrameInfo;
            int xResolution = this.FrameInfo.DataInfo.XPixResolution;
            int yResolution = this.FrameInfo.DataInfo.YPixResolution;
            // The point count is width times height from the header. Z and AuxiliaryWhite must
            // hold at least that many entries.
            int pointsCount = xResolution * yResolution;
            managedFrame.Data = new DataPointFloat3DStruct[pointsCount];     //分配内存
            if (this.AuxiliaryWhite != null)
            {
                managedFrame.AuxiliaryWhite = new byte[this.AuxiliaryWhite.Length];
                this.AuxiliaryWhite.CopyTo(managedFrame.AuxiliaryWhite, 0);
            }
            else
            {
                managedFrame.AuxiliaryWhite = null;
            }
            if (this.AuxiliaryRGB != null)
            {
                managedFrame.AuxiliaryRGB = new byte[this.AuxiliaryRGB.Length];
                this.AuxiliaryRGB.CopyTo(managedFrame.AuxiliaryRGB, 0);
            }
            else
            {
                managedFrame.AuxiliaryRGB = null;
            }

            //头部信息必须修改数据格式为BaseDataFormatType
            managedFrame.FrameInfo.DataInfo.DataFormat = DataFormatType.FloatPointCloud;

            // Depths are read through the Z view, not through the byte array.
            UInt16[] srcPtr = this.Z;
            // May be null. The loop then writes gray 0 for every point.
            byte[] grayPtr = this.AuxiliaryWhite;
            DataPointFloat3DStruct[] desPtr = managedFrame.Data;

            uint sensorWidth = this.FrameInfo.BasicSetings.BinningState == 1 ? this.FrameInfo.DeviceInfo.SensorBinningWidth : this.FrameInfo.DeviceInfo.SensorWidth;
            uint sensorHeight = this.FrameInfo.BasicSetings.BinningState == 1 ? this.FrameInfo.DeviceInfo.SensorBinningHeight : this.FrameInfo.DeviceInfo.SensorHeight;

            //通过头部数据计算XY轴分辨率:
            float xIncrement = Math.Abs(this.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos * 2) / sensorWidth;
            float yIncrement = -Math.Abs(this.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / sensorHeight;

            //读取Z轴的放缩范围:
            float zIncrement = this.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

            //计算其实XY坐标:
            float x0 = this.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos + xIncrement * Math.Min(sensorWidth * this.FrameInfo.BasicSetings.ROIX0Ratio / 255, sensorWidth - xResolution);
            float y0 = -this.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos + yIncrement * Math.Min(sensorHeight * this.FrameInfo.BasicSetings.ROIY0Ratio / 255, sensorHeight - yResolution);
            float z0 = this.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;

            //为了提升速度，此处使用并行处理
            Parallel.For(0, xResolution, (xIdx) =>
            {
                for (int row = 0; row < yResolution; row++)
                {
                    int totalIdx = xIdx + (row * xResolution);

                    desPtr[totalIdx].Gray = (grayPtr == null) ? (byte)0 : grayPtr[totalIdx];
                    // Builds the mask from the raw depth with the same rule as GetMaskValue: 0
                    // becomes TooClose, 65535 becomes TooFar and anything else 0.
                    desPtr[totalIdx].Mask = (byte)((srcPtr[totalIdx] == 0) ? SingleDataPointState.TooClose : ((srcPtr[totalIdx] == 65535) ? SingleDataPointState.TooFar : 0));

                    desPtr[totalIdx].X = x0 + (xIdx * xIncrement);
                    desPtr[totalIdx].Y = y0 + (row * yIncrement);
                    // The saturated values 0 and 65535 are still scaled here. Only the Mask shows
                    // that they are out of range.
                    desPtr[totalIdx].Z = z0 + (srcPtr[totalIdx] * zIncrement);
                }
            });

            return managedFrame;
        }

        //非托管
        unsafe public UnmanagedDataFrameFixZMapSimpleStruct ToUnmanagedFixZMapSimple()
        {
            // Accepts only frames tagged FixZMapSimple.
            if (this.Data == null)
            {
                throw new System.IO.IOException("Illegal data conversion, souce data is null.");
            }
            if (DataFormatType.FixZMapSimple != this.FrameInfo.DataInfo.DataFormat)
            {
                throw new System.IO.IOException("Illegal data conversion, DataFormat error.");
            }
            //分配内存
            UnmanagedDataFrameFixZMapSimpleStruct res = new UnmanagedDataFrameFixZMapSimpleStruct();
            //以下代码非常重要！切勿修改
            res.FrameInfo = this.FrameInfo;
            UInt32 len = Utils.Get3DDataLen(this.FrameInfo.DataInfo);
            UInt32 FixLen = Utils.GetDataLen(this.FrameInfo);
            // One HGlobal block of FixLen bytes, released later by FreeHGlobalMemory.
            res.Data = (byte*)(void*)System.Runtime.InteropServices.Marshal.AllocHGlobal((Int32)FixLen);
            fixed (byte* src = this.Data)
            {
                // Copies FixLen bytes, the full block, not just the len bytes of depth data. The
                // auxiliary pointers below point into this copied region, and the separate managed
                // arrays are not read.
                Utils.CopyMemory(new IntPtr(res.Data), new IntPtr(src), FixLen);
            }
            // Depths are viewed as 16-bit words from the start of the block.
            res.Z = (UInt16*)res.Data;

            Int32 pointsCount = (Int32)this.FrameInfo.DataInfo.XPixResolution * (Int32)this.FrameInfo.DataInfo.YPixResolution;
            if (this.AuxiliaryWhite != null)
            {
                // The white image starts after the depth data.
                res.AuxiliaryWhite = res.Data + (Int32)len;
            }
            else
            {
                res.AuxiliaryWhite = null;
            }
            if (this.AuxiliaryRGB != null)
            {
                if (res.AuxiliaryWhite != null)
                {
                    // RGB comes after the white image, which is one byte per pixel, or right after
                    // the depths when there is no white image.
                    res.AuxiliaryRGB = res.Data + (Int32)len + pointsCount;
                }
                else
                {
                    res.AuxiliaryRGB = res.Data + (Int32)len;
                }
            }
            else
            {
                res.AuxiliaryRGB = null;
            }
            return res;
        }

        public Bitmap GetGrayBitmap()
        {
            return Utils.GetGrayBitmap(this.FrameInfo, (byte[])null);
        }
        public Bitmap GetAuxiliaryBitmap(Auxiliary2DType type)
        {
            if (type == Auxiliary2DType.Gray)
                return GetGrayBitmap();

            return Utils.GetAuxiliaryBitmap(type == Auxiliary2DType.W ? this.AuxiliaryWhite : this.AuxiliaryRGB, type, this.FrameInfo.DataInfo.XPixResolution, this.FrameInfo.DataInfo.YPixResolution);
        }
        public Bitmap GetColorDepthBitmap(Single Max, Single Min)
        {
            // The depth color image uses the raw depths plus the white image.
            return Utils.GetColorDepthBitmap(this.FrameInfo, this.Z, this.AuxiliaryWhite, Max, Min);
        }
        public Bitmap GetValidMaskBitmap()
        {
            // Valid pixels are found from the raw depths, with the white image passed along.
            return Utils.GetValidMaskBitmap(this.FrameInfo, this.Z, this.AuxiliaryWhite);
        }

        /// <summary>
        /// Saves through the packed unmanaged block, then frees it and returns the saver's result.
        /// </summary>
        unsafe public bool SaveDataFrame(string FileName, Single ColorDepthMin = 0, Single ColorDepthMax = 0)
        {
            //转成非托管数据:
            var unmanagedFrame = this.ToUnmanagedFixZMapSimple();
            //调用非托管的保存方法:
            Boolean isOK = Utils.InternalSaveDataFrame(unmanagedFrame.FrameInfo, unmanagedFrame.Data, FileName, ColorDepthMin, ColorDepthMax);
            //释放内存:
            unmanagedFrame.FreeHGlobalMemory();

            return isOK;
        }

        public bool SaveTextPointCloud(string FileName)
        {
            // Text export from the raw depth view and the header.
            return Process.SaveTextPointCloud(this.FrameInfo, this.Z, FileName);
        }
    }

    /// <summary>
    /// A 2D image frame whose pixels are raw bytes described by the header.
    /// </summary>
    public struct ManagedDataFrame2DStruct
    {
        public HeadPackStructType FrameInfo;
        public byte[] Data;

        /// <summary>
        /// PicIndex is passed to Utils to pick which image in the buffer is drawn. It defaults to
        /// the first.
        /// </summary>
        public Bitmap GetGrayBitmap(byte PicIndex = 0)
        {
            return Utils.ConvertGrayByteArrayToGrayBitmap(this.Data, (uint)this.FrameInfo.DataInfo.XPixResolution, (uint)this.FrameInfo.DataInfo.YPixResolution, PicIndex);
        }
        public Bitmap GetExposurePredictionBitmap()
        {
            // Builds the exposure prediction view from the raw bytes and the header.
            return Utils.GetExposurePredictionBitmap(this.FrameInfo, this.Data);
        }

        /// <summary>
        /// The array is pinned instead of copied to unmanaged memory, so there is nothing to free
        /// afterwards. The pointer is valid only inside the fixed block.
        /// </summary>
        unsafe public bool SaveDataFrame(string FileName)
        {
            bool isOK = true;
            fixed (byte* ptr = this.Data)
            {
                isOK = Utils.InternalSaveDataFrame(this.FrameInfo, ptr, FileName, 0, 0);
            }
            return isOK;
        }
    }

    /// <summary>
    /// Thirty-two raw debug words with matching read-only properties.
    /// </summary>
    public struct DebugInfoStruct
    {
        public uint D0;
        public uint D1;
        public uint D2;
        public uint D3;
        public uint D4;
        public uint D5;
        public uint D6;
        public uint D7;
        public uint D8;
        public uint D9;
        public uint D10;
        public uint D11;
        public uint D12;
        public uint D13;
        public uint D14;
        public uint D15;
        public uint D16;
        public uint D17;
        public uint D18;
        public uint D19;
        public uint D20;
        public uint D21;
        public uint D22;
        public uint D23;
        public uint D24;
        public uint D25;
        public uint D26;
        public uint D27;
        public uint D28;
        public uint D29;
        public uint D30;
        public uint D31;
        /// <summary>
        /// Component-model tools such as PropertyGrid and data binding list properties, not fields.
        /// These getters expose each word, and DisplayName shows it under the field's own name.
        /// </summary>
        [System.ComponentModel.DisplayName("D0")]
        public uint _D0 { get { return D0; } }
        [System.ComponentModel.DisplayName("D1")]
        public uint _D1 { get { return D1; } }
        [System.ComponentModel.DisplayName("D2")]
        public uint _D2 { get { return D2; } }
        [System.ComponentModel.DisplayName("D3")]
        public uint _D3 { get { return D3; } }
        [System.ComponentModel.DisplayName("D4")]
        public uint _D4 { get { return D4; } }
        [System.ComponentModel.DisplayName("D5")]
        public uint _D5 { get { return D5; } }
        [System.ComponentModel.DisplayName("D6")]
        public uint _D6 { get { return D6; } }
        [System.ComponentModel.DisplayName("D7")]
        public uint _D7 { get { return D7; } }
        [System.ComponentModel.DisplayName("D8")]
        public uint _D8 { get { return D8; } }
        [System.ComponentModel.DisplayName("D9")]
        public uint _D9 { get { return D9; } }
        [System.ComponentModel.DisplayName("D10")]
        public uint _D10 { get { return D10; } }
        [System.ComponentModel.DisplayName("D11")]
        public uint _D11 { get { return D11; } }
        [System.ComponentModel.DisplayName("D12")]
        public uint _D12 { get { return D12; } }
        [System.ComponentModel.DisplayName("D13")]
        public uint _D13 { get { return D13; } }
        [System.ComponentModel.DisplayName("D14")]
        public uint _D14 { get { return D14; } }
        [System.ComponentModel.DisplayName("D15")]
        public uint _D15 { get { return D15; } }
        [System.ComponentModel.DisplayName("D16")]
        public uint _D16 { get { return D16; } }
        [System.ComponentModel.DisplayName("D17")]
        public uint _D17 { get { return D17; } }
        [System.ComponentModel.DisplayName("D18")]
        public uint _D18 { get { return D18; } }
        [System.ComponentModel.DisplayName("D19")]
        public uint _D19 { get { return D19; } }
        [System.ComponentModel.DisplayName("D20")]
        public uint _D20 { get { return D20; } }
        [System.ComponentModel.DisplayName("D21")]
        public uint _D21 { get { return D21; } }
        [System.ComponentModel.DisplayName("D22")]
        public uint _D22 { get { return D22; } }
        [System.ComponentModel.DisplayName("D23")]
        public uint _D23 { get { return D23; } }
        [System.ComponentModel.DisplayName("D24")]
        public uint _D24 { get { return D24; } }
        [System.ComponentModel.DisplayName("D25")]
        public uint _D25 { get { return D25; } }
        [System.ComponentModel.DisplayName("D26")]
        public uint _D26 { get { return D26; } }
        [System.ComponentModel.DisplayName("D27")]
        public uint _D27 { get { return D27; } }
        [System.ComponentModel.DisplayName("D28")]
        public uint _D28 { get { return D28; } }
        [System.ComponentModel.DisplayName("D29")]
        public uint _D29 { get { return D29; } }
        [System.ComponentModel.DisplayName("D30")]
        public uint _D30 { get { return D30; } }
        [System.ComponentModel.DisplayName("D31")]
        public uint _D31 { get { return D31; } }

        public override string ToString()
        {
            return "";
        }
    }
}
