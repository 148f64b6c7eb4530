/*
 * Keeps a space name and a loaded calibration result for an operator setting. The calibration file
 * path is written to XML relative to the Zalnovio folder, so the procedure stays valid when that
 * folder moves. Deserialization and UpdateCalibrationResult both load through
 * LoadCalibrationResult. That method resolves a relative path against the folder, reads the file
 * only if it exists, and yields null otherwise. Every assignment goes through the private setter,
 * which rewrites the loaded result's FilePath to the relative form.
 */
using System.IO;
using System.Xml.Linq;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Tools3D.UsePyramidCalibration
{
    public class AtomUsePyramidCalibrationSetting : AtomAlgoSettingSpecBase
    {
        #region 序列化常量
        private const string SegCalibrationFilePath = "CalibrationFilePath";
        private const string SegCalibrationType = "CalibrationType";
        private const string SegSpaceName = "SpaceName";
        /// <summary>
        /// Backing field for CalibrationResult. In this class it is written only by the property
        /// setter, so the path rewrite cannot be skipped.
        /// </summary>
        private CalibrationResult _calibrationResult;
        #endregion

        public AtomUsePyramidCalibrationSetting(IAtom atom) : base(atom)
        {
        }

        #region 公共属性值
        /// <summary>
        /// On deserialization the current value is passed as the default, so "Calibration3D"
        /// survives when the attribute is absent.
        /// </summary>
        public string SpaceName { get; set; } = "Calibration3D";

        /// <summary>
        /// Stored paths become relative to the ZALNOVIO folder whenever a new result is set.
        /// </summary>
        public CalibrationResult CalibrationResult
        {
            get => _calibrationResult;
            private set
            {
                //防止循环引用
                if (_calibrationResult != value)
                {
                    _calibrationResult = value;

                    if (_calibrationResult != null)
                    {
                        // The loaded object's own FilePath is changed in place. A path outside the
                        // folder, or one that is already relative, comes back unchanged from
                        // GetRelativeFilePath.
                        _calibrationResult.FilePath = GetRelativeFilePath(_calibrationResult.FilePath);
                    }
                }
            }
        }
        #endregion

        #region 序列化
        protected override XElement DoSerialize()
        {
            var result = base.DoSerialize();
            result.SetAttributeValue(SegSpaceName, SpaceName);
            // SpaceName is always written. The calibration attributes are written only when a
            // result is loaded.
            if (CalibrationResult != null)
            {
                // The path is written relative to the ZALNOVIO folder, so the procedure can move along
                // with that folder.
                result.SetAttributeValue(SegCalibrationFilePath, GetRelativeFilePath(CalibrationResult.FilePath));
                result.SetAttributeValue(SegCalibrationType, CalibrationResult.CalibrationType);
            }
            return result;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            SpaceName = ele.GetAttributeValue(SegSpaceName, SpaceName);

            //反序列化Calibration对象
            var filePath = ele.GetAttributeValue<string>(SegCalibrationFilePath, null);
            // When there is no path attribute, the current CalibrationResult is left as it is
            // rather than cleared.
            if (!string.IsNullOrEmpty(filePath))
            {
                CalibrationResult = LoadCalibrationResult(filePath);
            }
        }
        #endregion

        #region 帮助方法
        //更新标定数据
        public void UpdateCalibrationResult(string filePath)
        {
            // The file is read at once. If the file does not exist, the current result is replaced
            // by null.
            CalibrationResult = LoadCalibrationResult(filePath);
        }

        //重置标定数据
        public void ResetCalibrationResult()
        {
            CalibrationResult = null;
        }

        //根据绝对路径，计算出相对路径
        public string GetRelativeFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return filePath;
            }

            // The trailing backslash makes the prefix test match whole folder names only, so
            // "D:\ZalnovioX\a" does not count as inside "D:\Zalnovio". The string comparison is
            // case-sensitive.
            var zalnovioFolder = DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + "\\";
            if (Path.IsPathRooted(filePath) && filePath.StartsWith(zalnovioFolder))
            {
                // For example, with ZalnovioFolder "D:\Zalnovio", "D:\Zalnovio\Cal\a.pyr" becomes "Cal\a.pyr".
                return filePath.Remove(0, zalnovioFolder.Length);
            }

            return filePath;
        }

        //绝对路径加载标定数据
        private CalibrationResult LoadCalibrationResult(string filePath)
        {
            //用相对路径保存文件。计算出绝对路径 （兼容以前绝对文件路径）
            var zalnovioFolder = DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder;
            // Relative paths are taken from the ZALNOVIO folder; older absolute paths are used as they
            // are.
            var fullPath = Path.IsPathRooted(filePath) ? filePath : Path.Combine(zalnovioFolder, filePath);

            // A missing file returns null, which the setter stores as "no calibration".
            if (File.Exists(fullPath))
            {
                return CalibrationFileHelper.LoadCalibrationFile(fullPath);
            }

            return null;
        }
        #endregion
    }
}
