/*
 * Runs a Cognex bead inspect tool on a pixel copy of the step's input image and treats the number
 * of reported defects as the result value, so zero defects means OK. A DoubleBeadOutside defect
 * fails the run at once with its own error code. DoRun calls RunCogTool, which reaches
 * DoRunCogTool; that method hands the count to CalculateResult, and GenerateResult and
 * GenerateOKNGString judge the value. The alignment methods run in order: GrabTrainImage loads the
 * train image, Find locates the start circle, and Train trains the pattern, copies suggested run
 * parameters once and saves the trained image as a bitmap.
 */
namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Cognex.VisionPro;
    using Cognex.VisionPro.EdgeInspect;

    using DALMELIO.CognexExt.Models.InnerAtoms.Base;
    using DALMELIO.Core;
    using DALMELIO.Core.Serialization;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Enums;
    using DALMELIO.Models.Base.Specific.IO;
    using DALMELIO.Models.Base.Specific.Procedure;

    internal class InnerAtom_BeadInspect : InnerAtomGlueBase
    {
        public const string CreatorName = "BeadInspect";
        public const string SegTrainGraphic = "@Train";
        private const string IMAGE_FILE_FOLDER = @"Images\";

        /// <summary>
        /// This cast only works because CreateSetting always installs an
        /// InnerAtomSetting_BeadInspect.
        /// </summary>
        public CogBeadInspectTool CogTool => (Setting as InnerAtomSetting_BeadInspect).CogTool as CogBeadInspectTool;

        public override IAtom Clone()
        {
            InnerAtom_BeadInspect clone = new InnerAtom_BeadInspect();
            DoClone(clone);

            return clone;
        }

        protected override AtomStatus DoRun()
        {
            base.DoRun();

            return (AtomStatus)RunCogTool();
        }

        /// <summary>
        /// 执行工具，OK:AtomStatus.DONE, NG:AtomStatus.NG
        /// </summary>
        protected override int DoRunCogTool()
        {
            InnerAtomSetting_BeadInspect settings = Setting as InnerAtomSetting_BeadInspect;
            // Clearing the text first stops an earlier run's message from surviving an OK run.
            settings.ErrorText = "";

            // The tool works on its own pixel copy, set to the configured coordinate space, so its
            // results are reported in that space.
            var toolImage = GetToolImage().CopyBase(CogImageCopyModeConstants.CopyPixels);
            toolImage.SelectedSpaceName = settings.UsingSpaceName;

            CogTool.InputImage = toolImage as ICogVisionData;
            // A null input image ends the run as NG before the tool is run.
            if (CogTool.InputImage == null)
            {
                settings.ErrorText = Translate("InputImageIsNull");
                this.SetErrorInfo("0x0046000B");

                return (int)AtomStatus.NG;
            }

            CogTool.Run();
            // Any result other than Accept counts as a failed run, and the error text carries the
            // tool's own message.
            if (CogTool.RunStatus.Result != Cognex.VisionPro.CogToolResultConstants.Accept)
            {
                settings.ErrorText = $"{Translate("RunFailed")}: {CogTool.RunStatus.Message}";
                this.SetErrorInfo("0x00411261", settings.ErrorText);
                return (int)AtomStatus.NG;
            }

            int nBeadNum = 0;
            // No result, or an empty defect list, gives a count of 0, which GenerateResult later
            // judges OK.
            if (CogTool.Result == null || CogTool.Result.Defects == null || CogTool.Result.Defects.Count == 0)
            {
                nBeadNum = 0;
            }
            else
            {
                // This check comes before counting, so one DoubleBeadOutside defect gives NG no
                // matter how many defects there are.
                if (MatchDefect(CogTool, CogBeadInspectDefectTypeConstants.DoubleBeadOutside))
                {
                    settings.ErrorText = $"{Translate("RunFailed")}: {Translate("0x00411262")}";
                    this.SetErrorInfo("0x00411262", settings.ErrorText);
                    return (int)AtomStatus.NG;
                }
                nBeadNum = CogTool.Result.Defects.Count;
            }

            // For example, 3 defects become the value 3.0, which GenerateResult judges NG because
            // 3.0 is not below double.Epsilon.
            this.CalculateResult((double)nBeadNum);

            return (int)AtomStatus.OK;
        }

        private bool MatchDefect(CogBeadInspectTool tool, CogBeadInspectDefectTypeConstants type)
        {
            // DefectClass is a bit combination. A defect matches when it shares any bit with type.
            return tool.Result.Defects.Any(x => (x.DefectClass & type) > 0);
        }

        /// <summary>
        /// Tests the bits in a fixed order (1, 2, 4, 8) and the first bit set decides the label.
        /// For example, 1|32 gives MissingBothEdges, 1 alone gives UnderFill, 2|4 gives OverFill
        /// because bit 2 is tested first, and 16 alone gives OtherDefect.
        /// </summary>
        public string GetDefectType(CogBeadInspectDefectTypeConstants type)
        {
            if (((int)type & 1) > 0)
            {
                return ((int)type & 32) > 0 ? Translate("MissingBothEdges") : Translate("UnderFill");
            }
            else if (((int)type & 2) > 0)
            {
                return Translate("OverFill");
            }
            else if (((int)type & 4) > 0)
            {
                return Translate("UnderFill");
            }
            else if (((int)type & 8) > 0)
            {
                return Translate("OverFill");
            }

            return Translate("OtherDefect");
        }
        /// <summary>
        /// 测试，条件：任意条件下、结果为0
        /// </summary>
        protected override bool? GenerateResult(object value)
        {
            // The value must be a boxed double. Since double.Epsilon is the smallest positive
            // double, a count is OK only when it is exactly 0.
            return double.Epsilon > (double)value;
        }

        protected override string GenerateOKNGString(object value)
        {
            string strDefect = String.Empty;
            if (CogTool.Result == null || CogTool.Result.Defects == null || CogTool.Result.Defects.Count == 0)
            {
                strDefect = "";
            }
            else
            {
                // Builds a comma-separated list of distinct labels. A label is skipped if the text
                // built so far already contains it.
                foreach (var item in CogTool.Result.Defects)
                {
                    var sDefect = GetDefectType(item.DefectClass);
                    if (!strDefect.Contains(sDefect))
                        strDefect += $"{sDefect},";
                }
                if (!string.IsNullOrWhiteSpace(strDefect))
                    strDefect = strDefect.TrimEnd(',');
            }
            bool okng = double.Epsilon > (double)value;
            string temp = okng ? "OK" : "NG";
            // OK gives just "OK;". NG puts the labels in front, for example
            // "UnderFill,OverFill,NG;".
            if (okng) return $"{temp};";

            return $"{strDefect},{temp};";
        }

        protected override void CreateSetting()
        {
            // This is where the setting type is fixed that the CogTool property and the alignment
            // methods cast to.
            Setting = new InnerAtomSetting_BeadInspect(this);
        }

        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            var ci = base.GetResultGraphics(tool);
            // Marks every base result graphic so that no color is set on it.
            ci.ForEach(x => x.NeedSetColor = false);

            return ci;
        }

        public override List<GraphicInfo> GetExtensionInteractiveGraphics()
        {
            CogBeadInspectTool currTool = CogTool;
            CogGraphicInteractiveCollection interObjs = new CogGraphicInteractiveCollection();

            // Takes a record of the tool's current state. GetLastRunRecordGraphics collects its
            // graphics, which are published as one interactive item under the "@Train" output.
            ICogRecord record = currTool.CreateCurrentRecord();
            GetLastRunRecordGraphics(record, ref interObjs);

            var gi = new GraphicInfo();
            gi.InnerAtomID = Id;
            gi.Graphics = interObjs;
            gi.Output = SegTrainGraphic;
            gi.IsInteractive = true;

            return new List<GraphicInfo>()
        {
            gi
        };
        }

        public override List<GraphicInfo> GetInteractiveGraphics()
        {
            // Interactive display reuses the result graphics.
            return GetResultGraphics();
        }

        public override bool GetSettingValidState()
        {
            return true;
        }

        #region Alignment

        public void GrabTrainImage()
        {
            try
            {
                // The base input-setting type is enough here, because only UsingSpaceName is read.
                var setting = Setting as InnerAtomInputSettingBase;
                // Needs an input image from an earlier run. If it is missing or the copy fails,
                // the empty catch leaves the pattern unchanged, and UpdateSettingStatus still
                // runs.
                ICogImage trainImage = (CogTool.InputImage as ICogImage).CopyBase(CogImageCopyModeConstants.CopyPixels);
                trainImage.SelectedSpaceName = setting.UsingSpaceName;

                CogTool.Pattern.TrainImage = trainImage as ICogVisionData;
                // The start circle uses the same coordinate space as the train image before it is
                // fitted to that image.
                CogTool.Pattern.FindParams.StartCircle.SelectedSpaceName = setting.UsingSpaceName;
                CogTool.Pattern.FindParams.StartCircle.FitToImage(trainImage, 0.1, 0.1);
            }
            catch { }

            UpdateSettingStatus();
        }

        public void Find()
        {
            // Asks for one result with auto-compute before Find runs on the pattern. This expects
            // a train image already set by GrabTrainImage.
            CogTool.Pattern.FindParams.MaxNumResults = 1;
            CogTool.Pattern.FindParams.AutoCompute = true;
            CogTool.Pattern.Find();
        }

        public void Train()
        {
            var setting = Setting as InnerAtomSetting_BeadInspect;

            CogTool.Pattern.Train();
            // An untrained pattern returns early, so no parameters are copied and no image is
            // saved.
            if (!CogTool.Pattern.Trained)
            {
                return;
            }

            // Suggested parameters are copied only the first time. Later trainings keep whatever
            // run parameters exist then.
            if (!setting.IsRunParamsAutoCopied)
            {
                CopySuggestedRunParams();
                setting.IsRunParamsAutoCopied = true;
            }

            //save trained image
            var fullFileNameDir = System.IO.Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, IMAGE_FILE_FOLDER);
            if (!System.IO.Directory.Exists(fullFileNameDir))
            {
                System.IO.Directory.CreateDirectory(fullFileNameDir);
            }
            string fileName = System.IO.Path.Combine(fullFileNameDir, ParentAtom.Id + "_trained.bmp");
            ICogImageContainer imgContainer = new ICogImageContainer(CogTool.Pattern.TrainImage as ICogImage);
            IImageStorageService imgService = ServiceManager.Instance.GetService<IImageStorageService>();
            ImageInfo ctx = new ImageInfo
            {
                FilePath = fileName,
                ImageFormat = ImageFormat.Bmp,
                Bitmap = imgContainer.ToBitmap()
            };
            // The bitmap is saved through the image storage service with album saving switched on.
            imgService.Save(ctx, bSaveToAlbum: true);
        }

        /// <summary>
        /// Needs a trained pattern, because the suggested values come from its TrainResult. Each
        /// threshold is copied together with its enable flag, and mask and fill lists are copied
        /// only when includeMask is true.
        /// </summary>
        public void CopySuggestedRunParams(bool includeMask = true)
        {
            CogBeadInspectRunParams runParams = CogTool.Pattern.TrainResult.GetSuggestedRunParams();
            CogTool.RunParams.ContrastThreshold = runParams.ContrastThreshold;
            CogTool.RunParams.AbsoluteDistanceThreshold = runParams.AbsoluteDistanceThreshold;
            CogTool.RunParams.ConsecutiveFailingCalipersMin = runParams.ConsecutiveFailingCalipersMin;

            CogTool.RunParams.CoverageMin = runParams.CoverageMin;
            CogTool.RunParams.CoverageMinEnabled = runParams.CoverageMinEnabled;
            CogTool.RunParams.CoverageMax = runParams.CoverageMax;
            CogTool.RunParams.CoverageMaxEnabled = runParams.CoverageMaxEnabled;

            CogTool.RunParams.WidthMin = runParams.WidthMin;
            CogTool.RunParams.WidthMinEnabled = runParams.WidthMinEnabled;
            CogTool.RunParams.WidthMax = runParams.WidthMax;
            CogTool.RunParams.WidthMaxEnabled = runParams.WidthMaxEnabled;

            CogTool.RunParams.StepThreshold = runParams.StepThreshold;
            CogTool.RunParams.StepThresholdEnabled = runParams.StepThresholdEnabled;

            if (includeMask)
            {
                CogTool.RunParams.CreateAndCopyMaskAndFillLists(runParams);
            }
        }

        /// <summary>
        /// Returns an empty list when the tool has no result. Otherwise it returns one row per
        /// defect, in the tool's order.
        /// </summary>
        public List<BeadInspectDefect> GetDefects()
        {
            var items = new List<BeadInspectDefect>();
            if (CogTool.Result == null || CogTool.Result.Defects == null)
            {
                return items;
            }

            int idx = 1;
            var enums = Enum.GetValues(typeof(CogBeadInspectDefectTypeConstants));
            foreach (var item in CogTool.Result.Defects)
            {
                var di = new BeadInspectDefect();
                di.Index = idx++;
                di.Type = GetDefectType(item.DefectClass);
                // Every enum member that shares a bit with DefectClass is listed, including
                // combined members. A zero-valued member never matches.
                foreach (var e in enums)
                {
                    if ((item.DefectClass & (CogBeadInspectDefectTypeConstants)e) > 0)
                    {
                        di.Detail += $"{e},";
                    }
                }
                // Detail stays null when no member matched.
                if (!string.IsNullOrWhiteSpace(di.Detail))
                    di.Detail = di.Detail.TrimEnd(',');

                items.Add(di);
            }

            return items;
        }

        #endregion
    }
}
