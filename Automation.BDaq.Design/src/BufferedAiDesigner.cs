using System.Xml;
using System.ComponentModel;
using Automation.BDaq;

namespace Automation.BDaq.Design
{
    internal class BufferedAiDesigner : AiDesignerBase
    {
        public BufferedAiDesigner( )
        {
        }

        /// <summary>
        /// A protected method to get the name of the scenario data file for the component. 
        /// </summary>
        protected override string GetScenarioDataFileName( )
        {
            // The name is based on the component's hash code. It is unique only per instance and
            // can differ between sessions.
            return "buffered_ai_" + Component.GetHashCode( ).ToString( );
        }

        /// <summary>
        /// A protected method to export properties to storage file.
        /// </summary>
        /// <param name="fileWriter"> A XmlWriter instance for exporting properties. </param>
        protected override void ExportPropertiesToFile( XmlWriter fileWriter )
        {
            fileWriter.WriteElementString( "Wizard" , "Analog Input" );

            BufferedAiCtrl bufferedAiCtrl = (BufferedAiCtrl)Component;
            // A device number of -1 writes only the Wizard and Scenario elements, with no settings
            // sections.
            if (bufferedAiCtrl.SelectedDevice.DeviceNumber == -1)
            {
                ExportUnknownScenarioInformationToFile( fileWriter );
                return;
            }
            ExportScenarioInformationToFile( fileWriter , bufferedAiCtrl.Streaming );
            ExportDeviceInformationToFile( fileWriter );
            ExportChannelSettingsToFile( fileWriter );
            ExportScanChannelSettingsToFile( fileWriter , bufferedAiCtrl.ScanChannel );
            ExportConversionClockSettingsToFile( fileWriter , bufferedAiCtrl.ConvertClock );
            int sampleUnitCount = bufferedAiCtrl.ScanChannel.Samples ;
            int intervalCount = bufferedAiCtrl.ScanChannel.IntervalCount;
            ExportScanDataSettingsToFile( fileWriter , sampleUnitCount ,  intervalCount );
            // ScanClock and the trigger sections are written only when the device reports support
            // for them. Trigger1 also requires TriggerSupported.
            if (bufferedAiCtrl.Features.BurstScanSupported)
            {
                ExportScanClockSettingsToFile( fileWriter , bufferedAiCtrl.ScanClock );
            }
            if (bufferedAiCtrl.Features.TriggerSupported)
            {
                ExportAnalogScanTriggerSettingsToFile( fileWriter , bufferedAiCtrl.Trigger , 0 );
                if (bufferedAiCtrl.Features.Trigger1Supported)
                {
                    ExportAnalogScanTriggerSettingsToFile( fileWriter , bufferedAiCtrl.Trigger1 , 1 );
                }
            }
        }

        /// <summary>
        /// A protected method to import properties from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing properties. </param>
        protected override void ImportPropertiesFromFile( XmlReader fileReader )
        {
            // Dispatches on each start element. A matched handler consumes its section, so the
            // later IsStartElement checks see the node that follows, not the same one.
            while (fileReader.Read( ))
            {
                XmlNodeType nodeType = fileReader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    if (fileReader.IsStartElement( "Scenario" ))
                    {
                        ImportScenarioSettingsFromFile( fileReader );
                    }
                    if (fileReader.IsStartElement( "Device" ))
                    {
                        ImportDeviceInformationFromFile( fileReader );
                    }
                    if (fileReader.IsStartElement( "Channels" ))
                    {
                        ImportChannelSettingsFromFile( fileReader );
                    }
                    if (fileReader.IsStartElement( "ScanChannels" ))
                    {
                        ImportScanChannelSettingsFromFile( fileReader );
                    }
                    if (fileReader.IsStartElement( "ConversionClock" ))
                    {
                        ImportConversionClockSettingsFromFile( fileReader );
                    }
                    if (fileReader.IsStartElement( "Data" ))
                    {
                        ImportDataSettingsFromFile( fileReader );
                    }
                    if (fileReader.IsStartElement( "ScanClock" ))
                    {
                        ImportScanClockSettingsFromFile( fileReader );
                    }
                    if (fileReader.IsStartElement( "Trigger" ))
                    {
                        ImportTriggerSettingsFromFile( fileReader , 0 );
                    }
                    if (fileReader.IsStartElement( "Trigger1" ))
                    {
                        ImportTriggerSettingsFromFile( fileReader , 1 );
                    }
                }
            }
        }

