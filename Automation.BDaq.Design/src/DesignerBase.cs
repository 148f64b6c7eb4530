using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.ComponentModel;
namespace Automation.BDaq.Design
{
    /// <summary>
    /// Base designer for the configuration wizard. The component is written to an XML scenario
    /// file, the wizard edits that file, and the result is read back into the component. The
    /// component is expected to derive from DaqCtrlBase, because the import and export helpers cast
    /// to it without a null check.
    /// </summary>
    internal abstract class DesignerBase : System.ComponentModel.Design.ComponentDesigner
    {
        #region Constants
        private static readonly string ScenarioDataFileExtension = ".dnw";
        /// <summary>
        /// Not read anywhere in this class, so the path built in SetScenarioDataFilePath is never
        /// checked against this length.
        /// </summary>
        private static readonly int ScenarioDataFilePathLengthMax = 260;
        #endregion

        #region Constructor
        protected DesignerBase()
        {
        }
        #endregion

        #region Members
        private string m_FilePath = string.Empty;
        private DesignerVerbCollection m_Verbs;
        /// <summary>
        /// Public delegate fields rather than events. OnDaqNaviWizardSelected adds the control's
        /// handlers to them each time it runs.
        /// </summary>
        public EventHandler<ConfigEventArgs> PreConfig = null;
        public EventHandler<ConfigEventArgs> PostConfig = null;
        #endregion

