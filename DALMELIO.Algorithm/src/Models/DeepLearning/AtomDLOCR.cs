/*
 * Runs deep-learning text recognition on an input image and turns the result into outputs and
 * display graphics. AtomDLOCRSetting holds the detection thresholds, work mode and model paths,
 * and its setters set ParamsChanged. DoRun resolves three model files: a fixed direction model
 * under the root path, plus locate and recognition models from the settings, with relative paths
 * joined to the project folder. When ParamsChanged is set it reloads the models through the tool,
 * then runs the tool on the image and optional rectangle and publishes count, texts, scores and
 * the joined text. OCRResult is cleared at the start of each run and is read afterwards by
 * GetResult and by the result record that draws boxes and labels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

using OpenCvSharp;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Models.DeepLearning
{
    /// <summary>
    /// DL字符识别工具
    /// </summary>
    class AtomDLOCR : AtomDLBase
    {
        /// <summary>
        /// Output item names; the same strings are used when registering outputs and when setting
        /// their values by name in DoRun, so they must stay in step.
        /// </summary>
        const string CONST_OUTPUT_STRING_COUNT = "StringCount";
        const string CONST_OUTPUT_OCR_RESULT = "Result";
        const string CONST_OUTPUT_OCR_RESULT_SCORE = "ResultScore";
        const string CONST_OUTPUT_OCR_RESULT_CONCAT = "ResultConcat";

        /// <summary>
        /// Relative to ServiceManager.RootPath; unlike the locate and recognition models, this
        /// direction model is not set from the settings.
        /// </summary>
        private const string CONST_DIRECTION_MODEL_PATH = @"VPDLOCRTemplateFile\template\ocrCModel.bin";

        /// <summary>
        /// Typed handle to the same object that CreateSetting also stores in Setting; run, record
        /// and validation code all read through it.
        /// </summary>
        public AtomDLOCRSetting _setting;
        /// <summary>
        /// Chosen in the constructor by work mode; stays null when AtomCanInit is false, and
        /// CreateTool hands it back as it is.
        /// </summary>
        private DeepLearning_OCRTool tool;
        /// <summary>
        /// Text blocks of the last successful run; null before any run, after a failed run, and
        /// from the start of each DoRun.
        /// </summary>
        private OCRResultReal OCRResult = null;
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs
        {
            get;
        }

        public AtomDLOCR(DLAtomWorkMode dLAtomWorkMode)
            : base(dLAtomWorkMode) 
        {
            // Only the string count gets a run-result config, with range 0 to 999, and it is set
            // up even when the atom cannot init.
            OperatorRunResuItConfigs = new List<OperatorRunResultItemInput>()
                {
                    new OperatorRunResultItemInput(CONST_OUTPUT_STRING_COUNT, 0, 999, false, true),
                };

            if (!AtomCanInit)
            {
                return;
            }
            // Any work mode other than CPU gets the GPU tool.
            if (dLAtomWorkMode == DLAtomWorkMode.CPU)
            {
                tool = new DeepLearning_OCRTool_CPU(this);
            }
            else
            {
                tool = new DeepLearning_OCRTool_GPU(this);
            }
        }          

        /// <summary>
        /// Checks the same three model files as DoRun but reports through build messages. A missing
        /// root folder or direction model only appends an error and still returns the base result,
        /// while a missing locate or recognition model returns false at once.
        /// </summary>
        public override bool Validate()
        {
            var result = base.Validate();
            string rootPath = ServiceManager.RootPath;
            string modelPath = Path.Combine(rootPath, CONST_DIRECTION_MODEL_PATH);
            if (!Directory.Exists(rootPath))
            {
                AppendBuildMessage("0x004300C8", " " + rootPath, InfoType.Error);
            }
            else if (!File.Exists(modelPath))
            {
                AppendBuildMessage("0x004300C3", modelPath ?? "", InfoType.Error);
            }

            // Project folder used to resolve model paths given relative to the project.
            string projectFolder = ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder;
            string LocateModelPath = _setting.GetReferencedData<string>(_setting.DLLocateModelPath);
            if (LocateModelPath == null)
            {
                AppendBuildMessage("0x004300C4", " " + modelPath, InfoType.Error);
                return false;
            }
            else
            {
                // A path without a colon counts as relative: "Model\a.bin" becomes
                // projectFolder\Model\a.bin, while "D:\a.bin" is kept as it is.
                if (!LocateModelPath.Contains(":"))
                {
                    LocateModelPath = Path.Combine(projectFolder, LocateModelPath);
                }
                if (!File.Exists(LocateModelPath))
                {
                    AppendBuildMessage("0x004300C5", " " + modelPath, InfoType.Error);
                    return false;
                }
            }

            var modelPathSetting = _setting.GetReferencedData<string>(_setting.DLModelPath);
            if (modelPathSetting == null)
            {
                AppendBuildMessage("0x004300C6", " " + modelPath, InfoType.Error);
                return false;
            }
            else
            {
                // Same colon rule as the locate model path above.
                if (!modelPathSetting.Contains(":"))
                {
                    modelPathSetting = Path.Combine(projectFolder, modelPathSetting);
                }
                if (!File.Exists(modelPathSetting))
                {
                    AppendBuildMessage("0x004300C7", " " + modelPath, InfoType.Error);
                    return false;
                }
            }

            return result;
        }

        public override IAtom Clone()
        {
            // A fresh atom with the same work mode gets its own tool; DoClone copies the remaining
            // state.
            var cloned = new AtomDLOCR(_dLAtomWorkMode);
            DoClone(cloned);
            return cloned;
        }

        /// <summary>
        /// Returns a new list on each call, so callers can change it without touching OCRResult;
        /// the list is empty when there is no result.
        /// </summary>
        public void GetResult(out List<TextBlockReal> collection)
        {
            collection = new List<TextBlockReal>();
            if(OCRResult != null)
            {
                collection.AddRange(OCRResult.TextBlocks);
            }
        }

        protected override void CreateSetting()
        {
            _setting = new AtomDLOCRSetting(this);
            Setting = _setting;
        }

        /// <summary>
        /// The four OCR outputs are added after the base outputs.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(CONST_OUTPUT_STRING_COUNT, true, typeof(int), CONST_OUTPUT_STRING_COUNT);
            AddOutputItem(CONST_OUTPUT_OCR_RESULT, true, typeof(List<string>), CONST_OUTPUT_OCR_RESULT);
            AddOutputItem(CONST_OUTPUT_OCR_RESULT_SCORE, true, typeof(List<double>), CONST_OUTPUT_OCR_RESULT_SCORE);
            AddOutputItem(CONST_OUTPUT_OCR_RESULT_CONCAT, true, typeof(string), CONST_OUTPUT_OCR_RESULT_CONCAT);
            InitOperatorRunResultConfigItems();
        }

        protected override AtomStatus DoRun()
        {
            base.DoRun();
            // Cleared first so every failure path below leaves no stale result for GetResult or
            // the result record.
            OCRResult = null;

            var image = _setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // Stored even when null, so CreateResultRecord always reflects this run's input.
            LastInputImage = image;
            if (image == null)
            {
                SetErrorInfo("0x00430080");
                return AtomStatus.Failed;
            }

            // Only VPImage is handled; any other IVPImage fails with the same code as a missing
            // image.
            if (image is VPImage srcImage)
            {
                // Stays null unless the ROI mode is Rect, and null is what the tool then receives
                // as the region.
                VPRectAffine rectArea = null;
                if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                {
                    rectArea = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                }

                // The direction model is checked again on every run, not only in Validate.
                string modelPath = Path.Combine(ServiceManager.RootPath, CONST_DIRECTION_MODEL_PATH);
                if (!File.Exists(modelPath))
                {
                    SetErrorInfo("0x004300C3");
                    return AtomStatus.Failed;
                }

                string projectFolder = ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder;
                string LocateModelPath = _setting.GetReferencedData<string>(_setting.DLLocateModelPath);
                if (LocateModelPath == null)
                {
                    SetErrorInfo("0x004300C4");
                    return AtomStatus.Failed;
                }
                else
                {
                    if(!LocateModelPath.Contains(":"))
                    {
                        LocateModelPath = Path.Combine(projectFolder, LocateModelPath);
                    }
                    if (!File.Exists(LocateModelPath))
                    {
                        SetErrorInfo("0x004300C5");
                        return AtomStatus.Failed;
                    }
                }

                var modelPath_setting = _setting.GetReferencedData<string>(_setting.DLModelPath);
                if (modelPath_setting == null)
                {
                    SetErrorInfo("0x004300C6");
                    return AtomStatus.Failed;
                }
                else
                {
                    if (!modelPath_setting.Contains(":"))
                    {
                        modelPath_setting = Path.Combine(projectFolder, modelPath_setting);
                    }
                    if (!File.Exists(modelPath_setting))
                    {
                        SetErrorInfo("0x004300C7");
                        return AtomStatus.Failed;
                    }
                }


                // Models reload only when a setting has flagged ParamsChanged. The locate,
                // direction and recognition paths are passed in that order, with the thresholds
                // narrowed to float. On failure the flag stays set, so the next run retries the
                // load and the out path goes into the error info; on success it is cleared and
                // later runs reuse the loaded models.
                if (ParamsChanged)
                {
                    string modelpath;
                    if (!tool.PreLoadModel(LocateModelPath, modelPath, modelPath_setting, null,_setting.CpuCoreNum, (float)_setting.DetThreshold, (float)_setting.DetBoxThreshold, (float)_setting.DetUnclipRatio, _setting.UseGPU, out modelpath))
                    {
                        SetErrorInfo("0x004300C1", modelpath);
                        return AtomStatus.Failed;
                    }
                    ParamsChanged = false;
                }
                // The timer covers only RunTool and excludes any model load above; the elapsed
                // time goes into SegInnerTimeUsed in milliseconds.
                DateTime startTime = DateTime.Now;
                bool result = tool.RunTool(srcImage, rectArea, _setting.MyOcrWorkMode, out var message, out DLResult dLResult);
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - startTime).TotalMilliseconds);
                if (result)
                {
                    OCRResult = dLResult as OCRResultReal;
                    List<string> labels = new List<string>();
                    List<double> scores = new List<double>();
                    // Texts are joined with no separator in block order: blocks "AB" and "12" give
                    // "AB12", a count of 2 and labels ["AB","12"]. Scores line up with the labels
                    // by index.
                    string concatMsg = "";
                    foreach (var textResult in OCRResult.TextBlocks)
                    {
                        concatMsg += textResult.Text;
                        labels.Add(textResult.Text);
                        scores.Add(textResult.Score);
                    }
                    OutputItems.SetValueByName(CONST_OUTPUT_STRING_COUNT, labels.Count);
                    OutputItems.SetValueByName(CONST_OUTPUT_OCR_RESULT, labels);
                    OutputItems.SetValueByName(CONST_OUTPUT_OCR_RESULT_SCORE, scores);
                    OutputItems.SetValueByName(CONST_OUTPUT_OCR_RESULT_CONCAT, concatMsg);

                    return AtomStatus.Succeed;
                }
                else
                {
                    // The tool's message becomes the error info, OCRResult stays null, and the
                    // outputs are not written on this path.
                    SetErrorInfo(message);
                    return AtomStatus.Failed;
                }
            }
            else
            {
                SetErrorInfo("0x00430080");
                return AtomStatus.Failed;
            }
        }

        /// <summary>
        /// Uses the image fetched again from the settings rather than LastInputImage, and always
        /// adds the ROI whatever the MatchRegion is.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            var image = _setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var record = new VPRecord() { Name = CURRENT_RECORD_NAME };
            record.SetImage(image);

            record.AddROI(new List<RefGeometryBase>() { _setting.ROISetting.ROI });

            return record;
        }
        public override VPRecord CreateResultRecord()
        {
            // Graphics are drawn over the last run's input; text boxes and labels appear only in
            // LocateAndRecognize mode and when a result exists.
            var record = new VPRecord() { Name = "Result" };
            if (LastInputImage is VPImage srcImage)
            {
                record.SetImage(srcImage);

                if (_setting.MyOcrWorkMode == OcrWorkMode.LocateAndRecognize && OCRResult != null)
                {
                    record.AddResultGraphic(GenResultBoxs(srcImage));
                }
                else if (_setting.MyOcrWorkMode == OcrWorkMode.LocateAndRecognize && OCRResult != null)
                {
                    record.AddResultGraphic(GenResultBoxs(srcImage));
                }

                // The search region is drawn only when the ROI mode is Rect.
                if(_setting.ShowSearchRegion)
                {
                    VPRectAffine rectArea = null;
                    if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                    {
                        rectArea = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                        rectArea.Color = "#FFD700";
                        record.AddResultGraphic(new List<VPGeometry>(1) { rectArea });
                    }
                }

            }
            return record;
        }

        /// <summary>
        /// Builds, for each text block, an optional rotated rectangle and a text label, both moved
        /// from pixel space into the record's space. Needs a non-null OCRResult and at least four
        /// box points per block when ShowTextRegion is on, or two when it is off.
        /// </summary>
        private List<VPGeometry> GenResultBoxs(VPImage vpimage)
        {
            List<VPGeometry> results = new List<VPGeometry>();
            foreach (var textResult in OCRResult.TextBlocks)
            {
                // This line from corner 0 to corner 1 is never added to the results; only its
                // rotation is used, to orient the label.
                VPLineSegment linePixel = new VPLineSegment(textResult.BoxPoints[0].X, textResult.BoxPoints[0].Y, textResult.BoxPoints[1].X, textResult.BoxPoints[1].Y) { SpaceName = "Pixel"}; ;
                linePixel.Color = "#FFD700";
                var lineResult = linePixel;

                // The rectangle's centre is the mean of the four corners, its lengths are edges
                // 0→1 and 0→3, and its angle is that of edge 0→1. For example, corners
                // (0,0),(10,0),(10,4),(0,4) give centre (5,2), lengths 10 and 4, and angle 0.
                if(_setting.ShowTextRegion)
                {
                    //RectAffine
                    double center_x = (textResult.BoxPoints[0].X + textResult.BoxPoints[1].X + textResult.BoxPoints[2].X + textResult.BoxPoints[3].X) / 4.0;
                    double center_y = (textResult.BoxPoints[0].Y + textResult.BoxPoints[1].Y + textResult.BoxPoints[2].Y + textResult.BoxPoints[3].Y) / 4.0;
                    double length1 = CalculateDistance(textResult.BoxPoints[0].X, textResult.BoxPoints[0].Y, textResult.BoxPoints[1].X, textResult.BoxPoints[1].Y);
                    double length2 = CalculateDistance(textResult.BoxPoints[0].X, textResult.BoxPoints[0].Y, textResult.BoxPoints[3].X, textResult.BoxPoints[3].Y);
                    // Atan of the slope gives degrees within (-90, 90), so an edge pointing left
                    // gets the same angle as one pointing right.
                    double angle = Math.Atan((textResult.BoxPoints[1].Y - textResult.BoxPoints[0].Y) / (textResult.BoxPoints[1].X - textResult.BoxPoints[0].X))*180/Math.PI;
                    var vpRect = new VPRectAffine(center_x, center_y, length1, length2, angle, 0.0) { SpaceName = "Pixel" };
                    // Built in "Pixel" space, then moved by the image's Pixel to
                    // CURRENT_RECORD_NAME transform and tagged with the image's current space
                    // name.
                    vpRect = vpRect.Transform(vpimage.GetTransform("Pixel", CURRENT_RECORD_NAME));
                    vpRect.SpaceName = vpimage.CurrentSpaceName;
                    results.Add(vpRect);
                }

                // Anchored at corner 0 with the rotation of edge 0→1, then transformed the same
                // way as the rectangle.
                VPLabel labelPixel = new VPLabel(textResult.BoxPoints[0].X, textResult.BoxPoints[0].Y, lineResult.ToLine().Rotation, textResult.Text) { SpaceName = "Pixel", Alignment = LabelAlignment.LeftBottom };
                var vpLabel = labelPixel;
                vpLabel = vpLabel.Transform(vpimage.GetTransform("Pixel", CURRENT_RECORD_NAME));
                vpLabel.SpaceName = vpimage.CurrentSpaceName;
                results.Add(vpLabel);
            }

            return results;
        }

        // 计算两个点之间的距离
        double CalculateDistance(double x1, double y1, double x2, double y2)
        {
            // Euclidean distance; for example, (0,0) to (3,4) gives 5.
            double dx = x2 - x1;
            double dy = y2 - y1;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Returns the tool made in the constructor, which is null when the atom could not init.
        /// </summary>
        protected override IALTool CreateTool()
        {
            return tool;
        }
    }

    public class AtomDLOCRSetting : AtomDLSettingBase
    {
        /// <summary>
        /// Name of the child XML element that holds the locate model path.
        /// </summary>
        const string segDLLocateModelPath = "DLLocateModelPath";
        /// <summary>
        /// Default model paths relative to ServiceManager.RootPath; the constructor joins them onto
        /// it.
        /// </summary>
        const string segDefaultDLLocateModelPath = "VPDeepLearning\\Model\\OCR\\ocrDModel.bin";

        const string segDefaultDLRecModelPath = "VPDeepLearning\\Model\\OCR\\ocrRModel.bin";

        public RefItem<string> DLLocateModelPath
        {
            get;
            set;
        }

        /// <summary>
        /// Every setter below sets AtomDL.ParamsChanged, even when the value is unchanged, so the
        /// next DoRun reloads the models.
        /// </summary>
        private OcrWorkMode myOcrWorkMode = OcrWorkMode.LocateAndRecognize;
        public OcrWorkMode MyOcrWorkMode
        {
            get { return myOcrWorkMode; }
            set
            {
                myOcrWorkMode = value;
                AtomDL.ParamsChanged = true;
            }
        }

        /// <summary>
        /// Defaults go through float to match the float passed to the tool; widened back to double,
        /// (float)0.3 is not exactly 0.3.
        /// </summary>
        private double detThreshold = (float)0.3;
        public double DetThreshold
        {
            get 
            { 
                return detThreshold; 
            }
            set
            {
                detThreshold = value;
                AtomDL.ParamsChanged = true;
            }
        }

        private double detBoxThreshold = (float)0.6;
        public double DetBoxThreshold
        {
            get { return detBoxThreshold; }
            set
            {
                detBoxThreshold = value;
                AtomDL.ParamsChanged = true;
            }
        }

        private double detUnclipRatio = (float)1.6;
        public double DetUnclipRatio
        {
            get { return detUnclipRatio; }
            set
            {
                detUnclipRatio = value;
                AtomDL.ParamsChanged = true;
            }
        }

        public bool ShowTextRegion
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Fills in default locate and recognition model paths under the root path; the empty value
        /// set first is overwritten right away.
        /// </summary>
        public AtomDLOCRSetting(IAtom atom)
        : base(atom)
        {

            DLLocateModelPath = CreateRefItem<string>();
            DLLocateModelPath.CustomValue = String.Empty;
            string modelPath = Path.Combine(ServiceManager.RootPath, segDefaultDLRecModelPath);
            string locateModelPath = Path.Combine(ServiceManager.RootPath, segDefaultDLLocateModelPath);
            DLModelPath.CustomValue = modelPath;
            DLLocateModelPath.CustomValue = locateModelPath;
        }

        /// <summary>
        /// The locate path is read only when both its element and its RefItem child exist;
        /// otherwise the constructor default stays. Assigning through the property setters flags
        /// ParamsChanged, so a loaded atom reloads its models on its first run, and missing
        /// attributes fall back to the same defaults as the fields.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            var DLLocateModelPathEle = ele.Element(segDLLocateModelPath)?.Element("RefItem");
            if (DLLocateModelPathEle != null)
            {
                DLLocateModelPath.Deserialize(DLLocateModelPathEle);
            }

            MyOcrWorkMode = XmlHelper.GetAttributeValue<OcrWorkMode>(ele, nameof(MyOcrWorkMode), OcrWorkMode.LocateAndRecognize);
            DetThreshold = XmlHelper.GetAttributeValue<float>(ele, nameof(DetThreshold), (float)0.3);
            DetBoxThreshold = XmlHelper.GetAttributeValue<float>(ele, nameof(DetBoxThreshold), (float)0.6);
            DetUnclipRatio = XmlHelper.GetAttributeValue<float>(ele, nameof(DetUnclipRatio), (float)1.6);
            ShowTextRegion = XmlHelper.GetAttributeValue<bool>(ele, nameof(ShowTextRegion), true);
        }

        /// <summary>
        /// Writes the locate path as a child element and the other settings as attributes named
        /// after their properties, which are the same names DoDeserialize reads back.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var shapeSearchEle = base.DoSerialize();
            shapeSearchEle.Add(new XElement(segDLLocateModelPath, DLLocateModelPath.Serialize()));
            shapeSearchEle.SetAttributeValue(nameof(MyOcrWorkMode), MyOcrWorkMode);
            shapeSearchEle.SetAttributeValue(nameof(DetThreshold), DetThreshold);
            shapeSearchEle.SetAttributeValue(nameof(DetBoxThreshold), DetBoxThreshold);
            shapeSearchEle.SetAttributeValue(nameof(DetUnclipRatio), DetUnclipRatio);
            shapeSearchEle.SetAttributeValue(nameof(ShowTextRegion), ShowTextRegion);

            return shapeSearchEle;
        }
    }
}
