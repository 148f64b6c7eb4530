/*
 * Links a buffered PWM output control to the DAQNavi wizard through the scenario XML file.
 * ExportPropertiesToFile writes Wizard and Scenario, and, when a device is selected, also the
 * device, channel, sample clock, Data and trigger elements. ImportPropertiesFromFile walks the
 * file returned by the wizard and hands each recognised element to its helper. The Data element
 * carries the control's Samples and IntervalCount through the two BfdCt_ data helpers defined
 * here.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Reflection;
namespace Automation.BDaq.Design
{
    internal class BufferedPwModulatorDesigner : CounterDesignerBase
    {
        public BufferedPwModulatorDesigner()
        { }
        protected override string GetScenarioDataFileName()
        {
            // DesignerBase builds the full path from this name once per designer: it appends .dnw
            // and places the file in the temp directory.
            return "bfd_pw_modulator_" + Component.GetHashCode().ToString();
        }
        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Counter");
            fileWriter.WriteElementString("Scenario", "Buffered PWM Output");
            BufferedPwModulatorCtrl ctrl = this.Component as BufferedPwModulatorCtrl;
            // With device number -1, only the Wizard and Scenario elements are written.
            if (ctrl.SelectedDevice.DeviceNumber != -1)
            {
                ExportDeviceInformationToFile(fileWriter);
                ExportCounterChannelSettingsToFile(fileWriter);
                BfdCt_ExportSampleClockToFile(fileWriter, ctrl.SampleClkSrc);
                BfdCt_ExportDataSettingsToFile(fileWriter, ctrl);
                BfdCt_ExportTriggerSettingsToFile(fileWriter, ctrl.Trigger);
            }
        }
        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            BufferedPwModulatorCtrl thisCtrl = this.Component as BufferedPwModulatorCtrl;
            while (fileReader.Read())
            {
                switch (fileReader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Each helper stops on its element's end tag, so the other IsStartElement
                        // checks in this pass fail and the elements can come in any order.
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
                            // The property is looked up by name because
                            // BfdCt_ImportSampleClockFromFile reads and writes the clock only
                            // through the PropertyInfo it is given.
                            Type ctrlType = this.Component.GetType();
                            PropertyInfo pi = ctrlType.GetProperty("SampleClkSrc");
                            BfdCt_ImportSampleClockFromFile(fileReader, pi);
                        }
                        if (fileReader.IsStartElement("Data"))
                        {
                            BfdCt_ImportDataSettingsFromFile(fileReader, thisCtrl);
                        }
                        if (fileReader.IsStartElement("Trigger"))
                        {
                            BfdCt_ImportTriggerSettingsFromFile(fileReader, thisCtrl.Trigger);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// SampleCount comes from Samples and SectionSize from IntervalCount, and the import maps
        /// the same names back. For example, Samples 2048 and IntervalCount 512 are written as
        /// SampleCount 2048 and SectionSize 512.
        /// </summary>
        protected void BfdCt_ExportDataSettingsToFile(XmlWriter fileWriter,
            BufferedPwModulatorCtrl ctrl)
        {
            fileWriter.WriteStartElement("Data");
            fileWriter.WriteElementString("SampleCount", ctrl.Samples.ToString());
            fileWriter.WriteElementString("SectionSize", ctrl.IntervalCount.ToString());
            fileWriter.WriteEndElement();
        }

        protected void BfdCt_ImportDataSettingsFromFile(XmlReader fileReader,
            BufferedPwModulatorCtrl ctrl)
        {
            // Reading first moves the reader off the Data start tag it was called on. The loop
            // stops only on the Data end tag, so the end tags of the child elements do not end it.
            do
            {
                fileReader.Read();
                if (fileReader.IsStartElement("SampleCount"))
                {
                    // Convert.ToInt32 throws FormatException for non-numeric text and
                    // OverflowException for values outside the int range.
                    int valueInFile = Convert.ToInt32(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    // The property is set, and ComponentChanged raised with old value null, only
                    // when the file value differs, so an unchanged value gives no change notice.
                    if (valueInFile != ctrl.Samples)
                    {
                        ctrl.Samples = valueInFile;
                        RaiseComponentChanged(TypeDescriptor.GetProperties(ctrl)["Samples"],
                            null, valueInFile);
                    }
                }
                if (fileReader.IsStartElement("SectionSize"))
                {
                    int valueInFile = Convert.ToInt32(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    if (valueInFile != ctrl.IntervalCount)
                    {
                        ctrl.IntervalCount = valueInFile;
                        RaiseComponentChanged(TypeDescriptor.GetProperties(ctrl)["IntervalCount"],
                            null, valueInFile);
                    }
                }
            }
            while ((fileReader.NodeType != XmlNodeType.EndElement) ||
                !fileReader.Name.Equals("Data"));
        }
    }
}
