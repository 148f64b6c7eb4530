using System.IO;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Serilogger
{
    /// <summary>
    /// Settings of the file logs: the file format comes from the program's SerilogConfig.xml (its
    /// root's OutputTemplate and FileSizeLimitBytes attributes, defaults when absent); the user's
    /// settings (display count, days kept, running level) are saved with the project.
    /// </summary>
    public class SeriloggerConfig : ILogConfig
    {
        private const string SegSerilogConfig = "SerilogConfig";
        private const string DefaultOutputTemplate = "{TimeStamp} {ThreadId} {Message}{NewLine}";
        private const long DefaultFileSizeLimitBytes = 10485760;
        private const int DefaultDisplayCount = 100;
        private const int DefaultRetainedFileTimeLimit = 30;

        public SeriloggerConfig(string configPath)
        {
            OutputTemplate = DefaultOutputTemplate;
            FileSizeLimitBytes = DefaultFileSizeLimitBytes;
            if (File.Exists(configPath))
            {
                var root = XElement.Load(configPath);
                OutputTemplate = root.GetAttributeValue("OutputTemplate", DefaultOutputTemplate);
                FileSizeLimitBytes = root.GetAttributeValue("FileSizeLimitBytes", DefaultFileSizeLimitBytes);
            }
            Clean();
        }

        public string OutputTemplate { get; }

        public long FileSizeLimitBytes { get; }

        public int DisplayCount { get; set; }

        public int RetainedFileTimeLimit { get; set; }

        public LogLevel Level { get; set; }

        /// <summary>
        /// The Logs folder of the open project; read each time a log file is opened.
        /// </summary>
        public string FolderPath => Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, "Logs");

        /// <summary>
        /// Puts the user's settings back to their defaults.
        /// </summary>
        public void Clean()
        {
            DisplayCount = DefaultDisplayCount;
            RetainedFileTimeLimit = DefaultRetainedFileTimeLimit;
            Level = LogLevel.Info;
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegSerilogConfig);
            ele.SetAttributeValue(nameof(DisplayCount), DisplayCount);
            ele.SetAttributeValue(nameof(RetainedFileTimeLimit), RetainedFileTimeLimit);
            ele.SetAttributeValue(nameof(Level), Level);
            return ele;
        }

        /// <summary>
        /// Takes the element that Serialize's result was saved in.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            var config = ele?.Element(SegSerilogConfig);
            if (config == null)
                return;
            DisplayCount = config.GetAttributeValue(nameof(DisplayCount), DefaultDisplayCount);
            RetainedFileTimeLimit = config.GetAttributeValue(nameof(RetainedFileTimeLimit), DefaultRetainedFileTimeLimit);
            Level = config.GetAttributeValue(nameof(Level), LogLevel.Info);
        }
    }
}
