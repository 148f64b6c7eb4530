/*
 * Applies a stored calibration to an input image as one algorithm step. On each run it reads the
 * referenced input image and the calibration held by its setting. A perspective checkerboard
 * calibration sends the image through the calibration tool, while affine checkerboard, N-point and
 * hand-eye calibrations pass a clone through unchanged. The resulting image then gets a new
 * coordinate space built from the calibration's transform and is published as the output item. A
 * file watcher on the calibration folder keeps the setting in step with the calibration file on
 * disk, reloading it when it changes and clearing it when it is deleted or renamed.
 */
using System.Collections.Generic;
using System.IO;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.Image;
using DALMELIO.Algorithm.Models.Calibration.HandEye;
using DALMELIO.Core.Geometry;
using DALMELIO.Algorithm.Wrapper.Tool.NPoint;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Calibration
{
    public class AtomUseCalibration : 
        AtomAlgoBase,
        IAtomOutputImage,
        IAtomAlgorithm
    {
        /// <summary>
        /// Name of the output item that carries the corrected image; used both when declaring the
        /// output and when filling it after a run.
        /// </summary>
        private const string SegCorrectedImage = "CorrectedImage";

        private const string SegCorrectedImageName = "Corrected Image";

        /// <summary>
        /// Color string applied to the reference frame and to the source points drawn in the
        /// calibration record.
        /// </summary>
        private const string SegCalibrationToolColor = "#ffff00ff";

        /// <summary>
        /// Each run clears this and then refills it; the output-image and record methods read it
        /// afterwards.
        /// </summary>
        private AtomUseCalibrationSetting _setting;

        /// <summary>
        /// Watches the calibration folder; created by CreateSetting and released by OnDeleted and
        /// Dispose.
        /// </summary>
        private FileSystemWatcher _fileSystemWatcher;

        private UseCalibrationResult _result;

        /// <summary>
        /// Runs once, before the type is first used: if the old calibration folder still exists,
        /// its contents are copied into the current calibration folder so files kept there can
        /// still be found.
        /// </summary>
        static AtomUseCalibration()
        {
            string oldFilePath = CalibrationFileHelper.OldCalicationFileDirectoryPath;
            if (Directory.Exists(oldFilePath))
            {
                AtomBase.CopyDirectory(oldFilePath, CalibrationFileHelper.CalicationFileDirectoryPath, false);
            }
        }

        /// <summary>
        /// Set true after a successful perspective checkerboard run, and reset to false whenever
        /// the setting's calibration result is replaced. GetUseCalibrationParameter turns it into
        /// IsFirstRun, so only the first perspective run after a calibration is loaded is flagged
        /// as first.
        /// </summary>
        public bool IsCheckerBoardPerspectiveRunSuccessed { get; set; }

        public override IAtom Clone()
        {
            AtomUseCalibration clone = new AtomUseCalibration();
            DoClone(clone);
            return clone;
        }

        /// <summary>
        /// Returns FAIL with an error code when the input image is missing, when no calibration is
        /// loaded, or when the tool reports failure. On success the corrected image gains the
        /// calibration space and becomes the output item.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            // Cleared first so that a run which fails early does not leave the previous run's
            // result visible to GetOutputImage or CreateResultRecord.
            _result = null;

            IVPImage inputImage = _setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // Stored before the null check, so LastInputImage reflects this run even when the run
            // fails.
            LastInputImage = inputImage;

            if (inputImage == null)
            {
                SetErrorInfo("0x0046000B", null, null);
                return AtomStatus.FAIL;
            }

            if (_setting.CalibrationResult != null)
            {
                if (_setting.CalibrationResult.CalibrationType == CalibrationType.CheckerBoard)
                {
                    CheckerBoardResult result = _setting.CalibrationResult.Result as CheckerBoardResult;
                    // For an affine map the image itself is not changed: a clone is passed on, and
                    // the calibration only takes effect through the space added by SetSpace.
                    if (result.MapType == CheckerBoardMapType.Affine)
                    {
                        _result = new UseCalibrationResult()
                        {
                            Success = true,
                            CorrectedImage = _setting.GetReferencedData<IVPImage>(_setting.InputImage).Clone(true)
                        };
                    }
                    else if (result.MapType == CheckerBoardMapType.Perspective)
                    {
                        // Only this path calls the tool, which returns the corrected image
                        // together with its own success flag and error code.
                        _result = (ALTool as UseCalibrationTool).Calibrate(inputImage as VPImage, GetUseCalibrationParameter());
                    }
                }
                else if (_setting.CalibrationResult.CalibrationType == CalibrationType.NPoint)
                {
                    _result = new UseCalibrationResult()
                    {
                        Success = true,
                        CorrectedImage = _setting.GetReferencedData<IVPImage>(_setting.InputImage).Clone(true)
                    };
                }
                else if (_setting.CalibrationResult.CalibrationType == CalibrationType.HandEye)
                {
                    _result = new UseCalibrationResult()
                    {
                        Success = true,
                        CorrectedImage = _setting.GetReferencedData<IVPImage>(_setting.InputImage).Clone(true)
                    };
                }

                if (!_result.Success)
                {
                    SetErrorInfo(_result.ErrorCode, null, null);
                    return AtomStatus.FAIL;
                }
                else
                {
                    // The space is added before the image is set as output, so consumers of the
                    // output already see it.
                    SetSpace(_result.CorrectedImage);
                }

                OutputItems.SetValueByName(SegCorrectedImage, _result.CorrectedImage);

                // Marks the perspective checkerboard path as having succeeded once, so the next
                // run passes IsFirstRun = false.
                if (_setting.CalibrationResult.CalibrationType == CalibrationType.CheckerBoard
                    && (_setting.CalibrationResult.Result as CheckerBoardResult).MapType == CheckerBoardMapType.Perspective)
                {
                    IsCheckerBoardPerspectiveRunSuccessed = true;
                }
                return AtomStatus.SUCCESSFUL;
            }

            // Reached only when no calibration is loaded; Validate reports the same code in that
            // case.
            SetErrorInfo("0x004110B0", null, null);
            return AtomStatus.FAIL;
        }

        #region 算法运行

        /// <summary>
        /// Builds the tool parameter for the checkerboard path. The other calibration types return
        /// null, since DoRun never sends them to the tool.
        /// </summary>
        private UseCalibrationParameter GetUseCalibrationParameter()
        {
            if (_setting.CalibrationResult.CalibrationType == CalibrationType.CheckerBoard)
            {
                return new CheckerBoardUseCalibrationParameter()
                {
                    Result = _setting.CalibrationResult.Result as CheckerBoardResult,
                    IsFirstRun = !IsCheckerBoardPerspectiveRunSuccessed
                };
            }
            else if (_setting.CalibrationResult.CalibrationType == CalibrationType.NPoint)
            {
                return null;
            }
            else if (_setting.CalibrationResult.CalibrationType == CalibrationType.HandEye)
            {
                return null;
            }
            return null;
        }

        private void SetSpace(IVPImage srcImg)
        {
            // Checkerboard spaces hang under Root; N-point and hand-eye chain onto the image's
            // current space instead.
            string parentName = "Root";
            // Starts as a freshly constructed transform, so a hand-eye calibration without a
            // checkerboard appends the N-point transform onto this alone.
            VPTransform transform = new VPTransform();
            if (_setting.CalibrationResult.CalibrationType == CalibrationType.CheckerBoard)
            {
                // Inverts a clone of the image-to-calibrated transform, giving the direction in
                // which the new space is defined.
                transform = (_setting.CalibrationResult.Result as CheckerBoardResult).Transform_Img2Calibed.Clone();
                transform.Invert();
            }
            if (_setting.CalibrationResult.CalibrationType == CalibrationType.NPoint)
            {
                transform = (_setting.CalibrationResult.Result as NPointResult).Transform.Clone();
                transform.Invert();
                parentName = srcImg.CurrentSpaceName;
            }
            if (_setting.CalibrationResult.CalibrationType == CalibrationType.HandEye)
            {
                var handEye = _setting.CalibrationResult.Result as CalibData;
                if (handEye.UseCheckerboard)
                {
                    transform = (handEye.Checkerboard as CheckerboardData).Result.Transform_Img2Calibed.Clone();
                    transform.Invert();
                }
                // Hand-eye composes two inverses: the optional checkerboard one first, then the
                // inverted N-point transform appended after it.
                VPTransform transformCalibed2Img = (handEye.NPoint as NPointData).Result.Transform.Clone();
                transformCalibed2Img.Invert();
                transform.Append(transformCalibed2Img);
                parentName = srcImg.CurrentSpaceName;
            }
            // Registers the new space under parentName, tagged with this atom's Id and named by
            // the setting's SpaceName.
            srcImg.AppendSpace(parentName, Id, _setting.SpaceName, transform);
        }

        #endregion

        /// <summary>
        /// Declares the corrected-image output on top of the base outputs; DoRun fills it by the
        /// same name.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(SegCorrectedImage, true, typeof(IVPImage), SegCorrectedImageName);
        }

        #region Validate

        /// <summary>
        /// Runs every check rather than stopping at the first, so a missing space name and a
        /// missing calibration are both reported.
        /// </summary>
        public override bool Validate()
        {
            bool isSuccess = base.Validate();

            if (string.IsNullOrEmpty(_setting.SpaceName))
            {
                AppendBuildMessage("0x004110B1", null, InfoType.Error);
                isSuccess = false;
            }

            if (_setting.CalibrationResult == null)
            {
                AppendBuildMessage("0x004110B0", null, InfoType.Error);
                isSuccess = false;
            }

            return isSuccess;
        }

        #endregion

        #region CreateRecord

        /// <summary>
        /// Shows the current input image, read fresh from the setting rather than taken from the
        /// last run.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            IVPImage inputImage = _setting.GetReferencedData<IVPImage>(_setting.InputImage);

            VPRecord record = new VPRecord()
            {
                Name = CURRENT_RECORD_NAME,
            };

            record.SetImage(inputImage);

            return record;
        }

        /// <summary>
        /// Holds only its name until a run has produced a result.
        /// </summary>
        public override VPRecord CreateResultRecord()
        {
            VPRecord record = new VPRecord()
            {
                Name = RESULT_RECORD_NAME,
            };

            if (_result != null)
            {
                record.SetImage(_result.CorrectedImage);
            }

            return record;
        }

        /// <summary>
        /// Builds a view of the calibration itself: the image it was made from plus overlay
        /// graphics, chosen by calibration type. With no calibration, or a result of another type,
        /// the record holds only its name.
        /// </summary>
        public VPRecord CreateCalibrationRecord()
        {
            VPRecord record = new VPRecord()
            {
                Name = "Calibration",
            };

            if (_setting.CalibrationResult != null)
            {
                if (_setting.CalibrationResult.CalibrationType == CalibrationType.CheckerBoard)
                {
                    CheckerBoardResult result = _setting.CalibrationResult.Result as CheckerBoardResult;
                    if (result != null)
                    {
                        record.SetImage(result.SrcImg);

                        List<VPGeometry> results = new List<VPGeometry>();

                        // Checkerboard image points are drawn only once the atom has a run result.
                        if (_result != null)
                        {
                            foreach (var pointItem in result.ImgPoints)
                            {
                                // The display mode is set on the items of the result's ImgPoints
                                // themselves before they are added.
                                pointItem.Mode = PointMode.Corss;
                                results.Add(pointItem);
                            }
                        }

                        if (results.Count > 0)
                        {
                            record.AddResultGraphic(results);
                        }
                    }
                }
                else if (_setting.CalibrationResult.CalibrationType == CalibrationType.NPoint)
                {
                    NPointResult result = _setting.CalibrationResult.Result as NPointResult;
                    if (result != null)
                    {
                        record.SetImage(result.Image);

                        List<VPGeometry> results = new List<VPGeometry>();

                        // Two frames are drawn: one in the tool color on the image's own axes, and
                        // one moved by the N-point transform.
                        results.Add(new VPCoordinate() { SpaceName = result.Image.CurrentSpaceName, Color = SegCalibrationToolColor });
                        results.Add(new VPCoordinate() { SpaceName = result.Image.CurrentSpaceName }.Transform(result.Transform));

                        foreach (var pointItem in result.SrcPoints)
                        {
                            pointItem.SpaceName = result.Image.CurrentSpaceName;
                            pointItem.Color = SegCalibrationToolColor;
                            pointItem.Mode = PointMode.Corss;
                            results.Add(pointItem);
                        }

                        // Destination points are mapped through the same transform so they can be
                        // drawn in the image's space beside the source points.
                        foreach (var pointItem in result.DstPoints)
                        {
                            var point = pointItem.Transform(result.Transform);
                            point.SpaceName = result.Image.CurrentSpaceName;
                            point.Mode = PointMode.Corss;
                            results.Add(point);
                        }

                        if (results.Count > 0)
                        {
                            record.AddResultGraphic(results);
                        }
                    }
                }
                else if (_setting.CalibrationResult.CalibrationType == CalibrationType.HandEye)
                {
                    // Hand-eye draws the same overlay as N-point, using the N-point data nested in
                    // the hand-eye result; its checkerboard part is not drawn.
                    CalibData result = _setting.CalibrationResult.Result as CalibData;

                    if (result != null)
                    {
                        var nPoint = result.NPoint as NPointData;

                        record.SetImage(nPoint.Result.Image);

                        List<VPGeometry> results = new List<VPGeometry>();

                        results.Add(new VPCoordinate() { SpaceName = nPoint.Result.Image.CurrentSpaceName, Color = SegCalibrationToolColor });
                        results.Add(new VPCoordinate() { SpaceName = nPoint.Result.Image.CurrentSpaceName }.Transform(nPoint.Result.Transform));

                        foreach (var pointItem in nPoint.Result.SrcPoints)
                        {
                            pointItem.SpaceName = nPoint.Result.Image.CurrentSpaceName;
                            pointItem.Color = SegCalibrationToolColor;
                            pointItem.Mode = PointMode.Corss;
                            results.Add(pointItem);
                        }

                        foreach (var pointItem in nPoint.Result.DstPoints)
                        {
                            var point = pointItem.Transform(nPoint.Result.Transform);
                            point.SpaceName = nPoint.Result.Image.CurrentSpaceName;
                            point.Mode = PointMode.Corss;
                            results.Add(point);
                        }

                        if (results.Count > 0)
                        {
                            record.AddResultGraphic(results);
                        }
                    }
                }
            }

            return record;
        }

        #endregion

        #region Create

        /// <summary>
        /// Creating the setting also starts the file watcher, so every atom that has a setting
        /// watches the calibration folder.
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomUseCalibrationSetting(this);
            Setting = _setting;
            InitFileWatcher();
        }

        protected override IALTool CreateTool()
        {
            return new UseCalibrationTool();
        }

        #endregion

        #region IAtomOutputImage

        /// <summary>
        /// Returns a new list on each call, empty when there is no run result or the result has no
        /// corrected image.
        /// </summary>
        public IList<IVPImage> GetOutputImage()
        {
            if (_result != null && _result.CorrectedImage != null)
            {
                return new List<IVPImage>() { _result.CorrectedImage };
            }
            return new List<IVPImage>();
        }

        #endregion

        /// <summary>
        /// Both deletion and disposal release the watcher; DisposeFileWatcher does nothing once the
        /// field is null, so calling both does no harm.
        /// </summary>
        public override void OnDeleted()
        {
            base.OnDeleted();
            DisposeFileWatcher();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            DisposeFileWatcher();
        }

        #region FileSystemWatcher

        /// <summary>
        /// Creates the calibration folder if needed, then replaces any existing watcher with one
        /// that covers that folder only, not its subfolders.
        /// </summary>
        private void InitFileWatcher()
        {
            string folder = CalibrationFileHelper.CalicationFileDirectoryPath;

            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            if (Directory.Exists(folder))
            {
                DisposeFileWatcher();
                _fileSystemWatcher = new FileSystemWatcher(folder);
                _fileSystemWatcher.IncludeSubdirectories = false;
                _fileSystemWatcher.EnableRaisingEvents = true;
                _fileSystemWatcher.Renamed += FileSystemWatcher_OnRenamed;
                _fileSystemWatcher.Deleted += FileSystemWatcher_OnDeleted;
                _fileSystemWatcher.Changed += FileSystemWatcher_OnChanged;
            }
        }

        /// <summary>
        /// Compares the extension, dot included, with the three calibration extensions using exact,
        /// case-sensitive string equality; null or empty names give false.
        /// </summary>
        public bool IsCalibrationFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            string ext = Path.GetExtension(fileName);
            return ext == CalibrationFileHelper.CheckerBoarderFileExt ||
                ext == CalibrationFileHelper.NPointFileExt ||
                ext == CalibrationFileHelper.HandEyeFileExt;
        }

        /// <summary>
        /// Stops events and unhooks the handlers before disposing, then sets the field to null so
        /// later calls do nothing.
        /// </summary>
        private void DisposeFileWatcher()
        {
            if (_fileSystemWatcher != null)
            {
                _fileSystemWatcher.EnableRaisingEvents = false;
                _fileSystemWatcher.Renamed -= FileSystemWatcher_OnRenamed;
                _fileSystemWatcher.Deleted -= FileSystemWatcher_OnDeleted;
                _fileSystemWatcher.Changed -= FileSystemWatcher_OnChanged;
                _fileSystemWatcher.Dispose();
                _fileSystemWatcher = null;
            }
        }

        /// <summary>
        /// Watcher events arrive on another thread. Each handler locks the atom, matches the event
        /// path against the loaded file by relative path, and discards any exception, so a failed
        /// reload leaves the current calibration as it was.
        /// </summary>
        private void FileSystemWatcher_OnChanged(object sender, FileSystemEventArgs e)
        {
            lock (this)
            {
                try
                {
                    if (_setting.CalibrationResult != null && IsCalibrationFile(e.FullPath))
                    {
                        if (_setting.GetRelativeFilePath(e.FullPath) == _setting.GetRelativeFilePath(_setting.CalibrationResult.FilePath))
                        {
                            // Waits 300 ms before reloading, because Changed can fire while the
                            // file is still being written.
                            System.Threading.Thread.Sleep(300);
                            _setting.UpdateCalibrationResult(e.FullPath);
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Deleting the loaded file clears the calibration, so later runs fail with the
        /// no-calibration code.
        /// </summary>
        private void FileSystemWatcher_OnDeleted(object sender, FileSystemEventArgs e)
        {
            lock (this)
            {
                try
                {
                    if (_setting.CalibrationResult != null && IsCalibrationFile(e.FullPath))
                    {
                        if (_setting.GetRelativeFilePath(e.FullPath) == _setting.GetRelativeFilePath(_setting.CalibrationResult.FilePath))
                        {
                            _setting.ResetCalibrationResult();
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// A rename is matched on the old path; the calibration is cleared rather than following
        /// the file to its new name.
        /// </summary>
        private void FileSystemWatcher_OnRenamed(object sender, RenamedEventArgs e)
        {
            lock (this)
            {
                try
                {
                    if (_setting.CalibrationResult != null && IsCalibrationFile(e.OldFullPath))
                    {
                        if (_setting.GetRelativeFilePath(e.OldFullPath) == _setting.GetRelativeFilePath(_setting.CalibrationResult.FilePath))
                        {
                            _setting.ResetCalibrationResult();
                        }
                    }
                }
                catch { }
            }
        }

        #endregion
    }
}
