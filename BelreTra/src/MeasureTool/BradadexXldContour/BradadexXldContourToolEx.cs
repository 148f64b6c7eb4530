/*
 * Lets managed code use the native XLD contour routines through BradadexXldTotalContourEx, whose
 * contours are held in a list instead of a raw pointer. Apart from release, each method builds a
 * temporary BradadexXldTotalContour, marshals the list into it (or uses IntPtr.Zero when the list
 * is null or empty), and calls the matching BradadexXldContourApi routine. It then copies count,
 * attributes and contours back into the ref argument, frees the pointer, and returns the status as
 * ErrorInfoEnum. The release method only marshals and forwards. The class has no fields, so calls
 * share no state beyond the caller's struct.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using BelreTra.MeasureTool.BradadexXldContour.Params;
using BelreTra.Common;

namespace BelreTra.MeasureTool.BradadexXldContour
{
    /// <summary>
    /// 加入MvpXldTotalContourEx等优化数据类型
    /// </summary>
    public class BradadexXldContourToolEx
    {
        /// <summary>
        /// 读取MVP格式XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexReadXldContour(string filename, ref BradadexXldTotalContourEx xldContourEx)
        {
            // Each call copies the managed list into a native BradadexXldTotalContour, lets the native
            // routine work on it, then copies the result back into xldContourEx. The same pattern
            // repeats in every method of this class.
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            // The scalars are copied in before the call, so the native routine sees the caller's
            // current count and attributes rather than a zeroed struct.
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            // A null or empty list goes across as IntPtr.Zero rather than as a zero-length buffer,
            // and MarshalStructArrayToPtr is not called in that case.
            if (xldContourEx.contour == null || xldContourEx.contour.Count == 0)
            {
                tmpXldContour.contour = IntPtr.Zero;
            }
            else
            {
                // ToArray copies the list into an array for marshalling. The element count passed
                // is nContour, not contour.Count, so the two need to agree for the unmanaged copy
                // to match the list.
                tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            }
            
            // The temporary struct goes by ref, so any count, attributes or pointer the native
            // read stores land in tmpXldContour. Only the lines below carry them back to the
            // caller.
            int errorinfo = BradadexXldContourApi.bradadexReadXldContour(filename, ref tmpXldContour);

            // Copy-back does not look at errorinfo, so on a failing status xldContourEx still
            // takes whatever the temporary struct holds after the call.
            xldContourEx.nContour = tmpXldContour.nContour;
            xldContourEx.xldAttrib = tmpXldContour.xldAttrib;

            // The list is rebuilt from the post-call pointer and count, and it replaces the
            // caller's list object instead of updating it. This must run before FreeHGlobal,
            // because reading the pointer after the free would touch released memory.
            xldContourEx.contour = MarshalTool.MarshalPtrToStructArray<XldContour>(tmpXldContour.contour, tmpXldContour.nContour);
            // Frees the pointer left in tmpXldContour.contour after the native call, so the
            // managed result holds no unmanaged memory. Marshal.FreeHGlobal does nothing when
            // given IntPtr.Zero.
            Marshal.FreeHGlobal(tmpXldContour.contour);
            // The int status is cast without validation, so a value with no ErrorInfoEnum member
            // still converts.
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 保存XLD轮廓为MVP格式
        /// </summary>
        public ErrorInfoEnum bradadexWriteXldContour(string filename, ref BradadexXldTotalContourEx xldContourEx)
        {
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            // This marshals in the same way as the read: a null or empty list becomes IntPtr.Zero,
            // and otherwise the array is marshalled with nContour as its count.
            if (xldContourEx.contour == null || xldContourEx.contour.Count == 0)
            {
                tmpXldContour.contour = IntPtr.Zero;
            }
            else
            {
                tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            }

            // Although this saves to a file, the struct still goes by ref and is copied back
            // afterwards. The caller's list is therefore replaced by a fresh list built from the
            // post-call state.
            int errorinfo = BradadexXldContourApi.bradadexWriteXldContour(filename, ref tmpXldContour);

            xldContourEx.nContour = tmpXldContour.nContour;
            xldContourEx.xldAttrib = tmpXldContour.xldAttrib;

            xldContourEx.contour = MarshalTool.MarshalPtrToStructArray<XldContour>(tmpXldContour.contour, tmpXldContour.nContour);
            // The free runs after the copy-back for the same reason as in the read path: the
            // rebuilt list must be taken from the pointer while it is still valid.
            Marshal.FreeHGlobal(tmpXldContour.contour);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成线段XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenLineXldContour(ref BradadexXldTotalContourEx xldContourEx, float sx, float sy, float ex, float ey)
        {
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            if (xldContourEx.contour == null || xldContourEx.contour.Count == 0)
            {
                tmpXldContour.contour = IntPtr.Zero;
            }
            else
            {
                tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            }

            // Any contour already in xldContourEx is marshalled in first, so the native line
            // generator receives the existing count, attributes and data along with sx, sy, ex and
            // ey.
            int errorinfo = BradadexXldContourApi.bradadexGenLineXldContour(ref tmpXldContour, sx, sy, ex, ey);

            xldContourEx.nContour = tmpXldContour.nContour;
            xldContourEx.xldAttrib = tmpXldContour.xldAttrib;

            xldContourEx.contour = MarshalTool.MarshalPtrToStructArray<XldContour>(tmpXldContour.contour, tmpXldContour.nContour);
            Marshal.FreeHGlobal(tmpXldContour.contour);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成多段线轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenPloyLineXldContour(ref BradadexXldTotalContourEx xldContourEx, BradadexXldContourVertex[] vertex, bool closed = false)
        {
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            if (xldContourEx.contour == null || xldContourEx.contour.Count == 0)
            {
                tmpXldContour.contour = IntPtr.Zero;
            }
            else
            {
                tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            }

            // ref vertex[0] passes the address of the first vertex, and vertex.Length gives the
            // count, so the native side reads the array as one block. An empty array throws
            // IndexOutOfRangeException and a null one throws NullReferenceException before the
            // native call.
            int errorinfo = BradadexXldContourApi.bradadexGenPloyLineXldContour(ref tmpXldContour, ref vertex[0], vertex.Length, closed);

            xldContourEx.nContour = tmpXldContour.nContour;
            xldContourEx.xldAttrib = tmpXldContour.xldAttrib;

            xldContourEx.contour = MarshalTool.MarshalPtrToStructArray<XldContour>(tmpXldContour.contour, tmpXldContour.nContour);
            Marshal.FreeHGlobal(tmpXldContour.contour);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成多段线段轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenSegmentsXldContour(ref BradadexXldTotalContourEx xldContourEx, BradadexXldContourVertex[] vertex)
        {
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            if (xldContourEx.contour == null || xldContourEx.contour.Count == 0)
            {
                tmpXldContour.contour = IntPtr.Zero;
            }
            else
            {
                tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            }

            // This takes the same vertex block as the polyline generator but has no closed flag.
            // The same empty-array and null-array exceptions apply before the native call.
            int errorinfo = BradadexXldContourApi.bradadexGenSegmentsXldContour(ref tmpXldContour, ref vertex[0], vertex.Length);

            xldContourEx.nContour = tmpXldContour.nContour;
            xldContourEx.xldAttrib = tmpXldContour.xldAttrib;

            // As in every generator here, the rebuilt list reflects the native output. Calling
            // this on a populated xldContourEx yields whatever the routine leaves in the struct,
            // not the old list.
            xldContourEx.contour = MarshalTool.MarshalPtrToStructArray<XldContour>(tmpXldContour.contour, tmpXldContour.nContour);
            Marshal.FreeHGlobal(tmpXldContour.contour);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成角度XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenCornerXldContour(ref BradadexXldTotalContourEx xldContourEx, float cx, float cy, float len, float angle)
        {
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            if (xldContourEx.contour == null || xldContourEx.contour.Count == 0)
            {
                tmpXldContour.contour = IntPtr.Zero;
            }
            else
            {
                tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            }

            // cx, cy, len and angle pass through unchanged, and no range checks on len or angle
            // are done here.
            int errorinfo = BradadexXldContourApi.bradadexGenCornerXldContour(ref tmpXldContour, cx, cy, len, angle);

            xldContourEx.nContour = tmpXldContour.nContour;
            xldContourEx.xldAttrib = tmpXldContour.xldAttrib;

            xldContourEx.contour = MarshalTool.MarshalPtrToStructArray<XldContour>(tmpXldContour.contour, tmpXldContour.nContour);
            Marshal.FreeHGlobal(tmpXldContour.contour);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成圆XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenCircleXldContour(ref BradadexXldTotalContourEx xldContourEx, float cx, float cy, float radius)
        {
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            if (xldContourEx.contour == null || xldContourEx.contour.Count == 0)
            {
                tmpXldContour.contour = IntPtr.Zero;
            }
            else
            {
                // Like the other generators, this one passes the list as an array together
                // with nContour.
                tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            }
            
            // cx, cy and radius pass through as given, and a zero or negative radius is not
            // rejected here.
            int errorinfo = BradadexXldContourApi.bradadexGenCircleXldContour(ref tmpXldContour, cx, cy, radius);

            xldContourEx.nContour = tmpXldContour.nContour;
            xldContourEx.xldAttrib = tmpXldContour.xldAttrib;

            xldContourEx.contour = MarshalTool.MarshalPtrToStructArray<XldContour>(tmpXldContour.contour, tmpXldContour.nContour);
            Marshal.FreeHGlobal(tmpXldContour.contour);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// This has no summary of its own. It differs from bradadexGenCircleXldContour only in
        /// taking minRadius and maxRadius, which are forwarded unchanged with no check on their
        /// order.
        /// </summary>
        public ErrorInfoEnum bradadexGenCircle2XldContour(ref BradadexXldTotalContourEx xldContourEx, float cx, float cy, float minRadius, float maxRadius)
        {
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            if (xldContourEx.contour == null || xldContourEx.contour.Count == 0)
            {
                tmpXldContour.contour = IntPtr.Zero;
            }
            else
            {
                tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            }

            int errorinfo = BradadexXldContourApi.bradadexGenCircle2XldContour(ref tmpXldContour, cx, cy, minRadius, maxRadius);

            xldContourEx.nContour = tmpXldContour.nContour;
            xldContourEx.xldAttrib = tmpXldContour.xldAttrib;

            xldContourEx.contour = MarshalTool.MarshalPtrToStructArray<XldContour>(tmpXldContour.contour, tmpXldContour.nContour);
            // The post-call pointer is freed once the list has been rebuilt, as in the other
            // generators.
            Marshal.FreeHGlobal(tmpXldContour.contour);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成矩形XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenRectangleXldContour(ref BradadexXldTotalContourEx xldContourEx, float cx, float cy, float lx, float ly, float angle)
        {
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            if (xldContourEx.contour == null || xldContourEx.contour.Count == 0)
            {
                tmpXldContour.contour = IntPtr.Zero;
            }
            else
            {
                tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            }

            // lx, ly and angle pass straight to the native routine, and any unit or orientation
            // convention is decided there, not in this wrapper.
            int errorinfo = BradadexXldContourApi.bradadexGenRectangleXldContour(ref tmpXldContour, cx, cy, lx, ly, angle);

            xldContourEx.nContour = tmpXldContour.nContour;
            xldContourEx.xldAttrib = tmpXldContour.xldAttrib;

            xldContourEx.contour = MarshalTool.MarshalPtrToStructArray<XldContour>(tmpXldContour.contour, tmpXldContour.nContour);
            Marshal.FreeHGlobal(tmpXldContour.contour);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成十字XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenCrossXldContour(ref BradadexXldTotalContourEx xldContourEx, float cx, float cy, float len, float angle)
        {
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            if (xldContourEx.contour == null || xldContourEx.contour.Count == 0)
            {
                tmpXldContour.contour = IntPtr.Zero;
            }
            else
            {
                tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            }

            // This shares the (cx, cy, len, angle) argument list with the corner, second cross and
            // triangle generators. Only the native entry point differs between them.
            int errorinfo = BradadexXldContourApi.bradadexGenCrossXldContour(ref tmpXldContour, cx, cy, len, angle);

            xldContourEx.nContour = tmpXldContour.nContour;
            xldContourEx.xldAttrib = tmpXldContour.xldAttrib;

            xldContourEx.contour = MarshalTool.MarshalPtrToStructArray<XldContour>(tmpXldContour.contour, tmpXldContour.nContour);
            Marshal.FreeHGlobal(tmpXldContour.contour);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// Second cross generator with the same parameters as bradadexGenCrossXldContour. It maps to a
        /// separate native routine.
        /// </summary>
        public ErrorInfoEnum bradadexGenCross2XldContour(ref BradadexXldTotalContourEx xldContourEx, float cx, float cy, float len, float angle)
        {
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            if (xldContourEx.contour == null || xldContourEx.contour.Count == 0)
            {
                tmpXldContour.contour = IntPtr.Zero;
            }
            else
            {
                tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            }

            // The marshalling is identical to bradadexGenCrossXldContour, so any difference
            // between the two results comes from the native entry point alone.
            int errorinfo = BradadexXldContourApi.bradadexGenCross2XldContour(ref tmpXldContour, cx, cy, len, angle);

            xldContourEx.nContour = tmpXldContour.nContour;
            xldContourEx.xldAttrib = tmpXldContour.xldAttrib;

            xldContourEx.contour = MarshalTool.MarshalPtrToStructArray<XldContour>(tmpXldContour.contour, tmpXldContour.nContour);
            Marshal.FreeHGlobal(tmpXldContour.contour);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 生成三角XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexGenTriangleXldContour(ref BradadexXldTotalContourEx xldContourEx, float cx, float cy, float len, float angle)
        {
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            if (xldContourEx.contour == null || xldContourEx.contour.Count == 0)
            {
                tmpXldContour.contour = IntPtr.Zero;
            }
            else
            {
                tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            }

            // errorinfo is held while the copy-back and free run, and it is then returned as the
            // method's only status.
            int errorinfo = BradadexXldContourApi.bradadexGenTriangleXldContour(ref tmpXldContour, cx, cy, len, angle);

            xldContourEx.nContour = tmpXldContour.nContour;
            xldContourEx.xldAttrib = tmpXldContour.xldAttrib;

            xldContourEx.contour = MarshalTool.MarshalPtrToStructArray<XldContour>(tmpXldContour.contour, tmpXldContour.nContour);
            Marshal.FreeHGlobal(tmpXldContour.contour);
            return (ErrorInfoEnum)errorinfo;
        }

        /// <summary>
        /// 释放XLD轮廓
        /// </summary>
        public ErrorInfoEnum bradadexReleaseXldContour(ref BradadexXldTotalContourEx xldContourEx)
        {
            // This builds the same temporary struct as the other methods, so the native release
            // receives the current count, attributes and a marshalled copy of the list.
            BradadexXldTotalContour tmpXldContour = new BradadexXldTotalContour();
            tmpXldContour.nContour = xldContourEx.nContour;
            tmpXldContour.xldAttrib = xldContourEx.xldAttrib;
            // No null or empty test comes before this line, so a null contour list throws here
            // before the native release is reached.
            tmpXldContour.contour = MarshalTool.MarshalStructArrayToPtr<XldContour>(xldContourEx.contour.ToArray(), xldContourEx.nContour);
            // After the release returns, nothing is copied back. xldContourEx keeps its list,
            // count and attributes as they were, and the status code is the only result.
            int errorinfo = BradadexXldContourApi.bradadexReleaseXldContour(ref tmpXldContour);
            return (ErrorInfoEnum)errorinfo;
        }
    }
}
