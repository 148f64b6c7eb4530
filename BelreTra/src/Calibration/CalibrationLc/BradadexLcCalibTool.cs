/*
 * Wraps the native LC calibration handle in a disposable managed object. The constructor creates
 * the handle, and the transform computation, point mapping and matrix file read and write all pass
 * it to the native calls. Dispose or the finalizer releases it. For corner input, point arrays are
 * copied into unmanaged memory, the native call runs, and that memory is freed before the method
 * returns.
 */
using BelreTra.Calibration.CalibrationCommon.Params;
using BelreTra.Common;
using BelreTra.Common.Params;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelreTra.Calibration.CalibrationLc
{
    public class BradadexLcCalibTool : IDisposable
    {
        /// <summary>
        /// Opaque native handle, filled by the constructor and passed to every native call.
        /// </summary>
        private IntPtr handle;

        public BradadexLcCalibTool()
        {
            // A failed create throws with its code.
            Int32 retVal = BradadexLcCalibApi.bradadexLCCalibCreate(ref handle);
            BradadexAPI.ErrorMessage(retVal);
            _IsDisposed = false;
        }

        //Destructor for release unmanaged resources
        ~BradadexLcCalibTool()
        {
            // Runs only when Dispose has not already released the handle, because Dispose
            // suppresses finalization after releasing it.
            if (!_IsDisposed)
            {
                bradadexLcCalibRelease();
                _IsDisposed = true;
            }
        }

        private void bradadexLcCalibRelease()
        {
            Int32 retVal = BradadexLcCalibApi.bradadexLCCalibRelease(ref handle);
        }

        /// <summary>
        /// A null array returns BRADADEX_ERR_INPUT_NULL_POINTER. A single-element array goes to the
        /// one-set overload, and any other length, zero included, is packed into one unmanaged
        /// array of corner structs.
        /// </summary>
        public ErrorInfoEnum bradadexLCCalibCalcTransMat(BradadexCalibCornersEx[] cornersEx, int referId, out BradadexLCCalibResult result)
        {
            result = new BradadexLCCalibResult();
            if(cornersEx == null)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            ErrorInfoEnum retVal;
            if (cornersEx.Length == 1)
            {
                retVal = bradadexLCCalibCalcTransMat(cornersEx[0], referId, out result);
            }
            else
            {
                BradadexCalibCorners[] corners = new BradadexCalibCorners[cornersEx.Length];
                for (int i = 0; i < cornersEx.Length; i++)
                {
                    BradadexCalibCorners corner = new BradadexCalibCorners();
                    // Each image's points get their own unmanaged buffers, and nPts is taken from
                    // the image point count only.
                    corner.imagePts = MarshalTool.MarshalStructArrayToPtr<BradadexPoint2D64f>(cornersEx[i].imagePts, cornersEx[i].imagePts.Count());
                    corner.worldPts = MarshalTool.MarshalStructArrayToPtr<BradadexPoint2D64f>(cornersEx[i].worldPts, cornersEx[i].worldPts.Count());
                    corner.nPts = cornersEx[i].imagePts.Count();
                    // A fresh ten-element reserved array replaces the caller's, so the caller's
                    // entry ends up sharing it with the struct.
                    cornersEx[i].reserved = new int[10];
                    corner.reserved = cornersEx[i].reserved;
                    corners[i] = corner;
                }

                // Copies the corner structs, which hold only the point pointers, into one
                // contiguous block that the native side indexes up to nImage.
                IntPtr cornersPtr = MarshalTool.MarshalStructArrayToPtr<BradadexCalibCorners>(corners, corners.Length);
                retVal = (ErrorInfoEnum)BradadexLcCalibApi.bradadexLCCalibCalcTransMat(handle, cornersPtr, corners.Length, referId, ref result);

                // Frees the point buffers after the call and then the outer block, so the native
                // side must not keep these pointers.
                for (int i = 0; i < corners.Length; i++)
                {
                    Marshal.FreeHGlobal(corners[i].imagePts);
                    Marshal.FreeHGlobal(corners[i].worldPts);
                }
                Marshal.FreeHGlobal(cornersPtr);
            }
            return retVal;
        }

        public ErrorInfoEnum bradadexLCCalibCalcTransMat(BradadexCalibCornersEx cornersEx, int referId, out BradadexLCCalibResult result)
        {
            result = new BradadexLCCalibResult();
            BradadexCalibCorners corners = new BradadexCalibCorners();
            // With no image points the struct stays default, so nPts is zero and both pointers are
            // IntPtr.Zero when passed.
            if(cornersEx.imagePts.Count() != 0)
            {
                corners.imagePts = MarshalTool.MarshalStructArrayToPtr<BradadexPoint2D64f>(cornersEx.imagePts, cornersEx.imagePts.Count());
                corners.worldPts = MarshalTool.MarshalStructArrayToPtr<BradadexPoint2D64f>(cornersEx.worldPts, cornersEx.worldPts.Count());
                corners.nPts = cornersEx.imagePts.Count();
                cornersEx.reserved = new int[10];
                corners.reserved = cornersEx.reserved;
            }

            ErrorInfoEnum retVal = (ErrorInfoEnum)BradadexLcCalibApi.bradadexLCCalibCalcTransMat(handle, ref corners, 1, referId, ref result);

            // Marshal.FreeHGlobal does nothing for IntPtr.Zero, so the empty case goes through
            // these calls too.
            Marshal.FreeHGlobal(corners.imagePts);
            Marshal.FreeHGlobal(corners.worldPts);
            return retVal;
        }

        /// <summary>
        /// Maps the points through the handle's transform into a new array of the same length. A
        /// null input returns BRADADEX_ERR_INPUT_NULL_POINTER and leaves outPoints null.
        /// </summary>
        public ErrorInfoEnum bradadexLCCalibTransPoint(BradadexPoint2D64f[] inPoints, out BradadexPoint2D64f[] outPoints)
        {
            outPoints = null;
            if (inPoints == null)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }

            outPoints = new BradadexPoint2D64f[inPoints.Length];
            // Passing the first elements by ref lets the native side fill outPoints directly.
            Int32 retVal = BradadexLcCalibApi.bradadexLCCalibTransPoint(handle, inPoints.Length, ref inPoints[0], ref outPoints[0]);
            return (ErrorInfoEnum)retVal;
        }

        public ErrorInfoEnum bradadexLCCalibWriteTransMat(string fileName)
        {
            ErrorInfoEnum retVal = (ErrorInfoEnum)BradadexLcCalibApi.bradadexLCCalibWriteTransMat(handle, fileName);
            return (ErrorInfoEnum)retVal;
        }

        public ErrorInfoEnum bradadexLCCalibReadTransMat(string fileName)
        {
            ErrorInfoEnum retVal = (ErrorInfoEnum)BradadexLcCalibApi.bradadexLCCalibReadTransMat(handle, fileName);
            return (ErrorInfoEnum)retVal;
        }

        #region 
        // Track whether Dispose has been called.
        private bool _IsDisposed = false;

        public void Dispose()
        {
            if (!_IsDisposed)
            {
                // The release and the disposed flag happen only for a non-zero handle.
                if (handle != IntPtr.Zero)
                {
                    bradadexLcCalibRelease();
                    GC.SuppressFinalize(this);
                    _IsDisposed = true;
                }
            }
        }
        #endregion
    }
}
