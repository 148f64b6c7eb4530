/*
 * Matches a trained edge pattern in an 8-bit gray image and publishes the first match's position,
 * angle, scale and score, plus the full match list, as named output items. DoRun takes its image
 * either from InnerModeInputImage or from a referenced setting. It checks that a model, a training
 * image and a shared coordinate space all exist, moves the origin ROI into pixel space, and hands
 * everything to EdgePatternTool.Search. Train stores a new model in the shared _setting.
 * DoDeserialize and ImportModel push _setting.Model into the tool through SetModel. The
 * Create*Record methods build display records from the current input, the training image or a crop
 * of it, and the last stored result.
 */
using OpenCvSharp;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.EdgePattern;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DALMELIO.Algorithm.Models.PMAlign
{
    public class AtomPMAlign : AtomAlgoSpecBase
    {
        /// <summary>
        /// When true, DoRun and CreateCurrentRecord read InnerModeInputImage instead of the
        /// referenced InputImage setting. DoRun does no null check in this mode, so a null image is
        /// rejected by the VPImage8Gray type check (error 0x00460008) rather than by the 0x0046000B
        /// check.
        /// </summary>
        public bool IsInnerMode { get; set; }

        public IVPImage InnerModeInputImage { get; set; }

        /// <summary>
        /// Segment names are the keys into OutputItems. SetDefaultOutputItems pairs each one with
        /// the matching display-name constant below.
        /// </summary>
        public const string SegCount = "Count";
        public const string SegFirstCenterX = "FirstCenterX";
        public const string SegFirstCenterY = "FirstCenterY";
        public const string SegFirstAngle = "FirstAngle";
        public const string SegFirstScale = "FirstScale";
        public const string SegFirstResult = "FirstResult";
        public const string SegResults = "Results";
        public const string SegSearchRegion = "SearchRegion";
        public const string SegFirstScore = "FirstScore";
        public const string SegContourModel = "ContourModel";


        public const string SegCountDisplayName = "Count";
        public const string SegFirstCenterXDisplayName = "First Center X";
        public const string SegFirstCenterYDisplayName = "First Center Y";
        public const string SegFirstAngleDisplayName = "First Angle";
        public const string SegFirstScaleDisplayName = "First Scale";
        public const string SegFirstResultDisplayName = "First Result";
        public const string SegResultsDisplayName = "Results";
        public const string SegSearchRegionDisplayName = "Search Region";
        public const string SegFirstScoreDisplayName = "First Score";
        public const string SegContourModelDisplayName = "Contour Model";

        /// <summary>
        /// The `as` cast yields null for any other tool type. CreateTool always supplies an
        /// EdgePatternTool.
        /// </summary>
        public EdgePatternTool EdgePatternTool => ALTool as EdgePatternTool;

        /// <summary>
        /// The six entries repeat the scalar output names as string literals rather than through
        /// the Seg constants. Renaming a constant needs the same change here.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } =new List<OperatorRunResultItemInput>
        {
            new OperatorRunResultItemInput("Count",0,999,false),
            new OperatorRunResultItemInput("FirstCenterX",0,999,false),
            new OperatorRunResultItemInput("FirstCenterY",0,999,false),
            new OperatorRunResultItemInput("FirstAngle",0,999,false),
            new OperatorRunResultItemInput("FirstScale",0,999,false),
            new OperatorRunResultItemInput("FirstScore",0,999,false),
        };

        private AtomPMAlignSetting _setting;

        /// <summary>
        /// The Result setter stores its value through `as`, so assigning any result that is not an
        /// EdgePatternResult leaves _result null.
        /// </summary>
        private EdgePatternResult _result;

        public override VPToolResultBase Result
        {
            get => _result;
            protected set => _result = value as EdgePatternResult;
        }

        /// <summary>
        /// Ten outputs are registered, each flagged true. InitOperatorRunResultConfigItems runs
        /// last, after every output item exists.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegCount, true, typeof(int), SegCountDisplayName);
            AddOutputItem(SegFirstCenterX, true, typeof(double), SegFirstCenterXDisplayName);
            AddOutputItem(SegFirstCenterY, true, typeof(double), SegFirstCenterYDisplayName);
            AddOutputItem(SegFirstAngle, true, typeof(double), SegFirstAngleDisplayName);
            AddOutputItem(SegFirstScale, true, typeof(double), SegFirstScaleDisplayName);
            AddOutputItem(SegFirstScore, true, typeof(double), SegFirstScoreDisplayName);
            AddOutputItem(SegFirstResult, true, typeof(EdgePatternSingleResult), SegFirstResultDisplayName);
            AddOutputItem(SegResults, true, typeof(List<EdgePatternSingleResult>), SegResultsDisplayName);
            AddOutputItem(SegSearchRegion, true, typeof(VPGeometry), SegSearchRegionDisplayName);
            AddOutputItem(SegContourModel, true, typeof(ContourModel), SegContourModelDisplayName);
            InitOperatorRunResultConfigItems();
        }

        protected override AtomStatus DoRun()
        {
            IVPImage inputImage = null;

            if (IsInnerMode)
            {
                inputImage = InnerModeInputImage;
                LastInputImage = inputImage;
            }
            else
            {
                // LastInputImage is assigned before the null check, so a missing reference still
                // overwrites the image that CreateResultRecord later draws on.
                inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
                LastInputImage = inputImage;
                if (inputImage == null)
                {
                    SetErrorInfo("0x0046000B");
                    return AtomStatus.Abnormal;
                }
            }
            //普通2D图
            if (inputImage is not VPImage8Gray)
            {
                SetErrorInfo("0x00460008");
                return AtomStatus.Abnormal;
            }

            //未训练
            if (_setting.Model == null)
            {
                SetErrorInfo("0x00411110");
                return AtomStatus.Abnormal;
            }

            if (_setting.TrainImage == null)
            {
                SetErrorInfo("0x00411111");
                return AtomStatus.Abnormal;
            }

            // The input must know the space the training image is currently in. The training
            // image's pixel transform is applied to the origin just below.
            if (!inputImage.ContainsSpace(_setting.TrainImage.CurrentSpaceName))
            {
                SetErrorInfo("0x00411112");
                return AtomStatus.Abnormal;
            }

            // The null-conditional leaves searchRegion null when no search ROI exists. That null
            // goes to Search unchanged and is also written to the SearchRegion output.
            var searchRegion = _setting.SearchROISetting.ROI?.ToGeometry();

            // The origin ROI is converted to geometry in the training image's space, transformed
            // with GetTransformToPixel, and then relabelled "Pixel" so its space name matches its
            // new coordinates.
            var origin = _setting.OriginSetting.ROI.ToGeometry() as VPCoordinate;
            origin = origin.Transform(_setting.TrainImage.GetTransformToPixel());
            origin.SpaceName = "Pixel";
            // The timer covers only the Search call. The elapsed milliseconds are written on both
            // the failure path and the success path.
            var startTime = DateTime.Now;
            if (!EdgePatternTool.Search(inputImage, searchRegion, origin, _setting.Parameter,
                    out var result, out var errorCode))
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - startTime).TotalMilliseconds);
                SetErrorInfo(errorCode);
                return AtomStatus.Abnormal;
            }

            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - startTime).TotalMilliseconds);

            // _result is replaced only after a successful search. When Search fails, the previous
            // result is kept.
            _result = result;
            if (_result.Items.Count > 0)
            {
                // Only Items[0] feeds the scalar outputs. For example, with three matches, Count
                // is 3 and the First* values come from the element at index 0.
                OutputItems.SetValueByName(SegFirstCenterX, _result.Items[0].X);
                OutputItems.SetValueByName(SegFirstCenterY, _result.Items[0].Y);
                OutputItems.SetValueByName(SegFirstAngle, _result.Items[0].Rotation);
                OutputItems.SetValueByName(SegFirstScale, _result.Items[0].Scale);
                OutputItems.SetValueByName(SegFirstScore, _result.Items[0].Score);
                OutputItems.SetValueByName(SegFirstResult, _result.Items[0]);
                OutputItems.SetValueByName(SegResults, _result.Items);
                OutputItems.SetValueByName(SegSearchRegion, searchRegion);
                OutputItems.SetValueByName(SegCount, _result.Items.Count);
            }
            else
            {
                // With no matches, the scalar outputs become NaN, FirstResult becomes null,
                // Results still holds the empty list and Count is 0.
                OutputItems.SetValueByName(SegFirstCenterX, double.NaN);
                OutputItems.SetValueByName(SegFirstCenterY, double.NaN);
                OutputItems.SetValueByName(SegFirstAngle, double.NaN);
                OutputItems.SetValueByName(SegFirstScale, double.NaN);
                OutputItems.SetValueByName(SegFirstScore, double.NaN);
                OutputItems.SetValueByName(SegFirstResult, null);
                OutputItems.SetValueByName(SegResults, _result.Items);
                OutputItems.SetValueByName(SegSearchRegion, searchRegion);
                OutputItems.SetValueByName(SegCount, 0);
            }


            // ContourModel is published on both branches and comes from training, not from this
            // search.
            OutputItems.SetValueByName(SegContourModel, _setting.ContourModel);
            return AtomStatus.Success;
        }

        /// <summary>
        /// Each mask ROI is converted to its own geometry before training. On failure the method
        /// returns false and leaves Model and ContourModel unchanged. On success, ContourModel is
        /// built from a clone of the new model and a clone of the origin, so later changes to
        /// _setting.Model do not reach it.
        /// </summary>
        public bool Train(out string errorCode)
        {
            if (!EdgePatternTool.Train(_setting.TrainImage, _setting.TrainROISetting.ROI.ToGeometry(),
                    _setting.MaskROISettings.Select(x => x.ROI.ToGeometry()).ToList(), _setting.TrainParameter,
                    out var model, out errorCode)) return false;
            _setting.Model = model;
            _setting.ContourModel = new ContourModel(_setting.Model?.Clone(), _setting.CloneOrigin());
            
            return true;
        }

        /// <summary>
        /// Serialize runs before DoClone fills the fresh instance.
        /// </summary>
        public override IAtom Clone()
        {
            Serialize();
            var result = new AtomPMAlign();
            DoClone(result);
            return result;
        }

        /// <summary>
        /// _setting and the base Setting refer to the same object. The search, train and origin
        /// ROIs are created here, and DoRun, Train and the record methods all expect them to be
        /// present.
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomPMAlignSetting(this);
            Setting = _setting;
            _setting.CreateSearchROI();
            _setting.CreateTrainROI();
            _setting.CreateOriginROI();
        }

        /// <summary>
        /// The image is chosen exactly as in DoRun but without a null check, and only the search
        /// ROI is attached.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            IVPImage inputImage;
            if (IsInnerMode)
            {
                inputImage = this.InnerModeInputImage;
            }
            else
            {
                inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            }

            var record = new VPRecord
            {
                Name = CURRENT_RECORD_NAME
            };
            record.SetImage(inputImage);
            record.AddROI(new List<RefGeometryBase> { _setting.SearchROISetting.ROI });
            return record;
        }

        /// <summary>
        /// Mask ROIs are added first, then the train and origin ROIs. Model outlines are drawn only
        /// when a model exists and its point arrays are non-empty. They are drawn in "Root" space,
        /// and the coarse outline gets its own color.
        /// </summary>
        public VPRecord CreateTrainRecord()
        {
            var record = new VPRecord
            {
                Name = "Train"
            };
            record.SetImage(_setting.TrainImage);
            record.AddROI(_setting.MaskROISettings.Select(x => x.ROI).ToList());
            record.AddROI(new List<RefGeometryBase> { _setting.TrainROISetting.ROI ,_setting.OriginSetting.ROI});
            if (_setting.Model != null)
            {
                var gs = new List<VPGeometry>();
                if (_setting.Model.CoarseDisplayPoints != null && _setting.Model.CoarseDisplayPoints.Length != 0)
                {
                    var poly = new VPPolygon(_setting.Model.CoarseDisplayPoints.ToList())
                    {
                        Color = "#ffffff00",
                        SpaceName = "Root"
                    };
                    gs.Add(poly);
                }

                if (_setting.Model.FineDisplayPoints != null && _setting.Model.FineDisplayPoints.Length != 0)
                {
                    var poly = new VPPolygon(_setting.Model.FineDisplayPoints.ToList())
                    {
                        SpaceName = "Root"
                    };
                    gs.Add(poly);
                }

                if (gs.Count > 0)
                {
                    record.AddResultGraphic(gs);
                }
            }

            return record;
        }

        /// <summary>
        /// Builds a cropped view of the training image around the train ROI. The record carries no
        /// image or graphics when there is no training image or the crop fails.
        /// </summary>
        public VPRecord CreateSubTrainRecord()
        {
            var record = new VPRecord
            {
                Name = "Train"
            };

            if (_setting.TrainImage == null) return record;
            var ge = _setting.TrainROISetting.ROI.ToGeometry();
            VPRect pix = null;
            // Only VPRectAffine and VPCircle ROIs are handled. The ROI is transformed into pixel
            // space and reduced to its axis-aligned bounding box. A rotated rectangle therefore
            // yields a larger upright crop. Any other shape leaves pix null.
            if (ge is VPRectAffine)
            {
                var rect = ge as VPRectAffine;
                pix = rect.Transform(_setting.TrainImage
                    .GetTransform(rect.SpaceName, "Pixel")).GetBoundingBox();
            }
            else if (ge is VPCircle)
            {
                var c = ge as VPCircle;
                pix = c.Transform(_setting.TrainImage.GetTransform(c.SpaceName, "Pixel"))
                    .GetBoundingBox();
            }

            IVPImage image = null;
            try
            {
                // Any exception from CopyRegion, including one caused by a null pix, is swallowed
                // and leaves image null.
                image = _setting.TrainImage?.CopyRegion(pix);
            }
            catch
            {
            }

            record.SetImage(image);
            // Unlike CreateTrainRecord, only the fine outline is drawn here, together with the
            // origin.
            if (_setting.Model is { } && image != null)
            {
                var gs = new List<VPGeometry>();

                if (_setting.Model.FineDisplayPoints != null && _setting.Model.FineDisplayPoints.Length != 0)
                {
                    var poly = new VPPolygon(_setting.Model.FineDisplayPoints.ToList())
                    {
                        SpaceName = "Root"
                    };
                    gs.Add(poly);
                }

                var g = _setting.OriginSetting.ROI.ToGeometry();
                g.Color = "#ff00ffff";
                gs.Add(g);


                if (gs.Count > 0)
                {
                    record.AddResultGraphic(gs);
                }
            }

            return record;
        }

        /// <summary>
        /// Draws the result of the most recent DoRun on LastInputImage. Nothing is drawn when
        /// either the result or the image is null.
        /// </summary>
        public override VPRecord CreateResultRecord()
        {
            var image = this.LastInputImage;
            var record = new VPRecord
            {
                Name = RESULT_RECORD_NAME
            };
            record.SetImage(image);
            if (_result != null && image != null)
            {
                var gs = new List<VPGeometry>();
                foreach (var item in _result.Items)
                {
                    // Each match adds graphics according to the Show* flags. The point, axis and
                    // pattern graphics are placed in the image's current space and carry the
                    // match's ID and Tip. The outer contour is added as returned, without that ID
                    // or Tip.
                    if (_setting.ShowOrigin)
                        gs.Add(new VPPoint(item.X, item.Y)
                        { SpaceName = image.CurrentSpaceName, ID = item.ID, Tip = item.Tip });
                    if (_setting.ShowAxis)
                        gs.Add(new VPCoordinate(item.X, item.Y, item.Rotation, 0, 1, 1)
                        { SpaceName = image.CurrentSpaceName, ID = item.ID, Tip = item.Tip });

                    if (_setting.ShowPattern)
                    {
                        var contour = new VPPolygon(item.Contours)
                        { SpaceName = image.CurrentSpaceName, ID = item.ID, Tip = item.Tip };
                        gs.Add(contour);
                    }

                    if (_setting.ShowOuterContour && item.OuterContour != null)
                    {
                        gs.Add(item.OuterContour);
                    }
                }

                // The search ROI is drawn only when ShowROI is set and a search ROI exists.
                if (_setting.ShowROI && _setting.SearchROISetting?.ROI != null)
                {
                    var g = _setting.SearchROISetting.ROI.ToGeometry();
                    g.Color = "#ff4dfef2";
                    gs.Add(g);
                }

                if (gs.Count > 0)
                {
                    record.AddResultGraphic(gs);
                }
            }

            return record;
        }

        protected override IALTool CreateTool()
        {
            return new EdgePatternTool();
        }

        /// <summary>
        /// After the base restores the settings, a loaded model is pushed into the tool so that
        /// Search can use it without retraining. The error code from SetModel is ignored.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            if (_setting.Model is { })
            {
                EdgePatternTool.SetModel(_setting.Model, out string errorCode);
            }
        }

        public XElement ExportModel()
        {
            return _setting.ExportModel();
        }

        /// <summary>
        /// Whatever model the import leaves in _setting is passed to SetModel, even a null one. The
        /// returned error code is discarded.
        /// </summary>
        public void ImportModel(XElement xml)
        {
            _setting.ImportModel(xml);
            EdgePatternTool.SetModel(_setting.Model, out string errorCode);
        }


        /// <summary>
        /// In inner mode, a base failure is overridden when the InputImage reference does not
        /// validate, because that reference is not used in this mode. The model and search-ROI
        /// checks that follow can still set the result to false.
        /// </summary>
        public override bool Validate()
        {
            bool ok = base.Validate();

            if (!ok && IsInnerMode && !_setting.ValidateRefItem(_setting.InputImage))
            {
                ok = true;
            }

            // This is the same code that DoRun reports when Model is null, so an untrained atom
            // fails both at build time and at run time.
            if (_setting.Model == null)
            {
                Translate("NotTrained");
                AppendBuildMessage("0x00411110", null, InfoType.Error);
                ok = false;
            }

            if (!_setting.SearchROISetting.IsValid())
            {
                TranslateHelper.Translate("ROINotConfig", true, false);
                AppendBuildMessage("0x00460010", null, InfoType.Error);

                ok = false;
            }

            return ok;
        }
    }
}
