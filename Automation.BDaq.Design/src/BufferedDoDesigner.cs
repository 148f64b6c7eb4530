/*
 * Saves and restores the settings of a BufferedDoCtrl component as XML scenario data. Export
 * writes a Wizard element and a Scenario element. When a device is selected, it then writes
 * device, convert clock and scan port settings, plus up to two trigger blocks, one for each DO
 * trigger the device reports. Import walks every element of the reader and hands each recognised
 * name to its handler. The scan port, convert clock and trigger handlers call base import helpers
 * and raise a component-changed notification for their property only when the helper reports that
 * something changed.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;

using Automation.BDaq;

namespace Automation.BDaq.Design
{
    /// <summary>
    /// Designer for BufferedDoCtrl; it supplies the file name and the element layout, and leaves
    /// the generic reading and writing to DioDesignerBase.
    /// </summary>
    internal class BufferedDoDesigner : DioDesignerBase
    {
        public BufferedDoDesigner()
        { }

        protected override string GetScenarioDataFileName()
        {
            // The component's hash code is appended to the prefix so that each component instance
            // gets its own scenario data file name.
            return "buffered_do_" + Component.GetHashCode().ToString();
        }

        #region Import & Export
        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Digital Output");
            BufferedDoCtrl doCtrl = (this.Component) as BufferedDoCtrl;
            // With DeviceNumber -1 only the Scenario element follows Wizard, so the file has no
            // device, clock, port or trigger settings.
            if (doCtrl.SelectedDevice.DeviceNumber == -1)
            {
                ExportUnknownScenarioInformationToFile(fileWriter);
                return;
            }

            // SectionCount 0 gives "Streaming DO"; any other count gives "Buffered DO".
            ExportScenarioInformationToFile(fileWriter, doCtrl.ScanPort.SectionCount == 0); //if no section, it is for streaming.            
            ExportDeviceInformationToFile(fileWriter);
            ExportConversionClockSettingsToFile(fileWriter, doCtrl.ConvertClock);
            ExportScanPortSettingsToFile(fileWriter, doCtrl.ScanPort);

            // DoTriggerCount 0 writes no trigger block, 1 writes index 0 from Trigger, and 2 or
            // more also writes index 1 from Trigger1.
            if (doCtrl.Features.DoTriggerCount > 0)
            {
                ExportDigitalScanTriggerSettingsToFile(fileWriter, 0, doCtrl.ScanPort.PortCount, doCtrl.Trigger);
                if (doCtrl.Features.DoTriggerCount > 1)
                {
                    ExportDigitalScanTriggerSettingsToFile(fileWriter, 1, doCtrl.ScanPort.PortCount, doCtrl.Trigger1);
                }
            }
        }

        /// <summary>
        /// Used only when no device is selected; the label is always "Buffered DO" because there is
        /// no scan port to tell streaming apart.
        /// </summary>
        private void ExportUnknownScenarioInformationToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Scenario", "Buffered DO");
        }
        private void ExportScenarioInformationToFile(XmlWriter fileWriter, bool streaming)
        {
            fileWriter.WriteElementString("Scenario", (streaming ? "Streaming DO" : "Buffered DO"));
        }

        /// <summary>
        /// The checks are independent ifs rather than else-ifs, so once a handler advances the
        /// reader, a later check in the same pass can match the element the reader now sits on.
        /// </summary>
        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            BufferedDoCtrl doCtrl = (this.Component) as BufferedDoCtrl;
            while (fileReader.Read())
            {
                if (fileReader.NodeType == XmlNodeType.Element)
                {
                    if (fileReader.IsStartElement("Scenario"))
                    {
                        ImportScenarioSettingsFromFile(fileReader);
                    }
                    if (fileReader.IsStartElement("Device"))
                    {
                        this.ImportDeviceInformationFromFile(fileReader);
                    }
                    // Port directions are imported only for devices whose features report
                    // programmable ports; on other devices the Ports element is passed over by the
                    // loop.
                    if (fileReader.IsStartElement("Ports") && doCtrl.Features.PortProgrammable)
                    {
                        this.ImportPortDirectionSettingsFromFile(fileReader, doCtrl.Features.PortCount);
                    }
                    if (fileReader.IsStartElement("ScanPort"))
                    {
                        ImportScanPortSettingsFromFile(fileReader);
                    }
                    if (fileReader.IsStartElement("ConvertClock"))
                    {
                        ImportConvertClockSettingsFromFile(fileReader);
                    }
                    if (fileReader.IsStartElement("Trigger")) //0
                    {
                        ImportTriggerSettingsFromFile(fileReader, 0);
                    }
                    if (fileReader.IsStartElement("Trigger1")) //1
                    {
                        ImportTriggerSettingsFromFile(fileReader, 1);
                    }
                }
            }
        }

        #endregion

        #region Final methods
        /// <summary>
        /// Nothing is restored from the Scenario element, because export derives the scenario again
        /// from ScanPort.SectionCount.
        /// </summary>
        private void ImportScenarioSettingsFromFile(XmlReader fileReader)
        {
        }

        /// <summary>
        /// The base helper returns whether any scan port value differed. Only then is
        /// ComponentChanged raised for ScanPort, with a null old value and the live ScanPort object
        /// as the new one.
        /// </summary>
        private void ImportScanPortSettingsFromFile(XmlReader fileReader)
        {
            BufferedDoCtrl dioCtrl = this.Component as BufferedDoCtrl;
            bool hasChanged = this.ImportScanPortSettings(fileReader, dioCtrl.Features, dioCtrl.ScanPort);
            if (hasChanged)
            {
                MemberDescriptor md = TypeDescriptor.GetProperties(dioCtrl)["ScanPort"];
                RaiseComponentChanged(md, null, dioCtrl.ScanPort);
            }
        }
        private void ImportConvertClockSettingsFromFile(XmlReader fileReader)
        {
            BufferedDoCtrl dioCtrl = this.Component as BufferedDoCtrl;
            bool hasChanged = this.ImportConversionClockSettings(fileReader, dioCtrl.Features.DoConvertClockRange, dioCtrl.ConvertClock);
            if (hasChanged)
            {
                MemberDescriptor md = TypeDescriptor.GetProperties(dioCtrl)["ConvertClock"];
                RaiseComponentChanged(md, null, dioCtrl.ConvertClock);
            }
        }
        /// <summary>
        /// Returns without touching the reader when the device has no DO trigger, so the trigger
        /// element's content is left for the import loop.
        /// </summary>
        private void ImportTriggerSettingsFromFile(XmlReader fileReader, int triggerIndex)
        {
            BufferedDoCtrl  dioCtrl = this.Component as BufferedDoCtrl;
            if (dioCtrl.Features.DoTriggerCount <= 0)
            {
                return;  //this device does not support trigger.
            }
            // Index 0 needs at least one trigger and index 1 needs at least two; with
            // DoTriggerCount 1, a Trigger1 element matches neither branch and Trigger1 stays
            // unchanged.
            if (dioCtrl.Features.DoTriggerCount > 0 && triggerIndex == 0)
            {
                // The helper gets the device's trigger delay range and the scan port's port count,
                // together with the trigger object it updates.
                bool hasChanged = this.ImportDigitalScanTriggerSettings(fileReader, triggerIndex, dioCtrl.Features.DoTriggerDelayRange,
                    dioCtrl.ScanPort.PortCount, dioCtrl.Trigger);
                if (hasChanged)
                {
                    MemberDescriptor md = TypeDescriptor.GetProperties(dioCtrl)["Trigger"];
                    RaiseComponentChanged(md, null, dioCtrl.Trigger);
                }
            }
            if (dioCtrl.Features.DoTriggerCount > 1 && triggerIndex == 1)
            {
                bool hasChanged = this.ImportDigitalScanTriggerSettings(fileReader, triggerIndex, dioCtrl.Features.DoTriggerDelayRange,
                    dioCtrl.ScanPort.PortCount, dioCtrl.Trigger1);
                if (hasChanged)
                {
                    MemberDescriptor md = TypeDescriptor.GetProperties(dioCtrl)["Trigger1"];
                    RaiseComponentChanged(md, null, dioCtrl.Trigger1);
                }
            }
        }

        #endregion
    }
}
