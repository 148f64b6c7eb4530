/*
 * Wraps a deep-learning object detector as an atom. DoRun checks the input image and the model
 * file, then reloads the model into a CPU or GPU tool when ParamsChanged is set, which a new
 * Threshold also triggers. It runs the tool with the threshold over the image or a rectangular
 * ROI. Each detected box becomes a DetBlock whose centre is moved from pixel space into the
 * image's current space, and these blocks feed a count and parallel per-box lists of centres,
 * sizes, labels and scores. CreateResultRecord redraws the tool's boxes and labels on the last
 * input image and records one DLDetectionResultGemometryBounding per box.
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;
using System.ComponentModel.Design.Serialization;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Core.Serialization;
using System.Xml.Linq;
using DALMELIO.Core.Image;
using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Models.Geometry;
using System.IO;

namespace DALMELIO.Algorithm.Models.DeepLearning
{
    public class AtomDLDetection : AtomDLBase
    {
        public const string CONST_OUTPUT_RESULT_COUNT = "Count";
        public const string CONST_OUTPUT_DETECTION_RESULT_CENTERLIST = "Centers";
        public const string CONST_OUTPUT_DETECTION_RESULT_CENTERX = "CenterX";
        public const string CONST_OUTPUT_DETECTION_RESULT_CENTERY = "CenterY";
        public const string CONST_OUTPUT_DETECTION_RESULT_WIDTHS = "Widths";
        public const string CONST_OUTPUT_DETECTION_RESULT_HEIGHTS = "Heights";
        public const string CONST_OUTPUT_DETECTION_RESULT_LABELS = "Labels";
        public const string CONST_OUTPUT_DETECTION_RESULT_SCORES = "Scores";

        public AtomDLDetectionSetting _setting;
        /// <summary>
        /// Created for the work mode in the constructor and returned by CreateTool; null when
        /// AtomCanInit is false.
        /// </summary>
        DeepLearning_DetectionTool tool;
        /// <summary>
        /// Reset to null at the start of every DoRun and set only after a successful tool run, so
        /// GetResult and CreateResultRecord show nothing from a failed run.
        /// </summary>
        public DetectionResult DetectionResult;
        /// <summary>
        /// Blocks with centres in the image's current space, built from DetectionResult in the same
        /// order; DoRun does not reset it, so readers check DetectionResult first.
        /// </summary>
        public List<DetBlock> ResultDetBlocks_CurrentSpaceName;

        /// <summary>
        /// Creates the tool of the work mode, as the other deep-learning atoms do; when the atom
        /// cannot initialise, tool stays null.
        /// </summary>
        public AtomDLDetection(DLAtomWorkMode dLAtomWorkMode) : base(dLAtomWorkMode)
        {
            if (!AtomCanInit) return;
            if (dLAtomWorkMode == DLAtomWorkMode.CPU)
                tool = new DeepLearning_DetectionTool_CPU(this);
            else tool = new DeepLearning_DetectionTool_GPU(this);
        }


        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs
        {
            get
            {
                // A new empty list on each read: detection declares no result config items.
                return new List<OperatorRunResultItemInput>();
            }
        }

        public override bool Validate()
        {
            var vb = base.Validate();
            // Only the DLModelpathError path fails here; null or missing model files surface in
            // DoRun with their own codes.
            if (GetDLModelPath(_setting) == DLModelpathError) return false;
            return vb;
        }

        public override IAtom Clone()
        {
            // The clone gets its own tool from the constructor before DoClone copies the rest.
            AtomDLDetection dlAtomClone = new AtomDLDetection(_dLAtomWorkMode);
            DoClone(dlAtomClone);
            return dlAtomClone;

        }

        /// <summary> 
        /// 检测结果
        /// </summary> 
        public void GetResult(out List<DetBlock> collection)
        {
            // Each call hands back a new list holding the same DetBlock objects, empty when the
            // last run produced no DetectionResult.
            collection = new List<DetBlock>();
            if (DetectionResult != null)
            {
                collection.AddRange(ResultDetBlocks_CurrentSpaceName);
            }


        }

        protected override void CreateSetting()
        {

            // Keeps the typed _setting and the base Setting on one object.
            _setting = new AtomDLDetectionSetting(this);
            Setting = _setting;
        }
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // Count, then seven list outputs whose entries line up by index: item i of each list
            // describes the same detected box.
            AddOutputItem(AtomDLDetection.CONST_OUTPUT_RESULT_COUNT, true, typeof(int), AtomDLDetection.CONST_OUTPUT_RESULT_COUNT);
            AddOutputItem(CONST_OUTPUT_DETECTION_RESULT_CENTERLIST, true, typeof(List<VPPoint>), CONST_OUTPUT_DETECTION_RESULT_CENTERLIST);
            AddOutputItem(CONST_OUTPUT_DETECTION_RESULT_CENTERX, true, typeof(List<double>), CONST_OUTPUT_DETECTION_RESULT_CENTERX);
            AddOutputItem(CONST_OUTPUT_DETECTION_RESULT_CENTERY, true, typeof(List<double>), CONST_OUTPUT_DETECTION_RESULT_CENTERY);
            AddOutputItem(CONST_OUTPUT_DETECTION_RESULT_WIDTHS, true, typeof(List<double>), CONST_OUTPUT_DETECTION_RESULT_WIDTHS);
            AddOutputItem(CONST_OUTPUT_DETECTION_RESULT_HEIGHTS, true, typeof(List<double>), CONST_OUTPUT_DETECTION_RESULT_HEIGHTS);
            AddOutputItem(CONST_OUTPUT_DETECTION_RESULT_LABELS, true, typeof(List<string>), CONST_OUTPUT_DETECTION_RESULT_LABELS);
            AddOutputItem(CONST_OUTPUT_DETECTION_RESULT_SCORES, true, typeof(List<double>), CONST_OUTPUT_DETECTION_RESULT_SCORES);
            //算子结果配置项初始化
            InitOperatorRunResultConfigItems();
        }
        protected override AtomStatus DoRun()
        {
            AtomStatus res = base.DoRun();
            // Cleared before any early return, so a detection from an earlier run is never drawn
            // or returned after an error.
            DetectionResult = null;
            IVPImage graphic = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // Stored before the null check for CreateResultRecord, even when this run then fails.
            LastInputImage = graphic;
            if (graphic == null)
            {
                SetErrorInfo("0x00430080");
                return AtomStatus.Error;
            }
            var gsrcImage = graphic as VPImage;
            VPRectAffine ROI = null;
            if (gsrcImage != null)
            {
                // Region modes other than Rect pass a null ROI to the tool.
                if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                {
                    ROI = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                }

                var dlModelPath = GetDLModelPath(_setting);
                if (dlModelPath == null)
                {
                    SetErrorInfo("0x004300B3");
                    return AtomStatus.Error;
                }
                else if (!File.Exists(dlModelPath))
                {
                    SetErrorInfo("0x004300B4");
                    return AtomStatus.Error;
                }
                // A failed load leaves ParamsChanged set, so the run below is skipped, the status
                // stays Error and the next run retries the load. A successful load clears it, so
                // later runs reuse the model until a setting such as Threshold sets it again.
                if (ParamsChanged)
                {
                    string _error;
                    if (!tool.PreLoadModel(dlModelPath, _setting.CpuCoreNum, _setting.UseGPU, out _error))
                    {
                        SetErrorInfo("0x004300B1", _error);
                        res = AtomStatus.Error;
                    }
                    else
                    {
                        ParamsChanged = false;
                    }

                }
                if (!ParamsChanged)
                {
                    DLResult ocrResultResult = null;
                    string error = string.Empty;
                    // The threshold is narrowed from double to float for RunTool, and the elapsed
                    // time of RunTool alone is stored whether or not it succeeds.
                    DateTime dt1 = DateTime.Now;
                    //运行工具
                    var res1 = tool.RunTool(gsrcImage, ROI, (float)_setting.Threshold, out error, out ocrResultResult);
                    CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - dt1).TotalMilliseconds);
                    //加工结果
                    if (res1)
                    {
                        DetectionResult = ocrResultResult as DetectionResult;

                        List<DetBlock> collection_in_pixel = new List<DetBlock>();
                        foreach (var item in DetectionResult.TextBlocks)
                        {
                            //先转化为当前空间坐标系的矩形
                            VPRectAffine rectPixel_CurrentSpaceName = new VPRectAffine(item.CenterX, item.CenterY, item.Width, item.Height, item.Angle, 0)
                            { SpaceName = "Pixel" };
                            // Only the centre of this converted rectangle is kept in the block.
                            VPRectAffine rectCurrentSpaceName_CurrentSpaceName = GeometryHelper.TransGeometrySpaceName(rectPixel_CurrentSpaceName, gsrcImage, gsrcImage.CurrentSpaceName) as VPRectAffine;
                            // Label, score, centre and the tool's box size are copied into the
                            // block, so the Widths and Heights outputs below carry the box size.
                            DetBlock tempDBlock = new DetBlock() { Label = item.Label, Score = item.Score, Width = item.Width, Height = item.Height, BoxCenterPoint = new DetectionPoint((float)rectCurrentSpaceName_CurrentSpaceName.CenterX, (float)rectCurrentSpaceName_CurrentSpaceName.CenterY) };
                            collection_in_pixel.Add(tempDBlock);

                        }
                        ResultDetBlocks_CurrentSpaceName = collection_in_pixel;

                        List<string> labels = new List<string>();
                        List<VPPoint> centerPoints = new List<VPPoint>();
                        List<double> centerxs = new List<double>();
                        List<double> centerys = new List<double>();
                        List<double> widths = new List<double>();
                        List<double> heights = new List<double>();
                        List<double> scores = new List<double>();
                        // With a null DetectionResult the lists stay empty but are still published
                        // below.
                        if (DetectionResult != null)
                        {
                            // One entry per block goes into every list, so index i refers to the
                            // same box throughout; centre points carry the image's current space
                            // name.
                            for (int i = 0; i < ResultDetBlocks_CurrentSpaceName.Count; i++)
                            {
                                labels.Add(ResultDetBlocks_CurrentSpaceName[i].Label);
                                scores.Add(ResultDetBlocks_CurrentSpaceName[i].Score);
                                double centerx = ResultDetBlocks_CurrentSpaceName[i].BoxCenterPoint.X;
                                double centery = ResultDetBlocks_CurrentSpaceName[i].BoxCenterPoint.Y;
                                double width = ResultDetBlocks_CurrentSpaceName[i].Width;
                                double height = ResultDetBlocks_CurrentSpaceName[i].Height;
                                centerxs.Add(centerx);
                                centerys.Add(centery);
                                centerPoints.Add(new VPPoint(centerx, centery) { SpaceName = gsrcImage.CurrentSpaceName });
                                widths.Add(width);
                                heights.Add(height);
                            }
                        }

                        // Count equals the length of each list published after it.
                        ChangeOutputValueByName(AtomDLDetection.CONST_OUTPUT_RESULT_COUNT, ResultDetBlocks_CurrentSpaceName.Count);
                        ChangeOutputValueByName(AtomDLDetection.CONST_OUTPUT_DETECTION_RESULT_CENTERLIST , centerPoints);
                        ChangeOutputValueByName(AtomDLDetection.CONST_OUTPUT_DETECTION_RESULT_CENTERX , centerxs);
                        ChangeOutputValueByName(AtomDLDetection.CONST_OUTPUT_DETECTION_RESULT_CENTERY , centerys);
                        ChangeOutputValueByName(AtomDLDetection.CONST_OUTPUT_DETECTION_RESULT_WIDTHS , widths);
                        ChangeOutputValueByName(AtomDLDetection.CONST_OUTPUT_DETECTION_RESULT_HEIGHTS , heights);
                        ChangeOutputValueByName(AtomDLDetection.CONST_OUTPUT_DETECTION_RESULT_LABELS , labels);
                        ChangeOutputValueByName(AtomDLDetection.CONST_OUTPUT_DETECTION_RESULT_SCORES , scores);

                        res = AtomStatus.Success;
                    }
                    else
                    {
                        // The tool's error text becomes the error info, and the outputs are not
                        // rewritten on this path.
                        SetErrorInfo(error, null);
                        res = AtomStatus.Error;
                    }
                }

            }
            else
            {
                // A non-VPImage input reports the same code as a missing image.
                SetErrorInfo("0x00430080");
                res = AtomStatus.Error;
            }
            return res;
        }
        public override VPRecord CreateCurrentRecord()
        {
            IVPImage graphic = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord vPRecord = new VPRecord();
            vPRecord.Name = CURRENT_RECORD_NAME;
            vPRecord.SetImage(graphic);
            // The ROI reference is added whatever the region mode, on the image the setting
            // references now.
            vPRecord.AddROI(new System.Collections.Generic.List<DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefGeometryBase>() { _setting.ROISetting.ROI });
            return vPRecord;
        }

        /// <summary>
        /// Rebuilt by CreateResultRecord with one entry per detected box; it is cleared and added
        /// to there, not replaced, so it must be assigned before the first result record is built.
        /// </summary>
        public List<DLDetectionResultGemometryBounding> DLDetectionResulGoemetrys { get; set; }
        public override VPRecord CreateResultRecord()
        {
            // Cleared first so the list holds only the boxes of this record.
            DLDetectionResulGoemetrys?.Clear();
            VPRecord vPRecord = new VPRecord();
            vPRecord.Name = RESULT_RECORD_NAME;
            VPImage graphic = LastInputImage as VPImage;

            if (graphic != null)
            {
                vPRecord.SetImage(graphic);
                //创显示搜索区域
                if (_setting.ShowSearchRegion)
                {
                    VPRectAffine ROI = null;
                    if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                    {
                        ROI = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                        //以基板为参考的坐标转到显图的坐标 
                        ROI = GeometryHelper.TransGeometrySpaceName(ROI, graphic, graphic.CurrentSpaceName) as VPRectAffine;
                        // The search rectangle gets a fixed colour and is drawn only in Rect mode.
                        ROI.Color = "#FFD700";
                        vPRecord.AddResultGraphic(new System.Collections.Generic.List<VPGeometry>(1) { ROI });
                    }
                }
                //创显示结果
                if (DetectionResult != null)
                {
                    List<VPGeometry> resultLstShapes = new List<VPGeometry>();
                    List<VPGeometry> resultLstLabels = new List<VPGeometry>();
                    // Boxes are drawn from the tool's pixel-space blocks, not from
                    // ResultDetBlocks_CurrentSpaceName, and are moved into the current space here.
                    foreach (var item in DetectionResult.TextBlocks)
                    {
                        // The id starts as the tool's raw centre, "CenterX_CenterY", and is
                        // replaced further down when the box shape is drawn.
                        DLDetectionResultGemometryBounding dLDetectionResult = new DLDetectionResultGemometryBounding($"{item.CenterX}_{item.CenterY}");
                        var content = item.Label;
                        var score = item.Score;
                        if (_setting.ShowResultLable)
                        {

                            // The label is anchored at the box's axis-aligned top-left corner:
                            // centre (100,50) with width 40 and height 20 puts it at (80,40) in
                            // pixels.
                            VPLabel label = new VPLabel((item.BoxCenterPoint.X - item.Width / 2),
                                (item.BoxCenterPoint.Y - item.Height / 2),
                                item.Angle, content) { SpaceName = "Pixel", Alignment = LabelAlignment.BaseLineLeft };

                            // Labels and boxes are built in pixel space and then moved with the
                            // image's transform to the current space, and relabelled with the
                            // current space so the display treats them as already converted.
                            label = label.Transform(graphic.GetTransform("Pixel", graphic.CurrentSpaceName)); 
                            label.SpaceName = graphic.CurrentSpaceName; 
                            resultLstLabels.Add(label);
                            dLDetectionResult.DetectionLabel = label;
                        }


                        if (_setting.ShowResultRegion)
                        {
                            VPRectAffine shape = new VPRectAffine(item.BoxCenterPoint.X,
                                item.BoxCenterPoint.Y, item.Width, item.Height, item.Angle, 0)
                            { SpaceName = "Pixel" };
                            shape = shape.Transform(graphic.GetTransform("Pixel", graphic.CurrentSpaceName));
                            shape.SpaceName = graphic.CurrentSpaceName;
                            resultLstShapes.Add(shape);
                            // The id becomes the transformed centre with one decimal, so (12.34,
                            // 6.78) gives "12.3_6.8"; with ShowResultRegion off, the raw-centre id
                            // stays.
                            dLDetectionResult.CodeID = shape.CenterX.ToString("0.0") + "_" + shape.CenterY.ToString("0.0");
                            dLDetectionResult.DetectionRect = shape;
                        }

                        // Every box gets an entry; DetectionLabel or DetectionRect stays null when
                        // its display flag is off.
                        DLDetectionResulGoemetrys.Add(dLDetectionResult);
                    }
                    // Shapes and labels go in as two separate groups, shapes first.
                    vPRecord.AddResultGraphic(resultLstShapes);
                    vPRecord.AddResultGraphic(resultLstLabels);

                }

            }


            return vPRecord;

        }



        protected override IALTool CreateTool()
        {
            return tool;
        }
    }
    public class AtomDLDetectionSetting : AtomDLSettingBase
    {
        /// <summary>
        /// Score threshold passed to the detection tool; the setter marks ParamsChanged through
        /// AtomDL, so the next DoRun reloads the model before running with the new value.
        /// </summary>
        public double Threshold
        {
            get { return threshold; }
            set
            {
                threshold = value;
                AtomDL.ParamsChanged = true;
            }
        }
        /// <summary>
        /// Default used until a value is set or loaded from XML.
        /// </summary>
        double threshold = 0.5;



        /// <summary>
        /// ShowResultRegion and ShowResultLable only affect CreateResultRecord and leave
        /// ParamsChanged untouched.
        /// </summary>
        public bool ShowResultRegion
        {
            get { return showResultRegion; }
            set { showResultRegion = value; }
        }
        bool showResultRegion = true;
        public bool ShowResultLable
        {
            get { return showResultLable; }
            set { showResultLable = value; }
        }
        bool showResultLable = true;

        public AtomDLDetectionSetting(IAtom atom) : base(atom)
        {
        }
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Assigned through the property, so loading settings also sets ParamsChanged; missing
            // attributes fall back to 0.5 and true.
            Threshold = ele.GetAttributeValue<double>(nameof(Threshold), 0.5);
            ShowResultRegion = ele.GetAttributeValue<bool>(nameof(ShowResultRegion), true);
            ShowResultLable = ele.GetAttributeValue<bool>(nameof(ShowResultLable), true);
        }

        protected override XElement DoSerialize()
        {
            var xe = base.DoSerialize();
            // Written under the same property names that DoDeserialize reads.
            xe.SetAttributeValue(nameof(Threshold), Threshold);
            xe.SetAttributeValue(nameof(ShowResultRegion), ShowResultRegion);
            xe.SetAttributeValue(nameof(ShowResultLable), ShowResultLable);
            return xe;
        }

    }

    /// <summary>
    /// Per-box display data built by CreateResultRecord: an id from the box centre plus the
    /// transformed label and rectangle, either of which may be null.
    /// </summary>
    public class DLDetectionResultGemometryBounding
    {
        /// <summary>
        /// The id given here may later be replaced by CreateResultRecord with the transformed
        /// centre.
        /// </summary>
        public DLDetectionResultGemometryBounding(string Id)
        {
            CodeID = Id;
        }
        public string CodeID { get; set; }
        public VPLabel DetectionLabel { get; set; }

        public VPRectAffine DetectionRect { get; set; }
    }
}