        /// <summary>
        /// A private method to export the scenario of an unknown device to storage file.
        /// </summary>
        /// <param name="fileWriter"> A XmlWriter instance for exporting properties. </param>
        private void ExportUnknownScenarioInformationToFile( XmlWriter fileWriter )
        {
            fileWriter.WriteElementString( "Scenario", "Buffered AI" );
        }

        /// <summary>
        /// A private method to export the scenario to storage file.
        /// </summary>
        /// <param name="fileWriter"> A XmlWriter instance for exporting properties. </param>
        /// <param name="streaming"> To indicate the data scenario. If true, streaming is configured. Otherwise, onebuffered is configured. </param>
        private void ExportScenarioInformationToFile( XmlWriter fileWriter , bool streaming  )
        {
            fileWriter.WriteElementString( "Scenario", streaming ? "Streaming AI" : "One Buffered AI" );
        }

        /// <summary>
        /// A private method to import the scenario from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing properties. </param>
        private void ImportScenarioSettingsFromFile( XmlReader fileReader )
        {
            // ReadElementText and FinishReadingCurrentElement leave the reader past the Scenario
            // element. The text is turned into the Streaming flag.
            bool streaming = IsStreamingIoScenario( ReadElementText( fileReader ) );
            FinishReadingCurrentElement( fileReader );
            BufferedAiCtrl bufferedAiCtrl = (BufferedAiCtrl)Component;
            if( streaming != bufferedAiCtrl.Streaming)
            {
                bufferedAiCtrl.Streaming = streaming;
                // The designer is told which property changed only when the value actually
                // differs, which avoids needless change notices.
                MemberDescriptor curHpropDesc = TypeDescriptor.GetProperties(bufferedAiCtrl)["Streaming"];
                this.RaiseComponentChanged( curHpropDesc , null , bufferedAiCtrl.Streaming );
            }
        }


        /// <summary>
        /// A private method to import scan channel settings from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing scan channel settings. </param>
        private void ImportScanChannelSettingsFromFile( XmlReader fileReader )
        {
            BufferedAiCtrl bufferedAiCtrl = (BufferedAiCtrl)Component;

            bool scanChSettingChanged = ImportScanChannelSettings( fileReader  , bufferedAiCtrl.Features.ChannelCountMax , bufferedAiCtrl.ScanChannel );
            if (scanChSettingChanged)
            {
                MemberDescriptor curHpropDesc = TypeDescriptor.GetProperties( bufferedAiCtrl )["ScanChannel"];
                this.RaiseComponentChanged( curHpropDesc , null , bufferedAiCtrl.ScanChannel );
            }
        }

        /// <summary>
        /// A private method to import conversion clock settings from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing conversion clock settings. </param>
        private void ImportConversionClockSettingsFromFile( XmlReader fileReader )
        {
            BufferedAiCtrl bufferedAiCtrl = (BufferedAiCtrl)Component;

            bool convSettingChanged = ImportConversionClockSettings( fileReader , bufferedAiCtrl.Features.ConvertClockRange , bufferedAiCtrl.ConvertClock );
            if (convSettingChanged)
            {
                MemberDescriptor curHpropDesc = TypeDescriptor.GetProperties( bufferedAiCtrl )["ConvertClock"];
                this.RaiseComponentChanged( curHpropDesc , null , bufferedAiCtrl.ConvertClock );
            }
        }

