/*
 * Links a buffered pulse-width meter control to the DAQNavi wizard by writing its settings to the
 * scenario XML file and reading the edited file back. DesignerBase calls ExportPropertiesToFile
 * before the wizard opens, and calls ImportPropertiesFromFile only after the wizard returns
 * success. The element names written here must stay the same as those the import looks for.
 */
using System.Xml;
using System.Reflection;
namespace Automation.BDaq.Design
{
    internal class BufferedPwMeterDesigner : CounterDesignerBase
    {
        public BufferedPwMeterDesigner()
        { }
        protected override string GetScenarioDataFileName()
        {
            // DesignerBase adds the .dnw extension and the temp directory to this name, once per
            // designer. The hash code ties the file to this component instance.
            return "bfd_pw_meter_" + Component.GetHashCode().ToString();
        }
        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Counter");
            fileWriter.WriteElementString("Scenario", "Buffered Pulse Width Measurement");

            BufferedPwMeterCtrl ctrl = this.Component as BufferedPwMeterCtrl;
            // With device number -1, only the Wizard and Scenario elements are written.
            if (ctrl.SelectedDevice.DeviceNumber != -1)
            {
                ExportDeviceInformationToFile(fileWriter);
                ExportCounterChannelSettingsToFile(fileWriter);
                BfdCt_ExportSampleClockToFile(fileWriter, ctrl.SampleClkSrc);
                BfdCt_ExportRecordSettingsToFile(fileWriter, ctrl.Record);
                BfdCt_ExportTriggerSettingsToFile(fileWriter, ctrl.Trigger);
            }
        }
        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            BufferedPwMeterCtrl thisCtrl = this.Component as BufferedPwMeterCtrl;
            while (fileReader.Read())
            {
                switch (fileReader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Each helper consumes its whole element and leaves the reader on that
                        // element's end tag. The remaining IsStartElement checks in this pass then
                        // fail, so elements may appear in any order, and elements such as Wizard
                        // and Scenario are skipped.
                        if (fileReader.IsStartElement("Device"))
                        {
                            ImportDeviceInformationFromFile(fileReader);
                        }
                        if (fileReader.IsStartElement("Channel"))
                        {
                            ImportCounterChannelSettingsFromFile(
                                fileReader,
                                thisCtrl.Features.ChannelCountMax);
                        }
                        if (fileReader.IsStartElement("SampleClockSource"))
                        {
                            PropertyInfo pi = thisCtrl.GetType().GetProperty("SampleClkSrc");
                            BfdCt_ImportSampleClockFromFile(fileReader, pi);
                        }
                        if (fileReader.IsStartElement("Record"))
                        {
                            BfdCt_ImportRecordSettingsFromFile(fileReader, thisCtrl.Record);
                        }
                        if (fileReader.IsStartElement("Trigger"))
                        {
                            this.BfdCt_ImportTriggerSettingsFromFile(fileReader, thisCtrl.Trigger);
                        }
                        break;
                }
            }
        }
    }
}
