/*
 * Exports an event counter control's settings as the fixed Wizard "Counter" and Scenario "Event
 * Counter" elements, adding the device and counter-channel sections only when a device is
 * selected. On import it reads back only the Device and Channel elements; the Scenario element is
 * never read because it never varies.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;

namespace Automation.BDaq.Design
{
    internal class EventCounterDesigner : CounterDesignerBase
    {
        #region Public methods
        public EventCounterDesigner() { }
        #endregion

        #region Classes & Enums

        #endregion

        #region Protected Methods
        protected override string GetScenarioDataFileName()
        {
            return "event_counter_" + Component.GetHashCode();
        }

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Counter");
            fileWriter.WriteElementString("Scenario", "Event Counter");

            EventCounterCtrl eventCounterCtrl = Component as EventCounterCtrl;
            // With DeviceNumber -1 (no device) only the two fixed elements are written.
            if (eventCounterCtrl.SelectedDevice.DeviceNumber != -1)
            {
                ExportDeviceInformationToFile(fileWriter);
                ExportCounterChannelSettingsToFile(fileWriter);
            }
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            // The cast to CntrCtrlBase supplies ChannelCountMax, which bounds the channel import.
            CntrCtrlBase evtCntrCtrl = Component as CntrCtrlBase;
            while (fileReader.Read())
            {
                XmlNodeType nType = fileReader.NodeType;
                if (nType == XmlNodeType.Element)
                {
                    if (fileReader.IsStartElement("Device"))
                    {
                        ImportDeviceInformationFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("Channel"))
                    {
                        ImportCounterChannelSettingsFromFile(fileReader, evtCntrCtrl.Features.ChannelCountMax);
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        #endregion

        #region Member variables
        #endregion
    }
}
