/*
 * Wraps a VisionPro PMAlign pattern-matching tool and a fixture tool as one inner step. A run
 * takes the manager's image as input and pushes the setting's angle, scale, polarity, mask and
 * train mode into the tool. It then runs the match, builds a fixture from the first result's pose,
 * and registers the fixtured image under output "0_1" for later steps. UpdateParameterToTool and
 * UpdateParameterToAtomSetting copy the same parameters in opposite directions, converting between
 * degrees and radians. The graphic methods take search graphics from sub-record 0 and train
 * graphics from sub-record 1 of the tool's current record.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.PMAlign;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// 制定算法(轮廓匹配算法)
    /// </summary>
    public class InnerAtom_PMAlign : InnerAtomBase
    {
        public const string CreatorName = "PMAlign";
        /// <summary>
        /// These tags go into GraphicInfo.Output so the train-region and search-region graphic sets
        /// can be told apart.
        /// </summary>
        public const string TRAIN_GRAPHIC = "@Train";
        public const string SEARCH_GRAPHIC = "@Search";
        /// <summary>
        /// Assigned in CreateSetting and is the same object as Setting; DoRunCogTool writes
        /// ErrorText through it.
        /// </summary>
        private InnerAtomSetting_PMAlign _setting;
        public CogPMAlignTool CogTool
        {
            // The tool belongs to the setting object, not to this atom; the "as" casts yield null
            // if Setting is of another type.
            get { return (Setting as InnerAtomSetting_PMAlign).CogTool as CogPMAlignTool; }
        }
        /// <summary>
        /// One fixture tool per atom, reused on every run, so its RunParams keep their last values
        /// between runs.
        /// </summary>
        private CogFixtureTool _fixture = new CogFixtureTool();
        public CogFixtureTool FixtureTool
        {
            get { return _fixture; }
        }
        public string FixtureNameSpace
        {
            // Combines the parent atom's Id with this atom's Id; for example parent "A" and atom
            // "3" give "Fixture_A_3", so each PMAlign atom names its own fixtured space.
            get { return "Fixture_" + StepBlongTo.ParentAtom.Id + "_" + Id; }
        }
        public override IAtom Clone()
        {
            // DoClone copies state from this atom into the fresh instance.
            var atomclone = new InnerAtom_PMAlign();
            DoClone(atomclone);
            return atomclone;
        }

        protected override void CreateSetting()
        {
            _setting = new InnerAtomSetting_PMAlign(this);
            // Keeping the typed reference in _setting saves a cast on every run.
            Setting = _setting;
        }

        protected override AtomStatus DoRun()
        {
            base.DoRun();
            // The int from RunCogTool is cast straight back to AtomStatus, so DoRunCogTool must
            // return AtomStatus values.
            return (AtomStatus)RunCogTool();
        }

        protected override int DoRunCogTool()
        {
            try
            {
                // Clears the previous error so that a successful run leaves none.
                _setting.ErrorText = "";
                // The cast throws if the manager's image is not 8-bit grey; the catch below turns
                // that into NG with a translated message.
                CogTool.InputImage = (CogImage8Grey)ManagerBlongTo.CogImage;
                // Parameters are pushed on every run, so any edit to the setting takes effect on
                // the next run.
                UpdateParameterToTool();
                CogTool.Run();
                if (CogTool.RunStatus.Result != CogToolResultConstants.Accept)
                {
                    Console.WriteLine(TranslateHelper.Translate("InnerAtom.Errors.CogToolError"));
                    _setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.CogToolError") + " : " + CogTool.RunStatus.Message;
                    return (int)AtomStatus.NG;
                }
                // The tool can accept a run and still find no match; that case is also treated as
                // NG.
                if (CogTool.Results.Count == 0)
                {
                    Console.WriteLine(TranslateHelper.Translate("InnerAtom.Errors.PMAlign.FindNothing"));
                    _setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.PMAlign.FindNothing");
                    // Even with no match, an empty grey image is registered under key "0_1", so
                    // the output still carries an image.
                    var damage = new OutputItem("0_1", "SetFixture.OutputImage", false, typeof(ICogImage), new CogImage8Grey());
                    ManagerBlongTo.RegisterInnerAtomData(Id, new InnerRefAtomData(this, null, damage, "0_1"));
                    return (int)AtomStatus.NG;
                }
            }
            catch (Exception ex)
            {
                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Window, GetType().Name, Owner, "0x004F0031", ex.ToString());
                }
                _setting.ErrorText = TranslateHelper.Translate(ex.Message);
                return (int)AtomStatus.NG;
            }

            try
            {
                // Only the best result, index 0, is used; its pose becomes the transform from the
                // fixtured space to the unfixtured space.
                var result = CogTool.Results[0].GetPose();
                _fixture.InputImage = CogTool.InputImage;
                _fixture.RunParams.FixturedSpaceName = FixtureNameSpace;
                _fixture.RunParams.UnfixturedFromFixturedTransform = result;
                _fixture.RunParams.SpaceToOutput = CogFixtureSpaceToOutputConstants.Aligned;
                _fixture.Run();
                if (_fixture.RunStatus.Result != CogToolResultConstants.Accept)
                {
                    if (InstanceLogBase.IsErrorEnable)
                    {
                        RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Window, GetType().Name, Owner, "0x004F0032", _fixture.RunStatus.Message);
                    }
                    _setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.PMAlign.FixtureError");
                    return (int)AtomStatus.NG;
                }
                var output = new OutputItem("0_1", "SetFixture.OutputImage", false, typeof(ICogImage), _fixture.OutputImage);
                ManagerBlongTo.RegisterInnerAtomData(Id, new InnerRefAtomData(this, null, output, "0_1"));
                // Announcing the space name and updating the setting status happen only on this
                // success path, never after any NG return.
                TriggerFixtureSpaceNameUpdate(_fixture.RunParams.FixturedSpaceName);
                UpdateSettingStatus();
            }
            catch (Exception ex)
            {
                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Window, GetType().Name, Owner, "0x004F0033", ex.ToString());
                }
                _setting.ErrorText = TranslateHelper.Translate(ex.Message);
                return (int)AtomStatus.NG;
            }
            // OK is reached only when both try blocks finish without returning NG.
            return (int)AtomStatus.OK;
        }

        /// <summary>
        /// 获取可调控的图形
        /// </summary>
        /// <returns></returns>
        public override List<GraphicInfo> GetInteractiveGraphics()
        {
            // Sub-record 0 of the tool's current record is taken as the search-region graphics.
            ICogRecord record = CogTool.CreateCurrentRecord();
            CogGraphicInteractiveCollection protractor = new CogGraphicInteractiveCollection();
            foreach (ICogRecord item in record.SubRecords[0].SubRecords)
            {
                protractor.Add(item.Content as ICogGraphicInteractive);
            }
            GraphicInfo info = new GraphicInfo();
            info.InnerAtomID = Id;
            info.Graphics = protractor;
            info.Output = SEARCH_GRAPHIC;
            info.IsInteractive = true;

            var result = new List<GraphicInfo>();
            result.Add(info);
            return result;
        }

        /// <summary>
        /// 获取用于扩展的可调控图像(训练区)
        /// </summary>
        /// <returns></returns>
        public override List<GraphicInfo> GetExtensionInteractiveGraphics()
        {
            CogGraphicInteractiveCollection protractor = new CogGraphicInteractiveCollection();
            // Sub-record 1 holds the train graphics. Interactive contents are added directly,
            // graphic collections are flattened, and null elements are skipped.
            foreach (ICogRecord item in CogTool.CreateCurrentRecord().SubRecords[1].SubRecords)
            {
                if (item.Content is ICogGraphicInteractive)
                {
                    protractor.Add(item.Content as ICogGraphicInteractive);
                    continue;
                }
                var resultGraphic = item.Content as CogGraphicCollection;
                if (resultGraphic != null)
                {
                    foreach (ICogGraphicInteractive graph in resultGraphic)
                    {
                        if (graph != null)
                        {
                            protractor.Add(graph);
                        }
                    }
                }
            }

            GraphicInfo info = new GraphicInfo();
            info.InnerAtomID = Id;
            info.Graphics = protractor;
            info.Output = TRAIN_GRAPHIC;
            info.IsInteractive = true;

            var result = new List<GraphicInfo>();
            result.Add(info);
            return result;
        }

        /// <summary>
        /// 获取结果图形
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        public override List<GraphicInfo> GetResultGraphics(ICogTool tool)
        {
            // The tool parameter is ignored. An empty list comes back unless the last PMAlign run
            // was accepted.
            if (CogTool.RunStatus.Result != CogToolResultConstants.Accept)
            {
                return new List<GraphicInfo>();
            }
            var cogGraphicsInfo = base.GetResultGraphics(CogTool);
            var fixtureGraphicsInfo = base.GetResultGraphics(_fixture);

            // If either tool yields no graphics, nothing is drawn, so a match is never shown
            // without its fixture.
            if (cogGraphicsInfo.Count == 0 || fixtureGraphicsInfo.Count == 0)
            {
                return new List<GraphicInfo>();
            }
            //fixtureinfo获取lineinfo。
            foreach (ICogGraphicInteractive item in fixtureGraphicsInfo[0].Graphics)
            {
                cogGraphicsInfo.FirstOrDefault().Graphics.Add(item);
            }
            foreach (GraphicInfo item in cogGraphicsInfo)
            {
                // Every returned set is tagged with CreatorName.
                item.Output = CreatorName;
            }
            return cogGraphicsInfo;
        }

        public void UpdateParameterToTool()
        {
            CogPMAlignTool tool = CogTool;
            InnerAtomSetting_PMAlign setting = Setting as InnerAtomSetting_PMAlign;

            // 角度范围
            tool.RunParams.ZoneAngle.Configuration = CogPMAlignZoneConstants.LowHigh;
            // Degrees become radians; for example RotationLow -30 and RotationHigh 30 give about
            // -0.5236 and 0.5236.
            tool.RunParams.ZoneAngle.Low = setting.RotationLow / 180.0 * Math.PI;
            tool.RunParams.ZoneAngle.High = setting.RotationHigh / 180.0 * Math.PI;
            // When low and high are equal (for example both 0), the zone switches to Nominal at
            // that single angle.
            if (Math.Abs(tool.RunParams.ZoneAngle.Low - tool.RunParams.ZoneAngle.High) < double.Epsilon)
            {
                tool.RunParams.ZoneAngle.Configuration = CogPMAlignZoneConstants.Nominal;
                tool.RunParams.ZoneAngle.Nominal = tool.RunParams.ZoneAngle.Low;
            }

            // 尺度范围
            tool.RunParams.ZoneScale.Configuration = CogPMAlignZoneConstants.LowHigh;
            tool.RunParams.ZoneScale.Low = setting.ScaleLow;
            tool.RunParams.ZoneScale.High = setting.ScaleHigh;
            // The same collapse applies to scale, comparing the setting values; for example
            // ScaleLow = ScaleHigh = 1 gives a nominal scale of 1.
            if (Math.Abs(setting.ScaleHigh - setting.ScaleLow) < double.Epsilon)
            {
                tool.RunParams.ZoneScale.Configuration = CogPMAlignZoneConstants.Nominal;
                tool.RunParams.ZoneScale.Nominal = setting.ScaleLow;
            }

            tool.Pattern.IgnorePolarity = setting.NeedIgnorePolarity;

            // 掩膜
            if (!setting.NeedMask)
            {
                // The mask is only cleared here; when NeedMask is true, any existing mask is left
                // as it is.
                tool.Pattern.TrainImageMask = null;
            }

            // 训练
            if (setting.NeedCreateModel)
            {
                // UpdateParameterToAtomSetting maps any mode other than Image back to
                // NeedCreateModel = true.
                tool.Pattern.TrainMode = CogPMAlignTrainModeConstants.ShapeModelsWithImage;
            }
            else
            {
                tool.Pattern.TrainMode = CogPMAlignTrainModeConstants.Image;
            }
        }

        /// <summary>
        /// Reads the tool's state back into the setting and replaces region shapes the setting
        /// cannot describe.
        /// </summary>
        public void UpdateParameterToAtomSetting()
        {
            CogPMAlignTool tool = CogTool;
            InnerAtomSetting_PMAlign setting = Setting as InnerAtomSetting_PMAlign;

            // 角度范围
            if (tool.RunParams.ZoneAngle.Configuration == CogPMAlignZoneConstants.LowHigh)
            {
                // Radians become degrees; for example 0.5236 gives about 30.
                setting.RotationLow = tool.RunParams.ZoneAngle.Low * 180 / Math.PI;
                setting.RotationHigh = tool.RunParams.ZoneAngle.High * 180 / Math.PI;
            }
            else
            {
                // In Nominal mode both ends take the nominal angle, so the next
                // UpdateParameterToTool finds them equal and restores Nominal.
                setting.RotationLow = tool.RunParams.ZoneAngle.Nominal * 180 / Math.PI;
                setting.RotationHigh = tool.RunParams.ZoneAngle.Nominal * 180 / Math.PI;
            }

            // 尺度范围
            if (tool.RunParams.ZoneScale.Configuration == CogPMAlignZoneConstants.LowHigh)
            {
                setting.ScaleLow = tool.RunParams.ZoneScale.Low;
                setting.ScaleHigh = tool.RunParams.ZoneScale.High;
            }
            else
            {
                setting.ScaleLow = tool.RunParams.ZoneScale.Nominal;
                setting.ScaleHigh = tool.RunParams.ZoneScale.Nominal;
            }

            setting.NeedIgnorePolarity = tool.Pattern.IgnorePolarity;

            // NeedMask follows only whether a mask exists.
            setting.NeedMask = tool.Pattern.TrainImageMask != null;

            setting.NeedCreateModel = tool.Pattern.TrainMode != CogPMAlignTrainModeConstants.Image;

            // 训练搜索区
            if (tool.SearchRegion == null)
            {
                setting.SearchRegionType = Base.SearchRegion.WholeImage;
            }
            else if (tool.SearchRegion != null && tool.SearchRegion is CogRectangleAffine)
            {
                setting.SearchRegionType = Base.SearchRegion.CogRectangleAffine;
            }
            else if (tool.SearchRegion != null && tool.SearchRegion is CogCircle)
            {
                setting.SearchRegionType = Base.SearchRegion.CogCircle;
            }
            else
            {
                // Any other shape is dropped, leaving the search region null, and an error is
                // shown.
                setting.SearchRegionType = Base.SearchRegion.WholeImage;
                tool.SearchRegion = null;
                string msg = TranslateHelper.Translate("Atom.FeatureGrabbing.SearchRegionTypeError");
                RunningLog.ShowError("0x004F0034", Owner, msg);
            }

            // 训练区
            if (tool.Pattern.TrainRegion != null && tool.Pattern.TrainRegion is CogRectangleAffine)
            {
                setting.TrainRegionType = Base.TrainRegion.CogRectangleAffine;
            }
            else if (tool.Pattern.TrainRegion != null && tool.Pattern.TrainRegion is CogCircle)
            {
                setting.TrainRegionType = Base.TrainRegion.CogCircle;
            }
            else
            {
                // A missing or unsupported train region is replaced by a fully editable
                // interactive affine rectangle, fitted to the train image if there is one, and an
                // error is shown even when the region was simply missing.
                setting.TrainRegionType = Base.TrainRegion.CogRectangleAffine;
                CogRectangleAffine rectangle = new CogRectangleAffine();
                rectangle.Interactive = true;
                rectangle.GraphicDOFEnable = CogRectangleAffineDOFConstants.All;
                tool.Pattern.TrainRegion = rectangle;
                ExtentionInteractiveGraphicFitToImage();
                string msg = TranslateHelper.Translate("Atom.FeatureGrabbing.TrainRegionTypeError");
                RunningLog.ShowError("0x004F0035", Owner, msg);
            }
        }

        /// <summary>
        /// 图像转成可取图，并修改图像最佳显示
        /// </summary>
        public override void InteractiveGraphicFitToImage()
        {
            // The "as" cast yields null for a non-grey image, and then nothing is fitted.
            CogTool.InputImage = GetToolImage() as CogImage8Grey;
            if (CogTool.InputImage == null)
            {
                return;
            }
            if (CogTool.SearchRegion != null)
            {
                // The search region uses the "." space of the input image; the train region below
                // uses "#" and the train image instead.
                CogTool.SearchRegion.SelectedSpaceName = ".";
                CogTool.SearchRegion.FitToImage(CogTool.InputImage, 0.5, 0.5);
            }
        }

        /// <summary>
        /// 图像转成可取图，并修改图像最佳显示
        /// </summary>
        public override void ExtentionInteractiveGraphicFitToImage()
        {
            if (CogTool.Pattern.TrainImage == null)
            {
                return;
            }
            if (CogTool.Pattern.TrainRegion != null)
            {
                CogTool.Pattern.TrainRegion.SelectedSpaceName = "#";
                CogTool.Pattern.TrainRegion.FitToImage(CogTool.Pattern.TrainImage, 0.5, 0.5);
            }
        }

        public override bool GetSettingValidState()
        {
            // Valid only once the pattern is trained and the atom is no longer initializing.
            return CogTool.Pattern.Trained && Status != AtomStatus.INITING;
        }

        /// <summary>
        /// 获取执行的Image
        /// </summary>
        public override ICogImage GetToolImage()
        {
            // This is the same image DoRunCogTool uses as input.
            return ManagerBlongTo.CogImage;
        }
    }
}
