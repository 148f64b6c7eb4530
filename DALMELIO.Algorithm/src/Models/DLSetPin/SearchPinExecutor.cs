/*
 * Finds connector pins in an image with a CPU deep-learning detector and gives each configured pin
 * the nearest detected center that lies inside that pin's rotated ROI. Search maps the search ROI
 * from the PMAlign space into pixel space and runs the detector there. It maps each detected block
 * center back into PMAlign space, then walks the setting's rows and pins in order, greedily
 * claiming points. A claimed point leaves the pool, so one detection serves at most one pin, and
 * each pin's Status on the shared setting becomes OK or NG. InnerCreateRecord and CogService draw
 * the pin list, and the latest records are cached for GetResultRecord and CreateVPResultRecord.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using DALMELIO.Algorithm.Models.DeepLearning;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Algorithm.Models.DLSetPin
{
    public class SearchPinExecutor : ISearchPinExecutor, IDisposable
    {
        private AtomDLSetPin _atom;
        private AtomDLSetPinSetting _setting;
        private DeepLearning_DetectionTool_CPU _detectionTool;

        /// <summary>
        /// ARGB color strings; InnerCreateRecord uses Red for an unavailable or failed pin and
        /// Green for a fully valid one.
        /// </summary>
        private const string Red = "#ffff0000";
        private const string Green = "#ff00ff00";
        private const string SegSetting = "Setting";
        private const string PixelSpaceName = "Pixel";
        /// <summary>
        /// Degrees-to-radians factor (π/180); GetCorners multiplies the ROI rotation by it, so 90
        /// becomes about 1.5708.
        /// </summary>
        private const double AngleToRadians = 0.017453292519943295;

        /// <summary>
        /// These are replaced only after a successful detection; an early return or a failed
        /// RunTool leaves the previous run's records in place.
        /// </summary>
        private IVPRecord _resultRecord = null;
        private IICogRecord _resultCogRecord = null;
        private ICogService _cogService = null;

        public ICommand ChangeCalculateTypeCommand { get; private set; }

        public Type RecordType => typeof(IVPRecord);

        /// <summary>
        /// The atom and its setting are cast with as, so this expects an AtomDLSetPin and its
        /// setting type. The detection tool is created here, but its model is loaded only by
        /// LoadModel.
        /// </summary>
        public SearchPinExecutor(IAtom atom)
        {
            _atom = atom as AtomDLSetPin;
            _setting = atom.Setting as AtomDLSetPinSetting;
            _detectionTool = new DeepLearning_DetectionTool_CPU(atom);

            ChangeCalculateTypeCommand = new ButtonCommand("ChangeCalculateType", OnChangeCalculateTypeCommand)
            {
                Description = "ChangeCalculateTypeCommand"
            };
        }

        /// <summary>
        /// Has three outcomes. When the mode is Normal or the image is not a VPImage, it returns an
        /// empty MergedConnectorData. When the detection tool reports failure, it returns null.
        /// Otherwise the result carries one PinData per configured pin plus one record entry. The
        /// roi argument is expected in the PMAlign space named by the setting.
        /// </summary>
        public IMergedConnectorData Search(IImage inputImage, VPRectAffine roi)
        {
            // substart marks the start of each phase; it is reset only inside the logging blocks,
            // which are also its only readers.
            DateTime totalstart = DateTime.Now;
            DateTime substart = DateTime.Now;

            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(
                    VPModule.ZALNOVIO,
                     _atom.Name,
                     _atom.DisplayName,
                    string.Format("SearchExecutor(VP) Search start. SearchPinMode = {0}", _setting.SearchMode));
            }


            MergedConnectorData result = new MergedConnectorData();

            // Normal mode is not handled here, so the result carries no Data and no Records.
            if (_setting.SearchMode == SearchPinMode.Normal)
            {
                return result;
            }

            // Any other image type skips the search and falls through to return the empty result,
            // not null.
            VPImage vpImage = inputImage as VPImage;
            if (vpImage != null)
            {
                List<VPPoint> pointResults = null;

                // A null PMAlignSpaceName is passed as an empty space name. The clone is inverted
                // so the forward transform stays usable for the ROI while the inverse maps
                // detections back into PMAlign coordinates.
                VPTransform pmAlignToPixeltransform = vpImage.GetTransform(_setting.PMAlignSpaceName ?? "", PixelSpaceName);
                VPTransform pixelToPMAligntransform = pmAlignToPixeltransform.Clone();
                pixelToPMAligntransform.Invert();

                // The detector works in pixel space, so the ROI is transformed and relabeled as
                // Pixel before RunTool.
                VPRectAffine imageArea = pmAlignToPixeltransform.Transform(roi);
                imageArea.SpaceName = PixelSpaceName;

                if (InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(
                        VPModule.ZALNOVIO,
                        _atom.Name,
                        _atom.DisplayName,
                        $"SearchExecutor(VP) Search process. ImagePrepare TotalMillisends = {(DateTime.Now - substart).TotalMilliseconds} ms");
                    substart = DateTime.Now;
                }

                string errorMsg ="";
                DLResult res;

                // The score threshold is narrowed to float for the tool; errorMsg is not read
                // afterwards. A false return makes Search return null.
                if (_detectionTool.RunTool(vpImage, imageArea,(float)_setting.ScoreThreshold, out errorMsg, out res))
                {
                    if (InstanceLogBase.IsInfoEnable)
                    {
                        RunningLog.WriteInfo(
                        VPModule.ZALNOVIO,
                        _atom.Name,
                        _atom.DisplayName,
                        $"SearchExecutor(VP) Search process. DetectTool.Run TotalMillisends = {(DateTime.Now - substart).TotalMilliseconds} ms");
                        substart = DateTime.Now;
                    }

                    // 搜索结果
                    pointResults = new List<VPPoint>();
                    (res as DetectionResult).TextBlocks.ForEach(x =>
                        pointResults.Add(
                                pixelToPMAligntransform.Transform(x.CenterX, x.CenterY)
                            ));

                    // Receives exactly one entry per pin, in row then pin order, whether or not
                    // the pin was found.
                    var pinData = new List<IPinData>();

                    // 根据ROI 重新赋值对应点位的X, Y
                    foreach (var row in _setting.Rows)
                    {
                        // Matching is greedy in this order, so an earlier pin claims its nearest
                        // point first. Example: pins A then B, and one detection 2 px from A and 1
                        // px from B, inside both ROIs; A takes it and B becomes NG.
                        foreach (var pin in row.Pins)
                        {
                            var distances = new List<double>();

                            if (pointResults.Count > 0)
                            {
                                //选择与中心的距离最小的点
                                pointResults.ForEach(x =>
                                {
                                    // Euclidean distance in PMAlign units from each remaining
                                    // point to the pin ROI center; the list is rebuilt for each
                                    // pin and its indexes line up with pointResults.
                                    distances.Add(
                                        Math.Sqrt((x.X - pin.ROI.CenterX) * (x.X - pin.ROI.CenterX) +
                                                   (x.Y - pin.ROI.CenterY) * (x.Y - pin.ROI.CenterY))
                                        );
                                });

                                // IndexOf returns the first index holding this minimum, so on a
                                // tie the earlier detection wins; for distances [5, 2, 2] index 1
                                // is chosen.
                                var min = distances.Min();

                                // 非矩形计算目标点是否在ROI内
                                if (IsPointInside(pin.ROI, new PointF((float)(pointResults[distances.IndexOf(min)].X), (float)(pointResults[distances.IndexOf(min)].Y))))
                                {
                                    // Only the single nearest point is tested against the ROI; if
                                    // it lies outside, the pin is NG even when a farther point
                                    // falls inside.
                                    PinData pd = new PinData();
                                    pd.Index = pin.Index;
                                    pd.X.RawValue = pointResults[distances.IndexOf(min)].X;
                                    pd.Y.RawValue = pointResults[distances.IndexOf(min)].Y;
                                    pd.IsAvailable = true;
                                    pinData.Add(pd);

                                    // Status is written onto the setting's PinParameter, so it
                                    // stays until the next search overwrites it.
                                    pin.Status = PinResult.OK;

                                    pointResults.RemoveAt(distances.IndexOf(min));
                                }
                                else
                                {
                                    // The nearest point lies outside the rotated ROI; it stays in
                                    // the pool for later pins and this pin gets NaN coordinates.
                                    PinData pd = new PinData();
                                    pd.Index = pin.Index;
                                    pd.X.RawValue = double.NaN;
                                    pd.Y.RawValue = double.NaN;
                                    pd.IsAvailable = false;

                                    pin.Status = PinResult.NG;

                                    pinData.Add(pd);
                                }
                            }
                            else
                            {
                                // No detections remain, either because none were found or because
                                // earlier pins claimed them all.
                                PinData pd = new PinData();
                                pd.Index = pin.Index;
                                pd.X.RawValue = double.NaN;
                                pd.Y.RawValue = double.NaN;
                                pd.IsAvailable = false;

                                pin.Status = PinResult.NG;

                                pinData.Add(pd);
                            }
                        }
                        
                    }

                    if (InstanceLogBase.IsInfoEnable)
                    {
                        RunningLog.WriteInfo(
                            VPModule.ZALNOVIO,
                            _atom.Name,
                            _atom.DisplayName,
                            $"SearchExecutor(VP) Search process. OrganizeData TotalMillisends = {(DateTime.Now - substart).TotalMilliseconds} ms");
                        substart = DateTime.Now;
                    }

                    // 创建记录
                    List<VPGeometry> centerPointGraphics;
                    List<VPGeometry> roiResultGraphics;
                    // Returns the PMAlign-space record and, through the out lists, pixel-space
                    // center points and ROI graphics for the Cog record.
                    IVPRecord record = InnerCreateRecord(vpImage, pinData, out centerPointGraphics, out roiResultGraphics);

                    _resultRecord = record;
                    // The Cog record gets the same image with two named graphic groups: pin
                    // centers, and colored ROIs with labels.
                    _resultCogRecord = CogService.CreateCogRecord("SetPinROIRecord", vpImage, "SetPinResultRecord", centerPointGraphics, "SetPinROIRecord", roiResultGraphics);
                    RecordAndPinNames recpin = new RecordAndPinNames()
                    {
                        RecordName = _atom.DisplayName,
                        Record = _resultCogRecord,
                        PinNames = pinData.Select(x => x.Name).ToList()
                    };

                    var connectorData = new ConnectorData
                    {
                        Pins = pinData
                    };

                    result.Data = connectorData;
                    result.Records.Add(recpin);

                    if (InstanceLogBase.IsInfoEnable)
                    {                       
                        RunningLog.WriteInfo(
                            VPModule.ZALNOVIO,
                            _atom.Name,
                            _atom.DisplayName,
                            $"SearchExecutor(VP) Search process. CreateRecord TotalMillisends = {(DateTime.Now - substart).TotalMilliseconds} ms");
                        substart = DateTime.Now;
                    }
                }
                else
                {
                    // null tells the caller that detection failed, unlike the empty result of the
                    // skip paths.
                    result = null;                   
                }
            }

            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(
                    VPModule.ZALNOVIO,
                    _atom.Name,
                    _atom.DisplayName,
                    $"SearchExecutor(VP) Search end. TotalMillisends = {(DateTime.Now - totalstart).TotalMilliseconds} ms");
            }
            return result;
        }

        public void OnAtomRan() { }

        /// <summary>
        /// Resolves the model path through the setting's reference and GetAbsolutePath. It returns
        /// false without touching the tool when that file does not exist, and otherwise returns
        /// PreLoadModel's result with its error message discarded.
        /// </summary>
        public bool LoadModel()
        {
            bool result = true;

            DateTime startTime = DateTime.Now;

            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(
                    VPModule.ZALNOVIO,
                    _atom.Name,
                    _atom.DisplayName,
                    $"SearchExecutor(VP) Load model start. SearchPinMode = {_setting.SearchMode}");
            }

            if (File.Exists(_setting.GetAbsolutePath(_setting.GetReferencedData<string>(_setting.ModelFilePath))))
            {
                string errorMsg = "";

                result = _detectionTool.PreLoadModel(
                    _setting.GetAbsolutePath(_setting.GetReferencedData<string>(_setting.ModelFilePath)),
                    _setting.CPUThreadsCount,
                    false,
                    out errorMsg);
            }
            else
            {
                result = false;             
            }

            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(
                    VPModule.ZALNOVIO,
                    _atom.Name,
                    _atom.DisplayName,
                    $"SearchExecutor(VP) Load model end. TotalMillisends = {(DateTime.Now - startTime).TotalMilliseconds} ms");
            }
            

            return result;
        }

        /// <summary>
        /// Null until a search has succeeded.
        /// </summary>
        public object GetResultRecord()
        {
            return _resultCogRecord?.Control;
        }

        public DALMELIO.Core.IVPRecord CreateVPResultRecord()
        {
            return _resultRecord;
        }

        public void ShowAdvanceSetting() { }

        /// <summary>
        /// The xml content is ignored; deserializing only triggers a model preload in DeepLearning
        /// mode, and LoadModel's result is not checked.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            if (_setting.SearchMode == SearchPinMode.DeepLearning)
            {
                LoadModel();
            }
        }

        public XElement Serialize()
        {
            // Writes an empty Setting element; the executor keeps no settings of its own.
            return new XElement(SegSetting);
        }

        /// <summary>
        /// This and the following pin-parameter members are inert: they return null or an empty
        /// string, or do nothing.
        /// </summary>
        public object CreatePinParameter(SearchPinMethod method, string setting)
        {
            return null;
        }

        public object GetPinParameter(SearchPinMethod methodMode)
        {
            return null;
        }

        public string SerializePinParameter(SearchPinMethod methodMode, object parameter)
        {
            return string.Empty;
        }

        public void SetPinSearchParameter(SearchPinMethod methodMode, object parameter)
        {

        }

        public void EditPinParameter(SearchPinMethod method, object parameterVM) { }

        public void EditPinROI(object parameterVM) { }

        public void RunPins(IList<PinParameter> pins) { }

        public void UpdateParameterToOtherPin(object rowCollectionVM, object currentPinVM) { }

        /// <summary>
        /// Exceptions from disposing the detector are swallowed so the rest of the cleanup still
        /// runs. All fields are cleared afterwards, so the instance cannot search again.
        /// </summary>
        public void Dispose()
        {
            if (_detectionTool != null)
            {
                try
                {
                    _detectionTool.Dispose();
                }
                catch { }
            }

            if (ChangeCalculateTypeCommand != null)
            {
                (ChangeCalculateTypeCommand as ButtonCommand).Clean();
                ChangeCalculateTypeCommand = null;
            }
               
            _atom = null;
            _setting = null;
            _detectionTool = null;
            _resultRecord = null;
            _resultCogRecord = null;
            _cogService = null;
        }

        private void OnChangeCalculateTypeCommand(object obj)
        {
        }

        /// <summary>
        /// Builds a VPRecord whose graphics are in PMAlign space and fills the two out lists with
        /// pixel-space copies. Every pin result gets a center point, including NaN ones for unfound
        /// pins. ROI rectangles and name labels are drawn for configured pins only when
        /// NeedCreateROIGraphic is set. Any exception inside the try is swallowed, so the record
        /// and lists may hold only the graphics made before it.
        /// </summary>
        private IVPRecord InnerCreateRecord(VPImage image, List<IPinData> pinResults, out List<VPGeometry> centerPointGraphics, out List<VPGeometry> roiResultGraphics)
        {
            VPRecord resultRecord = new VPRecord() { Name = "SetPinROIRecord" };
            resultRecord.SetImage(image);

            centerPointGraphics = new List<VPGeometry>();
            roiResultGraphics = new List<VPGeometry>();

            AtomDLSetPinSetting setting = _setting;
            VPTransform transform = image.GetTransform(_setting.PMAlignSpaceName, PixelSpaceName);

            try
            {
                List<VPGeometry> pixelgeometries = new List<VPGeometry>();
                for (int i = 0; i < pinResults.Count; i++)
                {
                    VPPoint evrinex = new VPPoint();
                    evrinex.X = pinResults[i].X.RawValue;
                    evrinex.Y = pinResults[i].Y.RawValue;
                    evrinex.SpaceName = _setting.PMAlignSpaceName;
                    pixelgeometries.Add(evrinex);

                    VPPoint pixelvpp= transform.Transform(evrinex);
                    pixelvpp.SpaceName = PixelSpaceName;
                    centerPointGraphics.Add(pixelvpp);
                }

                foreach (PinParameterRow row in setting.Rows)
                {
                    foreach (PinParameter pin in row.Pins)
                    {
                        if (setting.NeedCreateROIGraphic)
                        {
                            VPRectAffine pmAlignROI = new VPRectAffine()
                            {
                                CenterX = pin.ROI.CenterX,
                                CenterY = pin.ROI.CenterY,
                                Rotation = pin.ROI.Rotation,
                                Width = pin.ROI.Width,
                                Height = pin.ROI.Height,
                                Skew = pin.ROI.Skew
                            };
                            pmAlignROI.SpaceName = _setting.PMAlignSpaceName;

                            var pmAlignLabel = new VPLabel()
                            {
                                X = pin.ROI.CenterX,
                                Y = pin.ROI.CenterY,
                                Text = pin.Name
                            };
                            pmAlignLabel.SpaceName = _setting.PMAlignSpaceName;

                            // Matches results to configured pins by Name, taking the first; with
                            // no match, the ROI and label keep their default color.
                            var pindata = pinResults.FirstOrDefault(x => x.Name == pin.Name);

                            if (pindata != null)
                            {
                                // Red for a pin with no detection or whose X or Y result is false;
                                // green only when both hold.
                                if (!pindata.IsAvailable)
                                {
                                    pmAlignROI.Color = Red;
                                    pmAlignLabel.Color = Red;
                                }
                                else if (!pindata.X.Result || !pindata.Y.Result)
                                {
                                    pmAlignROI.Color = Red;
                                    pmAlignLabel.Color = Red;
                                }
                                else
                                {
                                    pmAlignROI.Color = Green;
                                    pmAlignLabel.Color = Green;
                                }
                            }

                            pixelgeometries.Add(pmAlignROI);
                            pixelgeometries.Add(pmAlignLabel);

                            var pixelROI = transform.Transform(pmAlignROI);
                            pixelROI.SpaceName = PixelSpaceName;

                            // The label is cloned and moved point by point so the PMAlign-space
                            // label added above is not altered.
                            VPLabel pixelLabel = pmAlignLabel.Clone() as VPLabel;
                            transform.Transform(pixelLabel.X, pixelLabel.Y, out double pixelX, out double pixelY);
                            pixelLabel.X = pixelX;
                            pixelLabel.Y = pixelY;
                            pixelLabel.SpaceName = PixelSpaceName;

                            roiResultGraphics.Add(pixelROI);
                            roiResultGraphics.Add(pixelLabel);
                        }
                    }
                }
                // 显示选择的ROI区域
                pixelgeometries.Add(setting.DLSearchROIInPixelSpace.ToGeometry());
                
                if (pixelgeometries.Count > 0)
                    resultRecord.AddResultGraphic(pixelgeometries);
            }
            catch { }

            return resultRecord;
        }

        /// <summary>
        /// Returns the four corners of the rectangle rotated by Rotation degrees about its center,
        /// in order around the edge, which IsPointInside relies on. Example: center (10, 10), width
        /// 4, height 2, rotation 0 gives (8, 9), (12, 9), (12, 11), (8, 11).
        /// </summary>
        private PointF[] GetCorners(PinRect rect)
        {
            PointF[] corners = new PointF[4];
            float halfWidth = (float)rect.Width / 2.0f;
            float halfHeight = (float)rect.Height / 2.0f;
            float cosTheta = (float)Math.Cos(rect.Rotation * AngleToRadians);
            float sinTheta = (float)Math.Sin(rect.Rotation * AngleToRadians);

            corners[0] = new PointF(
                (float)rect.CenterX - halfWidth * cosTheta + halfHeight * sinTheta,
                (float)rect.CenterY - halfWidth * sinTheta - halfHeight * cosTheta
            );
            corners[1] = new PointF(
                (float)rect.CenterX + halfWidth * cosTheta + halfHeight * sinTheta,
                (float)rect.CenterY + halfWidth * sinTheta - halfHeight * cosTheta
            );
            corners[2] = new PointF(
                (float)rect.CenterX + halfWidth * cosTheta - halfHeight * sinTheta,
                (float)rect.CenterY + halfWidth * sinTheta + halfHeight * cosTheta
            );
            corners[3] = new PointF(
                (float)rect.CenterX - halfWidth * cosTheta - halfHeight * sinTheta,
                (float)rect.CenterY - halfWidth * sinTheta + halfHeight * cosTheta
            );

            return corners;
        }

        /// <summary>
        /// Ray casting: counts how many rectangle edges a ray from p toward +X crosses, and an odd
        /// count means inside. With the rectangle above and p = (10, 10), only the edges at x = 12
        /// and x = 8 straddle y = 10. Only x = 12 lies to the right, so the count is 1 and the
        /// point is inside.
        /// </summary>
        private bool IsPointInside(PinRect rect, PointF p)
        {
            PointF[] corners = GetCorners(rect);
            int intersectCount = 0;
            for (int i = 0; i < 4; i++)
            {
                PointF p1 = corners[i];
                PointF p2 = corners[(i + 1) % 4];
                // The first test requires the edge to straddle p.Y, which also excludes a
                // horizontal edge and so a zero divisor. The second computes where the edge
                // crosses that y and checks it is right of p.
                if (((p1.Y > p.Y) != (p2.Y > p.Y)) && (p.X < (p2.X - p1.X) * (p.Y - p1.Y) / (p2.Y - p1.Y) + p1.X))
                {
                    intersectCount++;
                }
            }
            return intersectCount % 2 == 1;
        }
        
        /// <summary>
        /// Resolved from ServiceManager on first use and cached in _cogService.
        /// </summary>
        private ICogService CogService
        {
            get
            {
                return _cogService ?? (_cogService = ServiceManager.Instance.GetService<ICogService>());
            }
        }
    }
}
