/*
 * Saves an InstantAiCtrl's device selection and analog-input channel settings to a scenario XML
 * file and loads them back. Export writes the Wizard and Scenario header and, only when a device
 * is selected, the device and channel sections. Import reads node by node and passes each Device
 * or Channels start element to the inherited reader for that section.
 */
using System.Xml;
using System.ComponentModel;
using Automation.BDaq;

namespace  Automation.BDaq.Design
{
    internal class InstantAiDesigner :   AiDesignerBase
    {

        public InstantAiDesigner() : base()
        {
        }

        /// <summary>
        /// Combines the scenario prefix with the component's hash code; for example, a hash of
        /// 12345 gives "instant_ai_12345".
        /// </summary>
        protected override string GetScenarioDataFileName()
        {
            return "instant_ai_" + Component.GetHashCode().ToString();
        }

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Analog Input");
            fileWriter.WriteElementString("Scenario", "Instant AI");
            
            InstantAiCtrl component = Component as InstantAiCtrl;
            // With DeviceNumber -1 only the two header elements are written.
            if (component.SelectedDevice.DeviceNumber != -1)
            {
                ExportDeviceInformationToFile(fileWriter); 
                ExportChannelSettingsToFile(fileWriter); 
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
                        break;
                }
            }
        }
    }
}
