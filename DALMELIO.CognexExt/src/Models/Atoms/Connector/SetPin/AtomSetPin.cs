/*
 * Locates connector pins in an image with VisionPro tools and publishes their positions, a display
 * record and merged connector data as outputs. DoRun takes the referenced image and can first pass
 * it through the calibration inner atom. It registers the image with the fixture step manager,
 * then calls Process once per pin, row by row. Process either sets up one of three shared tools
 * through UpdateParameter or uses the pin's own tool block, runs it and adds its last-run graphics
 * to one shared collection. InnerCreateRecord wraps the image, those graphics and the ROI and
 * label graphics into one record, and SetROIGraphicColor turns the ROIs of failed pins red.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.SearchMax;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ToolBlock;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.CognexExt.Models.Atoms.Connector.SetPin
{
    public class AtomSetPin : AtomBase, IAtomCog, IDisposable, IAttachFileAtom
    {        
        /// <summary>
        /// Output item names registered in SetDefaultOutputItems and filled at the end of DoRun.
        /// Each display name equals its key.
        /// </summary>
        private const string SegRecord = "Record";
        private const string SegRecordDisplayName = "Record";

        private const string SegConnectorData = "ConnectorData";
        private const string SegConnectorDataDisplayName = "ConnectorData";

        private const string SegMergedConnectorData = "MergedConnectorData";
        private const string SegMergedConnectorDataDisplayName = "MergedConnectorData";

        /// <summary>
        /// Translation key used when the referenced input is present but is not an ICogImage.
        /// </summary>
        private const string SegImageFormatIncorrect = "ImageFormatIncorrect";

        /// <summary>
        /// Gate for WaitRunOpenSignal and SetRunOpenSignal. It is created signaled, so the first
        /// wait returns at once.
        /// </summary>
        private ManualResetEvent _runOpenEvent;
        /// <summary>
        /// Receives per-run time figures in UpdateCommonResultStatus, but only while the service
        /// reports Valid.
        /// </summary>
        private ICTAnalysisService _analysisService;

        public bool NeedSaveAttachFile { get; set; } = true;

        public AtomSetPin() : base()
        {
            // Services are resolved once per atom. Clone builds a new atom through this
            // constructor, so each copy gets its own event and service reference.
            _analysisService = ServiceManager.Instance.GetService<ICTAnalysisService>();
            _runOpenEvent = new ManualResetEvent(true);
        }

        public override FeatureCodeType FeatureCode { get { return FeatureCodeType.SetSpec; } }

        /// <summary>
        /// These three tools are shared by every pin that uses their method. UpdateParameter
        /// overwrites region, parameters, pattern and input image before each run, so a tool holds
        /// only the last pin's setup.
        /// </summary>
        private CogBlobTool _blobTool = new CogBlobTool();
        private CogPMAlignTool _pmAlignTool = new CogPMAlignTool();
        private CogSearchMaxTool _searchMaxTool = new CogSearchMaxTool();
        /// <summary>
        /// Serializes DoRun and CreateRecord, because both touch the shared tools' graphics and
        /// assign the Record property.
        /// </summary>
        private object _lockObj = new object();

        /// <summary>
        /// The record most recently built by InnerCreateRecord, whether it came from DoRun or
        /// RunPins.
        /// </summary>
        public ICogRecord Record { get; private set; }

        public string RelativeFolder
        {
            get
            {
                // Relative to the Zalnovio folder. OnDeleted and OnAdded build the trash and
                // restore paths for the settings file from it.
                return @"Config\FlowAndTool\ModuleTool\ConnectorTool";
            }
        }

        public string OldRelativeFolder
        {
            get
            {
                return @"Config\Connector";
            }
        }

        protected override void CreateSetting()
        {
            Setting = new AtomSetPinSetting(this);
        }

        protected override void SetDefaultOutputItems()
        {
            // The Record, ConnectorData and MergedConnectorData outputs are declared here and
            // written in this order at the end of DoRun.
            AddOutputItem(SegRecord, true, typeof(ICogRecord), SegRecordDisplayName, false);
            AddOutputItem(SegConnectorData, true, typeof(IConnectorData), SegConnectorDataDisplayName, false);
            AddOutputItem(SegMergedConnectorData, true, typeof(IMergedConnectorData), SegMergedConnectorDataDisplayName, false);
        }

        protected override AtomStatus DoRun()
        {
            base.DoRun();
            // The whole run holds the lock. It therefore calls InnerCreateRecord directly, because
            // CreateRecord would take the same lock again.
            lock (_lockObj)
            {
                AtomSetPinSetting setting = Setting as AtomSetPinSetting;
                object imageObj = setting.GetReferencedData(setting.Image);
                // A missing reference and a reference of the wrong type are told apart, with
                // different error codes.
                if (imageObj == null)
                {
                    Translate("InputDataIsNull");
                    SetErrorInfo("0x0046000B");
                    return AtomStatus.ERROR;
                }
                ICogImage image = imageObj as ICogImage;
                if (image == null)
                {
                    Translate(SegImageFormatIncorrect);
                    SetErrorInfo("0x00460008");
                    return AtomStatus.ERROR;
                }
                // Checked before any processing, so a run that needs calibration never starts
                // without a selected calibration file.
                if (setting.UseCurrentCalibration && setting.CalibForRunModeInnerAtom.Setting.SelectedCalibFile == null)
                {
                    Translate("CalibFileNotConfig");
                    SetErrorInfo("0x00410401");
                    return AtomStatus.ERROR;
                }
                // The clone is what gets calibrated, registered and processed, so the referenced
                // upstream image is left as it was.
                image = CogImageHelper.CloneImage(image, true);
                // Calibration and registration come before StartRun. The image registered under
                // this atom's Id is therefore this run's image when the fixture steps start.
                RunCalibration(image);
                setting.FixtureStepManager.StartRun();
                ICogImage procImage = image;
                if (setting.UseCurrentCalibration)
                {
                    // With calibration on, pins are searched in the calibration tool's output
                    // image instead of the cloned input.
                    procImage = setting.CalibForRunModeInnerAtom.CalibTool.OutputImage;
                }
                if (procImage == null)
                {
                    Translate("InputDataIsNull");
                    SetErrorInfo("0x0046000B");
                    return AtomStatus.ERROR;
                }
                List<IPinData> pinResults = new List<IPinData>();
                CogGraphicCollection coGraphics = new CogGraphicCollection();
                // Pins are processed in row order, then pin order. That order is kept in
                // ConnectorData.Pins and in the pin name list below.
                foreach (PinParameterRow row in setting.Rows)
                {
                    foreach (PinParameter pin in row.Pins)
                    {
                        // A failure of one pin never stops the loop. Process catches exceptions
                        // and returns an unavailable result with NaN coordinates.
                        pinResults.Add(Process(pin, procImage, ref coGraphics));
                    }
                }
                // ROI colouring must follow record creation, since it recolours graphics inside
                // the record's ROI sub-record.
                ICogRecord record = InnerCreateRecord(procImage, coGraphics);
                SetROIGraphicColor(ref record, pinResults);
                RecordAndPinNames recordAndPinNames = new RecordAndPinNames();
                recordAndPinNames.RecordName = DisplayName;
                recordAndPinNames.Record = new ICogRecordContainer(record);
                // Names are taken in the same order as pinResults, so names and data line up index
                // by index.
                recordAndPinNames.PinNames = pinResults.Select(x => x.Name).ToList();
                MergedConnectorData mergedConnectorData = new MergedConnectorData();
                ConnectorData connectorData = new ConnectorData() { Pins = pinResults };
                mergedConnectorData.Data = connectorData;
                // Exactly one record entry is added. The merged data starts with this atom's
                // record and pins only.
                mergedConnectorData.Records.Add(recordAndPinNames);
                OutputItems.SetValueByName(SegRecord, record);
                OutputItems.SetValueByName(SegConnectorData, connectorData);
                OutputItems.SetValueByName(SegMergedConnectorData, mergedConnectorData);
            }
            return AtomStatus.NORMAL;
        }

        /// <summary>
        /// Re-runs only the given pins, on the image the setting supplies for processing, and
        /// rebuilds Record from their graphics. It returns quietly when no image is available and
        /// writes no outputs.
        /// </summary>
        public void RunPins(IList<PinParameter> pins)
        {
            AtomSetPinSetting setting = Setting as AtomSetPinSetting;
            ICogImage image = setting.GetImageForProcess();
            if (image == null)
                return;

            List<IPinData> results = new List<IPinData>();
            CogGraphicCollection coGraphics = new CogGraphicCollection();
            foreach (PinParameter pin in pins)
            {
                results.Add(Process(pin, image, ref coGraphics));
            }
            // The record covers the ROIs and labels of every pin in the setting. Only the run
            // graphics and the ROI colours come from the pins passed in.
            ICogRecord record = CreateRecord(image, coGraphics);
            SetROIGraphicColor(ref record, results);            
        }

        public override IAtom Clone()
        {
            AtomSetPin atom = new AtomSetPin();
            DoClone(atom);
            return atom;
        }

        public override bool Validate()
        {
            // The base result is kept, and each failed check below can only turn it false.
            bool checkResult = base.Validate();
            AtomSetPinSetting setting = Setting as AtomSetPinSetting;
            // A missing image reference and a missing calibration file each append their own build
            // message code. Both can be reported in one validation.
            if (!setting.ContainsReference(setting.Image))
            {
                string message = string.Format(Translate("ImageNotConfig"), DisplayName);
                AppendBuildMessage("0x00460009");
                checkResult = false;
            }
            if (setting.UseCurrentCalibration && setting.CalibForRunModeInnerAtom.Setting.SelectedCalibFile == null)
            {
                string message = string.Format(Translate("CalibFileNotConfig"), DisplayName);
                AppendBuildMessage("0x0046000A");
                checkResult = false;
            }
            return checkResult;
        }

        /// <summary>
        /// Returns the image pins should be searched in and also registers it with the fixture step
        /// manager. It returns null, without registering, when calibration is on and the
        /// calibration atom yields no image output.
        /// </summary>
        public ICogImage RunCalibration(ICogImage image)
        {
            AtomSetPinSetting setting = Setting as AtomSetPinSetting;
            if (setting.UseCurrentCalibration)
            {
                setting.CalibForRunModeInnerAtom.Setting.InputImage = image;
                // The calibrated image is read back by output name "OutputImage" after this
                // synchronous run.
                setting.CalibForRunModeInnerAtom.Run(false, false);
                ICogImage calibratedImage = setting.CalibForRunModeInnerAtom.OutputItems.GetItemByName("OutputImage").Value as ICogImage;
                if (calibratedImage != null)
                {
                    SetProcessImage(calibratedImage);
                    return calibratedImage;
                }
                else
                    return null;
            }
            else
            {
                SetProcessImage(image);
                return image;
            }
        }

        /// <summary>
        /// When called with no argument, it falls back to the image referenced by the setting's
        /// Image input.
        /// </summary>
        public void SetProcessImage(ICogImage image = null)
        {
            AtomSetPinSetting setting = Setting as AtomSetPinSetting;
            if (image == null)
                image = setting.GetReferencedData<ICogImage>(setting.Image);
            // The image is wrapped as an output item named "0_0" and registered under this atom's
            // Id. This replaces what the fixture step manager last held for this atom.
            OutputItem outputItem = new OutputItem("0_0", "CogImageInput", false, typeof(ICogImage), image, false);
            setting.FixtureStepManager.RegisterInnerAtomData(Id, new InnerRefAtomData(this, null, outputItem, "0_0"));
        }

        /// <summary>
        /// Finds one pin and returns its data. It also writes pin.Status and pin.ErrorMessage, so
        /// the caller's pin object shows the latest outcome. Graphics from the run are appended to
        /// totalGraphics whether the search succeeds or not.
        /// </summary>
        public PinData Process(PinParameter pin, ICogImage image, ref CogGraphicCollection totalGraphics)
        {
            // Reset first so a message from an earlier run never remains on a pin that now
            // succeeds.
            pin.ErrorMessage = string.Empty;
            PinData result = new PinData();
            result.Index = pin.Index;            
            // Coordinates start as NaN and stay NaN for every outcome other than a found pin.
            result.X.RawValue = double.NaN;
            result.Y.RawValue = double.NaN;
            result.IsAvailable = true;
            try
            {
                // Must run before the tool does, because the shared tools still hold the previous
                // pin's region, parameters and image.
                UpdateParameter(pin, image);
                if (pin.Params.Method == SearchPinMethod.Blob)
                {
                    _blobTool.Run();
                    // ProcessTime is recorded for every outcome, not just success.
                    result.ProcessTime = _blobTool.RunStatus.TotalTime;
                    if (_blobTool.RunStatus.Result == CogToolResultConstants.Accept)
                    {
                        if (_blobTool.Results != null)
                        {
                            var blobResults = _blobTool.Results.GetBlobs();
                            if (blobResults.Count > 0)
                            {
                                // Only the first blob in the result list is used. Its position is
                                // either the centre of mass or the centre of its bounding box
                                // along the principal major axis.
                                if (pin.Params.BlobResult == DALMELIO.Models.Base.Specific.DLSetPin.BlobResult.CenterOfMass)
                                {
                                    result.X.RawValue = blobResults[0].CenterOfMassX;
                                    result.Y.RawValue = blobResults[0].CenterOfMassY;
                                }
                                else
                                {
                                    result.X.RawValue = blobResults[0].GetBoundingBox(CogBlobAxisConstants.PrincipalMajor).CenterX;
                                    result.Y.RawValue = blobResults[0].GetBoundingBox(CogBlobAxisConstants.PrincipalMajor).CenterY;
                                }
                            }
                            // An accepted run with zero blobs counts as NotFound, not NG. NG is
                            // kept for a tool run that is not accepted, or for an exception.
                            if (blobResults.Count == 0)
                            {
                                pin.Status = PinResult.NotFound;
                                result.IsAvailable = false;
                            }
                            else
                            {
                                pin.Status = PinResult.OK;
                                result.IsAvailable = true;
                            }
                        }
                        else
                        {
                            pin.Status = PinResult.NotFound;
                            result.IsAvailable = false;
                        }
                    }
                    else
                    {
                        pin.ErrorMessage = _blobTool.RunStatus.Exception.Message;
                        result.ErrorMessage = _blobTool.RunStatus.Exception.Message;
                        pin.Status = PinResult.NG;
                        result.IsAvailable = false;
                    }
                    // Graphics are merged even for NotFound and NG runs, so the display still
                    // shows what the tool looked at.
                    MergeGraphic(_blobTool, ref totalGraphics);
                }                
                else if (pin.Params.Method == SearchPinMethod.PMAlign)
                {
                    _pmAlignTool.Run();
                    result.ProcessTime = _pmAlignTool.RunStatus.TotalTime;
                    if (_pmAlignTool.RunStatus.Result == CogToolResultConstants.Accept)
                    {
                        if (_pmAlignTool.Results != null)
                        {
                            if (_pmAlignTool.Results.Count > 0)
                            {
                                // Only the first match is used, and its pose translation becomes
                                // the pin position.
                                var resultPose = _pmAlignTool.Results[0].GetPose();
                                result.X.RawValue = resultPose.TranslationX;
                                result.Y.RawValue = resultPose.TranslationY;
                                pin.Status = PinResult.OK;
                                result.IsAvailable = true;
                            }
                            else
                            {
                                pin.Status = PinResult.NotFound;
                                result.IsAvailable = false;
                            }
                        }
                        else
                        {
                            pin.Status = PinResult.NotFound;
                            result.IsAvailable = false;
                        }
                    }
                    else
                    {
                        pin.ErrorMessage = _pmAlignTool.RunStatus.Exception.Message;
                        result.ErrorMessage = _pmAlignTool.RunStatus.Exception.Message;
                        pin.Status = PinResult.NG;
                        result.IsAvailable = false;
                    }
                    MergeGraphic(_pmAlignTool, ref totalGraphics);
                }
                else if (pin.Params.Method == SearchPinMethod.SearchMax)
                {
                    _searchMaxTool.Run();
                    result.ProcessTime = _searchMaxTool.RunStatus.TotalTime;
                    if (_searchMaxTool.RunStatus.Result == CogToolResultConstants.Accept)
                    {
                        if (_searchMaxTool.Results != null)
                        {
                            if (_searchMaxTool.Results.Count > 0)
                            {
                                var resultPose = _searchMaxTool.Results[0].GetPose();
                                result.X.RawValue = resultPose.TranslationX;
                                result.Y.RawValue = resultPose.TranslationY;
                                pin.Status = PinResult.OK;
                                result.IsAvailable = true;
                            }
                            else
                            {
                                pin.Status = PinResult.NotFound;
                                result.IsAvailable = false;
                            }
                        }
                        else
                        {
                            pin.Status = PinResult.NotFound;
                            result.IsAvailable = false;
                        }
                    }
                    else
                    {
                        pin.ErrorMessage = _searchMaxTool.RunStatus.Exception.Message;
                        result.ErrorMessage = _searchMaxTool.RunStatus.Exception.Message;
                        pin.Status = PinResult.NG;
                        result.IsAvailable = false;
                    }
                    MergeGraphic(_searchMaxTool, ref totalGraphics);
                }
                else if (pin.Params.Method == SearchPinMethod.ToolBlock)
                {
                    // Each pin owns its tool block. The block is expected to take an "Image" input
                    // and give a bool "Result" plus double "X" and "Y" outputs. A wrong type or a
                    // missing terminal throws and ends in the catch below as NG.
                    CogToolBlock ctb = pin.Params.ToolBlock;
                    ctb.Run();
                    result.ProcessTime = ctb.RunStatus.TotalTime;
                    if (ctb.RunStatus.Result == CogToolResultConstants.Accept)
                    {
                        if ((bool)ctb.Outputs["Result"].Value == true)
                        {
                            result.X.RawValue = (double)ctb.Outputs["X"].Value;
                            result.Y.RawValue = (double)ctb.Outputs["Y"].Value;
                            pin.Status = PinResult.OK;
                            result.IsAvailable = true;
                        }
                        else
                        {
                            // Unlike the other methods, a tool block that reports Result false
                            // counts as NG rather than NotFound.
                            pin.Status = PinResult.NG;
                            result.IsAvailable = false;
                        }
                    }
                    else
                    {
                        pin.ErrorMessage = ctb.RunStatus.Exception.Message;
                        result.ErrorMessage = ctb.RunStatus.Exception.Message;
                        pin.Status = PinResult.NG;
                        result.IsAvailable = false;
                    }
                    MergeGraphic(ctb, ref totalGraphics);
                }
            }
            catch (Exception ex)
            {
                pin.ErrorMessage = ex.Message;
                result.ErrorMessage = ex.Message;
                pin.Status = PinResult.NG;
                result.IsAvailable = false;
            }
            return result;
        }

        private void UpdateParameter(PinParameter pin, ICogImage image)
        {
            AtomSetPinSetting setting = Setting as AtomSetPinSetting;
            CogRectangleAffine region = pin.Region;
            // The region is given the setting's coordinate space before being handed to a tool, so
            // pin ROIs are read in that space.
            region.SelectedSpaceName = setting.SpaceName;
            if (pin.Params.Method == SearchPinMethod.Blob)
            {
                _blobTool.Region = region;
                _blobTool.LastRunRecordEnable = _blobTool.LastRunRecordEnable;
                _blobTool.RunParams = pin.Params.BlobParams;
                _blobTool.InputImage = image;
            }
            else if (pin.Params.Method == SearchPinMethod.PMAlign)
            {                
                _pmAlignTool.SearchRegion = region;
                _pmAlignTool.RunParams = pin.Params.PMAlignParams;
                // Patterns are looked up by name from the setting. PMAlign and SearchMax each keep
                // their own named pattern set.
                _pmAlignTool.Pattern = setting.GetPMAlignPattern(pin.Params.PMAlignPatternName);
                _pmAlignTool.InputImage = image;
            }
            else if(pin.Params.Method == SearchPinMethod.SearchMax)
            {
                _searchMaxTool.SearchRegion = region;
                _searchMaxTool.RunParams = pin.Params.SearchMaxParams;
                _searchMaxTool.Pattern = setting.GetSearchMaxPattern(pin.Params.SearchMaxPatternName);
                _searchMaxTool.InputImage = image;
            }
            else if (pin.Params.Method == SearchPinMethod.ToolBlock)
            {
                // A tool block needs only its image input. Its region and parameters live inside
                // the block itself.
                pin.Params.ToolBlock.Inputs["Image"].Value = image;
            }
        }

        /// <summary>
        /// Turns the tool's last-run record into graphics and appends them. When the record has
        /// sub-records, only the first one is walked.
        /// </summary>
        private void MergeGraphic(CogToolBase tool, ref CogGraphicCollection totalGraphics)
        {
            var record = tool.CreateLastRunRecord();
            if (record.SubRecords.Count > 0)
            {
                record = record.SubRecords[0];
            }
            foreach (ICogGraphic graphic in GetGraphicsFromRecord(record))
            {
                totalGraphics.Add(graphic);
            }
        }

        /// <summary>
        /// Collects graphics depth-first from the record's content and then from each sub-record in
        /// order. Content can be a single graphic, a plain collection or an interactive collection,
        /// and null entries are skipped. Other content types add nothing.
        /// </summary>
        private CogGraphicCollection GetGraphicsFromRecord(ICogRecord record)
        {
            CogGraphicCollection totalListRet = new CogGraphicCollection();
            if (record.Content != null)
            {
                if (record.Content is ICogGraphic)
                {
                    ICogGraphic graphic = record.Content as ICogGraphic;
                    if (graphic != null)
                    {
                        totalListRet.Add(graphic);
                    }
                }
                else if (record.Content is CogGraphicCollection)
                {
                    foreach (ICogGraphic graphic in record.Content as CogGraphicCollection)
                    {
                        if (graphic != null)
                        {
                            totalListRet.Add(graphic);
                        }
                    }
                }
                else if(record.Content is CogGraphicInteractiveCollection)
                {
                    foreach (ICogGraphic graphic in record.Content as CogGraphicInteractiveCollection)
                    {
                        if (graphic != null)
                        {
                            totalListRet.Add(graphic);
                        }
                    }
                }
            }
            if (record.SubRecords != null)
            {
                foreach (ICogRecord graphic in record.SubRecords)
                {
                    foreach(ICogGraphic iGraphic in GetGraphicsFromRecord(graphic))
                    {
                        if (iGraphic != null)
                        {
                            totalListRet.Add(iGraphic);
                        }
                    }
                }
            }
            return totalListRet;
        }        

        /// <summary>
        /// Locking entry point for callers outside DoRun, such as RunPins.
        /// </summary>
        private ICogRecord CreateRecord(ICogImage image, CogGraphicCollection totalGraphics)
        {
            lock (_lockObj)
            {
                return InnerCreateRecord(image, totalGraphics);
            }

        }

        private ICogRecord InnerCreateRecord(ICogImage image, CogGraphicCollection totalGraphics)
        {
            AtomSetPinSetting setting = Setting as AtomSetPinSetting;
            // The root record's content is the processed image. Result graphics and ROI graphics
            // are attached to it as two named sub-records.
            ICogRecord record = new CogRecord("SetPinRecord", typeof(ICogImage), CogRecordUsageConstants.Configuration | CogRecordUsageConstants.Result, true, null, "");
            record.Content = image;
            //加载当前的ROI            

            CogTransform2DLinear tranform = image.GetTransform(image.SelectedSpaceName, setting.SpaceName) as CogTransform2DLinear;

            // When building the graphics fails, the record keeps just the image and no
            // sub-records. SetROIGraphicColor then finds no ROI sub-record and does nothing.
            try
            {
                CogGraphicInteractiveCollection cogInteractiveGraphics = new CogGraphicInteractiveCollection();
                foreach (PinParameterRow row in setting.Rows)
                {
                    foreach (PinParameter pin in row.Pins)
                    {
                        // ROI boxes and labels come from every pin in the setting, whatever subset
                        // was processed.
                        if (setting.NeedCreateROIGraphic)
                        {
                            CogRectangleAffine rectAffine = CreateROIGraphic(pin).MapLinear(tranform, CogCopyShapeConstants.All);
                            rectAffine.SelectedSpaceName = image.SelectedSpaceName;
                            cogInteractiveGraphics.Add(rectAffine);
                        }
                        if (setting.LabelGraphicMode != PinLabelMode.None)
                        {
                            // In HeadTail mode only the first and last pin of each row get labels.
                            // For a row of 5 pins, indexes 0 and 4 are labelled. For a row of 1
                            // pin, only index 0 is labelled.
                            if (setting.LabelGraphicMode == PinLabelMode.All || (setting.LabelGraphicMode == PinLabelMode.HeadTail && (pin.IndexInRow == 0 || pin.IndexInRow == row.Count - 1)))
                            {
                                CogGraphicLabel graphicLabel = CreateLabelGraphic(pin).MapLinear(tranform, CogCopyShapeConstants.All);
                                graphicLabel.SelectedSpaceName = image.SelectedSpaceName;
                                cogInteractiveGraphics.Add(graphicLabel);
                            }
                        }
                    }
                }
                // Run graphics are used for both configuration and result display. The ROI
                // sub-record below is tagged for configuration display only.
                ICogRecord resultRecord = new CogRecord("SetPinResultRecord", typeof(CogGraphicCollection), CogRecordUsageConstants.Configuration | CogRecordUsageConstants.Result, true, totalGraphics, "");//绘制结果
                ICogRecord roiRecord = new CogRecord("SetPinROIRecord", typeof(CogGraphicInteractiveCollection), CogRecordUsageConstants.Configuration, true, cogInteractiveGraphics, "");//绘制搜索区域
                record.SubRecords.Add(resultRecord);
                record.SubRecords.Add(roiRecord);
            }
            catch
            {
            }
            // Record is updated even when the graphics step failed, so it always holds the last
            // record built.
            Record = record;
            return record;
        }

        /// <summary>
        /// ROI angles are stored in degrees and converted to radians. For example, Rotation 90
        /// becomes 90 / 180 × π = π/2. TipText holds the pin name, and SetROIGraphicColor later
        /// uses it to match results.
        /// </summary>
        public CogRectangleAffine CreateROIGraphic(PinParameter pin)
        {
            return new CogRectangleAffine()
            {
                GraphicDOFEnable = CogRectangleAffineDOFConstants.None,
                Color = CogColorConstants.Cyan,//非选中状态框线颜色
                SelectedColor = CogColorConstants.Blue,//选中状态框线颜色
                TipText = pin.Name,
                Interactive = true,
                SelectedLineWidthInScreenPixels = 5,
                CenterX = pin.ROI.CenterX,
                CenterY = pin.ROI.CenterY,
                SideXLength = pin.ROI.Width,
                SideYLength = pin.ROI.Height,
                Rotation = pin.ROI.Rotation / 180.0 * Math.PI,
                Skew = pin.ROI.Skew / 180.0 * Math.PI
            };
        }

        private CogGraphicLabel CreateLabelGraphic(PinParameter pin)
        {
            CogGraphicLabel label = new CogGraphicLabel() { Text = pin.Name };
            // The label keeps its default font family and only changes to 12 pt bold.
            label.Font = new System.Drawing.Font(label.Font.FontFamily.Name, 12f, System.Drawing.FontStyle.Bold);
            label.GraphicDOFEnable = CogGraphicLabelDOFConstants.None;
            label.Color = CogColorConstants.Cyan;
            label.SelectedColor = CogColorConstants.Blue;
            label.TipText = pin.Name;
            label.Interactive = true;
            double x, y;
            // The offset (0, −Height/2) is rotated and skewed like the ROI so the label sits on
            // the box's top-edge midpoint. With Rotation 0, Skew 0, Height 40 and centre (100,
            // 50), the label lands at (100, 30).
            CogTransform2DLinear transform = new CogTransform2DLinear() { Rotation = pin.ROI.Rotation/180.0 * Math.PI, Skew = pin.ROI.Skew/180.0*Math.PI };
            transform.MapVector(0, -pin.ROI.Height / 2.0, out x, out y);
            label.X = pin.ROI.CenterX + x;
            label.Y = pin.ROI.CenterY + y;
            label.Rotation = pin.ROI.Rotation / 180.0 * Math.PI;
            return label;
        }

        /// <summary>
        /// Graphics are matched to results by TipText against pin name, and the first result with
        /// that name wins. Labels share the pin's TipText, so they are recoloured together with
        /// their ROI. A pin turns red when it is unavailable or either coordinate's Result is
        /// false. Otherwise it turns back to cyan.
        /// </summary>
        private void SetROIGraphicColor(ref ICogRecord record, List<IPinData> pinResults)
        {
            if (record.SubRecords.ContainsKey("SetPinROIRecord"))
            {
                foreach (ICogGraphicInteractive graphic in record.SubRecords["SetPinROIRecord"].Content as CogGraphicInteractiveCollection)
                {
                    IPinData pinResult = pinResults.FirstOrDefault(x => x.Name == graphic.TipText);
                    if (pinResult != null)
                    {
                        if (!pinResult.IsAvailable || !pinResult.X.Result || !pinResult.Y.Result)
                        {
                            graphic.Color = CogColorConstants.Red;
                        }
                        else
                        {
                            graphic.Color = CogColorConstants.Cyan;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blocks in one-second waits until the event is signaled. It then resets it, so the next
        /// caller blocks until SetRunOpenSignal is called again.
        /// </summary>
        public void WaitRunOpenSignal()
        {
            do { } while (!_runOpenEvent.WaitOne(1000));
            _runOpenEvent.Reset();
        }

        public void SetRunOpenSignal()
        {
            _runOpenEvent.Set();
        }

        public void SubmitTimeUsed(string name, double timeUsed)
        {
            _analysisService.Add(name, timeUsed);
        }

        protected override void UpdateCommonResultStatus(bool runResult, DateTime startTime, DateTime endTime)
        {
            base.UpdateCommonResultStatus(runResult, startTime, endTime);

            // After the base has filled the common results, the run's TimeUsed is sent under this
            // atom's display name. Values that are not doubles are skipped.
            if (_analysisService.Valid)
            {
                var timeUsed = CommonResultItems.GetValueByName("TimeUsed");
                if (timeUsed is double)
                {
                    SubmitTimeUsed(DisplayName, (double)timeUsed);
                }
            }
        }

        /// <summary>
        /// Stops the calibration inner atom from watching. OnDeleted does the same, and OnAdded
        /// starts it again.
        /// </summary>
        public void Dispose()
        {
            (Setting as AtomSetPinSetting).CalibForRunModeInnerAtom.StopWatching();
        }

        public override void OnDeleted()
        {
            base.OnDeleted();
            AtomSetPinSetting setting = Setting as AtomSetPinSetting;
            setting.CalibForRunModeInnerAtom.StopWatching();
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // When the settings file exists, it is moved to the temporary removed area under the
            // same relative path. OnAdded can move it back from there.
            if (File.Exists(setting.LocalFilePath))
            {
                string fileName = setting.LocalFileName;
                TempFileHelper.MoveToTempRemoved(zalnovioService.ZalnovioFolder, RelativeFolder + "\\" + fileName);
            }
        }

        public override void OnAdded()
        {
            base.OnAdded();
            AtomSetPinSetting setting = Setting as AtomSetPinSetting;
            setting.CalibForRunModeInnerAtom.StartWatching();
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            //查找回收站中的文件
            string trashFileName = zalnovioService.ZalnovioFolder + "\\Temp\\Removed\\" + RelativeFolder + "\\" + setting.LocalFileName;
            string newFileName = setting.LocalFilePath;
            if (File.Exists(trashFileName) && !File.Exists(newFileName))
            {
                File.Move(trashFileName, newFileName);
            }
        }
    }
}
