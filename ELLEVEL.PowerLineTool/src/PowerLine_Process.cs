/*
 * Fits a line in an 8-bit grey image with a native line engine and returns the line, its segment
 * and the engine's edge points in a PowerLine_Result. Execute first checks the feature license and
 * its inputs. It then turns a VisionPro affine rectangle into the engine's rotated-rectangle ROI,
 * sets the ROI, computes, and reads the engine's result block through pointers. The block is
 * released in a finally. Success or failure is reported only through the result's Message, with an
 * empty string meaning success.
 */
using System;
using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Algorithm.License;
using Cognex.VisionPro.Exceptions;

namespace ELLEVEL
{
    [Serializable()]
    public class PowerLine_Process : Cognex.VisionPro.Implementation.CogSerializableChangedEventBase, ICloneable
    {
        protected const long SfNextSf = 2L;
        /// <summary>
        /// Feature number passed to the license service; Execute goes on only when GetFeatureData
        /// returns 1 for it.
        /// </summary>
        private int _featureCode = 581;
        private LicenseService _licenseManager = LicenseService.Instance;

        public PowerLine_Process()
        {

        }
        public PowerLine_Process(PowerLine_Process other)
        {
        }

        private PowerLine_Process(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        #region Public Methods

        /// <summary>
        /// Clone gets only the field defaults, because the copy constructor copies nothing.
        /// </summary>
        public object Clone()
        {
            return new PowerLine_Process(this);
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Empty callback handed to every engine call as its log delegate, so engine log output is
        /// dropped.
        /// </summary>
        void LogFunction(long s)
        {
        }
        #endregion
        #region Public Method
        /// <summary>
        /// Each input failure returns at once with only Message set, in this order: license, image,
        /// then a caliper tool that has an expected line segment. roiInRoiNode and easyLineTool are
        /// used without a null check, so a fault with them surfaces through the catch blocks as the
        /// message.
        /// </summary>
        public unsafe PowerLine_Result Execute(CogImage8Grey inputImage, CogFindLineTool cogFindLineTool, CogRectangleAffine roiInRoiNode, WelmeFen.DalreNo_Structure_ToolPtr_Advanced easyLineTool)
        {
            PowerLine_Result result = new PowerLine_Result();
            result.Message = "";

            if (1 != _licenseManager.GetFeatureData(_featureCode))
            {
                string msg = "无软件功能许可！";
                result.Message = msg;
                return result;
            }

            if (inputImage == null)
            {
                result.Message = "请输入有效的图像！";
                return result;
            }
            if (cogFindLineTool == null || cogFindLineTool.RunParams.ExpectedLineSegment == null)
            {
                result.Message = "请输入有效的直线卡尺工具！";
                return result;
            }
            // Filled by the engine with the address of its result block, which is then read
            // directly as a native structure and released in the finally below.
            long pResultList = 0;
            try
            {

                WelmeFen.BasicFunctions.LogFunctions Log = new WelmeFen.BasicFunctions.LogFunctions(LogFunction);
                // As a linear transform from the image's selected space to the expected segment's
                // space; a non-linear one makes the cast yield null.
                CogTransform2DLinear trans = inputImage.GetTransform(inputImage.SelectedSpaceName, cogFindLineTool.RunParams.ExpectedLineSegment.SelectedSpaceName) as CogTransform2DLinear;
                double inputImageScale = trans.Scaling;
                cogFindLineTool.RunParams.ExpectedLineSegment.MapLinear(trans, CogCopyShapeConstants.GeometryOnly);
                // The ROI is mapped with the same transform, copying all properties, and its
                // values feed the engine rectangle below.
                CogRectangleAffine roiInImageTool = roiInRoiNode.MapLinear(trans, CogCopyShapeConstants.All);
                WelmeFen.DalreNo_Structure_RotRectangleParam roiParam = new WelmeFen.DalreNo_Structure_RotRectangleParam();
                roiParam.CenterX = (float)roiInImageTool.CenterX;
                roiParam.CenterY = (float)roiInImageTool.CenterY;
                // Radians to degrees for the engine, e.g. a rotation of π/2 becomes 90; skew is
                // converted the same way.
                roiParam.Angle = (float)(roiInImageTool.Rotation * 180.0 / Math.PI);
                roiParam.Width = (float)roiInImageTool.SideXLength;
                roiParam.Height = (float)roiInImageTool.SideYLength;
                roiParam.skewAngle = (float)(roiInImageTool.Skew * 180.0 / Math.PI);
                // Set ROI, compute, then fetch results must run in this order. CheckFunction turns
                // a nonzero status into an exception, which skips the rest of the steps.
                CheckFunction(WelmeFen.EasyLineFunctions.DalreNo_Function_EasyLine_SetRunRoi(easyLineTool, roiParam, Log));  //检测区域设置

                //执行直线拟合操作
                CheckFunction(WelmeFen.BasicFunctions_advanced.DalreNo_Function_Compute_Advanced(easyLineTool, Log));
                CheckFunction(WelmeFen.BasicFunctions_advanced.DalreNo_Function_GetToolResults_Advanced(easyLineTool, ref pResultList, Log));
                // The engine's result block is read in place through this pointer, so it must not
                // be used after the finally releases it.
                WelmeFen.DalreNo_Structure_EasyLine_Result* easyLineResultList = (WelmeFen.DalreNo_Structure_EasyLine_Result*)pResultList;

                CogLine line = new CogLine();
                CogLineSegment lineSegment = new CogLineSegment();
                WelmeFen.DalreNo_Structure_Point* Tpoint = (WelmeFen.DalreNo_Structure_Point*)(easyLineResultList->LinePoints.PointSetPtr);
                int TpointSize = easyLineResultList->LinePoints.PointCount;
                List<CogPointMarker> cogPointMarker = new List<CogPointMarker>();
                ICogTransform2D tran = inputImage.GetTransform(inputImage.SelectedSpaceName, roiInRoiNode.SelectedSpaceName);
                double px = 0, py = 0;
                for (int i = 0; i < TpointSize; i++)
                {
                    // Each engine point is shifted by half a pixel before mapping, e.g. (10, 20)
                    // is mapped as (10.5, 20.5).
                    tran.MapPoint(Tpoint[i].X + 0.5 , Tpoint[i].Y + 0.5 , out px, out py);
                    CogPointMarker point = new CogPointMarker();
                    point.SelectedSpaceName = inputImage.SelectedSpaceName;
                    point.X = px;
                    point.Y = py;
                    cogPointMarker.Add(point);
                }
                // Points are stored before the NaN check, so a run that finds no segment still
                // returns them.
                result.LinePoints = cogPointMarker;

                // A NaN start point means no segment was found; the finally still releases the
                // native results.
                if (float.IsNaN(easyLineResultList->Line.StartPoint.X))
                {
                    result.Message = "线段时无法检测到！";
                    return result;
                }
                lineSegment.StartX = (double)easyLineResultList->Line.StartPoint.X;
                lineSegment.StartY = (double)easyLineResultList->Line.StartPoint.Y;
                lineSegment.EndX = (double)easyLineResultList->Line.EndPoint.X;
                lineSegment.EndY = (double)easyLineResultList->Line.EndPoint.Y;
                line.X = (double)easyLineResultList->Line.CenterPoint.X;
                line.Y = (double)easyLineResultList->Line.CenterPoint.Y;
                double rotation = easyLineResultList->Line.Angle;
                // Degrees back to radians for VisionPro, e.g. 45 becomes about 0.785.
                rotation = (rotation * Math.PI) / 180;
                line.Rotation = rotation;
                // Transform from the image's selected space to itself; the mapped copies become
                // Line and Segment.
                CogTransform2DLinear tran1 = inputImage.GetTransform(inputImage.SelectedSpaceName, inputImage.SelectedSpaceName) as CogTransform2DLinear;
                result.Line = line.MapLinear(tran1, Cognex.VisionPro.CogCopyShapeConstants.GeometryOnly);
                result.Segment = lineSegment.MapLinear(tran1, CogCopyShapeConstants.GeometryOnly);
            }
            catch (CogException e)
            {
                // Both catch blocks store only the exception's message, so callers see failures
                // only through Message, never as a thrown exception.
                result.Message = e.Message;
            }
            catch (Exception e1)
            {
                result.Message = e1.Message;
            }
            finally
            {
                // Released on every path once the engine has handed the block over; a failed
                // release still shows as the message of an otherwise good run.
                if (pResultList != 0)
                {
                    int released = WelmeFen.BasicFunctions_advanced.DalreNo_Function_ReleaseToolResults_Advanced(WelmeFen.DalreNo_Enum_ToolType_Advanced.EasyLine, pResultList);
                    if (released != 0 && result.Message == "")
                        result.Message = Convert.ToString(released);
                }
            }
            // An empty Message marks a good run; any other text is an error or a status code.
            return result;
        }

        /// <summary>
        /// Zero is success; any other status throws with the code as its text, e.g. -3 gives the
        /// message "-3".
        /// </summary>
        void CheckFunction(Int32 i)
        {
            if (i != 0)
            {
                throw new Exception(Convert.ToString(i));
            }
        }
        #endregion
    }



}
