/*
 * Finds connector pins in a camera image and turns their positions into connector data plus
 * display records. Search takes one of two paths. The deep-learning path runs one detector over
 * the whole ROI and gives each pin the nearest detected center that lies inside its ROI. The
 * classic path runs a Blob, PMAlign, SearchMax or per-pin ToolBlock search for each pin through
 * Process, using shared tools that UpdateParameter reconfigures before every run. Both paths set
 * each pin's Status and build a Cognex record whose subrecords hold the tool graphics and the
 * colour-coded ROI graphics, kept for GetResultRecord, OnAtomRan and CreateVPResultRecord. Pin
 * rows are saved and loaded as XML, pattern files are cached by name, and the Edit methods copy
 * editor results back and apply any region change to the whole row.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.SearchMax;
using Cognex.VisionPro.ToolBlock;
using Newtonsoft.Json;
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.DLSetPin;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;
using DALMELIO.Core.Image;
using DALMELIO.Algorithm.Wrapper.Record;

namespace DALMELIO.CognexExt.Models.Atoms.Connector.DLSetPin
{
    using PinParameter = DALMELIO.Models.Base.Specific.DLSetPin.PinParameter;
    using PinParameterRow = DALMELIO.Models.Base.Specific.DLSetPin.PinParameterRow;
    using PinRect = DALMELIO.Models.Base.Specific.DLSetPin.PinRect;

    /// <summary>
    /// for connector, each checkpoint is a pin.
    /// </summary>
    public class SearchPinExecutor : ISearchPinExecutor, IDisposable
    {
        // 构造函数
        public SearchPinExecutor(DALMELIO.Models.Base.Specific.Procedure.IAtom atom)
        {
            // 先把所有参数注入
            _atom = atom as AtomDLSetPin;
            // Both casts use 'as', so an atom or setting of another type leaves these fields null,
            // and the later calls that dereference them throw.
            _setting = atom.Setting as AtomDLSetPinSetting;
            // The command runs OnChangeCalculateTypeCommand, which creates the detector ahead of
            // time when deep-learning mode is selected.
            ChangeCalculateTypeCommand = new ButtonCommand("ChangeCalculateType", OnChangeCalculateTypeCommand) { Description = "ChangeCalculateTypeCommand" };
        }

        /// <summary>
        /// Returns the Cognex record stored by the last Search that built one, or null before any.
        /// RunPins never writes it.
        /// </summary>
        public object GetResultRecord()
        {
            return _resultRecord;
        }

        /// <summary>
        /// Rebuilds a platform record from the image and graphics stored by the last Search.
        /// InnerCreateVPRecord decides whether any graphics are included.
        /// </summary>
        public IVPRecord CreateVPResultRecord()
        {
            return InnerCreateVPRecord(_searchImage, _resultGraphic);
        }



        public ICommand ChangeCalculateTypeCommand { get; private set; }

        private AtomDLSetPin _atom;
        private AtomDLSetPinSetting _setting;
        /// <summary>
        /// One instance of each Cognex tool serves every pin. UpdateParameter reconfigures the
        /// matching tool right before Process runs it, so pins must be processed one after another.
        /// </summary>
        private CogBlobTool _blobTool = new CogBlobTool();
        private CogPMAlignTool _pmAlignTool = new CogPMAlignTool();
        private CogSearchMaxTool _searchMaxTool = new CogSearchMaxTool();

        /// <summary>
        /// Created on first use through DetectionTool or by the change-calculate-type command, and
        /// disposed in Dispose.
        /// </summary>
        private DeepLearning_DetectionTool_CPU _detectionTool;

        /// <summary>
        /// Pattern caches keyed by pattern file name without extension. They are filled by the Get
        /// and Save pattern methods and by PreLoadPatterns, and emptied in Dispose.
        /// </summary>
        private Dictionary<string, CogPMAlignPattern> _pmalignPatterns = new Dictionary<string, CogPMAlignPattern>();
        private Dictionary<string, CogSearchMaxPattern> _searchMaxPatterns = new Dictionary<string, CogSearchMaxPattern>();
        private List<IPinData> _pinResults = new List<IPinData>();

        /// <summary>
        /// Outputs of the last Search. GetResultRecord returns this record and OnAtomRan shows it,
        /// while CreateVPResultRecord redraws the graphics over the stored image.
        /// </summary>
        private ICogRecord _resultRecord;
        private CogGraphicCollection _resultGraphic;
        private ICogImage _searchImage;  // 优化掉Image显示

        private ICogService _cogService;

        /// <summary>
        /// Matches the type of the object that GetResultRecord returns.
        /// </summary>
        public Type RecordType
        {
            get { return typeof(ICogRecord); }
        }

        /// <summary>
        /// Pattern folders relative to the folder service's root; PMAlignPatternFolder and
        /// SearchMaxPatternFolder join them to it.
        /// </summary>
        private const string SegPMAlignPatternFolder = @"Config\Connector\PMAlign";
        private const string SegSearchMaxPatternFolder = @"Config\Connector\SearchMax";

        /// <summary>
        /// XML element names. Serialize writes a Setting element that contains Rows, and
        /// Deserialize looks for Rows as a direct child of the element it is given.
        /// </summary>
        private const string SegRows = "Rows";
        private const string SegSetting = "Setting";

        /// <summary>
        /// ToolBlock terminal names created by CreateToolBlock and used by UpdateParameter and
        /// Process. Process unboxes X and Y as double and Result as bool, so a user ToolBlock must
        /// keep those exact output types.
        /// </summary>
        private const string SegToolBlockInputImage = "Image";
        private const string SegToolBlockOutputX = "X";
        private const string SegToolBlockOutputY = "Y";
        private const string SegToolBlockOutputResult = "Result";

        /// <summary>
        /// Colours for the platform record: green for pins whose Status is OK, red for every other
        /// status.
        /// </summary>
        private const string RedColor = "#FFFF0000";
        private const string GreenColor = "#FF00FF00";

        /// <summary>
        /// Reads the Cognex image behind inputImage, runs the search chosen by SearchMode, and
        /// returns connector data with one record. Each timing log measures from timeA, which is
        /// reset only while info logging is on because nothing else reads it.
        /// </summary>
        public DALMELIO.Models.Base.Specific.Procedure.IMergedConnectorData Search(DALMELIO.Core.IImage inputImage, DALMELIO.Core.Geometry.VPRectAffine roi)
        {
            var start = DateTime.Now;
            var timeA = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                    string.Format("SearchExecutor(Cog) Search start. SearchPinMode = {0}",
                                  _setting.SearchMode));
            }
            // Stays empty, with no Data and no record, when the input does not wrap a Cognex
            // image. That empty object is what Search returns in that case.
            var mergedData = new MergedConnectorData();
            var iCogImg = inputImage as IICogImage;
            if (iCogImg != null)
            {
                ICogImage image = iCogImg.Control as ICogImage;
                if (image != null)
                {
                    // Stored before either path runs, so CreateVPResultRecord draws over the most
                    // recently searched image.
                    _searchImage = image;
                    if (_setting.SearchMode == SearchPinMode.DeepLearning)
                    {
                        // Maps coordinates from the PMAlign space into the "#" space of this
                        // image. The ROI arrives in PMAlign space and is converted before the
                        // detector sees it. If the space lookup fails, GetTransform returns
                        // identity and the ROI passes through unchanged.
                        var transform = GetTransform(inputImage, _setting.PMAlignSpaceName, "#");
                        var pmalignRoi = transform.Transform(roi);
                        pmalignRoi.SpaceName = "Pixel";
                        // The inverse maps detector centers back into PMAlign space, the space of
                        // the pin ROIs, so the distance and inside tests below compare like with
                        // like. Invert is applied to a clone so that transform itself is left as
                        // it was.
                        var transformPixelToPMAlign = transform.Clone();
                        transformPixelToPMAlign.Invert();
                        var vpImg = iCogImg.ToVPImage() as VPImage;
                        if (InstanceLogBase.IsInfoEnable)
                        {
                            RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                                string.Format("SearchExecutor(Cog) Search process. Image convert TotalMillisends = {0} ms",
                                    (DateTime.Now - timeA).TotalMilliseconds));
                            timeA = DateTime.Now;
                        }
                        // Runs the detector once over the whole ROI, with the score threshold
                        // narrowed to float. A false return skips all pin work and makes Search
                        // return null, and the previous record and graphics stay in place.
                        if (DetectionTool.RunTool(vpImg, pmalignRoi, (float)_setting.ScoreThreshold, out var info, out var ret))
                        {
                            if (InstanceLogBase.IsInfoEnable)
                            {
                                RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                                    string.Format("SearchExecutor(Cog) Search process. DetectTool.Run TotalMillisends = {0} ms",
                                        (DateTime.Now - timeA).TotalMilliseconds));
                                timeA = DateTime.Now;
                            }
                            // Only the center of each detected block is used; each center is
                            // mapped into PMAlign space as it is collected.
                            var resultPoints = new List<VPPoint>();
                            (ret as DetectionResult).TextBlocks.ForEach(x =>
                            {
                                resultPoints.Add(transformPixelToPMAlign.Transform(x.CenterX, x.CenterY));
                            });
                            var graphics = new CogGraphicCollection();
                            var allPins = new List<IPinData>();
                            // Greedy matching in row order: each pin takes the nearest remaining
                            // center, but only if that center lies inside the pin's ROI. A matched
                            // center is removed so no later pin can claim it. Example: a pin ROI
                            // centered at (100,50), 20x10, at 0 degrees, with centers (103,54) and
                            // (130,50), gives distances 5 and 30. (103,54) is inside, so the pin
                            // is OK there and only (130,50) remains.
                            foreach (var row in _setting.Rows)
                            {
                                foreach (var pin in row.Pins)
                                {
                                    var distances = new List<double>();
                                    resultPoints.ForEach(x =>
                                    {
                                        // Euclidean distance in PMAlign space from a center to the
                                        // pin's ROI center; for (103,54) against (100,50) it is
                                        // sqrt(3*3 + 4*4) = 5.
                                        distances.Add(Math.Sqrt((x.X - pin.ROI.CenterX) * (x.X - pin.ROI.CenterX) + (x.Y - pin.ROI.CenterY) * (x.Y - pin.ROI.CenterY)));
                                    });
                                    // The list is empty when the detector found nothing or earlier
                                    // pins used every center. The pin is then NG with NaN
                                    // coordinates.
                                    if (distances.Count > 0)
                                    {
                                        // IndexOf returns the first index holding the minimum, so
                                        // on a tie the earlier detection is taken.
                                        var minDis = distances.Min();
                                        if (IsPointInside(pin.ROI, new PointF((float)resultPoints[distances.IndexOf(minDis)].X, (float)resultPoints[distances.IndexOf(minDis)].Y)))
                                        {
                                            var pinData = new PinData();
                                            pinData.Index = pin.Index;
                                            pinData.X.RawValue = resultPoints[distances.IndexOf(minDis)].X;
                                            pinData.Y.RawValue = resultPoints[distances.IndexOf(minDis)].Y;
                                            pinData.IsAvailable = true;
                                            // Status is written on the setting's own pin object.
                                            // InnerCreateVPRecord later colours this pin by it.
                                            pin.Status = PinResult.OK;
                                            allPins.Add(pinData);
                                            // A cross marks the accepted center in PMAlign space.
                                            // These markers are the only result graphics that
                                            // InnerCreateVPRecord redraws.
                                            var pointMarker = new CogPointMarker
                                            {
                                                GraphicType = CogPointMarkerGraphicTypeConstants.Cross,
                                                X = resultPoints[distances.IndexOf(minDis)].X,
                                                Y = resultPoints[distances.IndexOf(minDis)].Y,
                                                SelectedSpaceName = _setting.PMAlignSpaceName,
                                                Interactive = true,
                                                GraphicDOFEnable = CogPointMarkerDOFConstants.None
                                            };
                                            graphics.Add(pointMarker);
                                            // The list of distances is rebuilt for every pin, so
                                            // removing the point here keeps later indexes
                                            // consistent.
                                            resultPoints.RemoveAt(distances.IndexOf(minDis));
                                        }
                                        else
                                        {
                                            // The nearest center lies outside this pin's ROI, so
                                            // the pin is NG. The center is not removed and stays
                                            // available to the pins that follow.
                                            var pinData = new PinData();
                                            pinData.Index = pin.Index;
                                            pinData.X.RawValue = double.NaN;
                                            pinData.Y.RawValue = double.NaN;
                                            pinData.IsAvailable = false;
                                            pin.Status = PinResult.NG;
                                            allPins.Add(pinData);
                                        }
                                    }
                                    else
                                    {
                                        var pinData = new PinData();
                                        pinData.Index = pin.Index;
                                        pinData.X.RawValue = double.NaN;
                                        pinData.Y.RawValue = double.NaN;
                                        pinData.IsAvailable = false;
                                        pin.Status = PinResult.NG;
                                        allPins.Add(pinData);
                                    }
                                }
                            }
                            if (InstanceLogBase.IsInfoEnable)
                            {
                                RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                                    string.Format("SearchExecutor(Cog) Search process. OrganizeData TotalMillisends = {0} ms",
                                        (DateTime.Now - timeA).TotalMilliseconds));
                                timeA = DateTime.Now;
                            }
                            _pinResults.Clear();
                            _pinResults = allPins.ToList();
                            // The ROI subrecord is drawn from all pins and then recoloured from
                            // these results, matched by name.
                            var record = InnerCreateRecord(image, graphics);
                            SetROIGraphicColor(ref record, allPins);
                            _resultRecord = record;
                            _resultGraphic = graphics;
                            // The record and pin names go into Records and the positions into
                            // Data, both in row order.
                            var recordAndName = new RecordAndPinNames
                            {
                                RecordName = _atom.DisplayName,
                                Record = new ICogRecordContainer(record),
                                PinNames = allPins.Select(x => x.Name).ToList()
                            };
                            var connectorData = new ConnectorData
                            {
                                Pins = allPins,
                            };
                            mergedData.Data = connectorData;
                            mergedData.Records.Add(recordAndName);
                            if (InstanceLogBase.IsInfoEnable)
                            {
                                RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                                    string.Format("SearchExecutor(Cog) Search process. CreateRecord TotalMillisends = {0} ms",
                                        (DateTime.Now - timeA).TotalMilliseconds));
                                timeA = DateTime.Now;
                            }
                        }
                        else
                        {
                            mergedData = null;
                        }
                    }
                    else
                    {
                        // Classic path: every pin runs its own method through Process in row
                        // order. Each run appends its tool graphics to the shared collection.
                        var pins = new List<IPinData>();
                        var graphics = new CogGraphicCollection();
                        foreach (var row in _setting.Rows)
                        {
                            foreach (var pin in row.Pins)
                            {
                                pins.Add(Process(pin, image, ref graphics));
                            }
                        }
                        if (InstanceLogBase.IsInfoEnable)
                        {
                            RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                                string.Format("SearchExecutor(Cog) Search process. ProcessPin TotalMillisends = {0} ms",
                                    (DateTime.Now - timeA).TotalMilliseconds));
                            timeA = DateTime.Now;
                        }
                        // Unlike the deep-learning path, this path always fills Data and Records
                        // once a Cognex image is present, even if every pin fails.
                        _pinResults.Clear();
                        _pinResults = pins.ToList();
                        {
                            var record = InnerCreateRecord(image, graphics);
                            SetROIGraphicColor(ref record, pins);
                            _resultRecord = record;
                            _resultGraphic = graphics;
                            {
                                var recordAndName = new RecordAndPinNames
                                {
                                    RecordName = _atom.DisplayName,
                                    Record = new ICogRecordContainer(record),
                                    PinNames = pins.Select(x => x.Name).ToList()
                                };
                                {
                                    var connectorData = new ConnectorData
                                    {
                                        Pins = pins,
                                    };
                                    mergedData.Data = connectorData;
                                    mergedData.Records.Add(recordAndName);
                                    if (InstanceLogBase.IsInfoEnable)
                                    {
                                        RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                                            string.Format("SearchExecutor(Cog) Search process. CreateRecord TotalMillisends = {0} ms",
                                                (DateTime.Now - timeA).TotalMilliseconds));
                                        timeA = DateTime.Now;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (InstanceLogBase.IsInfoEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                    string.Format("SearchExecutor(Cog) Search end. TotalMillisends = {0} ms", (DateTime.Now - start).TotalMilliseconds));
            }
            // The result is empty data when there was no Cognex image, null after a failed
            // detector run, and filled data otherwise.
            return mergedData;
        }

        /// <summary>
        /// Run a pins for display real-time, no ui changing.
        /// </summary>
        /// <param name="pins"></param>
        public void RunPins(IList<PinParameter> pins)
        {
            //获取当前相机图像
            var image = _setting.GetImageForProcess() as IICogImage;
            // Uses the setting's current process image rather than an input; a missing or
            // non-Cognex image makes this do nothing. Process still updates Status and
            // ErrorMessage on every pin passed in.
            if (image != null)
            {
                ICogImage cogImage = image.Control as ICogImage;
                if (cogImage != null)
                {
                    var results = new List<IPinData>();
                    var graphics = new CogGraphicCollection();
                    foreach (var pin in pins)
                    {
                        results.Add(Process(pin, cogImage, ref graphics));
                    }
                    {
                        // The ROI subrecord still draws every pin of every row, but only pins in
                        // this list are recoloured by name. The record goes straight to the shared
                        // display and is not kept in _resultRecord.
                        var record = InnerCreateRecord(cogImage, graphics);
                        SetROIGraphicColor(ref record, results);
                        // 实时显示，直接显示
                        RecordDisplayHost.InstanceUsedByAtomSetPin.SetRecord(record, _atom as IAtomCog);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the record of the last Search on the shared display host. Before any Search the
        /// value passed is null.
        /// </summary>
        public void OnAtomRan()
        {
            RecordDisplayHost.InstanceUsedByAtomSetPin.SetRecord(_resultRecord, _atom as IAtomCog);
        }

        /// <summary>
        /// Load.
        /// </summary>
        /// <param name="ele"></param>
        public void Deserialize(XElement ele)
        {
            // Rows are appended to whatever _setting.Rows already holds, each built from one child
            // of Rows with this executor passed in. Pattern preloading runs only when Rows exists,
            // while the model loads in deep-learning mode either way.
            var start = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                    "SearchExecutor(Cog) Deserialize start.");
            }
            var rowsXml = ele.Element(SegRows);
            if (rowsXml != null)
            {
                foreach (var xml in rowsXml.Elements())
                {
                    _setting.Rows.Add(new PinParameterRow(this, xml));
                }
                // preload
                PreLoadPatterns();
            }
            // The model is loaded here so the first Search does not pay for it; a load failure is
            // only reflected in LoadModel's return value, which is not checked.
            if (_setting.SearchMode == SearchPinMode.DeepLearning)
            {
                LoadModel();
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                    string.Format("SearchExecutor(Cog) Deserialize end. TotalMillisends = {0} ms", (DateTime.Now - start).TotalMilliseconds));
            }
        }

        /// <summary>
        /// Save.
        /// </summary>
        /// <returns></returns>
        public XElement Serialize()
        {
            var start = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                    "SearchExecutor(Cog) Serialize start.");
            }
            // Writes the mirror of Deserialize: a Setting element holding Rows with one child per
            // row, in the rows' current order. Deserialize must be given this Setting element,
            // because it looks up Rows as a direct child.
            var ele = new XElement(SegSetting);
            var rowsEle = new XElement(SegRows);
            ele.Add(rowsEle);
            foreach (var row in _setting.Rows)
            {
                rowsEle.Add(row.Serialize());
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                    string.Format("SearchExecutor(Cog) Serialize end. TotalMillisends = {0} ms",
                                  (DateTime.Now - start).TotalMilliseconds));
            }
            return ele;
        }

        /// <summary>
        /// Load cs model.
        /// </summary>
        /// <returns></returns>
        public bool LoadModel()
        {
            // Returns false without touching the detector when the model file is missing.
            // Otherwise it returns PreLoadModel's result and drops its error text, so callers see
            // only true or false. Reaching DetectionTool here creates the detector if none exists
            // yet.
            var result = true;
            var start = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                    string.Format("SearchExecutor(Cog) Load model start. SearchPinMode = {0}", _setting.SearchMode));
            }
            // The stored path is first resolved through the setting's referenced data, then made
            // absolute.
            var modelPath = _setting.GetAbsolutePath(_setting.GetReferencedData<string>(_setting.ModelFilePath));
            if (File.Exists(modelPath))
            {
                result = DetectionTool.PreLoadModel(modelPath, _setting.CPUThreadsCount, false, out var error);
            }
            else
            {
                result = false;
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteInfo(VPModule.algorithm, _atom.Name, _atom.DisplayName,
                    string.Format("SearchExecutor(Cog) Load model end. TotalMillisends = {0} ms", (DateTime.Now - start).TotalMilliseconds));
            }
            return result;
        }

        #region Pin Parameter
        /// <summary>
        /// create a default pin parameter. Do not set this values here. Because it will be updated after setting parameter form OK clicked.
        /// </summary>
        /// <param name="method"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        public object CreatePinParameter(SearchPinMethod method, string setting)
        {
            // An empty setting string yields a fresh default for the method. Blob gets the four
            // runtime measures from CreateBlobParameter and ToolBlock gets the Image, X, Y and
            // Result terminals. PMAlign and SearchMax get default run parameters, and any other
            // method gets null.
            if (string.IsNullOrEmpty(setting))
            {
                // create default
                switch (method)
                {
                    case SearchPinMethod.Blob:
                        return CreateBlobParameter();
                    case SearchPinMethod.PMAlign:
                        return new CogPMAlignRunParams();
                    case SearchPinMethod.ToolBlock:
                        return CreateToolBlock();
                    case SearchPinMethod.SearchMax:
                        return new CogSearchMaxRunParams();
                    default:
                        return null;
                }
            }
            else
            {
                // deserialize
                var obj = CogSerializerHelper.LoadObjectFromString(setting);
                // When the string form does not load, the setting is read as a JSON byte array and
                // loaded as a binary-formatted stream. SerializePinParameter writes only the
                // string form.
                if (obj == null)
                {
                    var data = JsonConvert.DeserializeObject<Byte[]>(setting);
                    using (MemoryStream stream = new MemoryStream(data))
                    {
                        obj = CogSerializer.LoadObjectFromStream(stream, typeof(BinaryFormatter));
                    }
                }
                return obj;
            }
        }

        /// <summary>
        /// edit pin parameter.
        /// </summary>
        /// <param name="method"></param>
        /// <param name="parameterVM"></param>
        public void EditPinParameter(SearchPinMethod method, object parameterVM)
        {
            // Sends the request to the editor for the method. The view model is cast with 'as', so
            // a view model of another type reaches the editor as null, and unknown methods do
            // nothing.
            switch (method)
            {
                case SearchPinMethod.Blob:
                    EditBlobParameter(parameterVM as PinRectViewModel);
                    break;
                case SearchPinMethod.PMAlign:
                    EditPMAlignParameter(parameterVM as PinRectViewModel);
                    break;
                case SearchPinMethod.ToolBlock:
                    EditToolBlockParameter(parameterVM as PinRectViewModel);
                    break;
                case SearchPinMethod.SearchMax:
                    EditSearchMaxParameter(parameterVM as PinRectViewModel);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// all use the same pin roi editor.
        /// </summary>
        /// <param name="parameterVM"></param>
        public void EditPinROI(object parameterVM)
        {
            // The window is given to the interop service only for the ShowWindow call. Afterwards
            // the service reference and the window's DataContext are cleared, so neither keeps
            // pointing at the window or the view model.
            EditPinROIWindow win = new EditPinROIWindow();
            win.DataContext = parameterVM;
            var service = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            service.ConnectorEditPinROIWindow = win;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ConnectorEditPinROIWindow);
            service.ConnectorEditPinROIWindow = null;
            win.DataContext = null;
        }

        public object GetPinParameter(SearchPinMethod methodMode)
        {
            return new object();
        }

        public string SerializePinParameter(SearchPinMethod methodMode, object parameter)
        {
            // Produces the string form that CreatePinParameter tries first when loading.
            return CogSerializerHelper.SaveObjectToString(parameter);
        }

        public void SetPinSearchParameter(SearchPinMethod methodMode, object parameter)
        {
        }

        public void ShowAdvanceSetting()
        {
        }

        #endregion

        #region cognex pattern

        /// <summary>
        /// A blank name returns a new empty pattern that is not cached, and a cached name returns
        /// the cached instance. Otherwise the first pattern file whose name without extension
        /// equals the name exactly, case included, is loaded and cached. A file that does not load
        /// as a CogPMAlignPattern returns null and is not cached; a missing folder or no match
        /// returns a new empty pattern.
        /// </summary>
        public CogPMAlignPattern GetPMAlignPattern(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return new CogPMAlignPattern();
            }
            else
            {
                if (_pmalignPatterns.ContainsKey(name))
                {
                    return _pmalignPatterns[name];
                }
                else if (Directory.Exists(PMAlignPatternFolder))
                {
                    var files = Directory.GetFiles(PMAlignPatternFolder, "*.evrinex");
                    // The comparison is ordinal string equality, so "Pin1" does not match a file
                    // named "pin1".
                    var filePath = files.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x) == name);
                    if (!string.IsNullOrWhiteSpace(filePath))
                    {
                        var pattern = CogSerializerHelper.LoadObjectFromFile(filePath) as CogPMAlignPattern;
                        if (pattern != null)
                        {
                            _pmalignPatterns.Add(name, pattern);
                        }
                        // This returns null, not an empty pattern, when the loaded object is not a
                        // CogPMAlignPattern.
                        return pattern;
                    }
                }
            }

            return new CogPMAlignPattern();
        }

        /// <summary>
        /// Same lookup order and caching rules as GetPMAlignPattern, against the SearchMax folder
        /// and cache.
        /// </summary>
        public Cognex.VisionPro.SearchMax.CogSearchMaxPattern GetSearchMaxPattern(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return new Cognex.VisionPro.SearchMax.CogSearchMaxPattern();
            }
            else
            {
                if (_searchMaxPatterns.ContainsKey(name))
                {
                    return _searchMaxPatterns[name];
                }
                else if (Directory.Exists(SearchMaxPatternFolder))
                {
                    var files = Directory.GetFiles(SearchMaxPatternFolder, "*.evrinex");
                    var filePath = files.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x) == name);
                    if (!string.IsNullOrWhiteSpace(filePath))
                    {
                        var obj = CogSerializerHelper.LoadObjectFromFile(filePath) as Cognex.VisionPro.SearchMax.CogSearchMaxPattern;
                        if (obj != null)
                        {
                            _searchMaxPatterns.Add(name, obj);
                        }
                        return obj;
                    }
                }
            }
            return new Cognex.VisionPro.SearchMax.CogSearchMaxPattern();
        }

        /// <summary>
        /// Creates the folder if needed and overwrites any file of the same name. The path is the
        /// folder, a backslash, the name and the pattern file extension.
        /// </summary>
        public void SavePMAlignPattern(string name, CogPMAlignPattern pattern)
        {
            if (!Directory.Exists(PMAlignPatternFolder))
            {
                Directory.CreateDirectory(PMAlignPatternFolder);
            }
            var path = PMAlignPatternFolder + @"\" + name + ".evrinex";
            CogSerializerHelper.SaveObjectToFile(pattern, path);
            // The cache receives the object read back from disk rather than the one passed in, and
            // the indexer replaces any earlier entry.
            _pmalignPatterns[name] = CogSerializerHelper.LoadObjectFromFile(path) as CogPMAlignPattern;
        }

        /// <summary>
        /// Same steps as SavePMAlignPattern, for SearchMax patterns and their cache.
        /// </summary>
        public void SaveSearchMaxPattern(string name, CogSearchMaxPattern pattern)
        {
            if (!Directory.Exists(SearchMaxPatternFolder))
            {
                Directory.CreateDirectory(SearchMaxPatternFolder);
            }
            var path = SearchMaxPatternFolder + @"\" + name + ".evrinex";
            CogSerializerHelper.SaveObjectToFile(pattern, path);
            _searchMaxPatterns[name] = (CogSerializerHelper.LoadObjectFromFile(path) as CogSearchMaxPattern);
        }

        /// <summary>
        /// Lists the pattern file names without extension, which are the names GetPMAlignPattern
        /// accepts. The list is empty when the folder is missing.
        /// </summary>
        public List<string> GetPMAlignPatternNames()
        {
            if (!Directory.Exists(PMAlignPatternFolder))
            {
                return new List<string>();
            }
            var files = Directory.GetFiles(PMAlignPatternFolder, "*.evrinex");
            return files.Select(x => Path.GetFileNameWithoutExtension(x)).ToList();
        }

        public List<string> GetSearchMaxPatternNames()
        {
            if (!Directory.Exists(SearchMaxPatternFolder))
            {
                return new List<string>();
            }
            var files = Directory.GetFiles(SearchMaxPatternFolder, "*.evrinex");
            return files.Select(x => Path.GetFileNameWithoutExtension(x)).ToList();
        }

        #endregion

        /// <summary>
        /// copy all parameters except for ROI.
        /// </summary>
        /// <param name="rowCollectionVM"></param>
        /// <param name="currentPinVM"></param>
        public void UpdateParameterToOtherPin(object rowCollectionVM, object currentPinVM)
        {
            // Both arguments are cast with 'as'. The window follows the same sequence as
            // EditPinROI: hand it to the service, show it, then clear the service reference and
            // the DataContext.
            var rowColVM = rowCollectionVM as PinRowCollectionViewModel;
            var currentPin = currentPinVM as PinRectViewModel;
            UpdateParameterToOtherPinsWindow win = new UpdateParameterToOtherPinsWindow();
            win.DataContext = new UpdateParameterToOtherPinsWindowViewModel(rowColVM, currentPin);
            var service = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            service.ConnectorUpdateParameterToOtherPinsWindow = win;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ConnectorUpdateParameterToOtherPinsWindow);
            service.ConnectorUpdateParameterToOtherPinsWindow = null;
            win.DataContext = null;
        }

        /// <summary>
        /// Recomputed on every access from the folder service's root, so a change of root takes
        /// effect at once.
        /// </summary>
        public string PMAlignPatternFolder
        {
            get
            {
                return ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + @"\" + SegPMAlignPatternFolder;
            }
        }

        public string SearchMaxPatternFolder
        {
            get
            {
                return ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + @"\" + SegSearchMaxPatternFolder;
            }
        }

        #region IDisposable
        /// <summary>
        /// Disposes the detector and ignores any exception from it, cleans the command, disposes
        /// the three shared tools, and drops every reference and cache. _setting and _atom become
        /// null, and most members dereference them, so the executor cannot be used afterwards.
        /// </summary>
        public void Dispose()
        {
            if (_detectionTool != null)
            {
                try
                {
                    _detectionTool.Dispose();
                }
                catch (Exception e)
                {
                }
            }

            if (ChangeCalculateTypeCommand != null)
            {
                (ChangeCalculateTypeCommand as ButtonCommand).Clean();
                ChangeCalculateTypeCommand = null;
            }
            _blobTool?.Dispose();
            _pmAlignTool?.Dispose();
            _searchMaxTool?.Dispose();
            _atom = null;
            _setting = null;
            _blobTool = null;
            _pmAlignTool = null;
            _searchMaxTool = null;
            _detectionTool = null;
            _pmalignPatterns.Clear();
            _searchMaxPatterns.Clear();
            _resultRecord = null;
            _resultGraphic?.Clear();
            _resultGraphic = null;
            _searchImage = null;
            _cogService = null;

        }
        #endregion

        #region Private Methods
        #region DL
        /// <summary>
        /// Creates the detector early only in deep-learning mode; other modes leave it alone, and
        /// an existing detector is kept.
        /// </summary>
        private void OnChangeCalculateTypeCommand(object obj)
        {
            if (_setting.SearchMode == SearchPinMode.DeepLearning)
            {
                if (_detectionTool == null)
                {
                    _detectionTool = new DeepLearning_DetectionTool_CPU(_atom);
                }
            }
        }
        /// <summary>
        /// Creates the detector for this atom on first access, so Search and LoadModel always get
        /// an instance.
        /// </summary>
        private DeepLearning_DetectionTool_CPU DetectionTool
        {
            get
            {
                if (this._detectionTool == null)
                {
                    this._detectionTool = new DeepLearning_DetectionTool_CPU(_atom);
                }
                return this._detectionTool;
            }
        }
        #endregion

        #region cognex

        /// <summary>
        /// Builds a top record holding the image with two subrecords. SetPinResultRecord holds the
        /// given tool graphics. SetPinROIRecord holds, for each pin, an ROI rectangle when
        /// NeedCreateROIGraphic is set and a name label when LabelGraphicMode asks for one. Any
        /// exception while building is swallowed and leaves a record with only the image;
        /// SetROIGraphicColor handles that case through its key check.
        /// </summary>
        private ICogRecord InnerCreateRecord(ICogImage image, CogGraphicCollection totalGraphics)
        {
            ICogRecord record = new CogRecord("SetPinRecord", typeof(ICogImage), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, null, "");
            record.Content = image;
            try
            {
                var roiGraphicCollection = new CogGraphicInteractiveCollection();
                foreach (var row in _setting.Rows)
                {
                    foreach (var pin in row.Pins)
                    {
                        if (_setting.NeedCreateROIGraphic)
                        {
                            var roiGraphic = CreateROIGraphic(pin);
                            roiGraphic.SelectedSpaceName = _setting.PMAlignSpaceName;
                            roiGraphicCollection.Add(roiGraphic);
                        }
                        if (_setting.LabelGraphicMode != PinLabelMode.None)
                        {
                            // HeadTail labels only the first and last pin of a row, so in a row of
                            // 5 pins that means IndexInRow 0 and 4. All labels every pin.
                            if (_setting.LabelGraphicMode == PinLabelMode.All
                                || (_setting.LabelGraphicMode == PinLabelMode.HeadTail && (pin.IndexInRow == 0 || pin.IndexInRow == row.Count - 1)))
                            {
                                var pinNameGraphic = CreateLabelGraphic(pin);
                                pinNameGraphic.SelectedSpaceName = _setting.PMAlignSpaceName;
                                roiGraphicCollection.Add(pinNameGraphic);
                            }
                        }
                    }
                }
                var resultRecord = new CogRecord("SetPinResultRecord", typeof(CogGraphicCollection), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, totalGraphics, "");
                var roiRecord = new CogRecord("SetPinROIRecord", typeof(CogGraphicInteractiveCollection), CogRecordUsageConstants.Input, true, roiGraphicCollection, "");
                record.SubRecords.Add(resultRecord);
                record.SubRecords.Add(roiRecord);
            }
            catch
            {
            }
            return record;
        }
        /// <summary>
        /// Always sets the image. Graphics are added only in deep-learning mode and only when the
        /// last Search left graphics, so classic-mode records carry the image alone.
        /// </summary>
        private VPRecord InnerCreateVPRecord(ICogImage image, CogGraphicCollection totalGraphics)
        {
            var record = new VPRecord();
            record.SetImage(CogService.ObjectToICogImage(image).ToVPImage());
            if (totalGraphics == null || _setting.SearchMode != SearchPinMode.DeepLearning)
            {
                return record;
            }
            // Same PMAlign-to-"#" mapping as in Search; if the lookup fails it falls back to
            // identity and positions are drawn unmapped.
            var transform = GetTransform(image, _setting.PMAlignSpaceName, "#");
            var graphics = new List<VPGeometry>();
            for (var i = 0; i < totalGraphics.Count; i++)
            {
                // Only point markers are taken from the collection; any other graphic in it is
                // skipped.
                if (totalGraphics[i] is CogPointMarker p)
                {
                    var pp = new VPPoint
                    {
                        X = p.X,
                        Y = p.Y,
                        SpaceName = p.SelectedSpaceName,
                    };
                    var g = transform.TransformGeometry(pp);
                    g.SpaceName = "Pixel";
                    graphics.Add(g);
                }
            }
            // An exception while adding ROIs and labels is swallowed, and the markers and shapes
            // added before it are kept.
            try
            {
                foreach (var row in _setting.Rows)
                {
                    foreach (var pin in row.Pins)
                    {
                        // Colour comes from the Status left by the last run: green only for OK.
                        var color = pin.Status == PinResult.OK ? GreenColor : RedColor;
                        if (_setting.NeedCreateROIGraphic)
                        {
                            var vro = new VPRectAffine
                            {
                                CenterX = pin.ROI.CenterX,
                                CenterY = pin.ROI.CenterY,
                                Width = pin.ROI.Width,
                                Height = pin.ROI.Height,
                                Rotation = pin.ROI.Rotation,
                                Skew = pin.ROI.Skew,
                                SpaceName = _setting.PMAlignSpaceName,
                                Color = color,
                            };
                            var g = transform.TransformGeometry(vro);
                            g.SpaceName = "Pixel";
                            graphics.Add(g);
                        }
                        if (_setting.LabelGraphicMode != PinLabelMode.None)
                        {
                            if (_setting.LabelGraphicMode == PinLabelMode.All
                                || (_setting.LabelGraphicMode == PinLabelMode.HeadTail && (pin.IndexInRow == 0 || pin.IndexInRow == row.Count - 1)))
                            {
                                double x = 0, y = 0;
                                // The label anchor is the ROI's unrotated top-left corner,
                                // (CenterX - Width/2, CenterY - Height/2), mapped into the "#"
                                // space. A center of (100,50) with size 20x10 gives (90,45) before
                                // mapping. The rotation is applied only to the label text.
                                transform.Transform(pin.ROI.CenterX - pin.ROI.Width / 2, pin.ROI.CenterY - pin.ROI.Height / 2, out x, out y);
                                var label = new VPLabel
                                {
                                    Text = pin.Name,
                                    X = x,
                                    Y = y,
                                    Rotation = pin.ROI.Rotation,
                                    SpaceName = "Pixel",
                                    Color = color,
                                };
                                graphics.Add(label);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // An empty list is not added, so the record then carries only the image.
            if (graphics.Count > 0)
            {
                record.AddResultGraphic(graphics);
            }
            return record;
        }

        /// <summary>
        /// Stored ROI angles are in degrees and Cognex takes radians, so a rotation of 90 becomes
        /// 90/180*pi = pi/2. TipText carries the pin name, which SetROIGraphicColor matches against
        /// results. With DOF None the rectangle can be selected but not dragged or resized.
        /// </summary>
        private CogRectangleAffine CreateROIGraphic(PinParameter pin)
        {
            return new CogRectangleAffine()
            {
                GraphicDOFEnable = CogRectangleAffineDOFConstants.None,
                Color = CogColorConstants.Cyan,
                SelectedColor = CogColorConstants.Blue,
                TipText = pin.Name,
                Interactive = true,
                SelectedLineWidthInScreenPixels = 5,
                CenterX = pin.ROI.CenterX,
                CenterY = pin.ROI.CenterY,
                SideXLength = pin.ROI.Width,
                SideYLength = pin.ROI.Height,
                Rotation = pin.ROI.Rotation / 180 * Math.PI,
                Skew = pin.ROI.Skew / 180 * Math.PI,
            };
        }
        /// <summary>
        /// Places a bold 12-point label, in the default font's family, at the middle of the ROI's
        /// top edge.
        /// </summary>
        private CogGraphicLabel CreateLabelGraphic(PinParameter pin)
        {
            var label = new CogGraphicLabel()
            {
                Text = pin.Name,
            };
            label.Font = new System.Drawing.Font(label.Font.FontFamily.Name, 12, FontStyle.Bold);
            label.GraphicDOFEnable = CogGraphicLabelDOFConstants.None;
            label.Color = CogColorConstants.Cyan;
            label.SelectedColor = CogColorConstants.Blue;
            label.TipText = pin.Name;
            label.Interactive = true;
            var transform = new CogTransform2DLinear
            {
                Rotation = pin.ROI.Rotation / 180 * Math.PI,
                Skew = pin.ROI.Skew / 180 * Math.PI
            };
            // The offset (0, -Height/2) is turned by the ROI's rotation and skew and added to the
            // center. With rotation 0 and height 10 the offset is (0,-5), so a center of (100,50)
            // puts the label at (100,45).
            transform.MapVector(0, -pin.ROI.Height / 2, out var x, out var y);
            label.X = pin.ROI.CenterX + x;
            label.Y = pin.ROI.CenterY + y;
            label.Rotation = pin.ROI.Rotation / 180 * Math.PI;
            return label;
        }

        /// <summary>
        /// Runs one pin's method on the image and returns its data, starting from NaN coordinates
        /// with IsAvailable true. A tool run that is accepted and has a result gives OK with the
        /// first result's position; accepted with none gives Unfind; not accepted gives NG with the
        /// tool's exception message. A ToolBlock whose Result output is false is NG, not Unfind.
        /// Any exception, from UpdateParameter or an output cast included, gives NG with that
        /// message.
        /// </summary>
        private PinData Process(PinParameter pin, ICogImage image, ref CogGraphicCollection totalGraphics)
        {
            pin.ErrorMessage = string.Empty;
            var pinData = new PinData();
            pinData.Index = pin.Index;
            pinData.X.RawValue = double.NaN;
            pinData.Y.RawValue = double.NaN;
            pinData.IsAvailable = true;
            try
            {
                UpdateParameter(pin, image);
                // The pin's method selects which shared tool is used; a method outside these four
                // leaves the defaults, so the pin returns NaN coordinates marked available.
                if (pin.Params.Method == SearchPinMethod.Blob)
                {
                    _blobTool.Run();
                    pinData.ProcessTime = _blobTool.RunStatus.TotalTime;
                    if (_blobTool.RunStatus.Result == CogToolResultConstants.Accept)
                    {
                        if (_blobTool.Results != null)
                        {
                            var results = _blobTool.Results.GetBlobs();
                            if (results.Count > 0)
                            {
                                // Centroid uses the blob's center of mass; any other choice uses
                                // the center of its bounding box on the principal axes.
                                if (pin.Params.BlobResult == BlobResult.Centroid)
                                {
                                    pinData.X.RawValue = results[0].CenterOfMassX;
                                    pinData.Y.RawValue = results[0].CenterOfMassY;
                                }
                                else
                                {
                                    pinData.X.RawValue = results[0].GetBoundingBox(CogBlobAxisConstants.Principal).CenterX;
                                    pinData.Y.RawValue = results[0].GetBoundingBox(CogBlobAxisConstants.Principal).CenterY;
                                }
                            }
                            if (results.Count == 0)
                            {
                                pin.Status = PinResult.Unfind;
                                pinData.IsAvailable = false;
                            }
                            else
                            {
                                pin.Status = PinResult.OK;
                                pinData.IsAvailable = true;
                            }
                        }
                        else
                        {
                            pin.Status = PinResult.Unfind;
                            pinData.IsAvailable = false;
                        }
                    }
                    else
                    {
                        pin.ErrorMessage = _blobTool.RunStatus.Exception.Message;
                        pinData.ErrorMessage = _blobTool.RunStatus.Exception.Message;
                        pin.Status = PinResult.NG;
                        pinData.IsAvailable = false;
                    }
                    // Graphics are merged after every run that did not throw, whatever its status,
                    // so failed pins still show their tool graphics.
                    MergeGraphic(_blobTool, ref totalGraphics);
                }
                else if (pin.Params.Method == SearchPinMethod.PMAlign)
                {
                    _pmAlignTool.Run();
                    pinData.ProcessTime = _pmAlignTool.RunStatus.TotalTime;
                    if (_pmAlignTool.RunStatus.Result == CogToolResultConstants.Accept)
                    {
                        if (_pmAlignTool.Results != null)
                        {
                            if (_pmAlignTool.Results.Count > 0)
                            {
                                // Only the first result's pose translation is used, and any
                                // further matches are ignored.
                                var t = _pmAlignTool.Results[0].GetPose();
                                pinData.X.RawValue = t.TranslationX;
                                pinData.Y.RawValue = t.TranslationY;
                                pin.Status = PinResult.OK;
                                pinData.IsAvailable = true;
                            }
                            else
                            {
                                pin.Status = PinResult.Unfind;
                                pinData.IsAvailable = false;
                            }
                        }
                        else
                        {
                            pin.Status = PinResult.Unfind;
                            pinData.IsAvailable = false;
                        }
                    }
                    else
                    {
                        pin.ErrorMessage = _pmAlignTool.RunStatus.Exception.Message;
                        pinData.ErrorMessage = _pmAlignTool.RunStatus.Exception.Message;
                        pin.Status = PinResult.NG;
                        pinData.IsAvailable = false;
                    }
                    MergeGraphic(_pmAlignTool, ref totalGraphics);
                }
                else if (pin.Params.Method == SearchPinMethod.SearchMax)
                {
                    _searchMaxTool.Run();
                    pinData.ProcessTime = _searchMaxTool.RunStatus.TotalTime;
                    if (_searchMaxTool.RunStatus.Result == CogToolResultConstants.Accept)
                    {
                        if (_searchMaxTool.Results != null)
                        {
                            if (_searchMaxTool.Results.Count > 0)
                            {
                                var t = _searchMaxTool.Results[0].GetPose();
                                pinData.X.RawValue = t.TranslationX;
                                pinData.Y.RawValue = t.TranslationY;
                                pin.Status = PinResult.OK;
                                pinData.IsAvailable = true;
                            }
                            else
                            {
                                pin.Status = PinResult.Unfind;
                                pinData.IsAvailable = false;
                            }
                        }
                        else
                        {
                            pin.Status = PinResult.Unfind;
                            pinData.IsAvailable = false;
                        }
                    }
                    else
                    {
                        pin.ErrorMessage = _searchMaxTool.RunStatus.Exception.Message;
                        pinData.ErrorMessage = _searchMaxTool.RunStatus.Exception.Message;
                        pin.Status = PinResult.NG;
                        pinData.IsAvailable = false;
                    }
                    MergeGraphic(_searchMaxTool, ref totalGraphics);
                }
                else if (pin.Params.Method == SearchPinMethod.ToolBlock)
                {
                    // The ToolBlock is the pin's own object, not a shared tool. UpdateParameter
                    // sets only its image input, so no search region applies.
                    CogToolBlock toolBlock = pin.Params.ToolBlock as CogToolBlock;
                    toolBlock.Run();
                    pinData.ProcessTime = toolBlock.RunStatus.TotalTime;
                    if (toolBlock.RunStatus.Result == CogToolResultConstants.Accept)
                    {
                        // The casts unbox, so Result must hold a bool and X and Y must hold
                        // doubles exactly. Any other type throws, and the catch below turns the
                        // pin NG.
                        if ((bool)toolBlock.Outputs[SegToolBlockOutputResult].Value)
                        {
                            pinData.X.RawValue = (double)toolBlock.Outputs["X"].Value;
                            pinData.Y.RawValue = (double)toolBlock.Outputs["Y"].Value;
                            pin.Status = PinResult.OK;
                            pinData.IsAvailable = true;
                        }
                        else
                        {
                            pin.Status = PinResult.NG;
                            pinData.IsAvailable = false;
                        }
                    }
                    else
                    {
                        pin.ErrorMessage = toolBlock.RunStatus.Exception.Message;
                        pinData.ErrorMessage = toolBlock.RunStatus.Exception.Message;
                        pin.Status = PinResult.NG;
                        pinData.IsAvailable = false;
                    }
                    MergeGraphic(toolBlock, ref totalGraphics);
                }
            }
            catch (Exception e)
            {
                pin.ErrorMessage = e.Message;
                pinData.ErrorMessage = e.Message;
                pin.Status = PinResult.NG;
                pinData.IsAvailable = false;
            }
            return pinData;
        }

        /// <summary>
        /// Sets the shared tool for the pin's method to this image, the pin's run parameters and
        /// its Region (not its ROI). PMAlign and SearchMax patterns come through the cached
        /// getters, so a pattern read from disk once is reused on later runs.
        /// </summary>
        private void UpdateParameter(PinParameter pin, ICogImage image)
        {
            var region = new CogRectangleAffine
            {
                CenterX = pin.Region.CenterX,
                CenterY = pin.Region.CenterY,
                SideXLength = pin.Region.Width,
                SideYLength = pin.Region.Height,
                Skew = pin.Region.Skew,
                Rotation = pin.Region.Rotation,
            };
            // Declaring the region in PMAlign space makes the tools read its coordinates in that
            // space, the same space the ROI graphics use.
            region.SelectedSpaceName = _setting.PMAlignSpaceName;
            if (pin.Params.Method == SearchPinMethod.Blob)
            {
                _blobTool.Region = region;
                _blobTool.LastRunRecordEnable = _blobTool.LastRunRecordEnable;
                _blobTool.RunParams = pin.Params.BlobParams as CogBlob;
                _blobTool.InputImage = image;
            }
            else if (pin.Params.Method == SearchPinMethod.PMAlign)
            {
                _pmAlignTool.SearchRegion = region;
                _pmAlignTool.RunParams = pin.Params.PMAlignParams as CogPMAlignRunParams;
                _pmAlignTool.Pattern = GetPMAlignPattern(pin.Params.PMAlignPatternName);
                _pmAlignTool.InputImage = image;
            }
            else if (pin.Params.Method == SearchPinMethod.SearchMax)
            {
                _searchMaxTool.SearchRegion = region;
                _searchMaxTool.RunParams = pin.Params.SearchMaxParams as CogSearchMaxRunParams;
                _searchMaxTool.Pattern = GetSearchMaxPattern(pin.Params.SearchMaxPatternName);
                _searchMaxTool.InputImage = image;
            }
            else if (pin.Params.Method == SearchPinMethod.ToolBlock)
            {
                (pin.Params.ToolBlock as CogToolBlock).Inputs[SegToolBlockInputImage].Value = image;
            }

        }

        /// <summary>
        /// Takes the tool's last-run record and, when it has subrecords, steps into the first one
        /// to drop a level. Every graphic found beneath is then appended to totalGraphics in
        /// depth-first order.
        /// </summary>
        private void MergeGraphic(CogToolBase tool, ref CogGraphicCollection totalGraphics)
        {
            var lastRecord = tool.CreateLastRunRecord();
            if (lastRecord.SubRecords.Count > 0)
            {
                lastRecord = lastRecord.SubRecords[0]; // 减少graphic层级
            }
            foreach (ICogGraphic g in GetGraphicsFromRecord(lastRecord))
            {
                totalGraphics.Add(g);
            }
        }

        /// <summary>
        /// Collects graphics recursively: first the record's own content, whether a single graphic
        /// or either kind of collection, then each subrecord's graphics in order. Null items are
        /// skipped, and content of any other type, such as an image, adds nothing.
        /// </summary>
        private CogGraphicCollection GetGraphicsFromRecord(ICogRecord record)
        {
            var graphics = new CogGraphicCollection();
            if (record.Content != null)
            {
                if (record.Content is ICogGraphic)
                {
                    var g = record.Content as ICogGraphic;
                    if (g != null)
                    {
                        graphics.Add(g);
                    }
                }
                else if (record.Content is CogGraphicCollection)
                {
                    foreach (var item in record.Content as CogGraphicCollection)
                    {
                        var g = item as ICogGraphic;
                        if (g != null)
                        {
                            graphics.Add(g);
                        }
                    }
                }
                else if (record.Content is CogGraphicInteractiveCollection)
                {
                    foreach (var item in record.Content as CogGraphicInteractiveCollection)
                    {
                        var g = item as ICogGraphic;
                        if (g != null)
                        {
                            graphics.Add(g);
                        }
                    }
                }
            }
            if (record.SubRecords != null)
            {
                foreach (ICogRecord subRecord in record.SubRecords)
                {
                    foreach (ICogGraphic g in GetGraphicsFromRecord(subRecord))
                    {
                        if (g != null)
                        {
                            graphics.Add(g);
                        }
                    }
                }
            }
            return graphics;
        }

        /// <summary>
        /// Recolours each graphic in the ROI subrecord whose TipText equals a result's Name: red
        /// when the pin is unavailable or either coordinate's Result is false, cyan otherwise.
        /// Labels carry the same TipText, so they change too. Graphics with no matching result keep
        /// their colour, and nothing happens without the ROI subrecord.
        /// </summary>
        private void SetROIGraphicColor(ref ICogRecord record, List<IPinData> pinResults)
        {
            if (record.SubRecords.ContainsKey("SetPinROIRecord"))
            {
                var roiInteractiveRects = record.SubRecords["SetPinROIRecord"].Content as CogGraphicInteractiveCollection;
                foreach (ICogGraphicInteractive graphic in roiInteractiveRects)
                {
                    var result = pinResults.FirstOrDefault(x => x.Name == graphic.TipText);
                    if (result != null)
                    {
                        if (!result.IsAvailable || !result.X.Result || !result.Y.Result)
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
        /// Loads every pattern that a PMAlign or SearchMax pin names into its cache, so the first
        /// Search reads no pattern files. Blob and ToolBlock pins need no pattern.
        /// </summary>
        private void PreLoadPatterns()
        {
            foreach (var row in _setting.Rows)
            {
                foreach (var pin in row.Pins)
                {
                    if (pin.Params.Method == SearchPinMethod.PMAlign)
                    {
                        _pmalignPatterns[pin.Params.PMAlignPatternName] = GetPMAlignPattern(pin.Params.PMAlignPatternName);
                    }
                    else if (pin.Params.Method == SearchPinMethod.SearchMax)
                    {
                        _searchMaxPatterns[pin.Params.SearchMaxPatternName] = GetSearchMaxPattern(pin.Params.SearchMaxPatternName);
                    }
                }
            }
        }

        /// <summary>
        /// Default blob settings that ask for pixel count, centroid X and Y, and area at run time.
        /// </summary>
        private CogBlob CreateBlobParameter()
        {
            var runParams = new CogBlob();
            var measure = new CogBlobMeasure();
            measure.Measure = CogBlobMeasureConstants.NumPixels;
            runParams.RunTimeMeasures.Add(measure);
            var measure2 = new CogBlobMeasure();
            measure2.Measure = CogBlobMeasureConstants.CenterOfMassX;
            runParams.RunTimeMeasures.Add(measure2);
            var measure3 = new CogBlobMeasure();
            measure3.Measure = CogBlobMeasureConstants.CenterOfMassY;
            runParams.RunTimeMeasures.Add(measure3);
            var measure4 = new CogBlobMeasure();
            measure4.Measure = CogBlobMeasureConstants.Area;
            runParams.RunTimeMeasures.Add(measure4);
            return runParams;
        }

        /// <summary>
        /// A fresh ToolBlock with the Image input and the X, Y and Result outputs that
        /// UpdateParameter and Process rely on; the tools inside are left to the user.
        /// </summary>
        private CogToolBlock CreateToolBlock()
        {
            var toolBlock = new CogToolBlock();
            toolBlock.Inputs.Add(new CogToolBlockTerminal(SegToolBlockInputImage, typeof(Cognex.VisionPro.ICogImage)));
            toolBlock.Outputs.Add(new CogToolBlockTerminal(SegToolBlockOutputX, typeof(double)));
            toolBlock.Outputs.Add(new CogToolBlockTerminal(SegToolBlockOutputY, typeof(double)));
            toolBlock.Outputs.Add(new CogToolBlockTerminal(SegToolBlockOutputResult, typeof(bool)));
            return toolBlock;
        }

        /// <summary>
        /// Loads a temporary blob tool with the pin's run parameters, its ROI as a fully editable
        /// region in PMAlign space, and the current process image, then gives it to the shared blob
        /// editor and shows the window. Once ShowWindow returns, the run parameters and region are
        /// read back from the editor's subject and the region change is applied to the whole row.
        /// </summary>
        private void EditBlobParameter(PinRectViewModel pinVM)
        {
            var win = new BlobConfigForm();
            win.Text = pinVM.Name + " - Blob";
            var blobTool = new CogBlobTool();
            blobTool.RunParams = pinVM.Params.BlobParams as CogBlob;
            var roi = new CogRectangleAffine
            {
                Interactive = true,
                GraphicDOFEnable = CogRectangleAffineDOFConstants.All,
                CenterX = pinVM.CenterX,
                CenterY = pinVM.CenterY,
                SideXLength = pinVM.Width,
                SideYLength = pinVM.Height,
                Rotation = pinVM.Rotation / 180 * Math.PI,
                Skew = pinVM.Skew / 180 * Math.PI,
                SelectedSpaceName = _setting.PMAlignSpaceName
            };
            blobTool.Region = roi;
            blobTool.InputImage = (_setting.GetImageForProcess() as IICogImage)?.Control as ICogImage;
            BlobEditor.InstanceUsedByAtomSetPin._editor.Subject = blobTool;
            var service = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            service.ConnectorBlobConfigWindow = win;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ConnectorBlobConfigWindow);
            service.ConnectorBlobConfigWindow = null;
            pinVM.Params.BlobParams = BlobEditor.InstanceUsedByAtomSetPin._editor.Subject.RunParams;
            roi = BlobEditor.InstanceUsedByAtomSetPin._editor.Subject.Region as CogRectangleAffine;
            // The deltas are in the stored units: centers in PMAlign coordinates and angles
            // converted back to degrees. A pin at 10 degrees whose region was turned to 25 in the
            // editor gives dRotation 15.
            double dx = roi.CenterX - pinVM.CenterX;
            double dy = roi.CenterY - pinVM.CenterY;
            double dRotation = roi.Rotation * 180 / Math.PI - pinVM.Rotation;
            double dSkew = roi.Skew * 180 / Math.PI - pinVM.Skew;
            double dWidth = roi.SideXLength - pinVM.Width;
            double dHeight = roi.SideYLength - pinVM.Height;
            // The rotate step uses dRotation + beforeSetRotation - pinVM.Rotation, which equals
            // the editor angle minus the pin's rotation after translate and resize. With 25 in the
            // editor and 10 before, that is 15 unless those steps changed the pin's rotation.
            // Translate starts from the edited pin, while resize, rotate and skew apply to every
            // pin in the row.
            double beforeSetRotation = pinVM.Rotation;
            // translate
            pinVM.RowVM.Translate(pinVM, dx, dy);
            // resize
            pinVM.RowVM.ResizeAll(dWidth, dHeight);
            // rotate
            pinVM.RowVM.RotateAll(dRotation + beforeSetRotation - pinVM.Rotation);
            // skew
            pinVM.RowVM.SkewAll(dSkew);
            // Clearing the shared editor's subject and the temporary tool's run parameters
            // detaches both once the values have been copied back.
            BlobEditor.InstanceUsedByAtomSetPin._editor.Subject = null;
            blobTool.RunParams = null;
        }
        /// <summary>
        /// Edits the pin's own ToolBlock in place with its Image input set to the current process
        /// image. The editor's subject is written back afterwards, and since no region is involved
        /// the row does not move.
        /// </summary>
        private void EditToolBlockParameter(PinRectViewModel pinVM)
        {
            var win = new ToolBlockConfigWindow();
            win.Title = pinVM.Name + " - ToolBlock";
            var toolBlock = pinVM.Params.ToolBlock as CogToolBlock;
            toolBlock.Inputs[SegToolBlockInputImage].Value = (_setting.GetImageForProcess() as IICogImage)?.Control as ICogImage;

            ToolBlockEditorContainer.InstanceUsedByAtomSetPin.EditorControl.Subject = toolBlock;
            var service = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            service.ConnectorToolBlockConfigWindow = win;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ConnectorToolBlockConfigWindow);
            service.ConnectorToolBlockConfigWindow = null;
            win.DataContext = null;
            pinVM.Params.ToolBlock = ToolBlockEditorContainer.InstanceUsedByAtomSetPin.EditorControl.Subject;
            ToolBlockEditorContainer.InstanceUsedByAtomSetPin.EditorControl.Subject = null;
        }

        /// <summary>
        /// Same flow as EditBlobParameter with a temporary PMAlign tool, the pin's cached pattern,
        /// and a config view model bound to the window. The run parameters and search region are
        /// read back, and the region change is applied to the row in the same way.
        /// </summary>
        private void EditPMAlignParameter(PinRectViewModel pinVM)
        {
            var win = new PMAlignConfigWindow();
            win.Title = pinVM.Name + " - PMAlign";
            win.DataContext = new PMAlignConfigViewModel(this, pinVM);
            var pmalignTool = new CogPMAlignTool();
            pmalignTool.RunParams = pinVM.Params.PMAlignParams as CogPMAlignRunParams;
            pmalignTool.Pattern = GetPMAlignPattern(pinVM.Params.PMAlignPatternName);
            var roi = new CogRectangleAffine
            {
                Interactive = true,
                GraphicDOFEnable = CogRectangleAffineDOFConstants.All,
                CenterX = pinVM.CenterX,
                CenterY = pinVM.CenterY,
                SideXLength = pinVM.Width,
                SideYLength = pinVM.Height,
                Rotation = pinVM.Rotation / 180 * Math.PI,
                Skew = pinVM.Skew / 180 * Math.PI,
                SelectedSpaceName = _setting.PMAlignSpaceName
            };
            pmalignTool.SearchRegion = roi;
            pmalignTool.InputImage = (_setting.GetImageForProcess() as IICogImage)?.Control as ICogImage;

            PMAlignEditor.InstanceUsedByAtomSetPin.EditorControl.Subject = pmalignTool;
            var service = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            service.ConnectorPMAlignConfigWindow = win;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ConnectorPMAlignConfigWindow);
            service.ConnectorPMAlignConfigWindow = null;
            win.DataContext = null;
            pinVM.Params.PMAlignParams = PMAlignEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.RunParams;
            roi = PMAlignEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.SearchRegion as CogRectangleAffine;
            double dx = roi.CenterX - pinVM.CenterX;
            double dy = roi.CenterY - pinVM.CenterY;
            double dRotation = roi.Rotation * 180 / Math.PI - pinVM.Rotation;
            double dSkew = roi.Skew * 180 / Math.PI - pinVM.Skew;
            double dWidth = roi.SideXLength - pinVM.Width;
            double dHeight = roi.SideYLength - pinVM.Height;
            double beforeSetRotation = pinVM.Rotation;
            // translate
            pinVM.RowVM.Translate(pinVM, dx, dy);
            // resize
            pinVM.RowVM.ResizeAll(dWidth, dHeight);
            // rotate
            pinVM.RowVM.RotateAll(dRotation + beforeSetRotation - pinVM.Rotation);
            // skew
            pinVM.RowVM.SkewAll(dSkew);
            PMAlignEditor.InstanceUsedByAtomSetPin.EditorControl.Subject = null;
            pmalignTool.RunParams = null;
            pmalignTool.Pattern = null;
        }
        /// <summary>
        /// Same flow as EditPMAlignParameter, for a SearchMax tool, its cached pattern and the
        /// SearchMax editor.
        /// </summary>
        private void EditSearchMaxParameter(PinRectViewModel pinVM)
        {
            var win = new SearchMaxConfigWindow();
            win.Title = pinVM.Name + " - SearchMax";
            win.DataContext = new SearchMaxConfigViewModel(this, pinVM);
            var searchMaxTool = new CogSearchMaxTool();
            searchMaxTool.RunParams = pinVM.Params.SearchMaxParams as CogSearchMaxRunParams;
            searchMaxTool.Pattern = GetSearchMaxPattern(pinVM.Params.SearchMaxPatternName);
            var roi = new CogRectangleAffine
            {
                Interactive = true,
                GraphicDOFEnable = CogRectangleAffineDOFConstants.All,
                CenterX = pinVM.CenterX,
                CenterY = pinVM.CenterY,
                SideXLength = pinVM.Width,
                SideYLength = pinVM.Height,
                Rotation = pinVM.Rotation / 180 * Math.PI,
                Skew = pinVM.Skew / 180 * Math.PI,
                SelectedSpaceName = _setting.PMAlignSpaceName
            };
            searchMaxTool.SearchRegion = roi;
            searchMaxTool.InputImage = (_setting.GetImageForProcess() as IICogImage)?.Control as ICogImage;

            SearchMaxEditor.InstanceUsedByAtomSetPin.EditorControl.Subject = searchMaxTool;
            var service = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            service.ConnectorSearchMaxConfigWindow = win;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ConnectorSearchMaxConfigWindow);
            service.ConnectorSearchMaxConfigWindow = null;
            win.DataContext = null;
            pinVM.Params.SearchMaxParams = SearchMaxEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.RunParams;
            roi = SearchMaxEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.SearchRegion as CogRectangleAffine;
            double dx = roi.CenterX - pinVM.CenterX;
            double dy = roi.CenterY - pinVM.CenterY;
            double dRotation = roi.Rotation * 180 / Math.PI - pinVM.Rotation;
            double dSkew = roi.Skew * 180 / Math.PI - pinVM.Skew;
            double dWidth = roi.SideXLength - pinVM.Width;
            double dHeight = roi.SideYLength - pinVM.Height;
            double beforeSetRotation = pinVM.Rotation;
            // translate
            pinVM.RowVM.Translate(pinVM, dx, dy);
            // resize
            pinVM.RowVM.ResizeAll(dWidth, dHeight);
            // rotate
            pinVM.RowVM.RotateAll(dRotation + beforeSetRotation - pinVM.Rotation);
            // skew
            pinVM.RowVM.SkewAll(dSkew);
            SearchMaxEditor.InstanceUsedByAtomSetPin.EditorControl.Subject = null;
            searchMaxTool.RunParams = null;
            searchMaxTool.Pattern = null;
        }

        /// <summary>
        /// Corners of the rotated rectangle, with rotation in degrees and skew ignored: half width
        /// along (cos, sin) and half height along (-sin, cos). At rotation 0 the order is top-left,
        /// top-right, bottom-right, bottom-left. Example: center (100,50), 20x10 gives (90,45),
        /// (110,45), (110,55), (90,55).
        /// </summary>
        private PointF[] GetCorners(PinRect rect)
        {
            var points = new PointF[4];
            float width = (float)rect.Width / 2;
            float height = (float)rect.Height / 2;

            float cosTheta = (float)Math.Cos(Math.PI / 180 * rect.Rotation);
            float sinTheta = (float)Math.Sin(Math.PI / 180 * rect.Rotation);

            points[0] = new PointF((float)rect.CenterX - width * cosTheta + height * sinTheta, (float)rect.CenterY - width * sinTheta - height * cosTheta);
            points[1] = new PointF((float)rect.CenterX + width * cosTheta + height * sinTheta, (float)rect.CenterY + width * sinTheta - height * cosTheta);
            points[2] = new PointF((float)rect.CenterX + width * cosTheta - height * sinTheta, (float)rect.CenterY + width * sinTheta + height * cosTheta);
            points[3] = new PointF((float)rect.CenterX - width * cosTheta - height * sinTheta, (float)rect.CenterY - width * sinTheta + height * cosTheta);

            return points;
        }
        /// <summary>
        /// Ray casting: counts the edges that a ray running right from p crosses, and an odd count
        /// means inside. The Y test passes only when an edge's ends lie on different sides of p.Y,
        /// so the division never gets p2.Y - p1.Y equal to zero. With the corners above, p =
        /// (100,50) crosses only the right edge at x 110, count 1, inside; p = (120,50) crosses
        /// none, count 0, outside.
        /// </summary>
        private bool IsPointInside(PinRect rect, PointF p)
        {
            var corners = GetCorners(rect);
            int intersections = 0;

            for (int i = 0; i < 4; i++)
            {
                PointF p1 = corners[i];
                PointF p2 = corners[(i + 1) % 4]; // 使用取模运算，确保当 i 达到 3 时，p2 会回到数组的第一个点

                if ((p1.Y > p.Y) != (p2.Y > p.Y) && // 检查点的 Y 坐标是否在两个端点之间
                    (p.X < (p2.X - p1.X) * (p.Y - p1.Y) / (p2.Y - p1.Y) + p1.X)) // 计算交叉点并检查它是否在点的右侧
                {
                    intersections++;
                }
            }

            return (intersections % 2) == 1; // 如果交叉点的数目是奇数，则点在矩形内
        }
        #endregion
        /// <summary>
        /// Resolved from the service manager on first use and kept for later calls.
        /// </summary>
        internal ICogService CogService
        {
            get
            {
                if (_cogService == null)
                {
                    _cogService = ServiceManager.Instance.GetService<ICogService>();
                }
                return _cogService;
            }
        }
        /// <summary>
        /// Returns identity for images that do not wrap a Cognex image.
        /// </summary>
        private VPTransform GetTransform(DALMELIO.Core.IImage image, string from, string to)
        {
            if (image is IICogImage iCogImage)
            {
                var cogImage = iCogImage.Control as ICogImage;
                if (cogImage != null)
                {
                    return GetTransform(cogImage, from, to);
                }
            }
            return VPTransform.Identity;
        }
        /// <summary>
        /// Asks the image for the linear transform that maps 'from' space into 'to' space and
        /// converts it. A null image, or any exception such as an unknown space name, yields
        /// identity, so callers then use coordinates unmapped.
        /// </summary>
        private VPTransform GetTransform(ICogImage cogImage, string from, string to)
        {
            VPTransform transform;
            if (cogImage != null)
            {
                try
                {
                    transform = DALMELIO.CognexExt.CogService.CogTransform2DLinearToVPTransform(cogImage.GetTransform(to, from) as CogTransform2DLinear);

                }
                catch
                {
                    transform = VPTransform.Identity;
                }

            }
            else
            {
                return VPTransform.Identity;
            }
            return transform;
        }

        #endregion
    }
}