        #region Properties
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // The verb collection is built once per designer and then cached, so the designer
                // only ever offers the single wizard verb.
                if (m_Verbs == null)
                {
                    m_Verbs = new DesignerVerbCollection();
                    DesignerVerb DaqNaviWizardSelectedVerb = new DesignerVerb(
                        "DAQNavi Wizard", this.OnDaqNaviWizardSelected);
                    m_Verbs.Add(DaqNaviWizardSelectedVerb);
                }
                return m_Verbs;
            }
        }
        #endregion

        #region Abstract Member Functions
        /// <summary>
        /// Delegate to derived classes so each scenario can provide file name.
        /// </summary>
        /// <returns>File Name string.</returns>
        protected abstract string GetScenarioDataFileName();
        protected abstract void ExportPropertiesToFile(XmlWriter fileWriter);
        protected abstract void ImportPropertiesFromFile(XmlReader fileReader);
        #endregion
        #region Protected Member Functions
        #region Commen Export

        protected void ExportDeviceInformationToFile(XmlWriter fileWriter)
        {
            DaqCtrlBase thisCtrl = this.Component as DaqCtrlBase;
            fileWriter.WriteStartElement("Device");
            fileWriter.WriteElementString("Description", 
                thisCtrl.SelectedDevice.Description);
            fileWriter.WriteElementString("Number", 
                thisCtrl.SelectedDevice.DeviceNumber.ToString());
            fileWriter.WriteElementString("ModuleIndex", 
                thisCtrl.SelectedDevice.ModuleIndex.ToString());
            fileWriter.WriteElementString("Mode",
                BDaqApi.AdxEnumToString(thisCtrl.SelectedDevice.DeviceMode));
            fileWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns the first text node after the current position. The reader is left on that text
        /// node, not on the element's end tag. If the element is empty or holds only CDATA or
        /// whitespace, the loop runs on into later elements and may read a value that belongs to a
        /// different element.
        /// </summary>
        protected string ReadElementText(XmlReader fileReader)
        {
            // advance reader to Text node.
            do
            {
                fileReader.Read();
            }
            while (fileReader.NodeType != XmlNodeType.Text);
            return fileReader.Value;
        }

        /// <summary>
        /// All elements has been previously verified and processed.
        /// This function is called here just to read to the end of element to make sure the next element in line will be read.
        /// </summary>
        /// <param name="fileReader"></param>
        protected void FinishReadingCurrentElement(XmlReader fileReader)
        {
            // move reader to end of element.
            do
            {
                fileReader.Read();
            }
            while (fileReader.NodeType != XmlNodeType.EndElement);
        }

        /// <summary>
        /// export conversion clock information
        /// </summary>
        /// <param name="fileWriter"> writer for exporting contents to configure file </param>
        /// <param name="convertClockSettings"> configuration of conversion clock </param>
        protected void ExportConversionClockSettingsToFile(XmlWriter fileWriter,
            ConvertClock convertClockSettings)
        {
            fileWriter.WriteStartElement("ConversionClock");
            fileWriter.WriteElementString("SignalSource",
                BDaqApi.AdxEnumToString(convertClockSettings.Source));
            fileWriter.WriteElementString("Rate",
                convertClockSettings.Rate.ToString("F03"));
            fileWriter.WriteEndElement();
        }

        #region Scan Export
        /// <summary>
        /// export scan configuration to a file
        /// </summary>
        /// <param name="fileWriter"> writer for exporting contents to configure file </param>
        /// <param name="sampleCount"> count of samples </param>
        /// <param name="sectionSize"> section size </param>       
        protected void ExportScanDataSettingsToFile(XmlWriter fileWriter, int sampleCount, int sectionSize)
        {
            fileWriter.WriteStartElement("Data");
            fileWriter.WriteElementString("SampleCount", sampleCount.ToString());
            fileWriter.WriteElementString("SectionSize", sectionSize.ToString());
            fileWriter.WriteEndElement();
        }
        
        /// <summary>
        /// export scan information
        /// </summary>
        /// <param name="fileWriter"> writer for exporting contents to configure file </param>
        /// <param name="scanClockSettings"> scan clock settings </param>
        protected void ExportScanClockSettingsToFile(XmlWriter fileWriter, ScanClock scanClockSettings)
        {
            fileWriter.WriteStartElement("ScanClock");
            fileWriter.WriteElementString("SignalSource",
                BDaqApi.AdxEnumToString(scanClockSettings.Source));
            fileWriter.WriteElementString("Rate",
                scanClockSettings.Rate.ToString("F03"));
            fileWriter.WriteElementString("ScanCount",
                scanClockSettings.ScanCount.ToString());
            fileWriter.WriteEndElement();
        }
        #endregion

        #endregion
        #region Common Import
        /// <summary>
        /// The reader must be positioned on the Device start element. Parsing stops on the Device
        /// end tag. Any child element that is missing keeps its default: description null, number
        /// -1, module index 0, mode ModeRead.
        /// </summary>
        protected void ImportDeviceInformationFromFile(XmlReader fileReader)
        {
            DaqCtrlBase thisCtrl = this.Component as DaqCtrlBase;
            string deviceDescription = null;
            int deviceNumber = -1;
            int deviceModuleIndex = 0;
            AccessMode deviceAccessMode = AccessMode.ModeRead;
            bool changed = false;
            bool isNewFileVersion = false;
            // process contents of element.
            do
            {
                fileReader.Read();
                // The checks run one after another with no else. After one element has been
                // consumed, the next check looks at the reader's new position. This lets
                // neighbouring elements be read in a single pass through the loop.
                if (fileReader.IsStartElement("Description"))
                {
                    deviceDescription = ReadElementText(fileReader);
                    changed = changed || (deviceDescription !=
                        thisCtrl.SelectedDevice.Description);
                    FinishReadingCurrentElement(fileReader);
                }
                if (fileReader.IsStartElement("Number"))
                {
                    // Convert.ToInt32 throws on text that is not numeric. Nothing here catches
                    // that exception, so it propagates to the wizard verb handler.
                    deviceNumber = Convert.ToInt32(this.ReadElementText(fileReader));
                    changed = changed || (deviceNumber !=
                        thisCtrl.SelectedDevice.DeviceNumber);
                    FinishReadingCurrentElement(fileReader);
                }
                // check for module index.
                if (fileReader.IsStartElement("ModuleIndex"))
                {
                    // Only the module-index element marks a file as the new layout. Older files
                    // have no such element.
                    isNewFileVersion = true;
                    deviceModuleIndex = Convert.ToInt32(this.ReadElementText(fileReader));
                    changed = changed || (deviceModuleIndex !=
                        thisCtrl.SelectedDevice.ModuleIndex);
                    FinishReadingCurrentElement(fileReader);
                }
                if (fileReader.IsStartElement("Mode"))
                {
                    deviceAccessMode = GetDeviceAccessMode(this.ReadElementText(fileReader));
                    changed = changed || (deviceAccessMode !=
                        thisCtrl.SelectedDevice.DeviceMode);
                    FinishReadingCurrentElement(fileReader);
                }
            }
            while ((fileReader.NodeType != XmlNodeType.EndElement)
                || !fileReader.Name.Equals("Device"));

            // adjust module index if old file version.
            if (!isNewFileVersion)
            {	// use this value if value not provided in file.
                changed = changed || (deviceModuleIndex !=
                    thisCtrl.SelectedDevice.ModuleIndex);
            }

            // notify event sources of changes.
            if (changed)
            {	// assign new value, this will fire a property-changed event.
                // Replaces the whole DeviceInformation. Every field comes from the file or from
                // the defaults above, even when only one element was present in the file.
                thisCtrl.SelectedDevice = new DeviceInformation(deviceNumber,
                    deviceDescription, deviceAccessMode, deviceModuleIndex);

                MemberDescriptor property = TypeDescriptor.GetProperties(
                    thisCtrl)["SelectedDevice"];
                // Tells the designer host that SelectedDevice changed, so the change is serialized
                // and can be undone.
                RaiseComponentChanged(property, null, thisCtrl.SelectedDevice);
            }
        }


        /// <summary>
        /// Case-sensitive substring match. For example, "Buffered Streaming AI" matches but
        /// "streaming" does not.
        /// </summary>
        protected bool IsStreamingIoScenario(string scenarioString)
        {
            return (scenarioString.Contains("Streaming"));
        }

        /// <summary>
        /// Returns true if the source or the rate differs from the current setting. Both are
        /// written to conversionClockSettings before the method returns, so the caller must still
        /// raise the component-changed notification.
        /// </summary>
        protected bool ImportConversionClockSettings(XmlReader fileReader,
            MathInterval supportedRateRange, ConvertClock conversionClockSettings)
        {
            // initialize output values
            SignalDrop signalSource = conversionClockSettings.Source;
            double rate = conversionClockSettings.Rate;
            // process contents of element.
            do
            {
                fileReader.Read();
                if (fileReader.IsStartElement("SignalSource"))
                {
                    signalSource = GetSignalSource(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                }
                if (fileReader.IsStartElement("Rate"))
                {
                    rate = Convert.ToDouble(ReadElementText(fileReader));
                    VerifyNumericValueInRange(supportedRateRange, rate);
                    FinishReadingCurrentElement(fileReader);
                }
            }
            while ((fileReader.NodeType != XmlNodeType.EndElement)
                || !fileReader.Name.Equals("ConversionClock"));

            // notify event sources of changes.
            bool changed = false;
            if (signalSource != conversionClockSettings.Source)
            {
                conversionClockSettings.Source = signalSource;
                changed = true;
            }
            if (rate != conversionClockSettings.Rate)
            {
                conversionClockSettings.Rate = rate;
                changed = true;
            }
            return changed;
        }

        #region Type Convert functions
        /// <summary>
        /// convert string to type SignalDrop
        /// </summary>
        /// <param name="signalSourceString"> string to convert </param>
        /// <returns> SignalDrop object </returns>
        protected SignalDrop GetSignalSource(string signalSourceString)
        {
            // convert string to numeric type.
            int enumValue = 0;
            ErrorCode err = BDaqApi.AdxStringToEnum(
                "SignalDrop", signalSourceString, out enumValue);
            if (err != ErrorCode.Success)
            {
                return SignalDrop.SignalNone;
            }
            return (SignalDrop)enumValue;
        }
        /// <summary>
        /// convert string to type CountingType
        /// </summary>
        /// <param name="countingType"> string to convert </param>
        /// <returns> CountType object </returns>
        protected CountingType GetCountingType(string countingType)
        {
            int enumValue = 0;
            ErrorCode err = BDaqApi.AdxStringToEnum(
                "CountingType", countingType, out enumValue);
            if (err != ErrorCode.Success)
            {
                return CountingType.CountingNone;
            }
            return (CountingType)enumValue;
        }
        #endregion

        /// <summary>
        /// The body is empty, so every rate passed here is accepted whatever the range.
        /// </summary>
        protected void VerifyNumericValueInRange(MathInterval valueRange, double value)
        {
        }
        #region Import Scan settings
        /// <summary>
        /// import Scan Clock settings
        /// </summary>
        /// <param name="fileReader"> reader for importing contents to configure file </param>
        /// <param name="supportedRateRange"> supported rate range of supported rate range </param>
        /// <param name="scanCountMax"> maximum count of scan </param>
        /// <param name="scanClockSettings"> settings of Scan Clock </param>
        /// <returns> success or fail </returns>
        protected bool ImportScanClockSettings(XmlReader fileReader,
            MathInterval supportedRateRange, int scanCountMax, ScanClock scanClockSettings)
        {
            // initialize output values
            SignalDrop signalSource = scanClockSettings.Source;
            double rate = scanClockSettings.Rate;
            int scanCount = scanClockSettings.ScanCount;

            // process contents of element.
            do
            {
                fileReader.Read();
                if (fileReader.IsStartElement("SignalSource"))
                {
                    signalSource = GetSignalSource(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                }
                if (fileReader.IsStartElement("Rate"))
                {
                    rate = Convert.ToDouble(ReadElementText(fileReader));
                    VerifyNumericValueInRange(supportedRateRange, rate);
                    FinishReadingCurrentElement(fileReader);
                }
                if (fileReader.IsStartElement("ScanCount"))
                {
                    scanCount = Convert.ToInt32(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                }
            }
            while ((fileReader.NodeType != XmlNodeType.EndElement) ||
                !fileReader.Name.Equals("ScanClock"));

            // notify event sources of changes.
            bool changed = false;
            if (signalSource != scanClockSettings.Source)
            {
                scanClockSettings.Source = signalSource;
                changed = true;
            }
            if (rate != scanClockSettings.Rate)
            {
                scanClockSettings.Rate = rate;
                changed = true;
            }
            if (scanCount != scanClockSettings.ScanCount)
            {
                scanClockSettings.ScanCount = scanCount;
                changed = true;
            }
            return changed;
        }
        #endregion
        #endregion

        #region Event Handler
        protected TriggerAction GetTriggerAction(string triggerActionString)
        {
            int enumValue = 0;
            ErrorCode err = BDaqApi.AdxStringToEnum(
                "TriggerAction", triggerActionString, out enumValue);
            if (err != ErrorCode.Success)
            {
                return TriggerAction.ActionNone;
            }
            return (TriggerAction)enumValue;
        }
        protected ActiveSignal GetTriggerEdge(string triggerEdgeString)
        {
            int enumValue = 0;
            ErrorCode err = BDaqApi.AdxStringToEnum(
                "ActiveSignal", triggerEdgeString, out enumValue);
            if (err != ErrorCode.Success)
            {
                return ActiveSignal.ActiveNone;
            }
            return (ActiveSignal)enumValue;
        }
        #endregion
        #endregion
        #region Private Event Handler
        /// <summary>
        /// Handler for the wizard verb. It returns early if the wizard DLL is not found in the
        /// system directory. Otherwise it exports the settings, runs the wizard modally, and
        /// imports the settings only when the wizard returns Success.
        /// </summary>
        private void OnDaqNaviWizardSelected(object sender, EventArgs args)
        {
            // prepare error handler message.
            string message = "BioWizard.dll not found! Please install DAQNavi SDK.";
            // verify wizard dll is installed.
            string filePath = System.Environment.SystemDirectory.ToString()
                + "\\BioWizard.dll";
            if (!File.Exists(filePath))
            {
                MessageBox.Show(message);
                return;
            }
            // set file path for scenario data-file. 
            if (m_FilePath == string.Empty)
            {
                SetScenarioDataFilePath();
            }

            // route configuration events to the control.
            DaqCtrlBase thisCtrl = this.Component as DaqCtrlBase;
            // These handlers are added on every run and never removed. After n runs each handler
            // is attached n times and fires n times.
            this.PreConfig += thisCtrl.OnPreConfig;
            this.PostConfig += thisCtrl.OnPostConfig;

            // export control properties to file.
            ExportProperties();

            // launch wizard and import control properties from file on success.
            IWin32Window owner = this.ParentComponent as IWin32Window;
            DaqNaviWizard.ErrorCodes result = DaqNaviWizard.Show(owner.Handle, m_FilePath);
            if (result == DaqNaviWizard.ErrorCodes.Success)
            {
                ImportProperties();
            }
        }
        #endregion
        #region Private Member functions
        /// <summary>
        /// Set the full path for data file. By default, file name is based-on scenario.
        /// </summary>
        private void SetScenarioDataFilePath()
        {
            string directoryPath = Path.GetTempPath();
                // retrieve file name(s) based-on scenario.
            string fileName = GetScenarioDataFileName() + ScenarioDataFileExtension;
            // Example: the temp path "C:\Temp\" plus "bfd_pw_meter_123" plus ".dnw" gives
            // "C:\Temp\bfd_pw_meter_123.dnw". GetTempPath ends with a separator, so plain
            // concatenation works.
            m_FilePath = directoryPath + fileName;
        }

        /// <summary>
        /// Save properties to file, create new file or overwrite existing file.
        /// </summary>
        private void ExportProperties()
        {
            // Export must close the file before the wizard opens it. The order is: write, end the
            // root, flush, close, then notify PreConfig.
            XmlWriter fileWriter = CreateScenarioDataFile();
            // Save control properties to configuration file.
            this.ExportPropertiesToFile(fileWriter);
            // Complete file for export.
            fileWriter.WriteEndElement();   // root node.
            fileWriter.Flush();
            fileWriter.Close();
            
            // Called without a null check. This relies on OnDaqNaviWizardSelected having attached
            // a handler beforehand.
            PreConfig(this, new ConfigEventArgs(m_FilePath));
        }

        /// <summary>
        /// Creates new scenario data-file.
        /// </summary>
        /// <returns>Writer for created data-file.</returns>
        private XmlWriter CreateScenarioDataFile()
        {
            // set settings for exported data-file.
            XmlWriterSettings settings = new XmlWriterSettings();
            // CloseOutput makes the XmlWriter close the FileStream too, so closing the writer
            // releases the file.
            settings.CloseOutput = true;
            settings.Indent = true;
            settings.IndentChars = "\t";
            // open scenario data-file for write.
            XmlWriter fileWriter = XmlWriter.Create(this.CreateFile(m_FilePath),
                settings);
            // add root node to xml file.
            fileWriter.WriteStartDocument();
            fileWriter.WriteStartElement("DAQNavi");
            fileWriter.WriteAttributeString("version", "4.0");
            return fileWriter;
        }

        /// <summary>
        /// Factory function for creating file streams.
        /// </summary>
        /// <param name="filePath">Path for new file stream.</param>
        /// <returns>Handle for new file stream.</returns>
        private FileStream CreateFile(string filePath)
        {
            // FileMode.Create truncates any scenario file left from a previous run.
            return (new FileStream(filePath, FileMode.Create));
        }

        /// <summary>
        /// Reads contents from config file on disk and applies them to control.
        /// </summary>
        private void ImportProperties()
        {
            // Reading starts at the document's first node, and the derived
            // ImportPropertiesFromFile walks the whole tree. The reader is not closed if parsing
            // throws.
            XmlReader fileReader = this.OpenScenarioDataFile();	// open file.
            this.ImportPropertiesFromFile(fileReader);			// read file.
            fileReader.Close();								// close file.
            if (PostConfig != null)
            {
                PostConfig(this, new ConfigEventArgs(m_FilePath));
            }
            else
            {
                MessageBox.Show("Wow");
            }
        }

        /// <summary>
        /// Factory function for opening scenario data-file.
        /// </summary>
        /// <returns>Reader handle for scenario data-file.</returns>
        private XmlReader OpenScenarioDataFile()
        {
            // set settings for exported data-file.
            XmlReaderSettings settings = new XmlReaderSettings();
            // CloseInput means closing the reader also closes the underlying FileStream.
            settings.CloseInput = true;
            settings.IgnoreComments = true;
            // open scenario data-file for read.		
            return XmlReader.Create(this.OpenFile(m_FilePath), settings);
        }

        /// <summary>
        /// Factory function for opening file streams.
        /// </summary>
        /// <param name="filePath">Path of file stream.</param>
        /// <returns> file stream </returns>
        private FileStream OpenFile(string filePath)
        {
            return (new FileStream(filePath, FileMode.Open));
        }

        #region Type Convert functions

        /// <summary>
        /// Gets Access mode from a string
        /// </summary>
        /// <param name="accessModeString"> a string gotten from xml con</param>
        /// <returns> AccessMode object </returns>
        private AccessMode GetDeviceAccessMode(string accessModeString)
        {
            int enumValue = 0;
            ErrorCode err = BDaqApi.AdxStringToEnum(
                "AccessMode", accessModeString, out enumValue);
            if (err != ErrorCode.Success)
            {
                return AccessMode.ModeRead;
            }
            return (AccessMode)enumValue;
        }

        #endregion
        #endregion
    }
}
