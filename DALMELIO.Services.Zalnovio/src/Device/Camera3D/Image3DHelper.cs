/*
 * Converts between a 16-bit depth map (IImage3DData with per-axis resolutions) and an organized
 * point cloud (PcdData or DcPcdData). It can also stream a depth map to a binary .pcd file.
 * ConvertPcdToZmap quantizes each point's Z into a ushort grid cell. The two public Zmap-to-Pcd
 * methods share InnerConvertZmapToPcd, which rebuilds X and Y from the grid position and Z from
 * the stored value. SavePCDSpeed reports each failure as a negative code instead of throwing. It
 * writes the header, then the points in row batches, then a small block of transform values.
 */
using System;
using System.Data.SqlTypes;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Core.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;
using System.Threading.Tasks;
using System.Linq;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D
{
    public static class Image3DHelper
    {
        public const int NullDataValue = -1000000000;
        public const float FloatInvalidVal = float.NaN;
        public const float FloatMax = (float)3.40282347E+38;

        #region Con-Version

        /// <summary>
        /// image3dDAta<->pcdData
        /// </summary>
        /// <param name="pcd"></param>
        /// <returns></returns>
        public static IImage3DData ConvertPcdToZmap(PcdData pcd)
        {
            // Only a complete grid with at least two rows is accepted. Width times Height must
            // match the number of points, because each point is read by row-major index; otherwise
            // null is returned.
            if (pcd.PointCount == 0
                || pcd.Width == 0
                || pcd.Height == 0
                || pcd.Points.Count == 0
                || pcd.Width * pcd.Height != pcd.Points.Count
                || pcd.Height == 1)
            {
                return null;
            }
            int width = pcd.Width;
            int height = pcd.Height;
            float xRes = 1;
            float yRes = 1;
            float zRes = 1;

            var image = new Image3DData()
            {
                Width = width,
                Height = height
            };


            // A DcPcdData already carries its resolutions. For any other cloud they are derived
            // from the points themselves in the branches below.
            DcPcdData dc = pcd as DcPcdData;
            if (dc != null)
            {
                xRes = dc.XResolution;
                yRes= dc.YResolution;
                zRes = dc.ZResolution;
            }
            else
            {
                // The largest Z is mapped to 65534, the top of the range UShortValid accepts. For
                // example, a maximum Z of 13.1067 gives zRes 0.0002, so that point stores 65534.
                zRes = pcd.Points.Max(x => x.Z);
                zRes /= ushort.MaxValue - 1;
            }

            ushort[] data = new ushort[width * height];
            for (int irow = 0; irow < height; irow++)
            {
                for (int icol = 0; icol < width; icol++)
                {
                    int index = irow * width + icol;
                    var p = pcd.Points[index];
                    // The cast truncates, so a depth of 65533.9 steps becomes 65533.
                    data[index] = (ushort)(p.Z / zRes);

                    // Without stored resolutions, the X and Y of the point at column 1, row 1 are
                    // taken as the per-pixel steps. This happens while the grid is being filled.
                    if (icol == 1 && irow == 1 && dc == null)
                    {
                        xRes = p.X;
                        yRes = p.Y;
                    }
                }
            }

            image.Data = data;

            image.XResolution = xRes;
            image.YResolution = yRes;
            image.ZResolution = zRes;

            return image;
        }

        /// <summary>
        /// Keeps the resolutions and intensity on the resulting cloud.
        /// </summary>
        public static DcPcdData ConvertZmapToDcPcd(IImage3DData image3DData)
        {
            return InnerConvertZmapToPcd(image3DData, true) as DcPcdData;
        }

        public static PcdData ConvertZmapToPcd(IImage3DData image3DData)
        {
            return InnerConvertZmapToPcd(image3DData, false);
        }

        /// <summary>
        /// When the flag is set, the result is a DcPcdData that carries the resolutions and
        /// intensity. Otherwise it is a plain PcdData with only points.
        /// </summary>
        private static PcdData InnerConvertZmapToPcd(IImage3DData image3DData, bool isEllevelPcd)
        {
            // Data may be longer than Width times Height, but only the first Width times Height
            // values are read.
            if (image3DData?.Data == null || image3DData.Data.Length == 0 || image3DData.Data.Length < image3DData.Width * image3DData.Height)
            {
                return null;
            }

            ushort[] data = image3DData.Data;
            var xResolution = image3DData.XResolution;
            var yResolution = image3DData.YResolution;
            var zResolution = image3DData.ZResolution;

            int width = image3DData.Width;
            int height = image3DData.Height;

            PcdData pcd;
            if (isEllevelPcd)
            {
                pcd = new DcPcdData()
                {
                    XResolution = xResolution,
                    YResolution = yResolution,
                    ZResolution = zResolution,
                    Intensity = image3DData.Intensity
                };
            }
            else
            {
                pcd = new PcdData();
            }

            pcd.Width = width;
            pcd.Height = height;
            // Every grid cell becomes a point, including cells whose depth is 0.
            pcd.PointCount = width * height; //非空点数

            for (int irow = 0; irow < height; irow++)
            {
                for (int icol = 0; icol < width; icol++)
                {
                    int index = irow * width + icol;
                    var z = data[index];

                    // For example, with xResolution 0.02, column 50 gives X = 1.0 and row 10 with
                    // yResolution 0.05 gives Y = 0.5.
                    var x = icol * xResolution;
                    var y = irow * yResolution;

                    float zz = 0;
                    // A zero depth is kept as Z = 0 rather than being scaled.
                    if (z != 0)
                    {
                        zz = z * zResolution;
                    }
                    PcdPoint3D pcdPoint3D = new PcdPoint3D
                    {
                        X = x,
                        Y = y,
                        Z = zz
                    };

                    pcd.Points.Add(pcdPoint3D);
                }
            }

            return pcd;
        }

        #endregion

        /// <summary>
        /// Sets the row count per write. It also sizes the reused float buffer as width × 3 ×
        /// BATCH_SIZE.
        /// </summary>
        public static readonly int BATCH_SIZE = 100; // 每批次处理 100 行

        /// <summary>
        /// PCD 文件快速保存
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public static async Task<int> SavePCDSpeed(string filePath, IImage3DData image)
        {
            #region 检查
            // Returns 0 on success. The error codes are -1 for an empty path, -2 for no data, -3
            // for bad dimensions, -4 if the directory can't be created, and -5 if an existing file
            // can't be deleted. Any write check or other exception gives -6.
            try
            {
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    return -1;
                }

                if (image?.Data == null)
                {
                    return -2;
                }

                int width = image.Width;
                int height = image.Height;
                if (width <= 0 || height <= 0 || image.Data.Length < width * height)
                {
                    return -3;
                }

                string dir = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(dir))
                {
                    try
                    {
                        Directory.CreateDirectory(dir);
                    }
                    catch (IOException)
                    {
                        return -4;
                    }
                }

                string ext = Path.GetExtension(filePath).ToLowerInvariant();
                // The suffix is appended, not substituted, so "scan.bin" becomes "scan.bin.pcd".
                if (ext != ".pcd")
                {
                    filePath += ".pcd";
                }

                // The existing file is removed first, so that a file that is in use shows up as -5
                // before writing starts.
                if (File.Exists(filePath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (IOException)
                    {
                        return -5; // 文件被占用
                    }
                }
                #endregion

                // The last argument opens the stream for asynchronous I/O. FileShare.None keeps
                // other readers out until it is disposed.
                using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true)) // 异步写入
                {
                    // 1. 写入 PCD 头部
                    string header =
                        $"# .PCD v0.7 - Point Cloud Data file format\n" +
                        "VERSION 0.7\n" +
                        "FIELDS x y z\n" +
                        "SIZE 4 4 4\n" +
                        "TYPE F F F\n" +
                        "COUNT 1 1 1\n" +
                        $"WIDTH {image.Width}\n" +
                        $"HEIGHT {image.Height}\n" +
                        "VIEWPOINT 0 0 0 1 0 0 0\n" +
                        $"POINTS {image.Width * image.Height}\n" +
                        "DATA binary\n";

                    // The header declares an organized cloud of Width × Height points. Each point
                    // holds three 4-byte floats in binary form.
                    byte[] headerBytes = Encoding.ASCII.GetBytes(header);
                    await fs.WriteAsync(headerBytes, 0, headerBytes.Length);

                    // After the header write, the position must equal the header length.
                    if (fs.Position != headerBytes.Length)
                    {
                        return -6; // 头部写入失败
                    }

                    // 2. 按批次写入数据
                    // 预定义变换参数
                    float offX = 0, offY = 0, offZ = 0;
                    // Offsets stay 0, so a coordinate is just the grid index or raw depth times
                    // the matching resolution.
                    float scaleX = image.XResolution, scaleY = image.YResolution, scaleZ = image.ZResolution;

                    int rowSizeFloats = width * 3; // 每行 3 个 float (X, Y, Z)
                    // For example, a width of 2000 gives 6000 floats per row. A full batch is then
                    // 600000 floats, or 2.4 MB.
                    int batchBufferSize = rowSizeFloats * BATCH_SIZE; // 每批数据大小
                    float[] batchBuffer = new float[batchBufferSize]; // 复用 Buffer

                    for (int batchStartRow = 0; batchStartRow < height; batchStartRow += BATCH_SIZE)
                    {
                        // A height of 250 is written as batches of 100, 100 and 50 rows.
                        int batchEndRow = Math.Min(batchStartRow + BATCH_SIZE, height);
                        int currentBatchRows = batchEndRow - batchStartRow; // 本批次行数（最后一批可能不满 100）

                        int bufferIndex = 0;
                        for (int irow = batchStartRow; irow < batchEndRow; irow++)
                        {
                            // The Y value is flipped. With height 1000 and scaleY 0.05, row 0 gets
                            // Y = 49.95 and the last row gets Y = 0.
                            int rowPtr = irow * width;
                            // PCD 坐标系 Y 轴方向与图像坐标系相反，故做 (Height - 1 - irow) 变换
                            float currentY = (height - 1 - irow) * scaleY + offY;

                            for (int icol = 0; icol < width; icol++)
                            {
                                ushort zRaw = image.Data[rowPtr + icol];

                                float currentX = icol * scaleX + offX;
                                float pointY = currentY;
                                float currentZ;

                                // 无效深度 (0 或 65535) 置为 NaN
                                if (UShortValid(zRaw))
                                {
                                    currentZ = zRaw * scaleZ + offZ;
                                }
                                else
                                {
                                    // A point with invalid depth keeps its slot but has all three
                                    // coordinates set to NaN. This keeps the grid layout intact.
                                    currentX = pointY = currentZ = float.NaN;
                                }
                                batchBuffer[bufferIndex++] = currentX;
                                batchBuffer[bufferIndex++] = pointY;
                                batchBuffer[bufferIndex++] = currentZ;
                            }
                        }

                        // 将当前批次数据转换为 byte[] 并写入文件
                        int currentBatchBytes = currentBatchRows * rowSizeFloats;      // 本批次 float 数量
                        int byteCountToWrite = currentBatchBytes * sizeof(float);      // 字节数量
                        byte[] batchByteArray = new byte[byteCountToWrite];
                        // Only the rows filled in this batch are copied. Buffer space left over
                        // from a larger previous batch is not written.
                        Buffer.BlockCopy(batchBuffer, 0, batchByteArray, 0, byteCountToWrite);

                        await fs.WriteAsync(batchByteArray, 0, byteCountToWrite);
                        // Each batch is flushed before the position check.
                        await fs.FlushAsync();

                        if (fs.Position < byteCountToWrite)
                        {
                            return -6; // 数据写入失败
                        }
                    }

                    // 3. 写入变换元数据（用于 PCD 加载时精准还原坐标）
                    float[] meta = { offX, offY, offZ, scaleX, scaleY, scaleZ };
                    // Six floats (24 bytes) holding the offsets and scales are appended after the
                    // last point. These bytes fall outside the POINTS count in the header.
                    byte[] metaBytes = new byte[meta.Length * sizeof(float)];
                    Buffer.BlockCopy(meta, 0, metaBytes, 0, metaBytes.Length);

                    await fs.WriteAsync(metaBytes, 0, metaBytes.Length);
                }

                return 0; // 写入成功
            }
            catch (Exception)
            {
                return -6; // 其他异常
            }
        }
        /// <summary>
        /// Depths 1 to 65534 count as valid. A value of 0 or 65535 is treated as no measurement.
        /// </summary>
        private static bool UShortValid(ushort val) => val > 0 && val < 65535;
    }
}
