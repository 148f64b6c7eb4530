/*
 * Saves and restores BufferedEventCounterCtrl settings as XML scenario data through the
 * CounterDesignerBase helpers. Export always writes Wizard "Counter" and Scenario "Buffered Event
 * Counting". When a device is selected, it adds device, channel, sample clock, record and trigger
 * settings. Import scans every element and hands Device, Channel, SampleClockSource, Record and
 * Trigger elements to the matching base helper.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;

using Automation.BDaq;

namespace Automation.BDaq.Design
{
    internal class BufferedEventCounterDesigner : CounterDesignerBase
    {
        public BufferedEventCounterDesigner()
        { }

        protected override string GetScenarioDataFileName()
        {
            // The prefix plus the component's hash code gives each component instance its own
            // scenario data file name.
            return "bfd_event_counter_" + Component.GetHashCode().ToString();
        }

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Counter");
            fileWriter.WriteElementString("Scenario", "Buffered Event Counting");

            BufferedEventCounterCtrl bfdEcCtrl = (this.Component) as BufferedEventCounterCtrl;
            // With DeviceNumber -1 the file holds only the Wizard and Scenario elements.
            if (bfdEcCtrl.SelectedDevice.DeviceNumber != -1)
            {
                base.ExportDeviceInformationToFile(fileWriter);
                base.ExportCounterChannelSettingsToFile(fileWriter);
                base.BfdCt_ExportSampleClockToFile(fileWriter, bfdEcCtrl.SampleClkSrc);
                base.BfdCt_ExportRecordSettingsToFile(fileWriter, bfdEcCtrl.Record);
                base.BfdCt_ExportTriggerSettingsToFile(fileWriter, bfdEcCtrl.Trigger);
            }
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            BufferedEventCounterCtrl bfdEcCtrl = (this.Component) as BufferedEventCounterCtrl;
            while (fileReader.Read())
            {
                if (fileReader.NodeType == XmlNodeType.Element)
                {
                    if (fileReader.IsStartElement("Device"))
                    {
                        this.ImportDeviceInformationFromFile(fileReader);
                    }
                    if (fileReader.IsStartElement("Channel"))
                    {
                        // The device's ChannelCountMax goes to the base helper together with the
                        // Channel element.
                        ImportCounterChannelSettingsFromFile(fileReader, bfdEcCtrl.Features.ChannelCountMax);
                    }
                    if (fileReader.IsStartElement("SampleClockSource"))
                    {
                        // The sample clock goes to the helper as the SampleClkSrc property found
                        // by reflection, not as a value. The name string must match the property
                        // exactly, or GetProperty returns null.
                        System.Reflection.PropertyInfo pi = bfdEcCtrl.GetType().GetProperty("SampleClkSrc");
                        BfdCt_ImportSampleClockFromFile(fileReader, pi);
                    }
                    if (fileReader.IsStartElement("Record"))
                    {
                        // Record and Trigger are passed as the component's own objects, which the
                        // helpers fill from the element.
                        BfdCt_ImportRecordSettingsFromFile(fileReader, bfdEcCtrl.Record);
                    }
                    if (fileReader.IsStartElement("Trigger"))
                    {
                        BfdCt_ImportTriggerSettingsFromFile(fileReader, bfdEcCtrl.Trigger);
                    }
                }
            }
        }
    }
}
