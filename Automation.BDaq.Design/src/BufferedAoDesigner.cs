/*
 * Moves a buffered analog-output control's design-time settings to and from XML for an external
 * wizard. Export always writes the Wizard and Scenario elements; the device, channel, clock, data
 * and trigger sections follow only when a device is selected. Import walks every element of the
 * reader and hands each known element name to a helper. Each helper casts Component to
 * BufferedAoCtrl, updates it, and raises a component-changed notification only when its update
 * reports a difference.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;

namespace Automation.BDaq.Design
{
    internal class BufferedAoDesigner : AoDesignerBase
    {
        #region Public methods
        public BufferedAoDesigner() { }
        #endregion

        #region Classes & Enums
        #endregion

        #region Protected Methods
        protected override string GetScenarioDataFileName()
        {
            // The name is built from the component's hash code, so a component whose hash is 12345
            // gets "buffered_ao_12345".
            return "buffered_ao_" + Component.GetHashCode();
        }

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Analog Output");

            BufferedAoCtrl bufferedAoCtrl = Component as BufferedAoCtrl;
            // DeviceNumber -1 means no device is selected, so the file holds only the Wizard
            // element and the generic "Buffered AO" scenario.
            if (bufferedAoCtrl.SelectedDevice.DeviceNumber == -1)
            {
                ExportUnknownScenarioInformationToFile(fileWriter);
                return;
            }

            // The ScanChannels section is written before the Trigger sections, so on import the
            // trigger helpers see the channel count that was just read.
            ExportScenarioInformationToFile(fileWriter, bufferedAoCtrl.Streaming);
            ExportDeviceInformationToFile(fileWriter);
            ExportChannelSettingsToFile(fileWriter);
            ExportScanChannelSettingsToFile(fileWriter, bufferedAoCtrl.ScanChannel);
            ExportConversionClockSettingsToFile(fileWriter, bufferedAoCtrl.ConvertClock);
            
            // Data settings take the sample and interval counts as plain values rather than the
            // ScanChannel object.
            int samples = bufferedAoCtrl.ScanChannel.Samples;
            int intervalCount = bufferedAoCtrl.ScanChannel.IntervalCount;
            ExportScanDataSettingsToFile(fileWriter, samples, intervalCount);

            // Trigger1 is written only when both flags are set, using index 0 for Trigger and
            // index 1 for Trigger1.
            if (bufferedAoCtrl.Features.TriggerSupported)
            {
                ExportAnalogScanTriggerSettingsToFile(fileWriter, bufferedAoCtrl.Trigger, 0);
                if (bufferedAoCtrl.Features.Trigger1Supported)
                {
                    ExportAnalogScanTriggerSettingsToFile(fileWriter, bufferedAoCtrl.Trigger1, 1);
                }
            }
        }

        private void ExportUnknownScenarioInformationToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Scenario", "Buffered AO");
        }

        private void ExportScenarioInformationToFile(XmlWriter fileWriter, bool streaming)
        {
            // Import maps this text back through IsStreamingIoScenario, so these two strings must
            // stay in step with that check.
            fileWriter.WriteElementString("Scenario", streaming ? "Streaming AO" : "One Waveform AO");
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            // The name checks are separate ifs, not else-ifs, so after one helper consumes an
            // element a later check can still match whatever the reader now sits on in the same
            // pass.
            while (fileReader.Read())
            {
                XmlNodeType nType = fileReader.NodeType;
                if (nType == XmlNodeType.Element)
                {
                    if (fileReader.IsStartElement("Scenario"))
                    {
                        ImportScenarioSettingsFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("Device"))
                    {
                        ImportDeviceInformationFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("Channels"))
                    {
                        ImportChannelSettingsFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("ScanChannels"))
                    {
                        ImportScanChannelSettingsFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("ConversionClock"))
                    {
                        ImportConversionClockSettingsFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("Data"))
                    {
                        ImportDataSettingsFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("Trigger"))
                    {
                        ImportTriggerSettingsFromFile(fileReader, 0);
                    }

                    if (fileReader.IsStartElement("Trigger1"))
                    {
                        ImportTriggerSettingsFromFile(fileReader, 1);
                    }
                }
            }
        }

        private void ImportScenarioSettingsFromFile(XmlReader fileReader)
        {
            // The text is read first and the element is then finished, leaving the reader past the
            // Scenario element before the control is touched.
            Boolean streaming = IsStreamingIoScenario(ReadElementText(fileReader));
            FinishReadingCurrentElement(fileReader);

            BufferedAoCtrl bufferedAoCtrl = Component as BufferedAoCtrl;
            // Assigning and notifying only on a difference keeps an unchanged import from marking
            // the component as modified; the old value is passed as null.
            if (streaming != bufferedAoCtrl.Streaming)
            {
                bufferedAoCtrl.Streaming = streaming;
                MemberDescriptor pm = TypeDescriptor.GetProperties(bufferedAoCtrl)["Streaming"];
                RaiseComponentChanged(pm, null, bufferedAoCtrl.Streaming);
            }
        }

        private void ImportScanChannelSettingsFromFile(XmlReader fileReader)
        {
            BufferedAoCtrl bufferedAoCtrl = Component as BufferedAoCtrl;
            // The helper is bounded by the device's ChannelCountMax and returns whether any
            // scan-channel value changed.
            Boolean changed = ImportScanChannelSettings(fileReader, bufferedAoCtrl.Features.ChannelCountMax, bufferedAoCtrl.ScanChannel);
            if (changed)
            {
                MemberDescriptor pm = TypeDescriptor.GetProperties(bufferedAoCtrl)["ScanChannel"];
                RaiseComponentChanged(pm, null, bufferedAoCtrl.ScanChannel);
            }
        }

        private void ImportConversionClockSettingsFromFile(XmlReader fileReader)
        {
            BufferedAoCtrl bufferedAoCtrl = Component as BufferedAoCtrl;
            Boolean changed = ImportConversionClockSettings(fileReader, bufferedAoCtrl.Features.ConvertClockRange, bufferedAoCtrl.ConvertClock);
            if (changed)
            {
                MemberDescriptor pm = TypeDescriptor.GetProperties(bufferedAoCtrl)["ConvertClock"];
                RaiseComponentChanged(pm, null, bufferedAoCtrl.ConvertClock);
            }
        }

        private void ImportDataSettingsFromFile(XmlReader fileReader)
        {
            BufferedAoCtrl bufferedAoCtrl = Component as BufferedAoCtrl;
            // Data settings live on ScanChannel, so a change is reported against the "ScanChannel"
            // property, the same as the ScanChannels element.
            Boolean changed = ImportAnalogScanDataSettings(fileReader, bufferedAoCtrl.ScanChannel);
            if (changed)
            {
                MemberDescriptor pm = TypeDescriptor.GetProperties(bufferedAoCtrl)["ScanChannel"];
                RaiseComponentChanged(pm, null, bufferedAoCtrl.ScanChannel);
            }
        }

        private void ImportTriggerSettingsFromFile(XmlReader fileReader, int triggerIndex)
        {
            BufferedAoCtrl bufferedAoCtrl = Component as BufferedAoCtrl;
            // On a device without trigger support the element is not consumed here, and the outer
            // loop simply reads on through its children.
            if (!bufferedAoCtrl.Features.TriggerSupported)
            {
                return;
            }

            if (bufferedAoCtrl.Features.TriggerSupported && triggerIndex == 0)
            {
                // The current scan channel count is passed, which reflects any ScanChannels
                // element imported earlier in the file.
                Boolean changed = ImportAnalogScanTriggerSettings(fileReader, bufferedAoCtrl.Features.TriggerDelayRange, bufferedAoCtrl.ScanChannel.ChannelCount, bufferedAoCtrl.Trigger, triggerIndex);
                if (changed)
                {
                    MemberDescriptor pm = TypeDescriptor.GetProperties(bufferedAoCtrl)["Trigger"];
                    RaiseComponentChanged(pm, null, bufferedAoCtrl.Trigger);
                }
            }

            // A Trigger1 element is ignored unless the device reports Trigger1Supported.
            if (bufferedAoCtrl.Features.Trigger1Supported && triggerIndex == 1)
            {
                Boolean changed = ImportAnalogScanTriggerSettings(fileReader, bufferedAoCtrl.Features.TriggerDelayRange, bufferedAoCtrl.ScanChannel.ChannelCount, bufferedAoCtrl.Trigger1, triggerIndex);
                if (changed)
                {
                    MemberDescriptor pm = TypeDescriptor.GetProperties(bufferedAoCtrl)["Trigger1"];
                    RaiseComponentChanged(pm, null, bufferedAoCtrl.Trigger1);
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
