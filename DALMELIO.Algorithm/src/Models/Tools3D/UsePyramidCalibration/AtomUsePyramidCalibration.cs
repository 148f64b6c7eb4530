/*
 * Takes an input 3D range image, clones it and appends a named 3D space to the clone, built from
 * the calibration result held in the setting. Pyramid calibration chains the new space onto the
 * image's current space using the inverted calibration transform. Any other calibration type hangs
 * it under "Sensor3D". A file watcher on the calibration directory keeps that result in step with
 * the disk: rewriting the loaded file reloads it, and deleting or renaming it clears it. The
 * static constructor runs once before any instance, and CreateSetting must run before DoRun,
 * Validate or the watcher handlers, since they all read _setting.
 */
using System;
using System.IO;
using System.Threading;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.Models.Tools3D;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Tools3D.UsePyramidCalibration
{
    /// <summary>
    /// No algorithm tool is created, so DoRun does all its work on the image itself.
    /// </summary>
    public class AtomUsePyramidCalibration : AtomAlgoTool3DBase
    {
        /// <summary>
        /// Runs once per process, before the first instance, to copy the calibration directory from
        /// the old location when that directory exists.
        /// </summary>
        static AtomUsePyramidCalibration()
        {
            var oldpath = CalibrationFileHelper.OldCalicationFileDirectoryPath;
            if (Directory.Exists(oldpath))
            {
                CopyDirectory(oldpath, CalibrationFileHelper.CalicationFileDirectoryPath);
            }
           
        }
        #region 成员变量

        /// <summary>
        /// The same name declares the output item and later sets its value, so both uses must stay
        /// in step.
        /// </summary>
        private const string SegCorrectedImage = "CorrectedImage";
        private const string SegCorrectedImageDisplayName = "Corrected Image";

        /// <summary>
        /// Typed alias of Setting; assigned only in CreateSetting.
        /// </summary>
        private AtomUsePyramidCalibrationSetting _setting;
        /// <summary>
        /// Null when the calibration directory did not exist at setup time, and again after
        /// dispose.
        /// </summary>
        private FileSystemWatcher _fileSystemWatcher;
        /// <summary>
        /// Replaced only by a successful run; the error paths leave it alone, so the result record
        /// can still show the image from an earlier success.
        /// </summary>
        private UseCalibrationResult _result;
        #endregion

        protected override void SetDefaultOutputItems()
        {

            AddOutputItem(SegCorrectedImage, true, typeof(VPImage16Range), SegCorrectedImageDisplayName);
        }

        protected override AtomStatus DoRun()
        {

            // LastInputImage is stored before the null check, so a missing input is recorded too.
            var input = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            LastInputImage = input;
            if (input == null)
            {
                SetErrorInfo("0x0045000C");
                return AtomStatus.Error;
            }

            //检查是否读取到标定
            if (_setting.CalibrationResult != null)
            {
                // The corrected image is a clone, so appending a space in SetSpace leaves the
                // referenced input image unchanged.
                _result = new UseCalibrationResult()
                {
                    Success = true,
                    CorrectedImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage).Clone()
                };

                DateTime now = DateTime.Now;
                // The timer starts after the clone, so only SetSpace and the output assignment are
                // measured.
                SetSpace(_result.CorrectedImage as VPImage16Range);
                OutputItems.SetValueByName(SegCorrectedImage, _result.CorrectedImage);
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - now).TotalMilliseconds);

                return AtomStatus.Success;
            }
            else
            {
                // Reached when no calibration is loaded, including after the watched file was
                // deleted or renamed.
                SetErrorInfo("0x00450020");
                return AtomStatus.Error;
            }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            var result = new AtomUsePyramidCalibration();
            DoClone(result);
            return result;
        }

        /// <summary>
        /// 取得当前结果
        /// </summary>
        /// <returns></returns>
        public override VPRecord CreateCurrentRecord()
        {
            
            // The current record shows the uncorrected input, with no space appended.
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new VPRecord() { Name = CURRENT_RECORD_NAME };
            record.SetImage(image);
            return record;
        }

        /// <summary>
        /// 取得结果记录
        /// </summary>
        /// <returns></returns>
        public override VPRecord CreateResultRecord()
        {
            VPRecord record = new VPRecord() { Name = RESULT_RECORD_NAME };
            // Before the first successful run the result record carries no image.
            if (_result != null && _result.CorrectedImage != null)
            {
                record.SetImage(_result.CorrectedImage);
            }
            return record;
        }

        /// <summary>
        /// 校验
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            // A missing space name and a missing calibration report the same message code, and
            // both checks always run.
            var result = base.Validate();
            if (string.IsNullOrEmpty(_setting.SpaceName))
            {
                AppendBuildMessage($"0x00450032");
                result = false;
            }
            if (_setting.CalibrationResult == null)
            {
                AppendBuildMessage($"0x00450032");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 获取校准记录
        /// </summary>
        /// <returns></returns>
        public VPRecord CreateCalibrationRecord()
        {
            // Carries only its name, with no image or graphics.
            VPRecord record = new VPRecord();
            record.Name = "Calibration";
            return record;
        }
        protected override void CreateSetting()
        {
            // _setting has to exist before the watcher starts, because every handler reads it.
            _setting = new AtomUsePyramidCalibrationSetting(this);
            Setting = _setting;
            // The watcher is created only if the calibration directory already exists; if it is
            // created later, no changes are tracked.
            InitFileWatcher();
        }
        protected override IALTool CreateTool()
        {
            return null;
        }

        /// <summary>
        /// The watcher is detached after the base dispose, so its events can still arrive while the
        /// base is disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            DisposeFileWatcher();
        }

        private void InitFileWatcher()
        {
            // Only files directly inside this directory are watched, because IncludeSubdirectories
            // is false.
            var directory = CalibrationFileHelper.CalicationFileDirectoryPath;
            if (Directory.Exists(directory))
            {
                // Drops any earlier watcher so that repeated setup never leaves two watchers
                // feeding the same handlers.
                DisposeFileWatcher();

                _fileSystemWatcher = new FileSystemWatcher(directory)
                {
                    IncludeSubdirectories = false,
                };

                _fileSystemWatcher.EnableRaisingEvents = true;
                _fileSystemWatcher.Renamed += FileSystemWatcher_OnRenamed;
                _fileSystemWatcher.Deleted += FileSystemWatcher_OnDeleted;
                _fileSystemWatcher.Changed += FileSystemWatcher_OnChanged;
            }
        }

        /// <summary>
        /// The == comparison is ordinal and case-sensitive, so an extension that differs only in
        /// letter case is not treated as a calibration file.
        /// </summary>
        public bool IsCalibrationFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            return Path.GetExtension(fileName) == CalibrationFileHelper.PyramidFileExt;
        }

        private void DisposeFileWatcher()
        {
            if (_fileSystemWatcher != null)
            {
                // Events are switched off before the handlers are detached and the watcher is
                // disposed.
                _fileSystemWatcher.EnableRaisingEvents = false;
                _fileSystemWatcher.Renamed -= FileSystemWatcher_OnRenamed;
                _fileSystemWatcher.Deleted -= FileSystemWatcher_OnDeleted;
                _fileSystemWatcher.Changed -= FileSystemWatcher_OnChanged;
                _fileSystemWatcher.Dispose();
                _fileSystemWatcher = null;
            }
        }

        //设置空间
        private void SetSpace(VPImage16Range srcImg)
        {
            // Apart from pyramid calibration, the new space hangs under "Sensor3D" with a default
            // transform.
            string parentSpaceName = "Sensor3D";
            // Needs a non-null CalibrationResult; DoRun checks this before calling SetSpace.
            var calibrationType = _setting.CalibrationResult.CalibrationType;

            VPTransform3D direction = new VPTransform3D();
            if (calibrationType == CalibrationType.Pyramid)
            {
                // The Result payload is cast to the pyramid result type only when the calibration
                // type says pyramid.
                var pyramidCalibrationResult = _setting.CalibrationResult.Result as PyramidCalibrationResult;

                // Cloned before Invert so the stored calibration transform is left intact.
                direction = pyramidCalibrationResult.Transform3D.Clone();
                direction.Invert();
                // The pyramid space is parented to whatever 3D space the image is currently in, so
                // it chains onto earlier spaces.
                parentSpaceName = srcImg.CurrentSpaceName3D;
            }

            // The new space takes the setting's SpaceName, which Validate requires to be
            // non-empty.
            srcImg.AppendSpace3D(parentSpaceName, Id, _setting.SpaceName, direction);
        }

        /// <summary>
        /// FileSystemWatcher raises this on a thread-pool thread, so the sleep below blocks that
        /// thread rather than the caller of DoRun.
        /// </summary>
        private void FileSystemWatcher_OnChanged(object sender, FileSystemEventArgs e)
        {
            // Only changes to the loaded calibration file matter; both paths are compared in
            // relative form.
            if (_setting.CalibrationResult != null && IsCalibrationFile(e.FullPath) &&
                _setting.GetRelativeFilePath(e.FullPath) == _setting.GetRelativeFilePath(_setting.CalibrationResult.FilePath))
            {
                //文件更改后可能立刻被使用，系统未必关闭文件句柄，此处暂停一段时间，确保文件被关闭
                Thread.Sleep(300);
                // Reloads from the changed path; the loaded result then points at the same file
                // again.
                _setting.UpdateCalibrationResult(e.FullPath);
            }
        }

        private void FileSystemWatcher_OnDeleted(object sender, FileSystemEventArgs e)
        {
            // Uses the same match as the change handler: a calibration extension and the same
            // relative path as the loaded file.
            if (_setting.CalibrationResult != null && IsCalibrationFile(e.FullPath) &&
                _setting.GetRelativeFilePath(e.FullPath) == _setting.GetRelativeFilePath(_setting.CalibrationResult.FilePath))
            {
                // Clearing the result makes later runs and Validate fail until a calibration is
                // loaded again.
                _setting.ResetCalibrationResult();
            }
        }

        private void FileSystemWatcher_OnRenamed(object sender, RenamedEventArgs e)
        {
            // Renaming away the loaded file has the same effect as deleting it; the new name is
            // not followed.
            if (_setting.CalibrationResult != null && IsCalibrationFile(e.OldFullPath) &&
                _setting.GetRelativeFilePath(e.OldFullPath) == _setting.GetRelativeFilePath(_setting.CalibrationResult.FilePath))
            {
                // Clearing the result here means a rename back to the old name does not restore
                // it; only a later change event on that path reloads it.
                _setting.ResetCalibrationResult();
            }
        }
    }
}
