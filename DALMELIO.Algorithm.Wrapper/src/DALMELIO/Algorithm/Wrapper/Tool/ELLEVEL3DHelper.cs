/*
 * Converts between VP 16-bit range images and PellaZa range-image structures and between VP 2D and
 * 3D transforms and their PellaZa forms. It also reads and writes PCD files through PellaZa native
 * functions. Writing pins the caller's samples and describes them in a range-image structure.
 * Reading first asks the file for width, height and stride, allocates a buffer, reads into it,
 * packs the rows, then builds a Z-map through the image service. The static LogFunc is shared by
 * these calls and by VP3DToolBase.
 */
using System;
using System.Text;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Device;
using System.IO;
using System.Diagnostics;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool
{
    public static class ELLEVEL3DHelper
    {
        internal static PellaZa.BasicFunctions3D.LogFunctions LogFunc = new PellaZa.BasicFunctions3D.LogFunctions(LogFunction);
        /// <summary>
        /// Set to true by InitializeExceptionTable after its native call; nothing here resets it.
        /// </summary>
        public static bool Tableinitialized = false;
        /// <summary>
        /// Copies width, height and stride. The sample address, scale and offset are filled only
        /// for a VPImage16Range, taken from its transform from "Pixel" to its current 3D space. The
        /// native function then receives that transform and the structure by ref and may overwrite
        /// the scale and offset. Other image types leave those fields at their defaults.
        /// </summary>
        public static unsafe PellaZa.Ellevel3D_Structure_RangeImage VPImage16RangeToStructure(IVPImage image)
        {
            PellaZa.Ellevel3D_Structure_RangeImage ellevel3d_Structure_RangeImage;
            ellevel3d_Structure_RangeImage = new PellaZa.Ellevel3D_Structure_RangeImage();
            ellevel3d_Structure_RangeImage.width = image.Width;
            ellevel3d_Structure_RangeImage.height = image.Height;
            ellevel3d_Structure_RangeImage.stride = image.Stride;
            if (image is VPImage16Range image16Range)
            {
                // The short* view reinterprets the image's 16-bit samples in place.
                ellevel3d_Structure_RangeImage.points = (short*)image.DataPtr;
                var transform3D = image16Range.GetTransform3D("Pixel", image16Range.CurrentSpaceName3D);
                ellevel3d_Structure_RangeImage.scale.X = (float)transform3D.ScaleX;
                ellevel3d_Structure_RangeImage.scale.Y = (float)transform3D.ScaleY;
                ellevel3d_Structure_RangeImage.scale.Z = (float)transform3D.ScaleZ;
                ellevel3d_Structure_RangeImage.offset.X = (float)transform3D.OffsetX;
                ellevel3d_Structure_RangeImage.offset.Y = (float)transform3D.OffsetY;
                ellevel3d_Structure_RangeImage.offset.Z = (float)transform3D.OffsetZ;
                var transform3DStruct = VPTransformToStructureTransform3D(transform3D);
                PellaZa.BasicFunctions3D.Ellevel3D_Function_ComputeRangeImageScaleAndOffset(ref transform3DStruct, ref ellevel3d_Structure_RangeImage);
            }
            return ellevel3d_Structure_RangeImage;
        }
        /// <summary>
        /// Wraps the structure's sample address in a new VPImage16Range and rebuilds two spaces
        /// under "Root". "Sensor2D" is a 2D space built from the X/Y offsets and scales. "Sensor3D"
        /// is a 3D space whose matrix has the three scales on its diagonal and the offsets in the
        /// same translation slots that StructToVPTransform3D fills.
        /// </summary>
        public static unsafe IVPImage StructureToVPImage16Range(PellaZa.Ellevel3D_Structure_RangeImage imageStruct)
        {
            VPImage16Range vPImage16Range;
            vPImage16Range = new VPImage16Range(imageStruct.width, imageStruct.height, imageStruct.stride, (System.IntPtr)imageStruct.points);
            float scaleX = imageStruct.scale.X;
            float scaleY = imageStruct.scale.Y;
            float scaleZ = imageStruct.scale.Z;
            float offsetX = imageStruct.offset.X;
            float offsetY = imageStruct.offset.Y;
            float offsetZ = imageStruct.offset.Z;
            VPTransform vPTransform = VPTransform.Identity;
            vPTransform.SetMatrixByComponents((double)offsetX, (double)offsetY, (double)scaleX, (double)scaleY, 360.0, 360.0);
            vPImage16Range.AppendSpace("Root", "Sensor2D", "Sensor2D", vPTransform, true);
            VPTransform3D vPTransform2 = new VPTransform3D(scaleX, 0.0, 0.0, 0.0, 0.0, scaleY, 0.0, 0.0, 0.0, 0.0, scaleZ, 0.0, offsetX, offsetY, offsetZ, 1.0);
            vPImage16Range.AppendSpace3D("Root", "Sensor3D", "Sensor3D", vPTransform2, true);
            return vPImage16Range;
        }

        /// <summary>
        /// Tags the structure D2 and fills transform2D with the same float narrowing, R01/R10 swap
        /// and fixed 0, 0, 1 P row as DALRENOHelper.VPTransformToStructure.
        /// </summary>
        public static PellaZa.Ellevel3D_Structure_Transformation VPTransformToStructure3D(VPTransform transform)
        {
            return new PellaZa.Ellevel3D_Structure_Transformation()
            {
                type = PellaZa.Ellevel3D_Enum_TransformType.D2,
                transform2D = new PellaZa.Ellevel3D_Structure_Transform2D()
                {
                    R00 = (float)transform.M11,
                    R01 = (float)transform.M21,
                    R10 = (float)transform.M12,
                    R11 = (float)transform.M22,
                    Tx = (float)transform.OffsetX,
                    Ty = (float)transform.OffsetY,
                    Px = 0,
                    Py = 0,
                    Pz = 1
                }
            };
        }
        /// <summary>
        /// Each R row takes one column of the VP matrix (R01 from M21, R02 from M31), so the
        /// structure holds the transpose; translation goes to Tx, Ty and Tz.
        /// </summary>
        public static PellaZa.Ellevel3D_Structure_Transform3D VPTransformToStructureTransform3D(VPTransform3D transform)
        {
            return new PellaZa.Ellevel3D_Structure_Transform3D()
            {
                R00 = transform.M11,
                R01 = transform.M21,
                R02 = transform.M31,
                Tx = transform.OffsetX,
                R10 = transform.M12,
                R11 = transform.M22,
                R12 = transform.M32,
                Ty = transform.OffsetY,
                R20 = transform.M13,
                R21 = transform.M23,
                R22 = transform.M33,
                Tz = transform.OffsetZ
            };
        }
        /// <summary>
        /// Same mapping as the transform2D part of VPTransformToStructure3D, but the components are
        /// assigned without narrowing to float.
        /// </summary>
        public static PellaZa.Ellevel3D_Structure_Transform2D VPTransformToStructure2D(VPTransform transform)
        {
            PellaZa.Ellevel3D_Structure_Transform2D ellevel3d_Structure_Transform2D;
            ellevel3d_Structure_Transform2D = new PellaZa.Ellevel3D_Structure_Transform2D();
            ellevel3d_Structure_Transform2D.R00 = transform.M11;
            ellevel3d_Structure_Transform2D.R11 = transform.M22;
            ellevel3d_Structure_Transform2D.R10 = transform.M12;
            ellevel3d_Structure_Transform2D.R01 = transform.M21;
            ellevel3d_Structure_Transform2D.Tx = transform.OffsetX;
            ellevel3d_Structure_Transform2D.Ty = transform.OffsetY;
            ellevel3d_Structure_Transform2D.Px = 0.0;
            ellevel3d_Structure_Transform2D.Py = 0.0;
            ellevel3d_Structure_Transform2D.Pz = 1.0;
            return ellevel3d_Structure_Transform2D;
        }
        /// <summary>
        /// Passes the R values column by column with 0 in each fourth slot and Tx, Ty, Tz, 1 last,
        /// the reverse of VPTransformToStructureTransform3D.
        /// </summary>
        public static VPTransform3D StructToVPTransform3D(PellaZa.Ellevel3D_Structure_Transform3D transformStruct)
        {
            return new VPTransform3D(transformStruct.R00, transformStruct.R10, transformStruct.R20, 0.0,
                transformStruct.R01, transformStruct.R11, transformStruct.R21, 0.0,
                transformStruct.R02, transformStruct.R12, transformStruct.R22, 0.0,
                transformStruct.Tx, transformStruct.Ty, transformStruct.Tz, 1.0);
        }
        /// <summary>
        /// A path with no drive colon is treated as relative to the ZALNOVIO folder. The stride assumes
        /// tightly packed 16-bit pixels (width * 2 bytes), and the offsets are zero.
        /// </summary>
        public static unsafe bool SavePCD(IImage3DData data, string filePath, out string errorCode)
        {
            errorCode = string.Empty;
            if (!filePath.Contains(":"))
            {
                filePath = ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IZalnovioService>().ZalnovioFolder + "\\" + filePath;
            }
            var imgStructure = new PellaZa.Ellevel3D_Structure_RangeImage();
            imgStructure.width = data.Width;
            imgStructure.height = data.Height;
            imgStructure.stride = data.Width * 2;
            imgStructure.scale.X = data.XResolution;
            imgStructure.scale.Y = data.YResolution;
            imgStructure.scale.Z = data.ZResolution;
            imgStructure.offset.X = 0;
            imgStructure.offset.Y = 0;
            imgStructure.offset.Z = 0;
            // data.Data stays pinned for the whole write, and native code sees it through a short*
            // view of the same bits.
            fixed (ushort* rawPtr = data.Data)
            {
                string basePath = Path.GetDirectoryName(filePath);
                string fileName = Path.GetFileNameWithoutExtension(filePath);
                // Missing directories are created before native code is called.
                if (!Directory.Exists(basePath))
                {
                    Directory.CreateDirectory(basePath);
                }

                var basePathBytes = Encoding.UTF8.GetBytes(basePath);
                var fileNameBytes = Encoding.UTF8.GetBytes(fileName);
                // Only the directory and the bare file name are passed, each as UTF-8 bytes with
                // an explicit length and no terminator; any extension in filePath is dropped.
                fixed (byte* srcPath = basePathBytes, dstPath = fileNameBytes)
                {
                    imgStructure.points = (short*)rawPtr;
                    int errorCode1 = PellaZa.BasicFunctions3D.Ellevel3D_Function_WriteRangeImage2PCD(srcPath, basePathBytes.Length,
                                                                                dstPath, fileNameBytes.Length, ref imgStructure, LogFunc);
                    // A nonzero result becomes "0x" plus eight upper-case hex digits: 255 gives
                    // "0x000000FF" and -1 gives "0xFFFFFFFF".
                    if (errorCode1 != 0)
                    {
                        errorCode = "0x" + errorCode1.ToString("X8");
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }
        /// <summary>
        /// A missing file returns the fixed code "0x00400001" without calling native code. Each
        /// nonzero native result is formatted as in SavePCD and leaves zMapData null.
        /// </summary>
        public static unsafe bool ReadPCD(string filePath, out IZMapData zMapData, out string errorCode)
        {
            zMapData = null;
            errorCode = string.Empty;
            if (!File.Exists(filePath))
            {
                errorCode = "0x00400001";
                return false;
            }
            string basePath = Path.GetDirectoryName(filePath);
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            var basePathBytes = Encoding.UTF8.GetBytes(basePath);
            var fileNameBytes = Encoding.UTF8.GetBytes(fileName);
            int[] sizes = new int[3];
            fixed (byte* srcPath = basePathBytes, dstPath = fileNameBytes)
            {
                fixed (int* imgSize = sizes)
                {
                    // The three out values land in sizes through pointers: index 0 is width, 1 is
                    // height, and 2 is the stride, which the packing below treats as bytes.
                    int errorCode1 = PellaZa.BasicFunctions3D.Ellevel3D_Function_GetRangeImageSizeFromPCD(srcPath, basePathBytes.Length,
                                                                                dstPath, fileNameBytes.Length, imgSize, imgSize + 1, imgSize + 2, LogFunc);
                    if (errorCode1 != 0)
                    {
                        errorCode = "0x" + errorCode1.ToString("X8");
                        return false;
                    }
                    int width = sizes[0];
                    int height = sizes[1];
                    int stride = sizes[2];
                    // The buffer is sized for the stride reported by the file and is packed to
                    // width*height samples after reading.
                    var imgData = new ushort[Math.Max(width * height, (stride * height + 1) / 2)];

                    // Example: width 3, height 2 and stride 8 give Math.Max(6, 17 / 2) = 8
                    // samples, enough for two 8-byte rows.
                    var imgStructure = new PellaZa.Ellevel3D_Structure_RangeImage();
                    imgStructure.width = width;
                    imgStructure.height = height;
                    imgStructure.stride = stride;
                    // The buffer is pinned only for the read call; afterwards only width, height
                    // and scale are read from imgStructure, not points.
                    fixed (ushort* dataPtr = imgData)
                    {
                        imgStructure.points = (short*)dataPtr;
                        errorCode1 = PellaZa.BasicFunctions3D.Ellevel3D_Function_ReadRangeImageFromPCD(srcPath, basePathBytes.Length,
                                                                              dstPath, fileNameBytes.Length, ref imgStructure, LogFunc);
                    }
                    if (errorCode1 != 0)
                    {
                        errorCode = "0x" + errorCode1.ToString("X8");
                        return false;
                    }
                    else
                    {
                        // Rows are repacked only when the stride exceeds width*2 bytes; otherwise
                        // imgData is used as read. Buffer.BlockCopy takes byte offsets, so row y
                        // starts at byte y*stride and lands at byte y*width*2. With width 3 and
                        // stride 8, row 1 moves 6 bytes from byte 8 to byte 6.
                        if (stride > width * 2)
                        {
                            var packed = new ushort[width * height];
                            for (int y = 0; y < height; y++)
                                Buffer.BlockCopy(imgData, y * stride, packed, y * width * 2, width * 2);
                            imgData = packed;
                        }
                        // Only the three scales go to CreateZMapData; offsets read from the file
                        // are not passed on.
                        var vpSvc = ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IImageService>();
                        zMapData = vpSvc.CreateZMapData(imgData, imgStructure.width, imgStructure.height,
                                                                     imgStructure.scale.X, imgStructure.scale.Y, imgStructure.scale.Z);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Same scan-and-forward as DALRENOHelper.LogFunction, but it decodes with Encoding.Default
        /// instead of UTF-8 and tags the entry "ELLEVEL3D".
        /// </summary>
        public static unsafe void LogFunction(long s, PellaZa.Ellevel3D_Enum_LogLevel level)
        {
            byte* ptr = (byte*)s;
            int length = 0;
            while (ptr[length] != 0) length++;
            byte[] buffer = new byte[length];
            for (int i = 0; i < length; i++)
            {
                buffer[i] = ptr[i];
            }
            string ss = Encoding.Default.GetString(buffer);
            System.Diagnostics.Trace.WriteLine(ss);
            AlgorithmLog.WriteInfo(VPModule.Common, "ELLEVEL3D", ss);
        }

        public static unsafe void InitializeExceptionTable()
        {
            // Each char is narrowed to a single byte, so only characters below 256 survive. The
            // array ends with a terminating zero byte.
            fixed (byte* rawPtr = (ServiceManager.RootPath
                  + "Dictionary\\ExceptionTable_Chinese.csv").Select((x) =>
                           { return (byte)x; }).Concat(new byte[] { 0 }).ToArray())
            {
                PellaZa.BasicFunctions3D.Ellevel_UNIVERSAL_Function_LoadExceptionTable(rawPtr);
            }
            // The flag is set after the native call returns. This method never reads it, so each
            // call, including the one in every VP3DToolBase constructor, passes the path to the
            // native loader again.
            Tableinitialized = true;
        }
    }
}
