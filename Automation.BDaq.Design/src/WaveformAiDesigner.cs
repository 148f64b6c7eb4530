/*
 * Saves and restores a WaveformAiCtrl's settings in a scenario XML file. Export writes the Wizard
 * and Scenario header and, only when a device is selected, the device, channel, conversion and
 * record sections, followed by trigger sections guarded by feature flags. Import dispatches each
 * recognized start element to its reader. The conversion, record and trigger readers here delegate
 * parsing to shared base methods that report whether anything changed, and they raise a change
 * notification for the matching property only in that case.
 */
using System.Reflection;
using System.Xml;
using System.ComponentModel;
using Automation.BDaq;

namespace  Automation.BDaq.Design
{
    internal class  WaveformAiDesigner : AiDesignerBase 
    {

        public WaveformAiDesigner() : base()
        {
        }

        /// <summary>
        /// Combines the prefix with the component's hash code; for example, a hash of 321 gives
        /// "waveform_ai_321".
        /// </summary>
        protected override string GetScenarioDataFileName()
        {
            return "waveform_ai_" + Component.GetHashCode().ToString();
        }

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Analog Input");
            fileWriter.WriteElementString("Scenario", "Waveform AI");
            
            WaveformAiCtrl component = Component as WaveformAiCtrl;
            if (component.SelectedDevice.DeviceNumber != -1)
            {
                ExportDeviceInformationToFile(fileWriter); 
                ExportChannelSettingsToFile(fileWriter); 
                // Conversion is written before the triggers, so on import it is applied first and
                // the trigger readers see the imported Conversion.ChannelCount.
                ExportConversionSettingsToFile(fileWriter, component.Conversion);
                ExportRecordSettingsToFile(fileWriter, component.Record);
                // Trigger is written as index 0 only when TriggerSupported is set, and Trigger1 is
                // written as index 1 only when Trigger1Supported is also set.
                if(component.Features.TriggerSupported)
                {
                    ExportAnalogScanTriggerSettingsToFile(fileWriter, component.Trigger, 0);
                    if(component.Features.Trigger1Supported)
                    {
                        ExportAnalogScanTriggerSettingsToFile(fileWriter, component.Trigger1, 1);
                    }

                }
            }
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            while(fileReader.Read())
            {
                switch(fileReader.NodeType)
                {
                    case  XmlNodeType.Element :
                        if(fileReader.IsStartElement("Device"))
                        {
                             ImportDeviceInformationFromFile(fileReader);
                        }
                        if(fileReader.IsStartElement("Channels"))
                        {
                            ImportChannelSettingsFromFile(fileReader);
                        }
                        if(fileReader.IsStartElement("Conversion"))
                        {
                             ImportConversionSettingsFromFile(fileReader);
                        }
                        if(fileReader.IsStartElement("Record") )
                        {
                            ImportRecordSettingsFromFile(fileReader);
                        }
                        // The Trigger and Trigger1 elements map to indexes 0 and 1, which decide
                        // which trigger object the reader fills.
                        if(fileReader.IsStartElement("Trigger"))
                        {
                            ImportTriggerSettingsFromFile(fileReader, 0);
                        }
                        if(fileReader.IsStartElement("Trigger1"))
                        {
                            ImportTriggerSettingsFromFile(fileReader, 1);
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Passes Features and the Conversion object to ImportConversionSettings, which updates
        /// Conversion and returns whether any value changed.
        /// </summary>
        private void ImportConversionSettingsFromFile(XmlReader fileReader)
        {
	        WaveformAiCtrl component = Component as WaveformAiCtrl;
            bool conversionSettingsChanged = ImportConversionSettings(fileReader, component.Features,
                                                                        component.Conversion); 
            if(conversionSettingsChanged)
            {
                MemberDescriptor member = TypeDescriptor.GetProperties(component)["Conversion"];
                RaiseComponentChanged(member, null, component.Conversion);
            }
        }
       
        /// <summary>
        /// Follows the same pattern for Record: the shared reader updates the Record object, and a
        /// notification follows only when something changed.
        /// </summary>
        private void ImportRecordSettingsFromFile(XmlReader fileReader)
        {
            WaveformAiCtrl component = Component as WaveformAiCtrl;
            bool recordSettingsChanged = ImportRecordSettings(fileReader, component.Features,
                                                              component.Record); 
            if(recordSettingsChanged)
            {
                MemberDescriptor member = TypeDescriptor.GetProperties(component)["Record"];
                RaiseComponentChanged(member, null, component.Record);
            }

        }

        private void ImportTriggerSettingsFromFile(XmlReader fileReader, int triggerIndex)
        {
            WaveformAiCtrl component = Component as WaveformAiCtrl;
            // Without trigger support the section is ignored and the component keeps its current
            // trigger settings.
            if(!component.Features.TriggerSupported)
            {
                  return;
            }

            // triggerIndex selects the target: 0 updates Trigger, and 1 updates Trigger1 only if
            // Trigger1Supported is set, so otherwise a Trigger1 element changes nothing. Both use
            // the same delay range and the current Conversion.ChannelCount.
            if(component.Features.TriggerSupported && triggerIndex == 0)
            {
                bool triggerSettingsChanged = ImportAnalogScanTriggerSettings(fileReader, 
                                                                              component.Features.TriggerDelayRange,
                                                                              component.Conversion.ChannelCount,
                                                                              component.Trigger, triggerIndex); 
                // The notification names Trigger or Trigger1 to match the object that was actually
                // changed.
                if(triggerSettingsChanged)
                {
                    MemberDescriptor member = TypeDescriptor.GetProperties(component)["Trigger"];
                    RaiseComponentChanged(member, null, component.Trigger);
                }

            }
            if(component.Features.Trigger1Supported && triggerIndex == 1)
            {
                bool trigger1SettingsChanged = ImportAnalogScanTriggerSettings(fileReader, 
                                                                               component.Features.TriggerDelayRange,
                                                                               component.Conversion.ChannelCount,
                                                                               component.Trigger1, triggerIndex); 
                if(trigger1SettingsChanged)
                {
                    MemberDescriptor member = TypeDescriptor.GetProperties(component)["Trigger1"];
                    RaiseComponentChanged(member, null, component.Trigger1);
                } 
            }
        }
    }
}
