/*
 * Designer for an InstantDoCtrl that saves and restores a static digital-output scenario as XML.
 * Export always writes the wizard and scenario names. Device information, and port direction masks
 * for port-programmable devices, follow only when a device is selected, meaning its device number
 * is not -1. Import scans the whole document and hands Device and Ports sections to the shared
 * base-class readers. It ignores Ports when the device's ports are not programmable.
 */
using Automation.BDaq.Design;
using System.Xml;

namespace Automation.BDaq.Design
{
    internal class InstantDoDesigner : DioDesignerBase
    {
        public InstantDoDesigner()
        {
        }

        protected override string GetScenarioDataFileName()
        {
            // Combines a fixed prefix with the component's hash code, e.g. a hash of 123 gives
            // instant_do_123.
            return "instant_do_" + Component.GetHashCode().ToString();
        }

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Digital Input/Output");
            fileWriter.WriteElementString("Scenario", "Static DO");
            InstantDoCtrl instantDoControl = (InstantDoCtrl)(Component as InstantDoCtrl);
            if (instantDoControl.SelectedDevice.DeviceNumber != -1)
            {
                ExportDeviceInformationToFile(fileWriter);

                if (instantDoControl.Features.PortProgrammable)
                {
                    ExportPortDirectionSettingsToFile(fileWriter);
                }
            }
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            // Every node is visited. The Features checked for a Ports section are read when that
            // section is reached, after any earlier Device section has been imported.
            while (fileReader.Read())
            {
                switch (fileReader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (fileReader.IsStartElement("Device"))
                        {
                            ImportDeviceInformationFromFile(fileReader);
                        }
                        if (fileReader.IsStartElement("Ports"))
                        {
                            InstantDoCtrl instantDoControl = (InstantDoCtrl)(Component as InstantDoCtrl);
                            if (instantDoControl.Features.PortProgrammable)
                            {
                                ImportPortDirectionSettingsFromFile(fileReader, instantDoControl.Features.PortCount);
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
        }
    }
}
