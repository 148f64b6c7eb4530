/*
 * Runs a native edge-pattern matching tool on one image region and turns its raw match records
 * into VisionPro result objects. Execute checks a license feature first. It then passes the image
 * and an optional rotated-rectangle or circle ROI, mapped into pixel space, to the native calls,
 * runs the tool and reads the result vector through unsafe pointers. Each match becomes a
 * PowerPat_SingleResult whose start point, angle and outer contour are mapped from pixel space
 * back into the input image's selected space, while its display contour points stay in pixel
 * space. Failures are reported through PowerPat_Results.Message rather than thrown.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Algorithm.License;

namespace ELLEVEL
{
    #region ToolResults

    /// <summary>
    /// One match: pose (PointX, PointY, PointRad in radians), scale, score, the matched model
    /// outline as either ROI_Rect or ROI_Circle, and contour markers for display.
    /// </summary>
    [System.Serializable]
    public class PowerPat_SingleResult
    {
        private double _pointX;
        private double _pointY;
        private double _pointRad;
        private double _scale;
        private double _score;
        /// <summary>
        /// Starts as an empty list, and the setter ignores null, so readers can iterate it without
        /// a null check.
        /// </summary>
        private List<CogPointMarker> _displayContourPoints = new List<CogPointMarker>();

        private CogRectangleAffine _roi_rect;
        private CogEllipse _roi_circle;

        public PowerPat_SingleResult() { }

        public List<CogPointMarker> DisplayContourPoints
        {
            get { return _displayContourPoints; }
            set { if (value != null) _displayContourPoints = value; }
        }
        public double PointX
        {
            get { return _pointX; }
            set { _pointX = value; }
        }
        public double PointY
        {
            get { return _pointY; }
            set { _pointY = value; }
        }
        public double PointRad
        {
            get { return _pointRad; }
            set { _pointRad = value; }
        }
        public double Score
        {
            get { return _score; }
            set { _score = value; }
        }
        public double Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }
        /// <summary>
        /// The ROI setters store a full copy of the shape, so later edits to the caller's shape do
        /// not change the stored one. Assigning null keeps the previous value.
        /// </summary>
        public CogRectangleAffine ROI_Rect
        {
            get { return _roi_rect; }
            set { if (value != null) _roi_rect = value.Copy(CogCopyShapeConstants.All); }
        }
        public CogEllipse ROI_Circle
        {
            get { return _roi_circle; }
            set { if (value != null) _roi_circle = value.Copy(CogCopyShapeConstants.All); }
        }
    }

    [System.Serializable()]
    public class PowerPat_Results : CogSerializableObjectBase, ICloneable
    {
        /// <summary>
        /// Kept apart from _items.Count. Execute sets it only after every match has been added, so
        /// it can differ from Items.Count.
        /// </summary>
        private int _count;
        private List<PowerPat_SingleResult> _items;
        private string _msg;

        public PowerPat_Results()
        {
            _items = new List<PowerPat_SingleResult>();
            _count = 0;
        }

        /// <summary>
        /// Copies the field references, so the new object and other share one item list, and item
        /// changes show through both. Clone relies on this constructor.
        /// </summary>
        public PowerPat_Results(PowerPat_Results other)
        {
            _count = other._count;
            _items = other._items;
            _msg = other._msg;
        }

        /// <summary>
        /// A null list gives an empty list and a Count of 0. Otherwise Count is taken from the list
        /// once and does not follow later additions.
        /// </summary>
        public PowerPat_Results(List<PowerPat_SingleResult> rs, string message)
        {
            _msg = message;
            if (rs is null)
            {
                _count = 0;
                _items = new List<PowerPat_SingleResult>();
                return;
            }
            _count = rs.Count;
            _items = rs;
        }

        private PowerPat_Results(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }
        public List<PowerPat_SingleResult> Items
        {
            get { return _items; }
            set { if (value != null || !_items.Equals(value)) _items = value; }
        }
        /// <summary>
        /// The getter indexes the list directly. The setter writes into the existing item only when
        /// index is below the list length, and does nothing otherwise.
        /// </summary>
        public PowerPat_SingleResult this[int index]
        {
            get { return _items[index]; }
            set
            {
                if (_items != null && _items.Count > index)
                {
                    _items[index].PointX = value.PointX;
                    _items[index].PointY = value.PointY;
                    _items[index].PointRad = value.PointRad;
                    _items[index].Scale = value.Scale;
                    _items[index].Score = value.Score;
                    // Pose, scale, score and fresh ROI copies are transferred, and the existing
                    // item's DisplayContourPoints are left as they were.
                    _items[index].ROI_Rect = value.ROI_Rect?.Copy(CogCopyShapeConstants.All);
                    _items[index].ROI_Circle = value.ROI_Circle?.Copy(CogCopyShapeConstants.All);
                }
            }
        }
        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }

        public object Clone()
        {
            return new PowerPat_Results(this);
        }
    }

    #endregion

    /// <summary>
    /// Wraps one call sequence on a native tool handle. It holds no match state between calls,
    /// apart from the license service reference and feature code.
    /// </summary>
    public class PowerPat_Process : CogSerializableChangedEventBase, ICloneable
    {
        protected const long SfNextSf = 2;

        private int _featureCode = 581;
        private LicenseService _licenseManager = LicenseService.Instance;

        public PowerPat_Process()
        {
        }

        public PowerPat_Process(PowerPat_Process other)
        {
        }

        private PowerPat_Process(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public object Clone()
        {
            return new PowerPat_Process(this);
        }

        /// <summary>
        /// Passed as the log callback to every native call that Execute makes.
        /// </summary>
        private void LogFunction(long s)
        {
        }

        /// <summary>
        /// roiType 1 uses rotRectRoi and 2 uses circleRoi. Any other value sends an empty region
        /// array. modelRoiType 0 reports the model outline as a rectangle, and any other value
        /// reports it as a circle. modelRotRectRoi and modelCircleRoi are not read here.
        /// </summary>
        public unsafe PowerPat_Results Execute(long toolHandle,
                                               WelmeFen.DalreNo_Structure_Image ellevelImg,
                                               CogImage8Grey inputImage, 
                                               int roiType, 
                                               CogRectangleAffine rotRectRoi, 
                                               CogCircle circleRoi,
                                               int modelRoiType,
                                               CogRectangleAffine modelRotRectRoi,
                                               CogCircle modelCircleRoi)
        {
            var rs = new PowerPat_Results();
            rs.Message = "";
            // Unless the feature data equals 1, the method returns an empty result carrying a
            // message and makes no native call.
            if (_licenseManager.GetFeatureData(_featureCode) != 1)
            {
                var msg = "授权已过期";
                rs.Message = msg;
                return rs;
            }

            try
            {
                //平台输入
                var log = new WelmeFen.BasicFunctions.LogFunctions(LogFunction);
                // Every native call returns 0 on success. CheckFunction turns any other code into
                // an exception, which the catch blocks below convert into rs.Message.
                CheckFunction(WelmeFen.BasicFunctions.DalreNo_Function_SetInputImage(toolHandle, ellevelImg, log));
                //平台加入 检测区域
                List<WelmeFen.DalreNo_Structure_RegionTypeAndParam> regionTypeParam = new List<WelmeFen.DalreNo_Structure_RegionTypeAndParam>();
                WelmeFen.DalreNo_Structure_RegionTypeAndParam rti = new WelmeFen.DalreNo_Structure_RegionTypeAndParam();
                rti.IsAdded = 1;//被添加的区域
                if (roiType == 1)
                {
                    // The ROI may be defined in any coordinate space. The transform maps it into
                    // "@" (pixel) space, the space the native tool works in.
                    var rt = inputImage.GetTransform("@", rotRectRoi.SelectedSpaceName) as CogTransform2DLinear;
                    var localRotRect = rotRectRoi.MapLinear(rt, CogCopyShapeConstants.GeometryOnly);
                    rti.Type = WelmeFen.DalreNo_Enum_RegionType.RotRectangle;
                    // Rotation is converted from radians to degrees for the native side. For
                    // example, π/2 becomes 90.
                    rti.RotRectangleParam = new WelmeFen.DalreNo_Structure_RotRectangleParam
                    {
                        CenterX = (float)localRotRect.CenterX,
                        CenterY = (float)localRotRect.CenterY,
                        Width = (float)localRotRect.SideXLength,
                        Height = (float)localRotRect.SideYLength,
                        Angle = (float)(localRotRect.Rotation * 180 / Math.PI)
                    };
                    regionTypeParam.Add(rti);
                }
                else if (roiType == 2)
                {
                    var rt = inputImage.GetTransform("@", circleRoi.SelectedSpaceName) as CogTransform2DLinear;
                    var localCircle = circleRoi.MapLinear(rt, CogCopyShapeConstants.GeometryOnly);
                    rti.Type = WelmeFen.DalreNo_Enum_RegionType.Circle;
                    // The mapped circle comes back with separate X and Y radii, and the native
                    // circle takes their mean. For example, radii 40 and 50 give 45. A full 0 to
                    // 360 degree arc is sent.
                    rti.CircleParam = new WelmeFen.DalreNo_Structure_CircleParam
                    {
                        CenterX = (float)localCircle.CenterX,
                        CenterY = (float)localCircle.CenterY,
                        Radius = (float)(localCircle.RadiusX + localCircle.RadiusY) / 2.0f,
                        StartAngle = 0,
                        AngleRange = 360,
                    };
                    regionTypeParam.Add(rti);
                }

                // When no region was added, an empty array with count 0 is passed.
                WelmeFen.DalreNo_Structure_RegionTypeAndParam[] paramVec = regionTypeParam.ToArray();
                CheckFunction(WelmeFen.BasicFunctions.DalreNo_Function_SetRegionParam(toolHandle, paramVec, regionTypeParam.Count, log));
                //平台 执行检测
                WelmeFen.DalreNo_Structure_ToolPtr ellevel_ToolPtr = new WelmeFen.DalreNo_Structure_ToolPtr();
                ellevel_ToolPtr.Type = WelmeFen.DalreNo_Enum_ToolType.EdgePatternTool;
                ellevel_ToolPtr.ToolHandle = toolHandle;
                int backInt = WelmeFen.BasicFunctions.DalreNo_Function_Compute(ellevel_ToolPtr, 0, log);
                // Codes -1 and -2 get their own messages and return with no items. Any other
                // nonzero code is thrown by CheckFunction and reported as its number.
                if (backInt == -1)
                {
                    rs.Message = "检测失败，出现内部异常";
                    return rs;
                }
                else if (backInt == -2)
                {
                    rs.Message = "检测失败，ROI 与 输入图像不相交，或与掩模不相交";
                    return rs;
                }
                else CheckFunction(backInt);

                Int64 getResultPtr = 0;
                CheckFunction(WelmeFen.BasicFunctions.DalreNo_Function_GetToolResults(ellevel_ToolPtr, ref getResultPtr, log));
                // The native call writes the address of a result vector into getResultPtr. It is
                // read in place, and ResultCount gives the number of records behind ResultPtr.
                WelmeFen.DalreNo_Structure_EdgePatternToolNew_ResultVec* resVec = (WelmeFen.DalreNo_Structure_EdgePatternToolNew_ResultVec*)getResultPtr;
                WelmeFen.DalreNo_Structure_EdgePatternNewTool_Result* resPtr = (*resVec).ResultPtr;
                int cnt = (*resVec).ResultCount;
                //把每个匹配结果返回按照平台窗口定义
                CogTransform2DLinear tr = inputImage.GetTransform(inputImage.SelectedSpaceName, "@") as CogTransform2DLinear;


                // tr maps "@" pixel coordinates into the input image's selected space, the reverse
                // of the ROI transform above. Every pose and outline in the loop goes through it.
                for (int i = 0; i < cnt; i++)
                {
                    double x1 = resPtr[i].Pose.StartPoint.X;
                    double y1 = resPtr[i].Pose.StartPoint.Y;
                    // Instead of offsetting the angle, a point one pixel along the match direction
                    // is built and mapped with the start point. The angle is then recomputed in
                    // the output space, so rotation, scaling or flips in tr are reflected. For
                    // example, 90° from (10,20) gives (10,21), and an identity tr returns
                    // atan2(1,0) = π/2.
                    double angle = resPtr[i].Pose.Angle * Math.PI / 180.0;
                    double dx = Math.Cos(angle);
                    double dy = Math.Sin(angle);
                    double x2 = x1 + dx;
                    double y2 = y1 + dy;

                    double x1_out = 0, y1_out = 0, x2_out = 0, y2_out = 0;
                    tr.MapPoint(x1, y1, out x1_out, out y1_out);
                    tr.MapPoint(x2, y2, out x2_out, out y2_out);
                    double angle_out = Math.Atan2(y2_out - y1_out, x2_out - x1_out);//弧度
                    PowerPat_SingleResult re = new PowerPat_SingleResult
                    {
                        PointX = x1_out,
                        PointY = y1_out,
                        PointRad = angle_out,
                        Scale = resPtr[i].Scale,
                        Score = resPtr[i].Score,
                    };
                    // Only the outline type chosen by modelRoiType is filled in, and the other ROI
                    // property stays null.
                    if (modelRoiType == 0) 
                    {
                        var roiRect = new CogRectangleAffine()
                        {
                            CenterX = resPtr[i].OuterContour.RotRectangleParam.CenterX,
                            CenterY = resPtr[i].OuterContour.RotRectangleParam.CenterY,
                            SideXLength = resPtr[i].OuterContour.RotRectangleParam.Width,
                            SideYLength = resPtr[i].OuterContour.RotRectangleParam.Height,
                            Rotation = resPtr[i].OuterContour.RotRectangleParam.Angle * Math.PI / 180.0,
                            SelectedSpaceName = "@",
                        }.MapLinear(tr, CogCopyShapeConstants.GeometryOnly);
                        // MapLinear gives geometry in the output space, so the shape is relabelled
                        // with the input image's selected space to match its new coordinates.
                        roiRect.SelectedSpaceName = inputImage.SelectedSpaceName;
                        re.ROI_Rect = roiRect;
                    }
                    else
                    {
                        var modelCircle = new CogEllipse()
                        {
                            CenterX = resPtr[i].OuterContour.CircleParam.CenterX,
                            CenterY = resPtr[i].OuterContour.CircleParam.CenterY,
                        };
                        // The native outline is a true circle, so both ellipse radii get the same
                        // value before mapping. After mapping, the radii can differ if tr scales
                        // the axes unevenly.
                        modelCircle.RadiusX = modelCircle.RadiusY = resPtr[i].OuterContour.CircleParam.Radius;
                        modelCircle.SelectedSpaceName = "@";
                        var roiCircle = modelCircle.MapLinear(tr, CogCopyShapeConstants.GeometryOnly);
                        roiCircle.SelectedSpaceName = inputImage.SelectedSpaceName;
                        re.ROI_Circle = roiCircle;
                    }
                    // Display points are read from native memory by index up to
                    // DisplayPointsNumber. They are kept in "@" space and not mapped through tr.
                    WelmeFen.DalreNo_Structure_Point* p = resPtr[i].DisplayContoursPtr;

                    List<CogPointMarker> display_ps = new List<CogPointMarker>();
                    for (int j = 0; j < resPtr[i].DisplayPointsNumber; j++)
                    {
                        var point_marker = new CogPointMarker
                        {
                            Interactive = false,
                            SelectedSpaceName = "@",
                            X = (double)p[j].X,
                            Y = (double)p[j].Y,
                        };
                        
                        display_ps.Add(point_marker);
                    }

                    re.DisplayContourPoints = display_ps;
                    rs.Items.Add(re);
                }
                // Count is set only after the loop ends. If an exception is raised partway, any
                // items already added stay in Items while Count remains 0.
                rs.Count = cnt;

            }
            catch (CogException ex)
            {
                // Both catch blocks only record the message, so callers must check Message rather
                // than expect an exception.
                rs.Message = ex.Message;
            }
            catch (Exception ex1)
            {
                rs.Message = ex1.Message;
            }
            return rs;
        }

        /// <summary>
        /// Converts a nonzero native status into an exception whose message is the code in decimal,
        /// for example "-3".
        /// </summary>
        private void CheckFunction(int i)
        {
            if (i != 0)
            {
                throw new Exception(Convert.ToString(i));
            }
        }
    }
}
