/*
 * Stores the calibration step's settings: the name of the space it creates and the calibration
 * file it uses, kept as a path relative to ZalnovioFolder when the file lies inside that folder.
 * Loading goes through LoadCalibrationResult. Every assignment of CalibrationResult makes its path
 * relative and resets the owning atom's first-run flag. The atom's file watcher calls
 * UpdateCalibrationResult and ResetCalibrationResult to follow changes on disk.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Calibration
{
    public class AtomUseCalibrationSetting : AtomAlgoSettingBase
    {
        private const string SegCalibrationFilePath = "CalibrationFilePath";
        private const string SegCalibrationType = "CalibrationType";

        private const string SegSpaceName = "SpaceName";

        /// <summary>
        /// 当前的校准文件产生的空间名称
        /// </summary>
        public string SpaceName { get; set; } = "Calibration";

        public AtomUseCalibrationSetting(IAtom atom) : base(atom)
        {
        }

        private CalibrationResult _calibrationResult;
        /// <summary>
        /// The private setter acts only when the reference changes. It rewrites FilePath to its
        /// relative form and clears the atom's IsCheckerBoardPerspectiveRunSuccessed, so the next
        /// perspective run counts as a first run.
        /// </summary>
        public CalibrationResult CalibrationResult
        {
            get => _calibrationResult;
            private set
            {
                if (_calibrationResult != value)
                {
                    _calibrationResult = value;
                    var atomUseCalibration = Atom as AtomUseCalibration;
                    if (_calibrationResult != null)
                    {
                        _calibrationResult.FilePath = GetRelativeFilePath(_calibrationResult.FilePath);
                    }
                    atomUseCalibration.IsCheckerBoardPerspectiveRunSuccessed = false;
                }
            }
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            // A missing attribute yields null, which Validate reports as a missing space name.
            SpaceName = XmlHelper.GetAttributeValue(ele, SegSpaceName, null as string);

            string filePath = XmlHelper.GetAttributeValue(ele, SegCalibrationFilePath, null as string);

            // If the saved path no longer exists (a relative one under the project folder, a rooted
            // one as given), falls back to the same file name inside the calibration subfolder, so
            // projects moved between machines still find their file.
            if (!File.Exists(Path.IsPathRooted(filePath) ? filePath : ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + "\\" + filePath))
            {
                filePath = CalibrationFileHelper.SegRelativeFolder + "\\" + Path.GetFileName(filePath);
            }

            if (!string.IsNullOrEmpty(filePath))
            {
                CalibrationResult = LoadCalibrationResult(filePath);
            }
        }

        protected override XElement DoSerialize()
        {
            XElement eleSetting = base.DoSerialize();

            eleSetting.SetAttributeValue(SegSpaceName, SpaceName);

            if (CalibrationResult != null)
            {
                // Written in relative form so the stored path does not depend on where
                // ZalnovioFolder lies.
                eleSetting.SetAttributeValue(SegCalibrationFilePath, GetRelativeFilePath(CalibrationResult.FilePath));
                eleSetting.SetAttributeValue(SegCalibrationType, CalibrationResult.CalibrationType);
            }
            return eleSetting;
        }

        /// <summary>
        /// Relative paths are resolved against ZalnovioFolder. A missing file yields null, which
        /// clears the result when it is assigned.
        /// </summary>
        private CalibrationResult LoadCalibrationResult(string filePath)
        {
            var service = ServiceManager.Instance.GetService<IZalnovioService>();

            string totalFilePath = Path.IsPathRooted(filePath) ? filePath : Path.Combine(service.ZalnovioFolder, filePath);
            if (File.Exists(totalFilePath))
            {
                return CalibrationFileHelper.LoadCalibrationFile(totalFilePath);
            }
            return null;
        }

        public void UpdateCalibrationResult(string filePath)
        {
            CalibrationResult = LoadCalibrationResult(filePath);
        }

        public void ResetCalibrationResult()
        {
            CalibrationResult = null;
        }

        /// <summary>
        /// Returns the text after the last backslash, e.g. C:\a\b.cal gives b.cal; null or empty
        /// input gives null.
        /// </summary>
        public string GetFileName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            return path.Split('\\').Last();
        }

        /// <summary>
        /// Strips the folder prefix from rooted paths inside ZalnovioFolder, e.g. with folder D:\P
        /// the path D:\P\Cal\x.cal becomes Cal\x.cal. Other paths, and null or empty ones, come
        /// back unchanged. The prefix test matches exact text, so a folder written in different
        /// case does not match.
        /// </summary>
        public string GetRelativeFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return filePath;
            }

            var service = ServiceManager.Instance.GetService<IZalnovioService>();
            var folder = service.ZalnovioFolder + "\\";

            if (Path.IsPathRooted(filePath) && filePath.StartsWith(folder))
            {
                return filePath.Remove(0, folder.Length);
            }
            return filePath;
        }
    }
}
