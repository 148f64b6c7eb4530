/*
 * Exposes the native XLD contour routines (file read and write, shape generators and release) as
 * instance methods that work directly on BradadexXldTotalContour. Each method forwards its
 * arguments to the matching BradadexXldContourApi function and converts the returned int into
 * ErrorInfoEnum, and nothing is checked, copied or marshalled here. Because the struct travels by
 * ref, whatever the native routine writes into it is what the caller holds on return. The class is
 * internal and has no fields, so calls share no state.
 */
using BelreTra.MeasureTool.BradadexXldContour.Params;
using BelreTra.Common;

namespace BelreTra.MeasureTool.BradadexXldContour
{
    /// <summary>
    /// Thin wrapper that passes the native structure straight through. Callers own the contour
    /// pointer held in BradadexXldTotalContour and must release it with bradadexReleaseXldContour.
    /// </summary>
    internal class BradadexXldContourTool
    {
        /// <summary>
        /// 读取MVP格式XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexReadXldContour(string filename, ref BradadexXldTotalContour xldContour)
        {
            // The struct goes by ref, so the native read fills count, attributes and pointer in
            // the caller's own variable. The struct is not inspected afterwards, so the returned
            // status is the only signal of success.
            int errorinfo = BradadexXldContourApi.bradadexReadXldContour(filename, ref xldContour);
            // The cast maps the raw int onto ErrorInfoEnum without validation, so an int with no
            // matching member still converts and simply has no name.
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 保存XLD轮廓为MVP格式
        /// </summary>
        public ErrorInfoEnum bradadexWriteXldContour(string filename, ref BradadexXldTotalContour xldContour)
        {
            int errorinfo = BradadexXldContourApi.bradadexWriteXldContour(filename, ref xldContour);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成线段XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenLineXldContour(ref BradadexXldTotalContour xldContour, float sx, float sy, float ex, float ey)
        {
            int errorinfo = BradadexXldContourApi.bradadexGenLineXldContour(ref xldContour, sx, sy, ex, ey);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成多段线轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenPloyLineXldContour(ref BradadexXldTotalContour xldContour, ref BradadexXldContourVertex[] vertex, bool closed = false)
        {
            // ref vertex[0] hands the native routine the address of the first vertex, and
            // vertex.Length gives the count, so the array is read as one contiguous block. A null
            // array throws NullReferenceException and an empty one throws IndexOutOfRangeException
            // before any native call. The default for closed is false.
            int errorinfo = BradadexXldContourApi.bradadexGenPloyLineXldContour(ref xldContour, ref vertex[0], vertex.Length, closed);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成角度XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenCornerXldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float len, float angle)
        {
            int errorinfo = BradadexXldContourApi.bradadexGenCornerXldContour(ref xldContour, cx, cy, len, angle);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成圆XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenCircleXldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float radius)
        {
            int errorinfo = BradadexXldContourApi.bradadexGenCircleXldContour(ref xldContour, cx, cy, radius);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// This has no summary of its own. It takes minRadius and maxRadius in place of a single
        /// radius and forwards both unchanged, with no check on their order.
        /// </summary>
        public ErrorInfoEnum bradadexGenCircle2XldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float minRadius, float maxRadius)
        {
            int errorinfo = BradadexXldContourApi.bradadexGenCircle2XldContour(ref xldContour, cx, cy, minRadius, maxRadius);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成矩形XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenRectangleXldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float lx, float ly, float angle)
        {
            int errorinfo = BradadexXldContourApi.bradadexGenRectangleXldContour(ref xldContour, cx, cy, lx, ly, angle);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成十字XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenCrossXldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float len, float angle)
        {
            int errorinfo = BradadexXldContourApi.bradadexGenCrossXldContour(ref xldContour, cx, cy, len, angle);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// Separate native routine with the same parameters as bradadexGenCrossXldContour.
        /// </summary>
        public ErrorInfoEnum bradadexGenCross2XldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float len, float angle)
        {
            int errorinfo = BradadexXldContourApi.bradadexGenCross2XldContour(ref xldContour, cx, cy, len, angle);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成三角XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenTriangleXldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float len, float angle)
        {
            int errorinfo = BradadexXldContourApi.bradadexGenTriangleXldContour(ref xldContour, cx, cy, len, angle);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 释放XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexReleaseXldContour(ref BradadexXldTotalContour xldContour)
        {
            // The struct is passed by ref, so whatever the native release writes into its fields
            // is visible to the caller afterwards.
            int errorinfo = BradadexXldContourApi.bradadexReleaseXldContour(ref xldContour);
            return (ErrorInfoEnum)errorinfo;
        }
    }
}
