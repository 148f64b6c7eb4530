/*
 * Converts a Zmap height buffer of ushort values into a VPImage16Range and attaches 2D and 3D
 * sensor spaces built from the scales and the offset. Convert forwards to the static
 * ToVPImage16Range. That method copies the pixels in one block when the buffer already matches the
 * image stride, and row by row otherwise.
 */
using System;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.Algorithm.Models
{
    public class ZmapToImageConverter_VPImage16Range : IZmapToImageConverter
    {
        /// <summary>
        /// ToType
        /// </summary>
        /// <returns></returns>
        public ZmapToImageConvertType ConvertType => ZmapToImageConvertType.VPImage16Range;

        public object Convert(string atomID, ushort[] data, int width, int height, double xScale, double yScale, double zScale, double offset)
        {
            return ToVPImage16Range(atomID, data, width, height, xScale, yScale, zScale, offset);
        }

        public Type OutputImageType { get; } = typeof(VPImage16Range);

        /// <summary>
        /// Zmap数据转换为VPImage16Range，前端显示支持16bit
        /// </summary>
        /// <param name="data"></param>
        /// <param name="xScale"></param>
        /// <param name="yScale"></param>
        /// <param name="zScale"></param>
        /// <param name="xOffset"></param>
        /// <returns></returns>
        static unsafe VPImage16Range ToVPImage16Range(string atomID, ushort[] data, int width, int height, double xScale, double yScale, double zScale,
            double xOffset)
        {
            VPImage16Range targetImage = new VPImage16Range(width, height);

            //针对有Padding的情况，拆分成多次拷贝
            fixed (ushort* pSrc = data)
            {
                // data.Length * 2 is the buffer size in bytes. For example, width 1000, stride
                // 2000 and height 10 give 20000 bytes on both sides, so a single copy is used.
                if (data.Length * 2 == targetImage.Stride * targetImage.Height)
                {
                    byte* p = (byte*)pSrc;
                    System.Buffer.MemoryCopy(p, targetImage.DataPtr.ToPointer(), targetImage.Stride * targetImage.Height,
                        data.Length * 2);
                }
                else
                {
                    byte* p = (byte*)pSrc;
                    byte* pDest = (byte*)targetImage.DataPtr.ToPointer();
                    for (int i = 0; i < targetImage.Height; i++)
                    {
                        // Otherwise the source is read as packed rows of width*2 bytes, and each
                        // row lands at i * Stride. For example, width 1001 with stride 2004 copies
                        // 2002 bytes per row and skips 2 bytes at each row's end.
                        System.Buffer.MemoryCopy(p + i * (width * 2), pDest + i * targetImage.Stride, targetImage.Stride, width * 2);
                    }
                }
            }

            //（二）设置2D空间
            var transform = VPTransform.Identity;
            // xScale and yScale are the scale components of the 2D transform.
            transform.SetMatrixByComponents(0, 0, xScale, yScale, 360, 360);
            targetImage.AppendSpace("Root", atomID, "Sensor2D", transform);

            //（三）设置3D空间
            VPTransform3D transform3D = new VPTransform3D(xScale, 0, 0,
                0, 0, yScale, 0,
                0, 0, 0, zScale, 0,
                xOffset, 0, 0, 1);
            // Read as 16 values in order, the matrix has xScale, yScale and zScale on the diagonal
            // and xOffset as the first entry of the last row. The offset argument of Convert
            // arrives here as xOffset.
            targetImage.AppendSpace3D("Root", atomID, "Sensor3D", transform3D);

            return targetImage;
        }
    }
}