        /// <summary>
        /// A private method to import data settings from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing data settings. </param>
        private void ImportDataSettingsFromFile( XmlReader fileReader )
        {
            BufferedAiCtrl bufferedAiCtrl = (BufferedAiCtrl)Component;

            bool scanDataSettingChanged = ImportAnalogScanDataSettings( fileReader , bufferedAiCtrl.ScanChannel );
            if (scanDataSettingChanged)
            {
                // The Data section updates ScanChannel too, so its notice names the ScanChannel
                // property.
                MemberDescriptor curHpropDesc = TypeDescriptor.GetProperties( bufferedAiCtrl )["ScanChannel"];
                this.RaiseComponentChanged( curHpropDesc , null , bufferedAiCtrl.ScanChannel );
            }
        }

        /// <summary>
        /// A private method to import scan clock settings from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing scan clock settings. </param>
        private void ImportScanClockSettingsFromFile( XmlReader fileReader )
        {
            BufferedAiCtrl bufferedAiCtrl = (BufferedAiCtrl)Component;
            // On devices without burst scan support, the ScanClock section is not read here. The
            // main loop then walks through its child nodes, none of which match a section name.
            if( !bufferedAiCtrl.Features.BurstScanSupported )
            {
                return;
            }
            bool scanClockSettingChanged = ImportScanClockSettings( fileReader , bufferedAiCtrl.Features.ScanClockRange , bufferedAiCtrl.Features.ScanCountMax , bufferedAiCtrl.ScanClock );
            if (scanClockSettingChanged)
            {
                MemberDescriptor curHpropDesc = TypeDescriptor.GetProperties( bufferedAiCtrl )["ScanClock"];
                this.RaiseComponentChanged( curHpropDesc , null , bufferedAiCtrl.ScanClock );
            }
        }

        /// <summary>
        /// A private method to import trigger settings from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing trigger settings. </param>
        private void ImportTriggerSettingsFromFile( XmlReader fileReader , int triggerIndex )
        {           
            BufferedAiCtrl bufferedAiCtrl = (BufferedAiCtrl)Component;
            // Without trigger support, both trigger sections are skipped. Trigger1 additionally
            // needs Trigger1Supported, checked below.
            if( !bufferedAiCtrl.Features.TriggerSupported )
            {
                return;
            }

            if( bufferedAiCtrl.Features.TriggerSupported && (triggerIndex == 0) )
            {
                bool trgsSettingChanged = ImportAnalogScanTriggerSettings( fileReader 
                                                                         , bufferedAiCtrl.Features.TriggerDelayRange 
                                                                         , bufferedAiCtrl.ScanChannel.ChannelCount
                                                                         , bufferedAiCtrl.Trigger
                                                                         , triggerIndex );
                if( trgsSettingChanged )
                {
                    MemberDescriptor curHpropDesc = TypeDescriptor.GetProperties( bufferedAiCtrl )["Trigger"];
                    this.RaiseComponentChanged( curHpropDesc , null , bufferedAiCtrl.Trigger );
                }
            }

            if( bufferedAiCtrl.Features.Trigger1Supported && (triggerIndex == 1) )
            {
                bool trgs1SettingChanged = ImportAnalogScanTriggerSettings( fileReader 
                                                                          , bufferedAiCtrl.Features.TriggerDelayRange 
                                                                          , bufferedAiCtrl.ScanChannel.ChannelCount
                                                                          , bufferedAiCtrl.Trigger1
                                                                          , triggerIndex );
                if( trgs1SettingChanged )
                {
                    MemberDescriptor curHpropDesc = TypeDescriptor.GetProperties( bufferedAiCtrl )["Trigger1"];
                    this.RaiseComponentChanged(  curHpropDesc , null , bufferedAiCtrl.Trigger1 );
                }
            }           
        }
    }
}
