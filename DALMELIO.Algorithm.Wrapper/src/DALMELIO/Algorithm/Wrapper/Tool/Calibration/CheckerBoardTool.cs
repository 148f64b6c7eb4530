/*
 * Runs a checkerboard calibration through a native library. Calibrate sets the input image,
 * converts a CheckerBoardParameter into the native parameter structure and runs the calibration.
 * It then reads back the transforms, the corrected image and the point results into a
 * CheckerBoardResult. Each native step is checked in turn, and the first failure returns the
 * result with Success false and the message in ErrorCode. The parameter points are copied into
 * unmanaged buffers owned by the tool object; each conversion frees the previous buffers, and
 * Dispose frees the last ones.
 */
using WelmeFen;
using static WelmeFen.BasicFunctions;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.Calibration
{
    public class CheckerBoardTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.CheckerboardTool;

        /// <summary>
        /// Unmanaged copies of the parameter points, whose addresses are written into the native
        /// structure; each is zero when nothing is allocated.
        /// </summary>
        private IntPtr imgPointsBuffer = IntPtr.Zero;
        private IntPtr boardPointsBuffer = IntPtr.Zero;

        /// <summary>
        /// Frees the old buffer, then, unless the array is empty, allocates points.Length times the
        /// struct size and copies each point in. For example, three points take three struct sizes.
        /// The caller must store the returned pointer, because the old one is no longer valid.
        /// </summary>
        private static unsafe IntPtr CopyPointsToUnmanaged(IntPtr oldBuffer, DalreNo_Structure_Point[] points)
        {
            if (oldBuffer != IntPtr.Zero)
                Marshal.FreeHGlobal(oldBuffer);
            // An empty array yields IntPtr.Zero, so the native structure receives a null point
            // pointer.
            if (points.Length == 0)
                return IntPtr.Zero;
            IntPtr buffer = Marshal.AllocHGlobal(points.Length * sizeof(DalreNo_Structure_Point));
            DalreNo_Structure_Point* p = (DalreNo_Structure_Point*)buffer;
            for (int i = 0; i < points.Length; i++)
                p[i] = points[i];
            return buffer;
        }

        /// <summary>
        /// The point buffers are freed after the native tool is released, since it may still
        /// refer to them until then. Copying no points frees a buffer and leaves it at zero.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            imgPointsBuffer = CopyPointsToUnmanaged(imgPointsBuffer, new DalreNo_Structure_Point[0]);
            boardPointsBuffer = CopyPointsToUnmanaged(boardPointsBuffer, new DalreNo_Structure_Point[0]);
        }

        /// <summary>
        /// 将参数转换成DCCK2D需要的结构体
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private unsafe DalreNo_Structure_CheckerboardTool_Parameter ToDalreNoStructureCheckerboardToolParameter(CheckerBoardParameter parameter)
        {
            DalreNo_Structure_CheckerboardTool_Parameter parm = new DalreNo_Structure_CheckerboardTool_Parameter();
            parm.CodeSkipInBoard = parameter.CodeSkipInBoard;
            parm.InlierRatio = parameter.InlierRatio;
            parm.PointDist = (float)parameter.PointDist;
            parm.ImgWidth = parameter.ImgWidth;
            parm.ImgHeight = parameter.ImgHeight;
            // The enums are converted by integer value, so the managed and native enums must keep
            // the same numeric values.
            parm.MapType = (int)parameter.MapType;
            parm.boardType = (DalreNo_Enum_Checkerboard_BoardType)((int)parameter.BoardType);
            // The native field is a byte: 1 for true and 0 for false.
            parm.CalibFromImage = (byte)(parameter.CalibFromImage ? 1 : 0);
            parm.PointCount = parameter.PointCount;
            // The points are copied to unmanaged buffers that stay valid until the next call, so
            // the native side can read them safely.
            imgPointsBuffer = CopyPointsToUnmanaged(imgPointsBuffer, parameter.ImgPoints.Select(p => new DalreNo_Structure_Point() { X = (float)p.X, Y = (float)p.Y }).ToArray());
            parm.ImgPoints = (DalreNo_Structure_Point*)imgPointsBuffer;
            boardPointsBuffer = CopyPointsToUnmanaged(boardPointsBuffer, parameter.BoardPoints.Select(p => new DalreNo_Structure_Point() { X = (float)p.X, Y = (float)p.Y }).ToArray());
            parm.BoardPoints = (DalreNo_Structure_Point*)boardPointsBuffer;
            return parm;
        }

        /// <summary>
        /// Fills the first row with R00, R10, Tx and the second with R01, R11, Ty, so R10 lands at
        /// [0,1] and R01 at [1,0]. The third row is Px, Py, Pz.
        /// </summary>
        private double[,] DalreNo_Structure_TransformMatrixToArray(DalreNo_Structure_TransformMatrix matrix)
        {
            return new double[,]
            {
                { matrix.R00, matrix.R10, matrix.Tx },
                { matrix.R01, matrix.R11, matrix.Ty },
                { matrix.Px, matrix.Py, matrix.Pz }
            };
        }

        /// <summary>
        /// On success, the result holds both transforms, the source and corrected images, the RMS
        /// and the paired and corrected point lists.
        /// </summary>
        public unsafe CheckerBoardResult Calibrate(IVPImage image, CheckerBoardParameter parameter)
        {
            string errMsg = string.Empty;
            CheckerBoardResult result = new CheckerBoardResult();

            if (!(result.Success = this.SetInputImage(image, out errMsg)))
            {
                result.ErrorCode = errMsg;
                return result;
            }
            // SrcImg is set only after the native side has accepted the image.
            result.SrcImg = image;
            var structureParm = ToDalreNoStructureCheckerboardToolParameter(parameter);
            // These four fields override whatever the parameter held: calibration always runs from
            // the image, the image's own size is used, and the inlier ratio is fixed at 90.
            structureParm.CalibFromImage = 1;
            structureParm.ImgHeight = image.Height;
            structureParm.ImgWidth = image.Width;
            structureParm.InlierRatio = 90;
            // The native call receives the address of this local structure as a long. That
            // structure lives only as long as this method, while the point arrays it points to
            // live in the tool's buffers.
            long calParm = (long)(&structureParm);
            if (!(result.Success = this.Check(BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, calParm, LogFunc), out errMsg)))
            {
                result.ErrorCode = errMsg;
                return result;
            }
            // Calibration must run after the parameter is set, and the getters below read what it
            // produced through the same tool handle.
            if (!(result.Success = this.Check(BasicFunctions.DalreNo_Function_CalibrationAndCreateNode(toolPtr, LogFunc), out errMsg)))
            {
                result.ErrorCode = errMsg;
                return result;
            }
            //获取去畸变变换
            DalreNo_Structure_TransformMatrix transform = new DalreNo_Structure_TransformMatrix();
            if (!(result.Success = this.Check(BasicFunctions.DalreNo_Function_GetCalibedTransform(toolPtr.ToolHandle, ref transform, LogFunc), out errMsg)))
            {
                result.ErrorCode = errMsg;
                return result;
            }
            // The affine VPTransform is built from the same cells that
            // CheckerBoardResult.DoDeserialize uses, so a stored and reloaded result rebuilds the
            // same transform.
            result.Transform_Img2Calibed_Array = DalreNo_Structure_TransformMatrixToArray(transform);
            result.Transform_Img2Calibed = new VPTransform(
            result.Transform_Img2Calibed_Array[0, 0],
            result.Transform_Img2Calibed_Array[0, 1],
            result.Transform_Img2Calibed_Array[1, 0],
            result.Transform_Img2Calibed_Array[1, 1],
            result.Transform_Img2Calibed_Array[0, 2],
            result.Transform_Img2Calibed_Array[1, 2]);
            //获取图像到DMC平面变换
            DalreNo_Structure_TransformMatrix transformMatrix = new DalreNo_Structure_TransformMatrix();
            if (!(result.Success = this.Check(BasicFunctions.DalreNo_Function_GetTransform_SrcImg2DstImg(toolPtr.ToolHandle, ref transformMatrix, LogFunc), out errMsg)))
            {
                result.ErrorCode = errMsg;
                return result;
            }
            result.Transform_Src2Dst_Array = DalreNo_Structure_TransformMatrixToArray(transformMatrix);
            //获取校正图像
            DalreNo_Structure_Image image1 = new DalreNo_Structure_Image();
            if (!(result.Success = this.Check(BasicFunctions.DalreNo_Function_GetCalibedImage(toolPtr.ToolHandle, ref image1, LogFunc), out errMsg)))
            {
                result.ErrorCode = errMsg;
                return result;
            }
            result.CalibedImg = DALRENOHelper.StructureToVPImage(image1);

            //获取结果
            long resultptr = 0;
            // If fetching the results fails, the results and result images are still released
            // before returning.
            if (!(result.Success = this.Check(BasicFunctions.DalreNo_Function_GetToolResults(toolPtr, ref resultptr, LogFunc), out errMsg)))
            {
                BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, resultptr);
                BasicFunctions.DalreNo_Function_ReleaseToolResultImages(ref toolPtr);
                result.ErrorCode = errMsg;
                return result;
            }
            try
            {
                DalreNo_Structure_CheckerboardTool_Result* cbtResultPtr = (DalreNo_Structure_CheckerboardTool_Result*)resultptr;

                result.RMS = cbtResultPtr->Rms;
                // PointCount governs the paired image and board points, and DisplayPointCount
                // governs the corrected points. The native arrays are read up to these counts.
                int count = cbtResultPtr->PointCount;
                int displayCount = cbtResultPtr->DisplayPointCount;
                DalreNo_Structure_Point* pImgPoints = cbtResultPtr->ImgPoints;
                DalreNo_Structure_Point* pBoardPoints = cbtResultPtr->BoardPoints;
                DalreNo_Structure_Point* pCorrectedImagePoints = cbtResultPtr->CorrectedImagePoints;
                for (int i = 0; i < count; i++)
                {
                    // One new ID is shared by both points of a pair, so an image point and its
                    // board point can be matched by ID. Corrected points get no shared ID.
                    Guid id = Guid.NewGuid();
                    result.ImgPoints.Add(new VPPoint(pImgPoints[i].X, pImgPoints[i].Y) { SpaceName = "Root", ID = id, Mode = PointMode.TargetPoint });
                    result.BoardPoints.Add(new VPPoint(pBoardPoints[i].X, pBoardPoints[i].Y) { SpaceName = "Root", ID = id, Mode = PointMode.TargetPoint });
                }
                for (int i = 0; i < displayCount; i++)
                {
                    result.CorrectedImagePoints.Add(new VPPoint(pCorrectedImagePoints[i].X, pCorrectedImagePoints[i].Y) { SpaceName = "Root", Mode = PointMode.TargetPoint });
                }
            }
            finally
            {
                // The release runs whether or not copying threw. A failed release is only logged
                // and does not change Success.
                if (!Check(BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, resultptr), out errMsg))
                {
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Base, this.GetType().Name, this.GetType().Name, errMsg);
                }
                // Result images are released on this path as well, after the results.
                BasicFunctions.DalreNo_Function_ReleaseToolResultImages(ref toolPtr);
            }
            return result;
        }
    }
}
