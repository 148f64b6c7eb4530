/*
 * Keeps an enable flag and a file name for a calibration CSV file and loads that file's first data
 * row into TrainData. Deserialize reads both attributes and, when enabled, loads the file at once
 * from TrainFileDirectory. Serialize writes only the flag and the name, never the loaded numbers,
 * so TrainData is rebuilt from the file on each load.
 */
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation
{
    /// <summary>
    /// Optional calibration file, stored by name only and resolved inside a fixed folder under the
    /// service's ZALNOVIO folder.
    /// </summary>
    public class Setting_Train : ISerialize, IValidate
    {
        private const string SegEnableTrainFile = "EnableTrainFile";
        private const string SegTrainFileName = "TrainFileName";
        private const string SegTrainFileRelativeFolder = @"Config\FlowAndTool\Calibration";

        private bool _enableTrainFile = false;
        private AtomInputSettingBase _setting;
        private string _trainFileName = string.Empty;

        public Setting_Train(AtomInputSettingBase set)
        {
            _setting = set;
        }

        /// <summary>
        /// Resolved on every access through the service locator, so the folder follows the current
        /// ZalnovioFolder.
        /// </summary>
        public string TrainFileDirectory => Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, SegTrainFileRelativeFolder);

        public TrainData TrainData { get; private set; }
        public bool EnableTrainFile
        {
            get => _enableTrainFile;
            set => _enableTrainFile = value;
        }
        public string TrainFileName
        {
            get => _trainFileName;
            set => _trainFileName = value;
        }

        /// <summary>
        /// An enabled setting with an empty name passes validation; only a named file that is
        /// absent from TrainFileDirectory is reported.
        /// </summary>
        public bool ValidateRefItems(AtomBase atom)
        {
            var valid = true;

            if (EnableTrainFile && !string.IsNullOrEmpty(TrainFileName) &&
                !File.Exists(Path.Combine(TrainFileDirectory, TrainFileName)))
            {
                atom.AppendBuildMessage("0x0045009D", "\"" + TrainFileName + "\"" + TranslateHelper.Translate("Atom.GuideCalculation.Train.TrainFile.NotExsit"));
                valid = false;
            }
            return valid;
        }

        public void Deserialize(XElement ele)
        {
            _enableTrainFile = XmlHelper.GetAttributeValue(ele, SegEnableTrainFile, false);
            _trainFileName = XmlHelper.GetAttributeValue(ele, SegTrainFileName, string.Empty);
            // When the flag is off, TrainData is left as it was rather than cleared. When enabled
            // with an empty name, the combined path is the folder itself, File.Exists returns
            // false for it, and TrainData becomes null.
            if (_enableTrainFile)
            {
                ReadTrainFile(Path.Combine(TrainFileDirectory, TrainFileName));
            }
        }

        public XElement Serialize()
        {
            var result = new XElement(AtomGuideCalculationSetting.SegSettingStep);
            result.SetAttributeValue(SegEnableTrainFile, _enableTrainFile);
            result.SetAttributeValue(SegTrainFileName, _trainFileName);

            return result;
        }

        /// <summary>
        /// TrainData is replaced even when reading fails, so a failed read leaves it null.
        /// </summary>
        public void ReadTrainFile(string path)
        {
            this.TrainData = ReadFile(path);
        }

        public void ResetTrainData()
        {
            this.TrainData = null;
        }

        /// <summary>
        /// The result is null if the file is missing, has fewer than two lines, or its second line
        /// has fewer than six fields. Only that second line is read, and fields past the sixth are
        /// ignored. For example, the row "10.5,20,0.5,300,400,1" gives RobotX 10.5, RobotY 20,
        /// RobotR 0.5, ImageX 300, ImageY 400 and ImageR 1.
        /// </summary>
        public TrainData ReadFile(string path)
        {
            TrainData result = null;
            try
            {
                if (File.Exists(path))
                {
                    //RobotX,RobotY,RobotR,ImageX,ImageY,ImageR
                    var lines = File.ReadAllLines(path);
                    if (lines.Length >= 2)//第一行是标题
                    {
                        string[] values = lines[1].Split(',');
                        if (values.Length >= 6)
                        {
                            result = new TrainData();
                            // Parsing uses the invariant culture, so the decimal separator is a dot
                            // and does not conflict with the comma field separator.
                            result.RobotX = double.Parse(values[0], CultureInfo.InvariantCulture);
                            result.RobotY = double.Parse(values[1], CultureInfo.InvariantCulture);
                            result.RobotR = double.Parse(values[2], CultureInfo.InvariantCulture);
                            result.ImageX = double.Parse(values[3], CultureInfo.InvariantCulture);
                            result.ImageY = double.Parse(values[4], CultureInfo.InvariantCulture);
                            result.ImageR = double.Parse(values[5], CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            catch
            {
                // Any read or parse exception, such as a field that is not a number, is swallowed
                // here, so callers see null instead of an exception.
                result = null;
            }
            return result;
        }

    }
}
