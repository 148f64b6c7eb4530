/*
 * Saves and restores InstantAoCtrl settings as XML scenario data through AoDesignerBase helpers.
 * Export writes Wizard "Analog Output" and Scenario "Static AO", and adds device and channel
 * settings only when a device is selected. Import passes Device and Channels elements to the base
 * helpers and ignores every other element.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;

using Automation.BDaq;

namespace Automation.BDaq.Design
{
    internal class InstantAoDesigner : AoDesignerBase
    {
        public InstantAoDesigner()
        { }

        protected override string GetScenarioDataFileName()
        {
            // The hash code suffix gives each component instance its own scenario data file name.
            return "instant_ao_" + Component.GetHashCode().ToString();
        }

        #region Import & Export
        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Analog Output");
            fileWriter.WriteElementString("Scenario", "Static AO");

            InstantAoCtrl aoCtrl = (this.Component) as InstantAoCtrl;
            // With DeviceNumber -1 no device or channel settings are written, only the two header
            // elements.
            if (aoCtrl.SelectedDevice.DeviceNumber != -1)
            {
                base.ExportDeviceInformationToFile(fileWriter);
                base.ExportChannelSettingsToFile(fileWriter);
            }
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            while (fileReader.Read())
            {
                if (fileReader.NodeType == XmlNodeType.Element)
                {
                    if (fileReader.IsStartElement("Device"))
                    {
                        ImportDeviceInformationFromFile(fileReader);
                    }
                    if (fileReader.IsStartElement("Channels"))
                    {
                        ImportChannelSettingsFromFile(fileReader);
                    }
                }
            }
        }

        #endregion
    }
}
