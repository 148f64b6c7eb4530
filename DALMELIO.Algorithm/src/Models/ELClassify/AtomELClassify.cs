/*
 * Runs a trained classification model as a flow step and manages that model's package on disk.
 * DoRun takes the referenced input image, checks that any ROI overlaps it, and calls
 * ALTool.Classify. It then turns the numeric category ID into a name through CategoryMap and
 * publishes the ROI image, the name and the score as outputs. The model is a zip package at
 * ModelFilePath. LoadModel unpacks it into a per-model temp folder tracked in _modelTempFilePath,
 * reads the category map XML, loads the model file into the tool, rebuilds
 * LoadedModelCategoryItems and raises ModelCategoriesUpdate. Training and removal write into the
 * same temp folder, save the map, re-zip it over the package and then reload or refresh the
 * categories.
 */
using PelnoLio;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.ELClassify;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Models.ELClassify
{
    /// <summary>
    /// Holds the model state (_hasModel, loaded categories, temp folders) that LoadModel and the
    /// training and removal methods build up. The tool comes from CreateTool and the settings from
    /// CreateSetting.
    /// </summary>
    public class AtomELClassify : AtomAlgoSpecBase
    {
        /// <summary>
        /// Typed view of the base Setting; CreateSetting assigns the same instance to both.
        /// </summary>
        private AtomELClassifySetting _setting;
        /// <summary>
        /// Null at the start of every run and set only after a successful classification with a
        /// finite score, so CreateResultRecord draws a label only for a good run.
        /// </summary>
        private Wrapper.Tool.ELClassify.ELClassifyResult _result;
        /// <summary>
        /// Filled lazily by the ZALNOVIOService property.
        /// </summary>
        private IZalnovioService _zalnovioService;
        /// <summary>
        /// The code here only ever sets this to true, after LoadModel or a training or removal
        /// refresh completes; Validate reads it through HasModel.
        /// </summary>
        private bool _hasModel;

        /// <summary>
        /// Record-name keys, passed through TranslateHelper.Translate before use.
        /// </summary>
        private const string SegCurrentRecord = "Atom.Record.Current";
        private const string SegResultRecord = "Atom.Record.Result";
        /// <summary>
        /// Output keys used both by AddOutputItem and by OutputItems.SetValueByName in DoRun;
        /// SegScore also keys the run-result config.
        /// </summary>
        private const string SegROIImage = "ROIImage";
        private const string SegResult = "Result";
        private const string SegScore = "Score";

        private const string SegROIImageDisplayName = "ROI Image";
        private const string SegResultDisplayName = "Result";
        private const string SegScoreDisplayName = "Score";

        /// <summary>
        /// Maps a model file name without extension to the temp folder holding its unpacked files,
        /// one entry per name. DecompressFile replaces an entry and deletes its old folder, while
        /// GetCompressFolder reuses the entry.
        /// </summary>
        private Dictionary<string, string> _modelTempFilePath = new Dictionary<string, string>();
        /// <summary>
        /// Paths are built by plain string concatenation with ZalnovioFolder and the model file
        /// name, not Path.Combine, so both the leading and the trailing backslash are needed.
        /// </summary>
        private const string _modelDirectory = @"\Config\FlowAndTool\AlgorithmTool\ToolBox\ELmod\";
        /// <summary>
        /// Older package location; LoadModel copies a package found only here into the current
        /// directory.
        /// </summary>
        private const string _oldModelDirectory = @"\ToolBox\ELmod\";

        /// <summary>
        /// Tool that encapsulates algorithm operation
        /// </summary>
        protected new ELClassifyTool ALTool
        {
            // Yields null if the base tool is some other type; the tool made by CreateTool is an
            // ELClassifyTool.
            get { return base.ALTool as ELClassifyTool; }
        }

        public override FeatureCodeType FeatureCode => FeatureCodeType.MatchingClassifier;

        public event CollectionChangedEventHandler<ModelCategoryItem> ModelCategoriesUpdate;

        /// <summary>
        ///  抽象算法操作的结果
        /// </summary>
        public override VPToolResultBase Result
        {
            get { return _result; }
            // The setter uses a type test, so assigning a result of another type stores null.
            protected set { _result = value as Wrapper.Tool.ELClassify.ELClassifyResult; }
        }

        /// <summary>
        /// 已训练的产品类别
        /// </summary>
        public List<ModelCategoryItem> LoadedModelCategoryItems { get; private set; } = new List<ModelCategoryItem>();
        /// <summary>
        /// Single run-result configuration, bound to the Score output.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>
        {
            new OperatorRunResultItemInput(SegScore, 0, 999, false, true)
        };

        /// <summary>
        /// 初始化输出项默认配置
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            // Value types match what DoRun writes: an image for the ROI crop, a string category
            // name and a double score.
            AddOutputItem(SegROIImage, true, typeof(IVPImage), SegROIImageDisplayName);
            AddOutputItem(SegResult, true, typeof(string), SegResultDisplayName);
            AddOutputItem(SegScore, true, typeof(double), SegScoreDisplayName);

            InitOperatorRunResultConfigItems();
        }

        /// <summary>
        /// ALTool执行
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            // Clears the previous outcome first, so any early error return leaves Score as NaN and
            // no result to draw.
            _result = null;
            OutputItems.SetValueByName(SegScore, double.NaN);

            IVPImage srcImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // Stored before the null check so the result record always reflects this run's input,
            // even a missing one.
            LastInputImage = srcImage;
            if (srcImage == null)
            {
                SetErrorInfo("0x0045000C", string.Empty);
                return AtomStatus.Error;
            }

            // A null ROI means classify the whole image; only non-All regions build a geometry.
            VPGeometry roiToRun = null;
            if (_setting.ROISetting.MatchRegion != MatchRegion.All)
            {
                // Maps the ROI from its own space into pixel space and takes its axis-aligned
                // bounding box; the int casts truncate. For example, X=-50.7 and W=40.2 become
                // Rectangle(-50, y, 40, h), spanning x -50..-10, which misses the image and fails.
                roiToRun = _setting.ROISetting.ROI.ToGeometry() as VPRectAffine;
                VPRect boundingBox = srcImage.GetTransform(roiToRun.SpaceName, "Pixel").Transform(roiToRun as VPRectAffine).GetBoundingBox();
                Rectangle imageRect = new Rectangle(0, 0, srcImage.Width, srcImage.Height);
                Rectangle roiRect = new Rectangle((int)boundingBox.X, (int)boundingBox.Y, (int)boundingBox.Width, (int)boundingBox.Height);
                // Only an ROI lying wholly outside the image is rejected; partial overlap is
                // passed on to the tool.
                if (!imageRect.IntersectsWith(roiRect))
                {
                    SetErrorInfo("0x00450011", string.Empty);
                    return AtomStatus.Error;
                }
            }

            // Times only the Classify call, and the elapsed time is recorded even when
            // classification fails.
            DateTime timeBegin = DateTime.Now;
            bool success = ALTool.Classify(srcImage, roiToRun, _setting.OutputROIImage, out Wrapper.Tool.ELClassify.ELClassifyResult result, out string errorCode);

            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - timeBegin).TotalMilliseconds);

            // On failure the error code comes from the tool itself.
            if (!success)
            {
                SetErrorInfo(errorCode);
                return AtomStatus.Error;
            }

            // Infinite scores are rejected as errors; NaN is not tested here.
            if (result.Score == double.PositiveInfinity || result.Score == double.NegativeInfinity)
            {
                SetErrorInfo("0x00450012", string.Empty);
                return AtomStatus.Error;
            }

            _result = result;
            // Maps the numeric ID to a name from the map loaded with the model. An unknown ID
            // falls back to its decimal text (ID 7 gives "7") and is logged, but the run still
            // finishes.
            if (_setting.CategoryMap.ContainsKey(_result.ID))
            {
                _result.Name = _setting.CategoryMap[_result.ID];
            }
            else
            {
                _result.Name = _result.ID.ToString();
                RunningLog.WriteError(VPModule.ALGORITHM, this.Name, this.DisplayName, "0x00450013", _result.Name);
            }

            // Outputs are written only on the success path; earlier returns leave the reset
            // values.
            OutputItems.SetValueByName(SegROIImage, _result.ROIImage);
            OutputItems.SetValueByName(SegResult, _result.Name);
            OutputItems.SetValueByName(SegScore, _result.Score);

            return AtomStatus.Finished;
        }

        /// <summary>
        /// 验证算子参数是否正确
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            // Every check runs even after one fails, so all build messages are appended together.
            bool result = base.Validate();
            if (!ALTool.InitializedResult)
            {
                AppendBuildMessage("0x00450100", string.Empty, InfoType.Error);
                result = false;
            }

            if (!_setting.ROISetting.IsValid())
            {
                AppendBuildMessage("0x00450028", string.Empty, InfoType.Error);
                result = false;
            }

            // HasModel requires a completed LoadModel or training or removal refresh, in addition
            // to a configured file name.
            if (!HasModel || string.IsNullOrEmpty(_setting.ModelFileName))
            {
                AppendBuildMessage("0x00450029", string.Empty, InfoType.Error);
                result = false;
            }

            if (_setting.TrainingSetting.CategoryItems.Count == 0)
            {
                AppendBuildMessage("0x0045002A", string.Empty, InfoType.Error);
                result = false;
            }

            // Tests the package at the current location only, not the old one that LoadModel can
            // migrate from.
            if (!File.Exists(ModelFilePath))
            {
                AppendBuildMessage("0x0045002B", string.Empty, InfoType.Error);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            Serialize();

            AtomELClassify atom = new AtomELClassify();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// 创建当前记录
        /// </summary>
        /// <returns></returns>
        public override VPRecord CreateCurrentRecord()
        {
            // Uses the configured ROI even when MatchRegion is All, so the record always shows the
            // editable region.
            IVPImage image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new VPRecord { Name = Infrastructure.Utilities.TranslateHelper.Translate(SegCurrentRecord) };
            record.SetImage(image);
            record.AddROI(new List<RefGeometryBase>() { _setting.ROISetting.ROI });
            return record;
        }

        /// <summary>
        /// 创建结果记录
        /// </summary>
        /// <returns></returns>
        public override VPRecord CreateResultRecord()
        {
            // Uses the image from the last run rather than re-reading the reference; with no image
            // the record stays empty.
            IVPImage image = LastInputImage;
            VPRecord record = new VPRecord { Name = Infrastructure.Utilities.TranslateHelper.Translate(SegResultRecord) };
            if (image != null)
            {
                record.SetImage(image);
                if (_setting.ShowSearchRegion && _setting.ROISetting.ROI != null)
                {
                    record.AddResultGraphic(new List<VPGeometry>() { _setting.ROISetting.ROI.ToGeometry() });
                }

                if (_result != null && _setting.ShowResultMark)
                {
                    // Anchors the label at pixel (10,10) converted into the image's current space,
                    // near the top-left. A name "A" with score 0.5 shows as "A (0.5)".
                    var markPt = image.GetTransform("Pixel", image.CurrentSpaceName).Transform(new VPPoint(10, 10));
                    record.AddResultGraphic(new List<VPGeometry>() {
                        new VPLabel(markPt.X, markPt.Y, 0, string.Format("{0} ({1})", _result.Name, _result.Score)){ FontSize = 36, SpaceName = image.CurrentSpaceName }
                    });
                }
            }

            return record;
        }

        protected override void CreateSetting()
        {
            // One instance is kept both as the base Setting and as the typed _setting.
            Setting = _setting = new AtomELClassifySetting(this);
        }

        protected override IALTool CreateTool()
        {
            return new ELClassifyTool();
        }

        /// <summary>
        /// 删除
        /// </summary>
        public override void OnDeleted()
        {
            base.OnDeleted();

            try
            {
                // Deletes this atom's whole temp tree, covering every model folder under it.
                // Exceptions are ignored, for example the DirectoryNotFoundException raised when
                // nothing was ever unpacked.
                Directory.Delete(Path.Combine(Path.GetTempPath(), DecompressRootFolder), true);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 加载模型
        /// </summary>
        internal void LoadModel(bool loadImgDataSet = false)
        {
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();

            // Returns silently without a tool or model name, leaving _hasModel and the category
            // list unchanged.
            if (!ALTool.InitializedResult || string.IsNullOrEmpty(_setting.ModelFileName))
            {
                return;
            }

            // Migration copies the old package to the current path, overwriting, after creating
            // the directory; the old file is left in place.
            if (!File.Exists(ModelFilePath))
            {
                //判断是否为老路径下的文件
                if (File.Exists(OldModelFilePath))
                {
                    //自动迁移模型文件
                    if (!Directory.Exists(ModelFullDirectory))
                    {
                        Directory.CreateDirectory(ModelFullDirectory);
                    }
                    File.Copy(OldModelFilePath, ModelFilePath, true);
                }
                else
                {
                    // Missing in both places: logs and returns without touching category state.
                    RunningLog.WriteError(VPModule.ALGORITHM,
                        Name, DisplayName, "0x0045002B", ":" + ModelFilePath);
                    return;
                }
            }

            // Keeps the training setting's file name in step and derives the model type from the
            // package extension.
            _setting.TrainingSetting.ModelFileName = _setting.ModelFileName;
            _setting.ModelType = GetModelType(_setting.ModelFileName);

            string tmpModelPath, tmpMapPath;
            // DecompressFile unpacks into a fresh GUID folder each time; on failure it has already
            // logged, so this just returns.
            if (DecompressFile(out tmpModelPath, out tmpMapPath) == null)
            {
                return;
            }
            // The map is read before the model is loaded. When the package holds several .xml or
            // .mod files, DecompressFile picked the first one listed.
            XElement xml = XElement.Load(tmpMapPath);
            _setting.DeserializeCategoryMap(xml);

            // A failed model load is only logged; the thumbnails are still tried and the category
            // refresh and _hasModel still follow.
            if (!ALTool.LoadModel(tmpModelPath, loadImgDataSet, out string errorCode))
            {
                RunningLog.WriteError(VPModule.ALGORITHM, Name, DisplayName, "0x00450014", errorCode);
            }

            if (!ALTool.LoadThumbnailImages())
            {
                RunningLog.WriteError(VPModule.ALGORITHM, Name, DisplayName, "0x00450016", "Failed to load thumbnail images from model.");
            }

            // Rebuilds the category list from the tool's trained items, then raises a Reset event
            // with null items and index -1 so listeners reload the whole list.
            UpdateLoadedModelCategorys();
            _hasModel = true;
            ModelCategoriesUpdate?.Invoke(this, new CollectionChangedArgs<ModelCategoryItem>(null, null, CollectionChangedMode.Reset, -1));
        }

        /// <summary>
        /// 训练模型
        /// </summary>
        /// <param name="trainNewModel"></param>
        /// <returns></returns>
        internal bool TrainModel(bool trainNewModel, bool loadImageSet, out string errorCode)
        {
            // For a new model, the file name and type come from TrainingSetting and the tool
            // trains into "<temp>\<name>.mod". An update with no training items succeeds without
            // retraining and skips the reload, but still saves the map and repacks.
            bool result = false;
            if (!ALTool.InitializedResult)
            {
                errorCode = "0x00450100";
                return false;
            }

            string path = null;
            var loadModel = true;
            var trainingItems = _setting.TrainingSetting.GetAllTrainingItems();
            if (trainNewModel)
            {
                _setting.ModelFileName = _setting.TrainingSetting.ModelFileName;
                _setting.ModelType = _setting.TrainingSetting.ModelType;
                // Reuses the folder LoadModel unpacked into, so files already there are kept and
                // go into the repack; ModelFileName "parts.Smod" gives output
                // "<folder>\parts.mod".
                path = GetCompressFolder(_setting.ModelFileName);
                result = ALTool.TrainNewModel(trainingItems, _setting.TrainingSetting.ModelType,
                        Path.Combine(path, Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".mod"), out errorCode);
            }
            else //Update Model
            {
                path = GetCompressFolder(_setting.ModelFileName);
                string fullPath = Path.Combine(path, Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".mod");
                if (trainingItems.Count > 0)
                {
                    // An update reads the first existing .mod in the folder as its source. If
                    // there is none, it passes a bare file name with no folder and writes to
                    // fullPath.
                    string[] modelFilesName = Directory.GetFiles(path, "*.mod");
                    string modelFileName = modelFilesName.Count() > 0 ? modelFilesName.ElementAt(0) : Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".mod";
                    result = ALTool.UpdateTrainModel(trainingItems, modelFileName, fullPath, out errorCode);
                }
                else
                {
                    loadModel = false;
                    result = true;
                    errorCode = string.Empty;
                }
            }

            if (result)
            {
                // On success the map is saved as "<name>.xml" beside the .mod, the folder is
                // zipped over the package, and then the package is reloaded.
                Thread.Sleep(50);
                XElement xml = _setting.SerializeCategoryMap();
                var mapPath = Path.Combine(path, Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".xml");
                XmlHelper.SaveToDiskDirectly(xml, mapPath);

                // CompressFile deletes the existing package before zipping, so the package holds
                // exactly the folder's current files.
                CompressFile(path);
                Thread.Sleep(50);

                //reload model
                if (loadModel)
                {
                    // The reload unpacks the new package into a fresh folder and replaces the
                    // mapping to the one just trained in. A new model always loads its image
                    // dataset.
                    LoadModel(loadImageSet || trainNewModel);
                }
            }

            return result;
        }


        /// <summary>
        /// Same flow as the other overload, but the training items come from the caller. When an
        /// update has no items, the category list is refreshed from the current tool state instead
        /// of reloading.
        /// </summary>
        internal bool TrainModel(List<TrainItem> trainingItems, bool trainNewModel, bool loadImageSet, out string errorCode)
        {
            bool result = false;
            if (!ALTool.InitializedResult)
            {
                errorCode = "0x00450100";
                return false;
            }

            string path = null;
            var loadModel = true;
            if (trainNewModel)
            {
                _setting.ModelFileName = _setting.TrainingSetting.ModelFileName;
                _setting.ModelType = _setting.TrainingSetting.ModelType;
                path = GetCompressFolder(_setting.ModelFileName);
                result = ALTool.TrainNewModel(trainingItems, _setting.TrainingSetting.ModelType,
                        Path.Combine(path, Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".mod"), out errorCode);
            }
            else //Update Model
            {
                path = GetCompressFolder(_setting.ModelFileName);
                string fullPath = Path.Combine(path, Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".mod");
                if (trainingItems.Count > 0)
                {
                    string[] modelFilesName = Directory.GetFiles(path, "*.mod");
                    string modelFileName = modelFilesName.Count() > 0 ? modelFilesName.ElementAt(0) : Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".mod";
                    result = ALTool.UpdateTrainModel(trainingItems, modelFileName, fullPath, out errorCode);
                }
                else
                {
                    loadModel = false;
                    result = true;
                    errorCode = string.Empty;
                }
            }

            if (result)
            {
                Thread.Sleep(50);
                XElement xml = _setting.SerializeCategoryMap();
                var mapPath = Path.Combine(path, Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".xml");
                XmlHelper.SaveToDiskDirectly(xml, mapPath);

                CompressFile(path);
                Thread.Sleep(100);

                //reload model
                if (loadModel)
                {
                    LoadModel(loadImageSet || trainNewModel);
                }
                else
                {
                    UpdateLoadedModelCategorys();
                    _hasModel = true;
                    ModelCategoriesUpdate?.Invoke(this, new CollectionChangedArgs<ModelCategoryItem>(null, null, CollectionChangedMode.Reset, -1));
                }
            }

            return result;
        }

        /// <summary>
        /// 移除类别
        /// </summary>
        /// <param name="categoryID"></param>
        internal bool RemoveCategory(int categoryID)
        {
            // The tool edits the .mod in the unpacked folder; the map is serialized from
            // CategoryMap as it stands, since this method does not edit it. On failure nothing is
            // written, the tool's error code is discarded and the method returns false.
            string path = GetCompressFolder(_setting.ModelFileName);
            string fullPath = Path.Combine(path, Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".mod");

            if (ALTool.RemoveCategory(categoryID, fullPath, out string errorCode))
            {
                XElement xml = _setting.SerializeCategoryMap();
                var mapPath = Path.Combine(path, Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".xml");
                XmlHelper.SaveToDiskDirectly(xml, mapPath);

                CompressFile(path);
                Thread.Sleep(50);

                // Full reload with the image dataset after the repack.
                LoadModel(true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 移除训练图像
        /// </summary>
        /// <param name="trainedItem"></param>
        /// <returns></returns>
        internal bool RemoveTrainedItem(TrainItem trainedItem)
        {
            string path = GetCompressFolder(_setting.ModelFileName);
            string fullPath = Path.Combine(path, Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".mod");

            // Removes one trained image. It then refreshes through UpdateTrainedImages and the
            // category rebuild instead of unpacking the package again.
            if (ALTool.RemoveTrainedImage(trainedItem.CategoryID, trainedItem.ImageID, fullPath, out string errorCode))
            {
                XElement xml = _setting.SerializeCategoryMap();
                var mapPath = Path.Combine(path, Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".xml");
                XmlHelper.SaveToDiskDirectly(xml, mapPath);

                CompressFile(path);

                ALTool.UpdateTrainedImages();
                UpdateLoadedModelCategorys();
                _hasModel = true;
                ModelCategoriesUpdate?.Invoke(this, new CollectionChangedArgs<ModelCategoryItem>(null, null, CollectionChangedMode.Reset, -1));

                return true;
            }

            return false;
        }
        /// <summary>
        /// Stops at the first failed removal but still saves the map, repacks and refreshes. Images
        /// removed before the failure stay removed, and the method returns false.
        /// </summary>
        internal bool RemoveTrainedItem(List<TrainItem> trainedItems)
        {
            bool removeSuccess = true;
            string path = GetCompressFolder(_setting.ModelFileName);
            string fullPath = Path.Combine(path, Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".mod");

            foreach (TrainItem item in trainedItems)
            {
                if(!ALTool.RemoveTrainedImage(item.CategoryID, item.ImageID, fullPath, out string errorCode))
                {
                    removeSuccess = false;
                    break;
                }
            }

            XElement xml = _setting.SerializeCategoryMap();
            var mapPath = Path.Combine(path, Path.GetFileNameWithoutExtension(_setting.ModelFileName) + ".xml");
            XmlHelper.SaveToDiskDirectly(xml, mapPath);

            CompressFile(path);

            ALTool.UpdateTrainedImages();
            UpdateLoadedModelCategorys();
            _hasModel = true;
            ModelCategoriesUpdate?.Invoke(this, new CollectionChangedArgs<ModelCategoryItem>(null, null, CollectionChangedMode.Reset, -1));

            return removeSuccess;
        }

        /// <summary>
        /// 获取当前ROI区域的图像
        /// </summary>
        /// <returns></returns>
        public IVPImage GetCurrentROIImage()
        {
            // Returns null when no input image is referenced.
            IVPImage inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            if (inputImage == null)
            {
                return null;
            }

            VPGeometry roiToRun;
            if (_setting.ROISetting.MatchRegion == MatchRegion.All)
            {
                // A whole-image rectangle in pixel space centered at half the size; a 640x480
                // image gives center (320,240) and size 640x480.
                roiToRun = new VPRectAffine(inputImage.Width / 2.0, inputImage.Height / 2.0, inputImage.Width, inputImage.Height, 0, 0) { SpaceName = "Pixel" };
            }
            else
            {
                roiToRun = _setting.ROISetting.ROI.ToGeometry() as VPRectAffine;
            }

            // The tool's error code is discarded; callers see only the returned image or whatever
            // the tool gives on failure.
            return ALTool.GetROIImage(inputImage, roiToRun, out string errorCode);
        }

        /// <summary>
        /// 释放模型图像数据集内存
        /// </summary>
        public void UnloadModelImageDataSet()
        {
            ALTool.UnloadModelImageDataSet();
        }

        /// <summary>
        /// 获取指定类别的缩略图
        /// </summary>
        /// <param name="categoryID"></param>
        /// <returns></returns>
        public IVPImage GetCategoryThumbnail(int categoryID)
        {
            // Checks initialization first and logs, returning null rather than calling an
            // uninitialized tool.
            if (!ALTool.InitializedResult)
            {
                RunningLog.WriteError(VPModule.ALGORITHM, Name, DisplayName, "0x00450100", null);
                return null;
            }

            // Null when the tool returns no thumbnail for that ID.
            return ALTool.GetCategoryThumbnail(categoryID)?.Image;
        }

        /// <summary>
        /// 创建训练图像ID
        /// </summary>
        /// <returns></returns>
        public string CreateImageID()
        {
            return ALTool.CreateImageID();
        }

        /// <summary>
        /// 图像数据集
        /// </summary>
        public bool HasImageDataSet
        {
            get { return ALTool.HasImageDataSet; }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Same temp-tree cleanup as OnDeleted, ignoring failures, then base disposal
                // always runs.
                Directory.Delete(Path.Combine(Path.GetTempPath(), DecompressRootFolder), true);
            }
            catch
            {
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Relative package directory, exposed without the service folder prefix.
        /// </summary>
        public string ModelDirectory => _modelDirectory;
        /// <summary>
        /// The current package directory, under the ZALNOVIO folder. ModelFilePath appends the model
        /// file name to it.
        /// </summary>
        public string ModelFullDirectory => ZALNOVIOService.ZalnovioFolder + _modelDirectory;
        
        #region Private Methods

        /// <summary>
        /// True once a model load or refresh has completed in this instance.
        /// </summary>
        public bool HasModel => _hasModel;

        /// <summary>
        /// 模型压缩文件全路径
        /// </summary>
        private string ModelFilePath
        {
            get
            {
                // Full package path: service folder, then current directory, then file name,
                // joined as strings.
                return ZALNOVIOService.ZalnovioFolder + _modelDirectory + _setting.ModelFileName;
            }
        }
        private string OldModelFilePath
        {
            get { return ZALNOVIOService.ZalnovioFolder + _oldModelDirectory + _setting.ModelFileName; }
        }
        /// <summary>
        /// Fetched from ServiceManager on first use and cached in _zalnovioService.
        /// </summary>
        private IZalnovioService ZALNOVIOService
        {
            get
            {
                if (_zalnovioService == null)
                {
                    _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                }
                return _zalnovioService;
            }
        }

        /// <summary>
        /// Sorts trained IDs by their position in CategoryOrders, and unlisted IDs get the key
        /// Count so they follow. Trained IDs {3,1,5} with orders [5,3] give keys 1,3,0, so the
        /// order is 5,3,1. OrderBy is stable, so unlisted IDs keep the dictionary order.
        /// </summary>
        private void UpdateLoadedModelCategorys()
        {
            List<ModelCategoryItem> items = new List<ModelCategoryItem>();
            List<int> categoryIDs = new List<int>(ALTool.TrainedItems.Keys);
            foreach (int categoryID in categoryIDs.OrderBy(order => _setting.CategoryOrders.IndexOf(order) == -1 ? categoryIDs.Count : _setting.CategoryOrders.IndexOf(order)))
            {
                // The name comes from CategoryMap or "NA", and each item gets its own copy of the
                // tool's trained-item list.
                ModelCategoryItem item = new ModelCategoryItem(
                    categoryID,
                    _setting.CategoryMap.ContainsKey(categoryID) ? _setting.CategoryMap[categoryID] : "NA")
                {
                    TrainedItems = new List<TrainItem>(ALTool.TrainedItems[categoryID])
                };
                items.Add(item);
            }

            LoadedModelCategoryItems = items;
        }

        private string DecompressFile(out string tmpModelPath, out string tmpMapPath)
        {
            try
            {
                // Deletes any earlier unpack folder for this model name and drops its entry, so a
                // reload never sees stale files.
                string modelName = Path.GetFileNameWithoutExtension(_setting.ModelFileName);
                if (_modelTempFilePath.ContainsKey(modelName))
                {
                    Directory.Delete(_modelTempFilePath[modelName], true);
                    _modelTempFilePath.Remove(modelName);
                }
                // New folder is "<temp>\VP\<Id>\<modelName>\<guid>", unique per unpack.
                string tempFolder = Path.Combine(Path.GetTempPath(), DecompressRootFolder + "\\" + modelName, Guid.NewGuid().ToString());
                _modelTempFilePath.Add(modelName, tempFolder);
                ZipHelper.DecompressFolder(ModelFilePath, tempFolder, null);

                string[] modelFilesName = Directory.GetFiles(tempFolder, "*.mod");
                string[] mapFilesName = Directory.GetFiles(tempFolder, "*.xml");
                // Takes the first .mod and .xml found and otherwise falls back to the expected
                // "<modelName>.mod" and ".xml" paths.
                tmpModelPath = modelFilesName.Count() > 0 ? modelFilesName.ElementAt(0) : Path.Combine(tempFolder, modelName + ".mod");
                tmpMapPath = mapFilesName.Count() > 0 ? mapFilesName.ElementAt(0) : Path.Combine(tempFolder, modelName + ".xml");
                return tempFolder;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the folder deletion, nulls both paths, logs,
                // and returns null, which LoadModel checks.
                tmpMapPath = tmpModelPath = null;
                RunningLog.WriteError(VPModule.ALGORITHM, Name, DisplayName, "0x00450015", ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns the existing unpack folder for this model name, or registers a new GUID folder.
        /// Unlike DecompressFile it neither deletes nor unpacks, and it only creates the directory
        /// if missing.
        /// </summary>
        private string GetCompressFolder(string modelFileName)
        {
            string path;
            string modelName = Path.GetFileNameWithoutExtension(modelFileName);
            if (_modelTempFilePath.ContainsKey(modelName))
            {
                path = _modelTempFilePath[modelName];
            }
            else
            {
                string tempFolder = Path.Combine(Path.GetTempPath(), DecompressRootFolder + "\\" + modelName, Guid.NewGuid().ToString());
                _modelTempFilePath.Add(modelName, tempFolder);
                path = tempFolder;
            }

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// 将指定文件夹下的文件压缩至模型压缩包
        /// </summary>
        /// <param name="srcFolder"></param>
        /// <returns></returns>
        private bool CompressFile(string srcFolder)
        {
            // Deletes the old package first so CompressFolder writes a fresh archive; the method
            // returns true whenever no exception is thrown.
            if (File.Exists(ModelFilePath))
            {
                File.Delete(ModelFilePath);
            }

            ZipHelper.CompressFolder(srcFolder, ModelFilePath, null, new string[] { "" }, null);

            return true;
        }

        /// <summary>
        /// The extension match is case-sensitive: only ".Qmod" gives FAST_1. ".Smod", ".qmod" and
        /// any other extension, or none at all, give COMMON_0.
        /// </summary>
        private DalreNo_Enum_ELToolModelType_Advanced GetModelType(string modelFileName)
        {
            switch (Path.GetExtension(modelFileName))
            {
                case ".Qmod":
                    return DalreNo_Enum_ELToolModelType_Advanced.FAST_1;
                case ".Smod":
                    return DalreNo_Enum_ELToolModelType_Advanced.COMMON_0;
                default:
                    return DalreNo_Enum_ELToolModelType_Advanced.COMMON_0;
            }
        }

        /// <summary>
        /// Per-atom temp root "VP\&lt;Id&gt;" under the system temp path, shared by unpacking,
        /// training folders and the cleanup in OnDeleted and Dispose.
        /// </summary>
        private string DecompressRootFolder
        {
            get
            {
                return @"VP\" + Id;
            }
        }

        #endregion
    }
}
