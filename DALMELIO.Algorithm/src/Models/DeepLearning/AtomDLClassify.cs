/*
 * Wraps a deep-learning classifier as an atom. DoRun reads the referenced input image and checks
 * the model file. It loads the model into a CPU or GPU tool only when ParamsChanged is set, then
 * runs the tool over the whole image or a rectangular ROI and stores the label and score as output
 * items. GetResult and CreateResultRecord read those outputs back, and the result record overlays
 * them, with the search rectangle, on the last input image. AtomDLClassifySetting adds one display
 * flag that is kept across XML serialization.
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
using System.IO;
using System.Collections.Generic;
using System;

namespace DALMELIO.Algorithm.Models.DeepLearning
{
    public class AtomDLClassify : AtomDLBase
    {
        public const string CONST_OUTPUT_RESULT_STRING = "ResultString";
        public const string CONST_OUTPUT_RESULT_SCORE = "ResultScore";
        public const string CONST_OUTPUT_OCR_RESULT_ROIIMG = "ROIImage";

        /// <summary>
        /// Same object as the base Setting, since CreateSetting assigns both together, so typed and
        /// base access share one state.
        /// </summary>
        public AtomDLClassifySetting _setting;
        /// <summary>
        /// Created once in the constructor for the chosen work mode and handed out by CreateTool;
        /// it stays null when AtomCanInit is false.
        /// </summary>
        DeepLearning_ClassifyTool tool;

        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; }

        public AtomDLClassify(DLAtomWorkMode dLAtomWorkMode) : base(dLAtomWorkMode)
        {
            // The list is filled before the AtomCanInit check, so the score result config exists
            // even when no tool is created.
            var res = new List<OperatorRunResultItemInput>();
            res.Add(new OperatorRunResultItemInput(AtomDLClassify.CONST_OUTPUT_RESULT_SCORE, 0, 999, false, true));
            OperatorRunResuItConfigs = res;
            if (!AtomCanInit) return;
            //初始化工具
            if (dLAtomWorkMode == DLAtomWorkMode.CPU)
                tool = new DeepLearning_ClassifyTool_CPU(this);
            else tool = new DeepLearning_ClassifyTool_GPU(this);

        }

        public override bool Validate()
        {
            var vb = base.Validate();
            // A model path equal to DLModelpathError fails validation whatever the base returns; a
            // null path or a missing file is only caught later, in DoRun.
            if (GetDLModelPath(_setting) == DLModelpathError) return false;
            return vb;
        }

        public override IAtom Clone()
        {
            // Building through the constructor gives the clone its own tool of the same work mode
            // before DoClone carries the rest over.
            AtomDLClassify dlAtomClone = new AtomDLClassify(_dLAtomWorkMode);
            DoClone(dlAtomClone);
            return dlAtomClone;

        }

        /// <summary>
        /// 检测结果
        /// </summary>
        public void GetResult(out string typeName, out double score)
        {
            // typeName is null when the string output holds no string; score falls back to 0
            // unless the score output holds a boxed double, which DoRun stores by casting.
            var typeNameObj = OutputItems.GetValueByName(AtomDLClassify.CONST_OUTPUT_RESULT_STRING);
            typeName = typeNameObj as string;
            var scoreObj = OutputItems.GetValueByName(AtomDLClassify.CONST_OUTPUT_RESULT_SCORE);
            if (scoreObj is double temp)
            {
                score = temp;
            }
            else { score = 0; }
        }

        protected override void CreateSetting()
        {
            _setting = new AtomDLClassifySetting(this);
            Setting = _setting;
        }
        protected override void SetDefaultOutputItems()
        {
            // Base outputs come first, then the two classification outputs, and the result config
            // items are initialised last.
            base.SetDefaultOutputItems();
            AddOutputItem(AtomDLClassify.CONST_OUTPUT_RESULT_STRING, true, typeof(string), AtomDLClassify.CONST_OUTPUT_RESULT_STRING);
            AddOutputItem(AtomDLClassify.CONST_OUTPUT_RESULT_SCORE, true, typeof(double), AtomDLClassify.CONST_OUTPUT_RESULT_SCORE);

            //算子结果配置项初始化
            InitOperatorRunResultConfigItems();
        }
        protected override AtomStatus DoRun()
        {
            AtomStatus res = base.DoRun();
            IVPImage graphic = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // LastInputImage follows the latest run even when that run then fails; a null image
            // leaves the result record without a picture.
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
                // For any region mode other than Rect, ROI stays null and the tool receives null.
                if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                {
                    ROI = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                }
                var dlModelPath = GetDLModelPath(_setting);
                if (dlModelPath == null)
                {
                    SetErrorInfo("0x004300A3");
                    return AtomStatus.Error;
                }
                else if (!File.Exists(dlModelPath))
                {
                    SetErrorInfo("0x004300A4");
                    return AtomStatus.Error;
                }
                // The model is reloaded only when ParamsChanged is set. A failed load leaves the
                // flag set, so the check below skips the run, the status stays Error, and the next
                // run tries the load again.
                if (ParamsChanged)
                {
                    string _error;
                    if (!tool.PreLoadModel(dlModelPath, _setting.CpuCoreNum,_setting.UseGPU, out _error))
                    {
                        SetErrorInfo("0x004300A1", _error);
                        res = AtomStatus.Error;
                    }
                    else
                    {
                        ParamsChanged = false;
                    }

                }
                if (!ParamsChanged)
                {
                    DateTime dt1 = DateTime.Now;
                    string error;
                    //运行工具
                    DLResult ocrResultResult;
                    {
                        var res1 = tool.RunTool(gsrcImage, ROI, out error, out ocrResultResult);
                        // Elapsed time covers RunTool alone and is stored before the outcome is
                        // checked, so failed runs are timed too.
                        CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - dt1).TotalMilliseconds);
                        //加工结果
                        if (res1)
                        {
                            var resultClassify = ocrResultResult as ClassifyResult;
                            var textstr = resultClassify.ClsLabel;
                            OutputItems.SetValueByName(AtomDLClassify.CONST_OUTPUT_RESULT_STRING, textstr);
                            // Cast to double because GetResult and CreateResultRecord only accept
                            // a boxed double as the score.
                            OutputItems.SetValueByName(AtomDLClassify.CONST_OUTPUT_RESULT_SCORE, (double)resultClassify.Score);
                            res = AtomStatus.Success;
                        }
                        else
                        {
                            // The tool's own error text becomes the error info; neither output is
                            // written on this path.
                            SetErrorInfo(error, null);
                            res = AtomStatus.Error;
                        }
                    }

                }
            }
            else
            {
                // A referenced image that is not a VPImage reports the same code as a missing
                // image.
                SetErrorInfo("0x00430080");
                res = AtomStatus.Error;
            }
            return res;
        }
        public override VPRecord CreateCurrentRecord()
        {
            // Uses the image the setting references now, not LastInputImage, and adds the ROI
            // reference whatever the region mode.
            IVPImage graphic = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord vPRecord = new VPRecord();
            vPRecord.Name = CURRENT_RECORD_NAME;
            vPRecord.SetImage(graphic);
            vPRecord.AddROI(new List<RefGeometryBase>() { _setting.ROISetting.ROI });
            return vPRecord;
        }

        public override VPRecord CreateResultRecord()
        {
            VPRecord vPRecord = new VPRecord();
            vPRecord.Name = RESULT_RECORD_NAME;
            // Only a VPImage gets drawn; otherwise the record carries just its name.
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

                        // The search rectangle is drawn in a fixed colour and only in Rect mode.
                        ROI.Color = "#FFD700";
                        vPRecord.AddResultGraphic(new List<VPGeometry>(1) { ROI });
                    }
                }

                //创显示结果
                if (_setting.ShowClassifyResult)
                {
                    var str = OutputItems.GetValueByName(
                        AtomDLClassify.
                        CONST_OUTPUT_RESULT_STRING) as string;
                    var scoreObj = OutputItems.GetValueByName(
                        AtomDLClassify.
                        CONST_OUTPUT_RESULT_SCORE);
                    double score=0;
                    if (scoreObj is double temp)
                    {
                        score = temp;
                    }
                    else { score = 0; }

                    // Label and score sit at pixel positions (10,10) and (10,60), anchored
                    // top-left; "N3" gives three decimals, so a score of 0.98765 shows as 0.988.
                    VPLabel vPClassifyResult = new VPLabel(10, 10, 0,
                        $"{str ?? ""}") { SpaceName = "Pixel", Alignment = LabelAlignment.LeftUp };
                    VPLabel vPScore = new VPLabel(10, 60, 0,
                        $"{score.ToString("N3") ?? ""}") { SpaceName = "Pixel", Alignment = LabelAlignment.LeftUp };
                    vPRecord.AddResultGraphic(new List<VPGeometry>(2) { vPClassifyResult, vPScore });

                }
            }


            return vPRecord;

        }



        protected override IALTool CreateTool()
        {
            // Returns the tool made in the constructor rather than creating one.
            return tool;
        }
    }
    public class AtomDLClassifySetting : AtomDLSettingBase
    {
        /// <summary>
        /// Its setter only stores the value; it decides whether CreateResultRecord draws the label
        /// and score.
        /// </summary>
        public bool ShowClassifyResult
        {
            get { return showClassifyResult; }
            set { showClassifyResult = value; }
        }
        bool showClassifyResult = true;


        public AtomDLClassifySetting(IAtom atom) : base(atom)
        {
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // A missing attribute keeps the default true; the name read here matches the nameof
            // written in DoSerialize.
            ShowClassifyResult = ele.GetAttributeValue<bool>("ShowClassifyResult", true);
        }

        protected override XElement DoSerialize()
        {
            var xe = base.DoSerialize();
            xe.SetAttributeValue(nameof(ShowClassifyResult), ShowClassifyResult);
            return xe;
        }

    }
}
