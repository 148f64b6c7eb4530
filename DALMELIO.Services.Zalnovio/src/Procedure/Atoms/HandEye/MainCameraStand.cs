/*
 * Holds the state of the main camera station in a hand-eye calibration and runs its calibration
 * steps. Calibrate dispatches on the command. A checkerboard command goes straight to the
 * calibration processor. Each N-point command records one image/robot pair, with translation steps
 * in _nPoints and later steps in _toolPoints, and the end command hands both dictionaries to the
 * processor and stores the returned rotation center, tool offset and rotation mode. In
 * custom-image mode the feature coordinates come from the CustomX/CustomY ref items and the robot
 * coordinates come from the command, mirrored about the first point when the command asks.
 * Serialize writes base data first and Deserialize reads it last, round-tripping the settings,
 * points and first checkerboard data as XML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    /// <summary>
    /// 主站
    /// </summary>
    public class MainCameraStand : CameraStand, IMainCameraStand
    {
        #region 序列化节点

        /// <summary>
        /// 装配模式
        /// </summary>
        public const string SegAssemblyMode = "AssemblyMode";
        /// <summary>
        /// N点标定中，平移步数
        /// </summary>
        private const string SegTranslateStepCount = "TranslateStepCount";
        /// <summary>
        /// N点标定中，旋转步数
        /// </summary>
        private const string SegRotateStepCount = "RotateStepCount";
        /// <summary>
        /// 标定目标模式
        /// </summary>
        private const string SegCalibTargetMode = "CalibTargetMode";
        /// <summary>
        /// 工具偏离点的X值
        /// </summary>
        private const string SegToolX = "ToolX";
        /// <summary>
        /// 工具偏离点的Y值
        /// </summary>
        private const string SegToolY = "ToolY";
        /// <summary>
        /// 补偿X
        /// </summary>
        private const string SegCompensationX = "CompensationX";
        /// <summary>
        /// 补偿Y
        /// </summary>
        private const string SegCompensationY = "CompensationY";
        /// <summary>
        /// 是否需要补偿值
        /// </summary>
        private const string SegNeedCompensation = "NeedCompensation";
        /// <summary>
        /// 是否需要畸变矫正
        /// </summary>
        private const string SegNeedDistortionCorrection = "NeedDistortionCorrection";

        /// <summary>
        /// The rotation mode and rotation center are written by Serialize and read back by
        /// Deserialize.
        /// </summary>
        private const string SegRotationMode = "RotationMode";
        private const string SegCenterX = "CenterX";
        private const string SegCenterY = "CenterY";

        /// <summary>
        /// N点集合
        /// </summary>
        private const string SegNPoints = "NPoints";
        private const string SegNPoint = "NPoint";
        /// <summary>
        /// 偏离点集合
        /// </summary>
        private const string SegToolPoints = "ToolPoints";
        private const string SegToolPoint = "ToolPoint";
        /// <summary>
        /// Tool points are also written with these Image* keys for their X, Y and R, so Serialize
        /// and Deserialize must keep using the same names for both point kinds.
        /// </summary>
        private const string SegImageX = "ImageX";
        private const string SegImageY = "ImageY";
        private const string SegImageR = "ImageR";
        private const string SegRobotX = "RobotX";
        private const string SegRobotY = "RobotY";
        private const string SegRobotR = "RobotR";
        private const string SegNeedIgnore = "NeedIgnore";
        private const string SegKey = "Key";
        /// <summary>
        /// Wraps the serialized first checkerboard data; Serialize adds this element only when that
        /// data exists.
        /// </summary>
        private const string SegFirstCheckerboardTool = "FirstCheckerboardTool";
        private const string SegToolMode = "ToolMode";

        /// <summary>
        /// Wrapper element names for the serialized CustomX, CustomY and CustomRecord ref items;
        /// Deserialize looks for a RefItem child inside each.
        /// </summary>
        private const string SegCustomX = "CustomX";
        private const string SegCustomY = "CustomY";
        private const string SegCustomRecord = "CustomRecord";
        #endregion

        #region 主相机独有属性

        /// <summary>
        /// N点标定中，平移步数
        /// </summary>
        public int TranslateStepCount { get; set; } = 9;

        /// <summary>
        /// N点标定中，旋转步数
        /// </summary>
        public int RotateStepCount { get; set; } = 3;

        /// <summary>
        /// 工具计算模式
        /// </summary>
        public ToolCalculateModelConstants ToolMode { get; set; } = ToolCalculateModelConstants.正负二次方程近似;

        /// <summary>
        /// N点标定集合
        /// </summary>
        private readonly Dictionary<int, PointPair> _nPoints = new Dictionary<int, PointPair>();

        /// <summary>
        /// 工具点集合
        /// </summary>
        private readonly Dictionary<int, PointData> _toolPoints = new Dictionary<int, PointData>();

        /// <summary>
        /// 第一次标定棋盘格的数据
        /// </summary>
        private ICheckerboardData _firstCheckerboardTool;

        public MainCameraStand(string id, int index, CalibManager calibManager, AtomHandEyeSetting inputSetting)
            : base(id, index, calibManager, inputSetting)
        {
            _customX = Setting.CreateRefItem<object>(new List<Type>()
            {
                typeof(int),typeof(double),typeof(short),typeof(long),typeof(uint),typeof(float),typeof(ushort),typeof(ulong)
            });
            _customY = Setting.CreateRefItem<object>(new List<Type>()
            {
                typeof(int),typeof(double),typeof(short),typeof(long),typeof(uint),typeof(float),typeof(ushort),typeof(ulong)
            });
            _customRecord = inputSetting.CreateRefItem(CalibrationService.GetRecordType());
            _firstCheckerboardTool = CalibrationService.CreateCheckerboardData();
        }

        /// <summary>
        /// Unlike the other constructor, this one does not create _customX, _customY or
        /// _customRecord; Deserialize creates them before reading their XML.
        /// </summary>
        public MainCameraStand(XElement xml, CalibManager calibManager, AtomHandEyeSetting inputSetting)
            : base(xml, calibManager, inputSetting)
        {
            _firstCheckerboardTool = CalibrationService.CreateCheckerboardData();
        }

        /// <summary>
        /// 计算X
        /// </summary> 
        private RefItemBase _customX;
        /// <summary>
        /// In custom-image mode Calibrate reads the value referenced here as the feature X; CustomY
        /// plays the same part for Y.
        /// </summary>
        public IRefItem CustomX
        {
            get
            {
                return _customX;
            }
        }

        /// <summary>
        /// 计算Y
        /// </summary>
        private RefItemBase _customY;
        public IRefItem CustomY
        {
            get
            {
                return _customY;
            }
        }


        /// <summary>
        /// 记录
        /// </summary>
        private RefItemBase _customRecord;
        /// <summary>
        /// In custom-image mode Calibrate asks CalibrationService for the record behind this ref
        /// item and returns it as the step's record.
        /// </summary>
        public IRefItem CustomRecord
        {
            get
            {
                return _customRecord;
            }
        }

        /// <summary>
        /// 装配模式
        /// </summary>
        public CameraAssemblyMode AssemblyMode { get; set; } = CameraAssemblyMode.订正模式;

        /// <summary>
        /// 标定目标模式
        /// </summary>
        public CalibTargetMode CalibTargetMode { get; set; } = CalibTargetMode.真实图像;

        /// <summary>
        /// 调整机械坐标模式
        /// </summary>
        public RotatingModeConstants RotationMode { get; private set; }

        /// <summary>
        /// 是否需要矫正像素坐标: 真实图像模式一定矫正，自制偏差图像可选 
        /// </summary>
        private bool _needDistortionCorrection;
        /// <summary>
        /// The getter is forced to true in real-image mode, but the setter stores and pushes the
        /// given value as is. Setting false in real-image mode therefore leaves the getter true
        /// while CalibrationData.UseCheckerboard becomes false, until the next Calibrate call syncs
        /// it back to true.
        /// </summary>
        public bool NeedDistortionCorrection
        {
            get { return CalibTargetMode == CalibTargetMode.真实图像 || _needDistortionCorrection; }
            set
            {
                _needDistortionCorrection = value;
                if (CalibrationData != null) CalibrationData.UseCheckerboard = value;
            }
        }
        #endregion

        #region 相机基础属性

        /// <summary>
        /// 相机站位名称
        /// </summary>
        public override string Name
        {
            get
            {
                // Appends the index to the translated type text, e.g. a translation "Main" with
                // Index 2 gives "Main2".
                return Translate("MainCameraStand") + Index;
            }
        }

        /// <summary>
        /// 相机站位类型
        /// </summary>
        public override String Type { get { return Translate("MainCameraStand"); } }

        /// <summary>
        /// 旋转中心机械坐标X
        /// </summary>
        public double CenterX { get; private set; }

        /// <summary>
        /// 旋转中心机械坐标Y
        /// </summary>
        public double CenterY { get; private set; }

        /// <summary>
        /// 中心点相对于输入机械坐标的偏差值X
        /// </summary>
        public double ToolX { get; set; }

        /// <summary>
        /// 中心点相对于输入机械坐标的偏差值Y
        /// </summary>
        public double ToolY { get; set; }

        /// <summary>
        /// 补偿X
        /// </summary>
        public double CompensationX { get; set; }

        /// <summary>
        /// 补偿Y
        /// </summary>
        public double CompensationY { get; set; }

        /// <summary>
        /// 是否需要补偿值
        /// </summary>
        public bool NeedCompensation { get; set; }

        /// <summary>
        /// 输出工具点集合
        /// </summary>
        public Dictionary<int, PointData> ToolPoints { get { return _toolPoints; } }

        #endregion

        #region 序列化/反序列化

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns>序列化的旧式</returns>
        public override XElement Serialize()
        {
            // The base element is filled first, and this station's attributes and child elements
            // are added to it.
            var xml = base.Serialize();

            xml.SetAttributeValue(SegTranslateStepCount, TranslateStepCount);
            xml.SetAttributeValue(SegRotateStepCount, RotateStepCount);
            xml.SetAttributeValue(SegAssemblyMode, AssemblyMode);
            xml.SetAttributeValue(SegCalibTargetMode, CalibTargetMode);
            xml.SetAttributeValue(SegToolX, ToolX);
            xml.SetAttributeValue(SegToolY, ToolY);
            xml.SetAttributeValue(SegCenterX, CenterX);
            xml.SetAttributeValue(SegCenterY, CenterY);
            xml.SetAttributeValue(SegRotationMode, RotationMode);
            xml.SetAttributeValue(SegCompensationX, CompensationX);
            xml.SetAttributeValue(SegCompensationY, CompensationY);
            xml.SetAttributeValue(SegNeedCompensation, NeedCompensation);
            xml.SetAttributeValue(SegToolMode, ToolMode);
            // Writes the getter's value, so real-image mode always saves true whatever the stored
            // flag is.
            xml.SetAttributeValue(SegNeedDistortionCorrection, NeedDistortionCorrection);

            xml.Add(new XElement(SegCustomX, _customX.Serialize()));
            xml.Add(new XElement(SegCustomY, _customY.Serialize()));
            xml.Add(new XElement(SegCustomRecord, _customRecord.Serialize()));

            // The NPoints and ToolPoints elements are added even when empty, because Deserialize
            // reads them without a null check.
            var nPointsXml = new XElement(SegNPoints);
            xml.Add(nPointsXml);

            foreach (var item in _nPoints)
            {
                var itemXml = new XElement(SegNPoint);
                itemXml.SetAttributeValue(SegKey, item.Key);
                itemXml.SetAttributeValue(SegImageX, item.Value.ImageX);
                itemXml.SetAttributeValue(SegImageY, item.Value.ImageY);
                itemXml.SetAttributeValue(SegRobotX, item.Value.RobotX);
                itemXml.SetAttributeValue(SegRobotY, item.Value.RobotY);
                itemXml.SetAttributeValue(SegRobotR, item.Value.RobotR);
                itemXml.SetAttributeValue(SegNeedIgnore, item.Value.NeedIgnore);
                nPointsXml.Add(itemXml);
            }

            var toolPointsXml = new XElement(SegToolPoints);
            xml.Add(toolPointsXml);

            foreach (var item in _toolPoints)
            {
                var itemXml = new XElement(SegToolPoint);
                itemXml.SetAttributeValue(SegKey, item.Key);
                itemXml.SetAttributeValue(SegImageX, item.Value.X);
                itemXml.SetAttributeValue(SegImageY, item.Value.Y);
                itemXml.SetAttributeValue(SegImageR, item.Value.R);
                itemXml.SetAttributeValue(SegNeedIgnore, item.Value.NeedIgnore);
                toolPointsXml.Add(itemXml);
            }

            // The wrapped child is the element produced by the checkerboard data itself, which is
            // the form Deserialize reads first.
            if (_firstCheckerboardTool != null)
            {
                var firstCheckerboardToolXml = new XElement(SegFirstCheckerboardTool);
                xml.Add(firstCheckerboardToolXml);
                firstCheckerboardToolXml.Add(_firstCheckerboardTool.Serialize());
            }

            return xml;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="xml">序列化时数据</param>
        public override void Deserialize(XElement xml)
        {
            // 设备自身属性
            TranslateStepCount = xml.GetAttributeValue(SegTranslateStepCount, 0);
            // A missing attribute falls back to the second argument. For the step counts this is
            // 0, not the property defaults of 9 and 3.
            RotateStepCount = xml.GetAttributeValue(SegRotateStepCount, 0);
            AssemblyMode = xml.GetAttributeValue(SegAssemblyMode, CameraAssemblyMode.订正模式);
            CalibTargetMode = xml.GetAttributeValue(SegCalibTargetMode, CalibTargetMode.真实图像);
            ToolX = xml.GetAttributeValue(SegToolX, 0.0);
            ToolY = xml.GetAttributeValue(SegToolY, 0.0);
            CenterX = xml.GetAttributeValue(SegCenterX, 0.0);
            CenterY = xml.GetAttributeValue(SegCenterY, 0.0);
            // A missing rotation mode yields the enum's default (zero) member.
            RotationMode = xml.GetAttributeValue(SegRotationMode, default(RotatingModeConstants));
            CompensationX = xml.GetAttributeValue(SegCompensationX, 0.0);
            CompensationY = xml.GetAttributeValue(SegCompensationY, 0.0);
            NeedCompensation = xml.GetAttributeValue(SegNeedCompensation, false);
            // CalibTargetMode is already read, so the getter's real-image rule applies at once.
            // Like the property setter, this also pushes the value to CalibrationData when that
            // data exists.
            NeedDistortionCorrection = xml.GetAttributeValue(SegNeedDistortionCorrection, false);
            // The fallback here is a different member than the property's initial value.
            ToolMode = xml.GetAttributeValue(SegToolMode, ToolCalculateModelConstants.二元三次近似);

            // The ref items are rebuilt from Setting before their XML is read, so any ref items
            // held before this call are replaced.
            _customX = Setting.CreateRefItem<object>(new List<Type>()
            {
                typeof(int),typeof(double),typeof(short),typeof(long),typeof(uint),typeof(float),typeof(ushort),typeof(ulong)
            });
            _customY = Setting.CreateRefItem<object>(new List<Type>()
            {
                typeof(int),typeof(double),typeof(short),typeof(long),typeof(uint),typeof(float),typeof(ushort),typeof(ulong)
            });
            _customRecord = Setting.CreateRefItem(CalibrationService.GetRecordType());

            var customXXml = xml.Element(SegCustomX);
            if (customXXml != null)
            {
                // Only the RefItem child inside the wrapper is handed on; a wrapper without it
                // passes null.
                _customX.Deserialize(customXXml.Element("RefItem"));
            }

            var customYXml = xml.Element(SegCustomY);
            if (customYXml != null)
            {
                _customY.Deserialize(customYXml.Element("RefItem"));
            }

            var customRecordXml = xml.Element(SegCustomRecord);
            if (customRecordXml != null)
            {
                _customRecord.Deserialize(customRecordXml.Element("RefItem"));
            }
            // N点标定特征点
            foreach (var itemXml in xml.Element(SegNPoints).Elements(SegNPoint))
            {
                // A missing Key reads as 0. Dictionary.Add throws if a key repeats in the XML or
                // is already in _nPoints, and a missing NPoints element throws before the loop
                // starts.
                var key = itemXml.GetAttributeValue(SegKey, 0);
                var value = new PointPair
                {
                    ImageX = itemXml.GetAttributeValue(SegImageX, 0.0),
                    ImageY = itemXml.GetAttributeValue(SegImageY, 0.0),
                    RobotX = itemXml.GetAttributeValue(SegRobotX, 0.0),
                    RobotY = itemXml.GetAttributeValue(SegRobotY, 0.0),
                    RobotR = itemXml.GetAttributeValue(SegRobotR, 0.0),
                    NeedIgnore = itemXml.GetAttributeValue(SegNeedIgnore, false)
                };

                _nPoints.Add(key, value);
            }

            // N点标定工具点
            foreach (var itemXml in xml.Element(SegToolPoints).Elements(SegToolPoint))
            {
                // Tool points are read from the Image* attributes that Serialize wrote them under;
                // R there holds the robot R stored by Calibrate.
                var key = itemXml.GetAttributeValue(SegKey, 0);
                var value = new PointData
                {
                    X = itemXml.GetAttributeValue(SegImageX, 0.0),
                    Y = itemXml.GetAttributeValue(SegImageY, 0.0),
                    R = itemXml.GetAttributeValue(SegImageR, 0.0),
                    NeedIgnore = itemXml.GetAttributeValue(SegNeedIgnore, false)
                };

                _toolPoints.Add(key, value);
            }

            // 第一次拍下的棋盘格数据
            var firstCheckerboardToolXml = xml.Element(SegFirstCheckerboardTool);
            if (firstCheckerboardToolXml != null)
            {
                // Recreated only if the field is still null, so existing checkerboard data is
                // filled in place.
                if (_firstCheckerboardTool == null)
                    _firstCheckerboardTool = CalibrationService.CreateCheckerboardData();

                // 兼容小于版本4.3.0的反序列化方法
                if (firstCheckerboardToolXml.FirstNode is XElement f)
                {
                    // Current layout: the checkerboard element is a child of the wrapper and is
                    // deserialized on its own.
                    _firstCheckerboardTool.Deserialize(f);
                }
                else if (firstCheckerboardToolXml.FirstNode is XCData)
                {
                    // Older layout: the data sits as CDATA directly in the wrapper, so the wrapper
                    // itself is passed. If the first node is neither kind, nothing is read.
                    _firstCheckerboardTool.Deserialize(firstCheckerboardToolXml);
                }
            }
            // 反序列化基类的数据
            base.Deserialize(xml);
        }

        #endregion

        #region 初始化操作

        /// <summary>
        /// 通过序列化节点初始化
        /// </summary>
        public override void Initialize()
        {

        }

        #endregion

        #region 标定操作

        /// <summary>
        /// 标定操作
        /// </summary>
        /// <param name="command">标定指令</param>
        /// <param name="image">当前输入图像</param>
        /// <param name="needIgnore">是否需要忽略</param>
        /// <param name="record">输出的当前结果, 矫正后的图像</param>
        /// <param name="x">输出的当前获取X像素</param>
        /// <param name="y">输出的当前获取X像素</param>
        /// <param name="pixelX">从图像上获取的特征点X</param>
        /// <param name="pixelY">从图像上获取的特征点Y</param>
        /// <param name="returnCommand">返回的标定指令</param>
        /// <param name="errorMessage">发生错误后的反馈信息</param>
        public override void Calibrate(ICalibCommand command, IVPImage image, bool needIgnore, ref IVPRecord record, ref double x, ref double y, ref double pixelX, ref double pixelY, out string returnCommand, out string errorMessage)
        {
            // Syncs the calibration data's checkerboard flag with NeedDistortionCorrection before
            // any branch, so every command sees the current setting.
            if (CalibrationData.UseCheckerboard != NeedDistortionCorrection) 
                CalibrationData.UseCheckerboard = NeedDistortionCorrection;

            // Both outputs start empty, so the N-point end branch and commands matching no branch
            // return empty strings unless the processor sets them.
            returnCommand = string.Empty;
            errorMessage = string.Empty;

            // 第一个棋盘格标定
            if (command.Control == CalibCommand.MainCameraCheckerboardControl)
            {
                // Checkerboard step: the processor fills record and the returned command itself,
                // and no point is stored.
                _calibProcessor.CalibCheckerboard(command, CalibrationData, image, out record, out returnCommand, out errorMessage);
            }
            // N点拍照
            else if (command.IsNPointCommand)
            {
                var tempPoint = new PointPair();
                // Every step after the start point needs point 1 in _nPoints, since it serves as
                // the mirror base and is passed to the processor. For the start point, tempPoint
                // stays a new PointPair.
                if (command.P != CalibCommand.StartPoint && !_nPoints.TryGetValue(1, out tempPoint))
                {
                    throw new Exception(Translate("FirstPointNotCalculated"));
                }

                // 返回给机器的机械坐标
                var tempRobotX = 0.0;
                // These start at zero and become the robot coordinates saved with this step.
                var tempRobotY = 0.0;
                var tempRobotR = 0.0;

                // 校准实物图像
                if (CalibTargetMode == CalibTargetMode.真实图像)
                {
                    // Real-image mode: the processor finds the feature in the image and computes
                    // the pixel, corrected and robot coordinates. It gets point 1,
                    // TranslateStepCount and the first checkerboard data by ref, so it can replace
                    // that data.
                    _calibProcessor.CalibNPoint(command, ref _firstCheckerboardTool, CalibrationData, image, TranslateStepCount,
                        tempPoint.ImageX, tempPoint.ImageY, tempPoint.RobotX, tempPoint.RobotY, tempPoint.RobotR, out pixelX, out pixelY, out x, out y,
                        out tempRobotX, out tempRobotY, out tempRobotR, out record, out returnCommand, out errorMessage);
                }
                // 校准自制偏差图像
                else
                {
                    // Custom mode: the feature coordinates are the values referenced by CustomX
                    // and CustomY, not values found by image processing.
                    x = Convert.ToDouble(Setting.GetReferencedData(_customX));
                    y = Convert.ToDouble(Setting.GetReferencedData(_customY));
                    try
                    {
                        record = CalibrationService.GetCustomRecord(Setting, _customRecord);
                    }
                    catch { }
                    // A NaN coordinate sets an error message, but the step still goes on and the
                    // point is stored.
                    if (double.IsNaN(x) || double.IsNaN(y))
                    {
                        errorMessage = Translate("XYIsNaN");
                    }

                    // Command fields are parsed with the invariant culture, so "1.5" always reads
                    // as one and a half. A non-numeric field throws FormatException.
                    int stepIndex = int.Parse(command.P, CultureInfo.InvariantCulture);
                    var tempPointX = double.Parse(command.X, CultureInfo.InvariantCulture);
                    var tempPointY = double.Parse(command.Y, CultureInfo.InvariantCulture);
                    var tempPointR = double.Parse(command.R, CultureInfo.InvariantCulture);
                    tempRobotX = tempPointX;
                    tempRobotY = tempPointY;
                    tempRobotR = tempPointR;

                    // 如果是N点, 且第一次标定过了
                    if (stepIndex > 1)
                    {
                        // Translation steps (2 to TranslateStepCount) may mirror X and Y, and
                        // later steps may mirror R. Mirroring reflects about point 1, e.g. first
                        // RobotX 100 and command X 103 give 2*100-103 = 97.
                        if (stepIndex <= TranslateStepCount)
                        {
                            if (command.NeedMirrorX)
                            {
                                tempRobotX = 2 * tempPoint.RobotX - tempPointX;
                            }
                            if (command.NeedMirrorY)
                            {
                                tempRobotY = 2 * tempPoint.RobotY - tempPointY;
                            }
                        }
                        else
                        {
                            if (command.NeedMirrorR)
                            {
                                tempRobotR = 2 * tempPoint.RobotR - tempPointR;
                            }
                        }
                    }
                    // In custom mode, the pixel and output coordinates are the same values.
                    pixelX = x;
                    pixelY = y;
                }

                // 保存当前的点
                var index = int.Parse(command.P);
                if (index <= TranslateStepCount)
                {
                    _nPoints[index] = new PointPair
                    {
                        ImageX = x,
                        ImageY = y,
                        RobotX = tempRobotX,
                        RobotY = tempRobotY,
                        RobotR = tempRobotR,
                        NeedIgnore = needIgnore
                    };
                }
                else
                {
                    // Tool points keep the image X/Y and only the robot R, which is what the
                    // rotation steps vary.
                    _toolPoints[index] = new PointData
                    {
                        X = x,
                        Y = y,
                        R = tempRobotR,
                        NeedIgnore = needIgnore
                    };
                }
            }
            // N点结束
            else if (command.Control == CalibCommand.MainCameraNPointEndControl)
            {
                // End step: the processor works from both point dictionaries, the checkerboard,
                // the compensation settings and the manager's single-axis flag.
                var toolMode = ToolMode;
                _calibProcessor.CalibNPointEnd(command, CalibrationData.Checkerboard, CalibrationData, image, NeedDistortionCorrection, toolMode,
                    NeedCompensation, CompensationX, CompensationY, _nPoints, _toolPoints, Manager.IsSingleAxis,
                    out var centerX, out var centerY, out var toolX, out var toolY, out var rotationMode, out returnCommand, out errorMessage);

                // The rotation center, tool offset and rotation mode change only here, in
                // Deserialize or in a new instance. ToolX and ToolY can also be set directly.
                CenterX = centerX;
                CenterY = centerY;
                ToolX = toolX;
                ToolY = toolY;
                RotationMode = rotationMode;
            }

            // 保存上一次的标定指令
            _lastCommand = command;
        }

        /// <summary>
        /// 更新标定结果
        /// </summary>
        public override void UpdateCalibResults()
        {
            // The base results come first, then the two tool offset rows are appended.
            base.UpdateCalibResults();

            var result = new CalibResultItem();
            result.Property = Translate(SegToolX);
            result.Tag = CalibResultConstants.ToolX;
            // Formatted with three decimals in the current culture, e.g. 1.23456 becomes "1.235".
            result.Value = ToolX.ToString("F3");
            result.NeedLimit = false;
            result.IsToolData = true;
            result.HasUnit = true;
            result.Unit = "mm";
            Results.Add(result);

            result = new CalibResultItem();
            result.Property = Translate(SegToolY);
            result.Tag = CalibResultConstants.ToolY;
            result.Value = ToolY.ToString("F3");
            result.NeedLimit = false;
            result.IsToolData = true;
            result.HasUnit = true;
            result.Unit = "mm";
            Results.Add(result);

            // Listeners are notified once, after both rows are added.
            NotifyResultChanged();
        }

        #endregion

        #region 拍照站位类型转换

        /// <summary>
        /// 将主相机站位转换为辅相机站位
        /// </summary>
        /// <returns></returns>
        public ISubCameraStand SwitchToSubCameraStand()
        {
            // Passes only Id, Index, Manager, Setting and CameraId to the new SubCameraStand.
            // Points, tool offset and rotation center of this instance are not passed.
            return new SubCameraStand(Id, Index, Manager, Setting) { CameraId = CameraId };
        }

        #endregion

        #region 其他功能

        /// <summary>
        /// 设置忽略点
        /// </summary>
        /// <param name="index">索引</param>
        /// <param name="needIgnore">是否需要被忽略</param>
        public void SetIgnorePoint(int index, bool needIgnore)
        {
            // The entry is read, changed and stored back under the same key so the dictionary
            // holds the new flag. An index in both dictionaries is updated in both, and an index
            // in neither is ignored.
            if (_nPoints.ContainsKey(index))
            {
                var pair = _nPoints[index];
                pair.NeedIgnore = needIgnore;
                _nPoints[index] = pair;
            }

            if (_toolPoints.ContainsKey(index))
            {
                var point = _toolPoints[index];
                point.NeedIgnore = needIgnore;
                _toolPoints[index] = point;
            }
        }

        /// <summary>
        /// 清除标定中间数据
        /// </summary>
        public override void ClearCalibData()
        {
            // Clears base calibration data as well as both point dictionaries. The first
            // checkerboard data is kept.
            base.ClearCalibData();

            _nPoints.Clear();
            _toolPoints.Clear();
        }

        /// <summary>
        /// 设置标定目标模式
        /// 确保切换软模式下的偏差图像，一定能矫正
        /// </summary>
        /// <param name="mode">变定目标模式</param>
        public void SetCalibTargetMode(CalibTargetMode mode)
        {
            // Changing the mode resets NeedDistortionCorrection: true for real images and false
            // for custom images. Setting the same mode again keeps the current flag.
            if (CalibTargetMode != mode)
            {
                CalibTargetMode = mode;
                NeedDistortionCorrection = mode == CalibTargetMode.真实图像;
            }
        }

        /// <summary>
        /// Empties both point dictionaries without touching base calibration data, unlike
        /// ClearCalibData.
        /// </summary>
        public void ResetPoint()
        {
            _nPoints.Clear();
            _toolPoints.Clear();
        }

        /// <summary>
        /// 获取标定原始数据
        /// </summary>
        /// <param name="mainStand">主相机站位</param>
        /// <returns>标定原始数据</returns>
        protected override CalibOriginData GetCalibOriginData(IMainCameraStand mainStand)
        {
            // Image and robot points come from CalibrationData.NPoint, not from _nPoints. Tool
            // points are a new dictionary built from _toolPoints.
            CalibrationData.NPoint.GetPointsInNPointSpace(out var imagePoints, out var robotPoints);
            // Commands keeps only the received commands of manager steps whose format is an
            // N-point command, in step order.
            return new CalibOriginData
            {
                // 所有标定指令
                Commands = Manager.CalibSteps.Where(x => x.CommandFormat.IsNPointCommand).Select(x => x.ReceivedCommand).ToList(),
                // N点标定中的图像矫正后的像素坐标
                ImagePoints = imagePoints,
                // N点标定中的机械坐标
                RobotPoints = robotPoints,
                // N点标定中的工具坐标
                ToolPoints = _toolPoints.ToDictionary(x => x.Key, x => x.Value),
                ToolX = ToolX,
                ToolY = ToolY
            };
        }

        #endregion
    }
}
