using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.PowerLine.Models
{
    /// <summary>
    /// Finds a trained straight edge in an 8-bit grayscale image through the engine's PowerLine
    /// tool: the line is trained once along a caliper line on a training image, then searched for
    /// inside the search region of each input image.
    /// </summary>
    public class AtomPowerLine : AtomAlgoSpecBase
    {
        public const string SegLine = "Line";
        public const string SegLineSegment = "LineSegment";
        public const string SegCenterPoint = "CenterPoint";
        public const string SegStartPoint = "StartPoint";
        public const string SegEndPoint = "EndPoint";
        public const string SegPoints = "Points";

        private AtomPowerLineSetting _setting;
        private PowerLineResult _result;

        public PowerLineTool PowerLineTool => ALTool as PowerLineTool;

        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>();

        public override VPToolResultBase Result
        {
            get => _result;
            protected set => _result = value as PowerLineResult;
        }

        public PowerLineParameter Parameter => _setting.Parameter;

        public IVPImage TrainImage => _setting.TrainImage;

        public PowerLineModelDatas ModelData => _setting.ModelData;

        /// <summary>
        /// The caliper line of the last training, in the space it was trained in.
        /// </summary>
        public VPCaliperLineSegment TrainRoi { get; private set; }

        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegLine, true, typeof(VPLine), SegLine);
            AddOutputItem(SegLineSegment, true, typeof(VPLineSegment), SegLineSegment);
            AddOutputItem(SegCenterPoint, true, typeof(VPPoint), SegCenterPoint);
            AddOutputItem(SegStartPoint, true, typeof(VPPoint), SegStartPoint);
            AddOutputItem(SegEndPoint, true, typeof(VPPoint), SegEndPoint);
            AddOutputItem(SegPoints, true, typeof(List<VPPoint>), SegPoints);
            InitOperatorRunResultConfigItems();
        }

        protected override AtomStatus DoRun()
        {
            var inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            LastInputImage = inputImage;
            if (inputImage == null)
            {
                SetErrorInfo("0x0046000B");
                return AtomStatus.Abnormal;
            }
            if (!(inputImage is VPImage8Gray image))
            {
                SetErrorInfo("0x00460008");
                return AtomStatus.Abnormal;
            }
            if (_setting.ModelData == null)
            {
                SetErrorInfo("0x00411110");
                return AtomStatus.Abnormal;
            }

            // The tool takes the region and gives the line in pixels.
            var roi = (VPRectAffine)_setting.SearchROISetting.ROI.ToGeometry();
            var startTime = DateTime.Now;
            PowerLineTool.SetInputImage(ref image);
            var result = PowerLineTool.Run(roi.Transform(image.GetTransform(roi.SpaceName, "Pixel")));
            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - startTime).TotalMilliseconds);
            result.Transform(image.GetTransform("Pixel", image.CurrentSpaceName));
            result.SetSpaceName(image.CurrentSpaceName);
            result.RunRoi = roi;
            _result = result;

            OutputItems.SetValueByName(SegLine, _result.Line.Clone());
            OutputItems.SetValueByName(SegLineSegment, _result.Segment.Clone());
            OutputItems.SetValueByName(SegCenterPoint, new VPPoint(_result.CenterPoint.X, _result.CenterPoint.Y) { SpaceName = image.CurrentSpaceName });
            OutputItems.SetValueByName(SegStartPoint, new VPPoint(_result.StartPoint.X, _result.StartPoint.Y) { SpaceName = image.CurrentSpaceName });
            OutputItems.SetValueByName(SegEndPoint, new VPPoint(_result.EndPoint.X, _result.EndPoint.Y) { SpaceName = image.CurrentSpaceName });
            OutputItems.SetValueByName(SegPoints, _result.Points.Select(x => new VPPoint(x.X, x.Y) { SpaceName = image.CurrentSpaceName }).ToList());
            return AtomStatus.Successful;
        }

        /// <summary>
        /// Trains the line along the training caliper line, given in the space spaceName, on the
        /// training image; on failure msg tells why and the stored model is kept.
        /// </summary>
        public bool Train(string spaceName, out string msg)
        {
            msg = "";
            if (!(_setting.TrainImage is VPImage8Gray image))
            {
                msg = "Image type error!";
                return false;
            }
            try
            {
                var roi = (VPCaliperLineSegment)_setting.TrainROISetting.ROI.ToGeometry();
                var pixel = roi.Transform(image.GetTransform(spaceName, "Pixel"));
                var param = _setting.TrainParameters.TrainParams;
                param.RoiStartPoint.X = (float)pixel.StartX;
                param.RoiStartPoint.Y = (float)pixel.StartY;
                param.RoiEndPoint.X = (float)pixel.EndX;
                param.RoiEndPoint.Y = (float)pixel.EndY;
                param.CaliperNumber = pixel.Count;
                param.SearchLength = (float)pixel.RectHeight;
                param.ProjectionLength = (float)pixel.RectWidth;
                _setting.TrainParameters.TrainParams = param;

                PowerLineTool.SetInputImage(ref image);
                _setting.ModelData = PowerLineTool.Train(param);
                TrainRoi = roi;
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The training image becomes a copy of the current input image.
        /// </summary>
        public void UpdateTrainImage()
        {
            _setting.TrainImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage)?.Clone(false);
        }

        public VPRecord CreateTrainRecord()
        {
            var record = new VPRecord { Name = "Train" };
            record.SetImage(_setting.TrainImage);
            record.AddROI(new List<RefGeometryBase> { _setting.TrainROISetting.ROI });
            return record;
        }

        public override VPRecord CreateCurrentRecord()
        {
            var record = new VPRecord { Name = CURRENT_RECORD_NAME };
            record.SetImage(Setting.GetReferencedData<IVPImage>(_setting.InputImage));
            record.AddROI(new List<RefGeometryBase> { _setting.SearchROISetting.ROI });
            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            var image = LastInputImage;
            var record = new VPRecord { Name = RESULT_RECORD_NAME };
            record.SetImage(image);
            if (_result != null && image != null)
            {
                var graphics = new List<VPGeometry>();
                if (_setting.ShowLine)
                {
                    graphics.Add(_result.Line);
                }
                if (_setting.ShowSegment)
                {
                    graphics.Add(_result.Segment);
                }
                if (_setting.ShowSearchROI)
                {
                    graphics.Add(_result.RunRoi);
                }
                if (graphics.Count > 0)
                {
                    record.AddResultGraphic(graphics);
                }
            }
            return record;
        }

        public override IAtom Clone()
        {
            Serialize();
            var atom = new AtomPowerLine();
            DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            _setting = new AtomPowerLineSetting(this);
            Setting = _setting;
            _setting.CreateSearchROI();
            _setting.CreateTrainROI();
        }

        protected override IALTool CreateTool()
        {
            return new PowerLineTool();
        }

        /// <summary>
        /// A loaded model is handed to the tool, so the line can be searched for without training
        /// again.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            if (_setting.ModelData != null)
            {
                try
                {
                    PowerLineTool.InitializeModel(_setting.ModelData);
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.Fixture, nameof(AtomPowerLine), string.Empty, ex.Message);
                }
            }
        }
    }
}
