/*
 * Saves and restores the design-time settings of a buffered digital-input control as an XML
 * scenario file. Export always writes the Wizard and Scenario elements. It adds device, convert
 * clock, scan port and trigger data through the shared base helpers only when a device is
 * selected. Import walks every element in the file and hands each recognised name to a handler
 * that applies the values. A component-changed notification is raised only when the helper reports
 * a change. Trigger import reads the control's current ScanPort.PortCount, so a ScanPort element
 * earlier in the file affects how later triggers are applied.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;

using Automation.BDaq;

namespace Automation.BDaq.Design
{
    /// <summary>
    /// Designer for BufferedDiCtrl; same layout as the buffered DO designer, using the DI feature
    /// ranges and a fixed "Buffered DI" scenario.
    /// </summary>
    internal class BufferedDiDesigner : DioDesignerBase
    {
        public BufferedDiDesigner()
        { }

        protected override string GetScenarioDataFileName()
        {
            // The suffix comes from the component's hash code, which ties the scenario file name
            // to this control instance rather than to the control type.
            return "buffered_di_" + Component.GetHashCode().ToString();
        }

        #region Import & Export
        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            // These two elements are written even when no device is selected, so a file from an
            // unselected control holds only Wizard and Scenario.
            fileWriter.WriteElementString("Wizard", "Digital Input");
            fileWriter.WriteElementString("Scenario", "Buffered DI");
            
            BufferedDiCtrl diCtrl = (this.Component) as BufferedDiCtrl;
            // Device-dependent settings are written only when a device is selected.
            if (diCtrl.SelectedDevice.DeviceNumber != -1)
            {
                base.ExportDeviceInformationToFile(fileWriter);
                
                base.ExportConversionClockSettingsToFile(fileWriter, diCtrl.ConvertClock);
                base.ExportScanPortSettingsToFile(fileWriter, diCtrl.ScanPort);

                // Trigger1 is written only when the device has at least two triggers.
                if (diCtrl.Features.DiTriggerCount > 0)
                {
                    // Index 0 writes the Trigger settings, and index 1 below writes Trigger1. The
                    // scan port's current port count is passed with each.
                    base.ExportDigitalScanTriggerSettingsToFile(fileWriter, 0, diCtrl.ScanPort.PortCount, diCtrl.Trigger);
                    if (diCtrl.Features.DiTriggerCount > 1)
                    {
                        base.ExportDigitalScanTriggerSettingsToFile(fileWriter, 1, diCtrl.ScanPort.PortCount, diCtrl.Trigger1);
                    }
                }
            }
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            BufferedDiCtrl diCtrl = (this.Component) as BufferedDiCtrl;
            // Elements are matched by name, whatever their order in the file. The checks are
            // separate ifs rather than else-if, so after a handler returns, the reader's current
            // node is tested against the remaining names too.
            while (fileReader.Read())
            {
                if (fileReader.NodeType == XmlNodeType.Element)
                {
                    if (fileReader.IsStartElement("Device"))
                    {
                        this.ImportDeviceInformationFromFile(fileReader);
                    }
                    // Port directions are applied only when the device's ports are programmable.
                    if (fileReader.IsStartElement("Ports") && diCtrl.Features.PortProgrammable)
                    {
                        this.ImportPortDirectionSettingsFromFile(fileReader, diCtrl.Features.PortCount);
                    }
                    if (fileReader.IsStartElement("ScanPort"))
                    {
                        ImportScanPortSettingsFromFile(fileReader);
                    }
                    if (fileReader.IsStartElement("ConvertClock"))
                    {
                        ImportConvertClockSettingsFromFile(fileReader);
                    }
                    if (fileReader.IsStartElement("Trigger"))
                    {
                        // The element name alone chooses the trigger: "Trigger" maps to index 0
                        // and "Trigger1" to index 1.
                        ImportTriggerSettingsFromFile(fileReader, 0);
                    }
                    if (fileReader.IsStartElement("Trigger1"))
                    {
                        ImportTriggerSettingsFromFile(fileReader, 1);
                    }
                }
            }
        }
       
        #endregion

        #region Final methods

        private void ImportScanPortSettingsFromFile(XmlReader fileReader)
        {
            BufferedDiCtrl dioCtrl = this.Component as BufferedDiCtrl;
            // The shared helper returns whether anything differed. An import that leaves the scan
            // port as it was raises no change notification.
            bool hasChanged = this.ImportScanPortSettings(fileReader, dioCtrl.Features, dioCtrl.ScanPort);
            if (hasChanged)
            {
                // The descriptor is looked up by the property name "ScanPort", so this string must
                // match the control's property. The old value is passed as null.
                MemberDescriptor md = TypeDescriptor.GetProperties(dioCtrl)["ScanPort"];
                RaiseComponentChanged(md, null, dioCtrl.ScanPort);
            }
        }
        private void ImportConvertClockSettingsFromFile(XmlReader fileReader)
        {
            BufferedDiCtrl dioCtrl = this.Component as BufferedDiCtrl;
            // The DI convert clock range bounds the imported clock rate.
            bool hasChanged = this.ImportConversionClockSettings(fileReader, dioCtrl.Features.DiConvertClockRange, dioCtrl.ConvertClock);
            if (hasChanged)
            {
                MemberDescriptor md = TypeDescriptor.GetProperties(dioCtrl)["ConvertClock"];
                RaiseComponentChanged(md, null, dioCtrl.ConvertClock);
            }
        }
        /// <summary>
        /// Index 0 maps to Trigger and index 1 to Trigger1; indexes the device cannot hold are
        /// ignored.
        /// </summary>
        private void ImportTriggerSettingsFromFile(XmlReader fileReader, int triggerIndex)
        {
            BufferedDiCtrl dioCtrl = this.Component as BufferedDiCtrl;
            // A device with no triggers ignores both trigger elements.
            if (dioCtrl.Features.DiTriggerCount <= 0)
            {
                return;  //this device does not support trigger.
            }
            if (dioCtrl.Features.DiTriggerCount > 0 && triggerIndex == 0)
            {
                // Delay is checked against the DI delay range and the current scan port count, so
                // the scan port settings affect how this trigger is applied.
                bool hasChanged = this.ImportDigitalScanTriggerSettings(fileReader, triggerIndex, dioCtrl.Features.DiTriggerDelayRange,
                    dioCtrl.ScanPort.PortCount, dioCtrl.Trigger);
                if (hasChanged)
                {
                    MemberDescriptor md = TypeDescriptor.GetProperties(dioCtrl)["Trigger"];
                    RaiseComponentChanged(md, null, dioCtrl.Trigger);
                }
            }
            // For example, with DiTriggerCount 1 and index 1, the index-0 branch is skipped by its
            // index test and this branch by its count test, so the Trigger1 element changes
            // nothing.
            if (dioCtrl.Features.DiTriggerCount > 1 && triggerIndex == 1)
            {
                bool hasChanged = this.ImportDigitalScanTriggerSettings(fileReader, triggerIndex, dioCtrl.Features.DiTriggerDelayRange,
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
