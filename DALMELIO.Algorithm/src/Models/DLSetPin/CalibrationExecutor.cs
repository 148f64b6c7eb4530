/*
 * Runs the optional calibration step of a DLSetPin atom. A calibration result is loaded lazily
 * from the configured file. Calibrate then either corrects the image pixels, for a checkerboard
 * perspective result, or passes on a clone. In both cases it appends a coordinate space built from
 * the calibration transforms to the output image. Serialize and Deserialize persist the space
 * identity and a ZALNOVIO-relative file path. CreateCalibrationRecord draws the stored calibration
 * points for display. The loaded result is shared by all of these and stays cached until
 * ResetCalibrationResult or Dispose clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.ViewModels.DLSetPin;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Algorithm.Wrapper.Tool.NPoint;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;



namespace DALMELIO.Algorithm.Models.DLSetPin
{
    /// <summary>
    /// Calibration执行者实现，使用Calibration.dll中标定功能
    /// </summary>
    public class CalibrationExecutor : ICalibrationExecutor, IDisposable
    {
        
        /// <summary>
        /// Does the pixel correction, used only for checkerboard results with a perspective map; it
        /// is disposed in Dispose.
        /// </summary>
        private UseCalibrationTool _calibrationTool = null;
        /// <summary>
        /// Cached calibration loaded from file; null means Calibrate will try to load
        /// _setting.CalibrationFileName before using it.
        /// </summary>
        private Calibration.CalibrationResult _calibrationResult = null;
        /// <summary>
        /// Once a perspective correction has succeeded it stays true for this instance, so later
        /// runs pass IsFirstRun = false to the tool.
        /// </summary>
        private bool _isCheckerBoardPerspectiveRunSuccessed = false;
        private AtomDLSetPin _atom = null;
        private AtomDLSetPinSetting _setting = null;
        /// <summary>
        /// Identifies the appended calibration space; it is persisted so a reloaded project keeps
        /// the same space id.
        /// </summary>
        private Guid _id;
        //Calibrationarea
        private const string SegCalibrationFilePath = "CalibrationFilePath";
        private const string SegCalibrationType = "CalibrationType";
        private const string SegSpaceName = "SpaceName";
        private const string SegSetting = "CalibrationSetting";
        private const string SegID = "ID";
        private const string SegCalibrationSpaceName = "CalibrationSpaceName";

        /// <summary>
        /// Calibration后的Image
        /// </summary>
        public IImage CalibratedImage { get; private set; }

        /// <summary>
        /// Calibration结果
        /// </summary>
        public Calibration.CalibrationResult CalibrationResult { get { return _calibrationResult; } }

        /// <summary>
        /// Unique per instance because it embeds _id; Deserialize may replace it with the stored
        /// name.
        /// </summary>
        public string CalibrationSpaceName { get; private set; }

        /// <summary>
        /// The atom must be an AtomDLSetPin, since DisplayName is read through the cast. For a
        /// display name "SetPin_2" the space name becomes "Calibration-SetPin-&lt;guid&gt;".
        /// </summary>
        public CalibrationExecutor(IAtom atom)
        {
            _atom = atom as AtomDLSetPin;
            _setting = atom.Setting as AtomDLSetPinSetting;
            _calibrationTool = new UseCalibrationTool();
            _id = Guid.NewGuid();
            CalibrationSpaceName = $"Calibration-{_atom.DisplayName.Split('_')[0]}-{_id}";
        }

        /// <summary>
        /// Returns true whenever a non-null IVPImage is given, even if the perspective correction
        /// does not succeed. In that case CalibratedImage stays null and no space is appended.
        /// </summary>
        public bool Calibrate(IImage image, out string errMessage)
        {
            var startTime = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"CalibrationExecutor(VP) Calibrate start. NeedCalibration = {_setting.NeedCalibration}");
            }
            var result = false;
            // Cleared first so a failed or skipped run never leaves a previous call's image
            // behind.
            CalibratedImage = null;
            errMessage = string.Empty;

            IVPImage inputImage = image as IVPImage;
            if (inputImage != null)
            {
                if (_setting.NeedCalibration)
                {
                    // Lazy load: the file is read only while no result is cached, so
                    // ResetCalibrationResult forces a reload on the next call.
                    if (_calibrationResult == null)
                    {
                        if (!LoadCalibrationFile(_setting.CalibrationFileName))
                        {
                            CalibratedImage = null;
                            errMessage = TranslateHelper.Translate("Atom.DLSetPin.CalibrationExecutor.LoadCalibrationFileError");
                            if (InstanceLogBase.IsInfoEnable)
                            {
                                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"CalibrationExecutor(VP) Calibrate end. TotalMillisends = {(DateTime.Now - startTime).TotalMilliseconds} ms");
                            }
                            // This early exit skips the shared end log further down, so it writes
                            // its own.
                            return false;
                        }
                    }

                    // Only a checkerboard result with a perspective map changes pixels; NPoint,
                    // HandEye and other checkerboard maps keep the pixels and express calibration
                    // solely through the space appended below.
                    if (_calibrationResult.CalibrationType == CalibrationType.CheckerBoard && (_calibrationResult.Result as CheckerBoardResult).MapType == CheckerBoardMapType.Perspective)//checkboard with perspective UseCalibrationTool图像校图
                    {
                        UseCalibrationResult outResult = _calibrationTool.Calibrate(inputImage, GetUseCalibrationParameter());
                        if (outResult != null && outResult.Success)
                        {
                            CalibratedImage = outResult.CorrectedImage;
                            // Makes GetUseCalibrationParameter send IsFirstRun = false from now
                            // on.
                            _isCheckerBoardPerspectiveRunSuccessed = true;
                        }
                    }
                    else
                    {
                        CalibratedImage = inputImage.Clone();
                    }
                    // The cast filters out a null CalibratedImage (failed perspective run), so
                    // SetSpace runs only when there is an image to attach the space to.
                    var calibratedVPImage = CalibratedImage as IVPImage;
                    if (calibratedVPImage != null)
                        SetSpace(calibratedVPImage);
                }
                else
                {
                    // Without calibration the same image reference is passed through and no space
                    // is appended.
                    CalibratedImage = image;
                }
                // Reached for every IVPImage input, including the case where the perspective tool
                // failed.
                result = true;
            }
            else if (image == null)
            {
                // Null and wrong-type inputs get separate messages so the user can tell them
                // apart.
                errMessage = TranslateHelper.Translate("Atom.DLSetPin.CalibrationExecutor.InputImageIsNull");
                result = false;
            }
            else
            {
                errMessage = TranslateHelper.Translate("Atom.DLSetPin.CalibrationExecutor.InputImageTypeError");
                result = false;
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"CalibrationExecutor(VP) Calibrate end. TotalMillisends = {(DateTime.Now - startTime).TotalMilliseconds} ms");
            }
            return result;
        }

        public bool LoadCalibrationFile(string calibrationFileName)
        {
            var startTime = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"CalibrationExecutor(VP) Load calibration file start");
            }
            bool Result = false;
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Relative names are resolved against the ZALNOVIO folder. Serialize stores paths in that
            // relative form through GetRelativeFilePath.
            string calFilePath = Path.IsPathRooted(calibrationFileName) ? calibrationFileName : Path.Combine(zalnovioService.ZalnovioFolder, calibrationFileName);
            // A missing file does not throw: the cached result is cleared and false is returned,
            // which Calibrate turns into the load-error message.
            if (File.Exists(calFilePath))
            {

                _calibrationResult = CalibrationFileHelper.LoadCalibrationFile(calFilePath);
                Result = true;
            }
            else
            {

                _calibrationResult = null;
                Result = false;
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"CalibrationExecutor(VP) Load calibration file end. TotalMillisends = {(DateTime.Now - startTime).TotalMilliseconds} ms");
            }
            return Result;
        }

        /// <summary>
        /// 重置标定结果，主要用于 切换drone需要重置标定输入状态
        /// </summary>
        public void ResetCalibrationResult()
        {
            // Only the result is cleared; the perspective-success flag is kept, so a reloaded
            // checkerboard still runs with IsFirstRun = false after an earlier success.
            _calibrationResult = null;
        }

        public void Deserialize(XElement root)
        {
            var startTime = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"CalibrationExecutor(VP) deserialize start");
            }
            var calibrationSetting = root.Element(SegSetting);
            // A missing ID attribute yields a fresh Guid; a stored value that is not a valid Guid
            // makes Guid.Parse throw FormatException.
            _id = Guid.Parse(XmlHelper.GetAttributeValue(calibrationSetting, SegID, Guid.NewGuid().ToString()));
            // The fallback name has no display-name part, unlike the one built in the constructor.
            CalibrationSpaceName = XmlHelper.GetAttributeValue(calibrationSetting, SegCalibrationSpaceName, $"Calibration-{_id}");
            // Deserialize restores the result from the stored path alone; the stored
            // CalibrationType attribute is not read back.
            var calibrationPath = XmlHelper.GetAttributeValue(calibrationSetting, SegCalibrationFilePath, null as string);
            if (!string.IsNullOrEmpty(calibrationPath))
            {
                // The bool result is ignored: if the file is gone the cache stays null and
                // Calibrate later falls back to _setting.CalibrationFileName.
                LoadCalibrationFile(calibrationPath);
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"CalibrationExecutor(VP) deserialize end. TotalMillisends = {(DateTime.Now - startTime).TotalMilliseconds} ms");
            }
        }

        public XElement Serialize()
        {
            var startTime = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"CalibrationExecutor(VP) serialize start");
            }
            var result = new XElement(SegSetting);

            // ID and space name are always written so the same space identity survives a save and
            // load, even with no calibration loaded.
            result.SetAttributeValue(SegID, _id.ToString());
            result.SetAttributeValue(SegCalibrationSpaceName, CalibrationSpaceName);
            // Path and type are written only when a result is loaded, so an unloaded executor
            // saves no file reference.
            if (_calibrationResult != null)
            {
                // The path is stored relative to the ZALNOVIO folder when it lies inside it, so the
                // project can be moved together with its files.
                result.SetAttributeValue(SegCalibrationFilePath, GetRelativeFilePath(_calibrationResult.FilePath));
                result.SetAttributeValue(SegCalibrationType, _calibrationResult.CalibrationType);
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"CalibrationExecutor(VP) serialize end. TotalMillisends = {(DateTime.Now - startTime).TotalMilliseconds} ms");
            }
            return result;
        }

        //Not to use
        public void ShowAdvanceSetting()
        {
        }

        public VPRecord CreateCalibrationRecord()
        {
            // Calibration disabled or no loaded result both yield this empty record named
            // "Calibration".
            VPRecord result = new VPRecord() { Name = "Calibration"};
            if (!_setting.NeedCalibration) return result;
            //Show Results
            if (_calibrationResult != null)
            {
                //Checkboard
                if (_calibrationResult.CalibrationType == CalibrationType.CheckerBoard)
                {
                    CheckerBoardResult calResult = _calibrationResult.Result as CheckerBoardResult;
                    if (calResult != null)
                    {
                        result.SetImage(calResult.SrcImg);
                        List<VPGeometry> graphicList = new List<VPGeometry>();
                        foreach (var item in calResult.ImgPoints)
                        {
                            // The stored point objects of the calibration result are changed in
                            // place to star mode before being drawn.
                            item.Mode = PointMode.Star;
                            graphicList.Add(item);
                        }
                        if (graphicList.Count > 0)
                            result.AddResultGraphic(graphicList);
                    }
                }
                //NPoint
                else if (_calibrationResult.CalibrationType == CalibrationType.NPoint)
                {
                    NPointResult calResult = _calibrationResult.Result as NPointResult;
                    if (calResult != null)
                    {
                        result.SetImage(calResult.Image);
                        List<VPGeometry> graphicList = new List<VPGeometry>();
                        // Draws an untransformed unit frame in the fixed color, and next to it the
                        // same frame mapped through the calibration transform, so the mapping is
                        // visible on the image.
                        graphicList.Add(new VPCoordinate(0, 0, 0, 0, 1, 1) { SpaceName = calResult.Image.CurrentSpaceName, Color = "#ffff00ff" });
                        graphicList.Add(new VPCoordinate(0, 0, 0, 0, 1, 1) { SpaceName = calResult.Image.CurrentSpaceName }.Transform(calResult.Transform));
                        foreach (var item in calResult.SrcPoints)
                        {
                            // Source points are restyled in place and drawn in the image's current
                            // space.
                            item.SpaceName = calResult.Image.CurrentSpaceName;
                            item.Color = "#ffff00ff";
                            item.Mode = PointMode.Star;
                            graphicList.Add(item);
                        }
                        foreach (var item in calResult.DstPoints)
                        {
                            // Each destination point is mapped through Transform and drawn beside
                            // the source points in the image's space, in the default color.
                            var srcpoint = item.Transform(calResult.Transform);
                            srcpoint.SpaceName = calResult.Image.CurrentSpaceName;
                            srcpoint.Mode = PointMode.Star;
                            graphicList.Add(srcpoint);
                        }
                        if (graphicList.Count > 0)
                            result.AddResultGraphic(graphicList);
                    }
                }
                //HandEye Calibration
                else if (_calibrationResult.CalibrationType == CalibrationType.HandEye)
                {
                    Calibration.HandEye.CalibData calResult = _calibrationResult.Result as Calibration.HandEye.CalibData;
                    if (calResult != null)
                    {
                        // A HandEye result is drawn through its NPoint part, in the same way as a
                        // plain NPoint result.
                        var npointResult = (calResult.NPoint as Calibration.HandEye.NPointData).Result;
                        result.SetImage(npointResult.Image);
                        List<VPGeometry> graphicList = new List<VPGeometry>();
                        graphicList.Add(new VPCoordinate(0, 0, 0, 0, 1, 1) { SpaceName = npointResult.Image.CurrentSpaceName, Color = "#ffff00ff" });
                        graphicList.Add(new VPCoordinate(0, 0, 0, 0, 1, 1) { SpaceName = npointResult.Image.CurrentSpaceName }.Transform(npointResult.Transform));
                        foreach (var item in npointResult.SrcPoints)
                        {
                            item.SpaceName = npointResult.Image.CurrentSpaceName;
                            item.Color = "#ffff00ff";
                            item.Mode = PointMode.Star;
                            graphicList.Add(item);
                        }
                        foreach (var item in npointResult.DstPoints)
                        {
                            var srcpoint = item.Transform(npointResult.Transform);
                            srcpoint.SpaceName = npointResult.Image.CurrentSpaceName;
                            srcpoint.Mode = PointMode.Star;
                            graphicList.Add(srcpoint);
                        }
                        if (graphicList.Count > 0)
                            result.AddResultGraphic(graphicList);
                    }
                }
            }

            return result;
        }

        public ViewModel CreateSettingVM()
        {
            return new CalibrationExecutorViewModel(_atom, this);
        }



        #region Private
        /// <summary>
        /// Used only from the perspective checkerboard branch of Calibrate; other calibration types
        /// get null.
        /// </summary>
        private UseCalibrationParameter GetUseCalibrationParameter()
        {
            if (_calibrationResult.CalibrationType == CalibrationType.CheckerBoard)
            {
                CheckerBoardUseCalibrationParameter useParam = new CheckerBoardUseCalibrationParameter()
                {
                    Result = _calibrationResult.Result as CheckerBoardResult,
                    IsFirstRun = !_isCheckerBoardPerspectiveRunSuccessed,
                };

                return useParam;
            }
            return null;
        }

        private string GetRelativeFilePath(string filePath)
        {
            // Null or empty paths are returned unchanged.
            if (string.IsNullOrEmpty(filePath))
                return filePath;
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // The trailing backslash means only paths strictly inside the folder are trimmed. For
            // example, "<zalnovio>\cal\a.cal" becomes "cal\a.cal".
            string zalnovio_path = $"{zalnovioService.ZalnovioFolder}\\";
            // Relative paths and paths outside the folder are kept as they are. The prefix test
            // uses string.StartsWith(string), which is case-sensitive, so a differently cased
            // folder prefix stays absolute.
            if (Path.IsPathRooted(filePath) && filePath.StartsWith(zalnovio_path))
            {
                return filePath.Remove(0, zalnovio_path.Length);
            }
            else
                return filePath;
        }

        /// <summary>
        /// Builds the transform and parent space for the calibration space, then appends it to
        /// srcImg under _id and CalibrationSpaceName. The default is an identity transform parented
        /// to "Root".
        /// </summary>
        private void SetSpace(IVPImage srcImg)
        {
            string toSpaceName = "Root";
            VPTransform trans = new VPTransform();
            //Checkboard
            if (_calibrationResult.CalibrationType == CalibrationType.CheckerBoard)
            {
                // Cloned before Invert because Invert works on the object itself and would
                // otherwise change the stored calibration result.
                trans = (_calibrationResult.Result as CheckerBoardResult).Transform_Img2Calibed.Clone();
                trans.Invert();
            }
            //NPoint
            if (_calibrationResult.CalibrationType == CalibrationType.NPoint)
            {
                trans = (_calibrationResult.Result as NPointResult).Transform.Clone();
                trans.Invert();
                // NPoint and HandEye spaces hang under the image's current space, whereas
                // checkerboard spaces hang under "Root".
                toSpaceName = srcImg.CurrentSpaceName;
            }
            if (_calibrationResult.CalibrationType == CalibrationType.HandEye)
            {
                Calibration.HandEye.CalibData calData = _calibrationResult.Result as Calibration.HandEye.CalibData;
                if (calData.UseCheckerboard)
                {
                    // Without a checkerboard part trans stays identity, so only the inverted
                    // NPoint transform remains after the Append below.
                    trans = (calData.Checkerboard as Calibration.HandEye.CheckerboardData).Result.Transform_Img2Calibed.Clone();
                    trans.Invert();
                }
                VPTransform nPointTrans = (calData.NPoint as Calibration.HandEye.NPointData).Result.Transform.Clone();
                nPointTrans.Invert();

                // Composes the inverted checkerboard transform, when present, with the inverted
                // NPoint transform into one transform for the single appended space.
                trans.Append(nPointTrans);
                toSpaceName = srcImg.CurrentSpaceName;
            }
            srcImg.AppendSpace(toSpaceName, _id.ToString(), CalibrationSpaceName, trans, true);
        }


        #endregion
        public void Dispose()
        {
            if (_calibrationTool != null)
            {
                // Exceptions from the tool's Dispose are swallowed so the remaining references are
                // still cleared.
                try
                {
                    _calibrationTool?.Dispose();
                }
                catch { }
                _calibrationTool = null;
            }
            CalibratedImage = null;
            _calibrationResult = null;
            // After Dispose, _atom and _setting are null, so Calibrate and the logging calls can
            // no longer be used on this instance.
            _atom = null;
            _setting = null;
        }
    }
}
