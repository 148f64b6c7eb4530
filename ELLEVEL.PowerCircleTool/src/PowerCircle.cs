/*
 * Fits a circle to edge points inside an arc-shaped region of a grey image by driving a native
 * circle tool, then turns its output into VisionPro shapes. PowerCircle_Process.Execute checks a
 * license feature and maps the arc into Base coordinates. It hands the tool the centre, radius,
 * start angle and signed sweep, runs it, and reads the native result block through a pointer. The
 * fitted points and circle go into a PowerCircle_Result, whose Message stays empty on success and
 * otherwise holds the reason or a native status code. The native block is released in a finally
 * clause whenever the tool has returned its address.
 */
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;


namespace ELLEVEL
{
    /// <summary>
    /// Holds one fit: the circle, the edge points found and a message; Clone goes through the copy
    /// constructor.
    /// </summary>
    [Serializable]
    public class PowerCircle_Result:CogSerializableObjectBase,ICloneable
    {
        private CogCircle _circle;//拟合圆
        private List<CogPointMarker> _circlePoints;//拟合圆顶点集合

        private string _msg;//异常信息
        public PowerCircle_Result() { }
        /// <summary>
        /// The circle is copied with all shape settings, while the point list reference is
        /// assigned, so both results refer to the same list.
        /// </summary>
        public PowerCircle_Result(PowerCircle_Result other)
        {

            if (other._circle != null)
            {
                _circle = other._circle.Copy(CogCopyShapeConstants.All);
            }
            if (other._circlePoints != null)
            {
                _circlePoints = other._circlePoints;
            }
            _msg = other._msg;
        }
        /// <summary>
        /// The segment argument is not read; a null circle or null list leaves that field null.
        /// </summary>
        public PowerCircle_Result(CogCircle circle, CogLineSegment segment, List<CogPointMarker>ps, string message)
        {
            
            if (circle != null)
            {
                _circle = circle.Copy(CogCopyShapeConstants.All);
            }
            
            if (ps != null)
            {
                _circlePoints = ps;
            }
            
            _msg = message;
        }
        private PowerCircle_Result(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            
        }
        public CogCircle Circle
        {
            get => _circle;
            // A null value is ignored and the previous circle kept; any other value is stored as a
            // copy.
            set
            {
                if (value != null)
                {
                    _circle = value.Copy(CogCopyShapeConstants.All);
                }
            }
        }
        public List<CogPointMarker> CirclePoints
        {
            get => _circlePoints;
            set => _circlePoints = value;
        }

      
        public string Message { get => _msg; set => _msg = value; }
        public object Clone()
        {
            return new PowerCircle_Result(this);
        }
    }
    /// <summary>
    /// Has no per-instance settings besides the feature number and the shared license service, so a
    /// clone starts from the same defaults.
    /// </summary>
    public class PowerCircle_Process : CogSerializableChangedEventBase, ICloneable
    {
        /// <summary>
        /// Passed to the license service; Execute goes on only when the service returns exactly 1.
        /// </summary>
        private int _featureCode = 581;//算法注册码
        private LicenseService _licenseManager = LicenseService.Instance;//license检测工具类
        public PowerCircle_Process() { }
        public PowerCircle_Process(PowerCircle_Process other)
        {


        }
        private PowerCircle_Process(SerializationInfo info, StreamingContext context) :
             base(info, context)
        {
           

        }
        public object Clone()
        {
            return new PowerCircle_Process(this);
        }
        /// <summary>
        /// No-op callback handed to the native tool for its log output.
        /// </summary>
        private void LogFunction(long s) { }
        /// <summary>
        /// Returns a result on every path instead of throwing: no license, a null image or a null
        /// arc set Message and leave Circle null, and native failures leave the status code as
        /// text. The caller supplies an already configured tool handle and the expected radius in
        /// pixels.
        /// </summary>
        public PowerCircle_Result Execute(CogImage8Grey inputImage,
            CogCircularArc roi, float circleRadiusPxl, WelmeFen.DalreNo_Structure_ToolPtr_Advanced easyCircleTool)
        {
            PowerCircle_Result result = new PowerCircle_Result();
            result.Message = "";

            // Check if we are licensed 版本检查
            if (1 != _licenseManager.GetFeatureData(_featureCode))
            {
                string message = "您还没有授权激活价格，请联系供应商获取授权";
                result.Message = message;
                return result;
            }
            // The image is checked before the arc, so with both null only the image message is
            // set.
            if (inputImage == null)
                result.Message = "输入的图像为空";

            else if (roi == null)
                result.Message = "输入的圆弧为空";
            else
            {
                // Filled by the engine with the address of its result block, which is released
                // in the finally below.
                long outPtr = 0;
                // Each native call goes through CheckFunction, so the first nonzero status skips
                // the later steps and ends in a catch with the code as message.
                try
                { 
                    WelmeFen.BasicFunctions.LogFunctions logFunction = new
                         WelmeFen.BasicFunctions.LogFunctions(LogFunction);

                    // Arc centre, start and end are mapped with this transform, and the mapped
                    // values are what the native tool receives.
                    CogTransform2DLinear transBase =
                        inputImage.GetTransform(CogImageSpaceConstants.Base,
                        roi.SelectedSpaceName) as CogTransform2DLinear;

                    double scaling = transBase.Scaling;

                    double center_x, center_y;
                    transBase.MapPoint(roi.CenterX, roi.CenterY, out center_x, out center_y);

                    double startx, starty;
                    transBase.MapPoint(roi.StartX, roi.StartY, out startx, out starty);


                    double endx, endy;
                    transBase.MapPoint(roi.EndX, roi.EndY, out endx, out endy);

                    // Cross product of the centre-to-start and centre-to-end vectors; its sign
                    // gives the turn direction in Base space. Example: centre (0,0), start (1,0),
                    // end (0,1) gives 1*1 - 0*0 = 1.
                    double multi =(startx - center_x) * (endy - center_y)
                        - (starty - center_y) * (endx - center_x);

                    WelmeFen.DalreNo_Structure_CircleParam circle;
                    circle = new WelmeFen.DalreNo_Structure_CircleParam();
                    circle.CenterX = (float)center_x;
                    circle.CenterY = (float)center_y;
                    circle.Radius = circleRadiusPxl;
                    // Degrees from the positive x axis; a start at (cx, cy+10) gives atan2(10, 0)
                    // = 90.
                    circle.StartAngle = (float)(Math.Atan2(starty - center_y, startx - center_x) 
                        * 180.0 / Math.PI);

                    // The magnitude is always |AngleSpan| in degrees and the sign follows multi.
                    // With multi = 1, AngleSpan = π/2 takes this branch for 90, and AngleSpan =
                    // -π/2 takes the else branch, also 90. With multi negative either branch gives
                    // -90. Zero multi or zero span goes to the else branch.
                    if (multi * roi.AngleSpan > 0)
                    {//顺时针
                        circle.AngleRange = (float)((roi.AngleSpan) * 180.0 / Math.PI);
                    }
                    else
                    {//逆时针
                        circle.AngleRange = (float)(-(roi.AngleSpan) * 180.0 / Math.PI);
                    }

                    // Set the run region
                    CheckFunction(WelmeFen.EasyCircleFunctions.
                        DalreNo_Function_EasyCircle_SetRunRoi(easyCircleTool, circle,
                        logFunction));

                    // Execute
                    CheckFunction(WelmeFen.BasicFunctions_advanced.
                        DalreNo_Function_Compute_Advanced(easyCircleTool, logFunction));

                    // Get the results
                    CheckFunction(WelmeFen.BasicFunctions_advanced.
                        DalreNo_Function_GetToolResults_Advanced(easyCircleTool, ref outPtr, logFunction));

                    // outPtr is the address of a native result block owned by the tool; it is read
                    // in place and released in the finally below.
                    unsafe
                    {
                        // The struct is copied out, but the point array it points to is still
                        // native memory and must be read before the finally releases the block.
                        WelmeFen.DalreNo_Structure_EasyCircle_Result result_easycircle =
                        *(WelmeFen.DalreNo_Structure_EasyCircle_Result*)outPtr;

                        var circle_result = new CogCircle();

                        WelmeFen.DalreNo_Structure_Point* weightedPoints =
                         (WelmeFen.DalreNo_Structure_Point*)result_easycircle.CirclePoints.PointSetPtr;

                        int count_circle_points = result_easycircle.CirclePoints.PointCount;

                        List<CogPointMarker> points = new List<CogPointMarker>();

                        //将返回的点集合也加载到CogPointMarker集合中便于显示
                        ICogTransform2D transform =
                            inputImage.GetTransform(CogImageSpaceConstants.Base, CogImageSpaceConstants.Internal);

                        double bx = 0.0, by = 0.0;

                        // Add all the points
                        for (int i = 0; i < count_circle_points; i++)
                        {

                            // 0.5 is added to each coordinate before mapping with the
                            // Base/Internal transform; each marker takes the image's selected
                            // space name.
                            transform.MapPoint((double)(weightedPoints[i].X + 0.5), (double)(weightedPoints[i].Y + 0.5), out bx, out by);

                            CogPointMarker point_marker_i = new CogPointMarker();
                            point_marker_i.SelectedSpaceName = inputImage.SelectedSpaceName;
                            point_marker_i.X = bx;
                            point_marker_i.Y = by;

                            points.Add(point_marker_i);
                        }
                        // Points are stored before the NaN check, so a run with no fitted circle
                        // still returns its edge points.
                        result.CirclePoints = points;

                        // Set the circle parameters
                        if (float.IsNaN(result_easycircle.Circle.CenterPoint.X))
                        {
                            result.Message = "无拟合结果";
                            return result;
                        }
                        circle_result.CenterX = result_easycircle.Circle.CenterPoint.X;
                        circle_result.CenterY = result_easycircle.Circle.CenterPoint.Y;
                        circle_result.Radius = result_easycircle.Circle.Radius;

                        CogTransform2DLinear transInternal =
                            inputImage.GetTransform(CogImageSpaceConstants.Internal,
                            CogImageSpaceConstants.Base) as CogTransform2DLinear;

                        // A linear transform can turn the circle into an ellipse when scaling
                        // differs by axis; the radius averages both, e.g. RadiusX 10 and RadiusY
                        // 12 give 11.
                        CogEllipse ellipse = circle_result.MapLinear(transInternal, CogCopyShapeConstants.None);

                        CogCircle circle_ok = new CogCircle();
                        circle_ok.SelectedSpaceName = inputImage.SelectedSpaceName;
                        circle_ok.CenterX = ellipse.CenterX;
                        circle_ok.CenterY = ellipse.CenterY;
                        circle_ok.Radius = (ellipse.RadiusX + ellipse.RadiusY) * 0.5;

                        result.Circle = circle_ok;
                    }
                }
                catch (CogException ex)
                {
                    result.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    // Also catches the exceptions thrown by CheckFunction, whose message is the
                    // native status, e.g. "3".
                    result.Message = ex.Message;
                }
                finally
                {
                    // Released on every path once the engine has handed the block over; a failed
                    // release still shows as the message of an otherwise good run.
                    if (outPtr != 0)
                    {
                        // A nonzero release status replaces Message only while it is empty, so an
                        // earlier error message is kept.
                        int released = WelmeFen.BasicFunctions_advanced.DalreNo_Function_ReleaseToolResults_Advanced(
                            WelmeFen.DalreNo_Enum_ToolType_Advanced.EasyCircle, outPtr);
                        if (released != 0 && result.Message == "")
                            result.Message = Convert.ToString(released);
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Turns any nonzero native status into an exception whose message is that number, e.g. -2
        /// gives "-2".
        /// </summary>
        private void CheckFunction(int i)
        {
            if (i != 0) throw new Exception(Convert.ToString(i));
        }

    }
}
