/*
 * Builds a FileSystemWatcher over Config\Calibration under the folder given by IZalnovioService,
 * filtered to *.evrinex files, and wires four handlers for changed, created, deleted and renamed
 * files. StartWatch first discards the current watcher through StopWatch and then creates a new
 * one, so handlers are never attached twice. StopWatch detaches the handlers, disposes the watcher
 * and nulls the field, and does nothing when the field is already null.
 */
using System.IO;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Core;
namespace DALMELIO.CognexExt.Models.Common
{
    /// <summary>
    /// Watches the calibration folder under the ZALNOVIO folder for changes to *.evrinex files.
    /// </summary>
    public class UseCalibrationUtility
    {
        public const string RelativeFolder = @"Config\Calibration";
        private FileSystemWatcher _watcher;

        public UseCalibrationUtility()
        {
            // This watcher has no path; StartWatch disposes it before creating the real one.
            _watcher = new FileSystemWatcher();
        }

        public string CalibrationFilePath { get; set; }

        private void _watcher_Changed(object sender, FileSystemEventArgs e)
        {
        }

        private void _watcher_Created(object sender, FileSystemEventArgs e)
        {
        }

        private void _watcher_Deleted(object sender, FileSystemEventArgs e)
        {
        }

        private void _watcher_Renamed(object sender, RenamedEventArgs e)
        {
        }

        public void StartWatch()
        {
            if (_watcher != null)
            {
                StopWatch();
            }
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Throws if Config\Calibration does not exist under the ZALNOVIO folder.
            _watcher = new FileSystemWatcher(Path.Combine(zalnovioService.ZalnovioFolder, RelativeFolder), "*.evrinex");
            _watcher.Changed += _watcher_Changed;
            _watcher.Created += _watcher_Created;
            _watcher.Deleted += _watcher_Deleted;
            _watcher.Renamed += _watcher_Renamed;
        }

        public void StopWatch()
        {
            if (_watcher != null)
            {
                _watcher.Changed -= _watcher_Changed;
                _watcher.Created -= _watcher_Created;
                _watcher.Deleted -= _watcher_Deleted;
                _watcher.Renamed -= _watcher_Renamed;
                _watcher.Dispose();
                _watcher = null;
            }
        }
    }
}
