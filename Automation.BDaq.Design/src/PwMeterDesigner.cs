/*
 * Saves a pulse width meter control's design-time settings to a scenario XML file and loads them
 * back. Export writes the Wizard and Scenario elements and then, only when a device is selected,
 * the device, the counter channel settings and a comma-separated Timeup list in that order. Import
 * reads the file node by node and hands each recognized start element to its section reader, which
 * consumes that block. The Timeup reader applies values by position to the Channels array and
 * raises one change notification for the whole array.
 */
using System;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;
using Automation.BDaq;

namespace  Automation.BDaq.Design
{
    /// <summary>
    /// Designer for the pulse width meter control; it adds a per-channel Timeup list.
    /// </summary>
    internal class PwMeterDesigner : CounterDesignerBase 
    {
        public PwMeterDesigner() : base()
        {
        }

		protected override string GetScenarioDataFileName()
        {
            // The component's hash code is part of the name, so each pulse width meter control on
            // a form gets its own scenario file.
            return "pw_meter_" + Component.GetHashCode().ToString();
        }

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Counter");
            fileWriter.WriteElementString("Scenario", "Pulse Width Measurement");
            
            PwMeterCtrl component = Component as PwMeterCtrl;
            // A device number of -1 means no device is selected, so only the Wizard and Scenario
            // elements are written.
            if (component.SelectedDevice.DeviceNumber != -1)
            {
                ExportDeviceInformationToFile(fileWriter);
                ExportCounterChannelSettingsToFile(fileWriter);
                ExportTimeupSettingsToFile(fileWriter);
            }
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            PwMeterCtrl component = Component as PwMeterCtrl;
            // Each section importer reads up to the end of its own element, so this loop continues
            // after that block.
            while(fileReader.Read())
            {
                switch(fileReader.NodeType)
                {
                    case  XmlNodeType.Element :
                        if(fileReader.IsStartElement("Device"))
                        {
                             ImportDeviceInformationFromFile(fileReader);
                        }
                        if(fileReader.IsStartElement("Channel"))
                        {
                            ImportCounterChannelSettingsFromFile(fileReader, 
                                                                 component.Features.ChannelCountMax);
                        }
                        if(fileReader.IsStartElement("Timeup"))
                        {
                            ImportTimeupSettingsFromFile(fileReader);
                        }
                        break;
                }
            }
        }

        private void ExportTimeupSettingsToFile(XmlWriter fileWriter)
        {
             PwMeterCtrl component = Component as PwMeterCtrl;

             StringBuilder sb = new StringBuilder(256);
             // Invariant culture keeps the decimal point as '.', which cannot clash with the comma
             // separator; for example 0.5 and 2 become "0.5,2", and import parses them with the
             // same culture.
             foreach (PiChannel ch in component.Channels)
                 sb.Append(ch.Timeup.ToString(CultureInfo.InvariantCulture)).Append(",");
             // Removes the trailing comma; with zero channels the length is 0 and Remove(-1, 1)
             // throws.
             sb.Remove(sb.Length-1, 1);
             fileWriter.WriteElementString("Timeup", sb.ToString());             
        }

        private void ImportTimeupSettingsFromFile(XmlReader fileReader)
        {
            PwMeterCtrl component = Component as PwMeterCtrl;
            string data = ReadElementText(fileReader);
            string[] strArray = data.Split(',');
            // The text is captured before the reader is moved to the end of the element, so later
            // sections are not swallowed by this one.
            FinishReadingCurrentElement(fileReader);

            bool timeupChanged = false;
            // Values apply by position; extra values are ignored and missing ones leave the
            // remaining channels unchanged, for example "1.5,2" on 4 channels sets only channels 0
            // and 1.
            for (int i = 0,n=strArray.Length; i < n && i < component.Channels.Length; i++)
            {
                // Timeup values get no explicit range check here, unlike delay counts and
                // frequencies.
                double f = Convert.ToDouble(strArray[i], CultureInfo.InvariantCulture);
                if(f != component.Channels[i].Timeup)
                {
                    // If the setter throws, the exception is swallowed; the change flag is still
                    // set, so the designer is notified even when the value was not taken.
                    try
                    {

                        component.Channels[i].Timeup = f;
                    }
                    catch {
                    }
                    timeupChanged = true;
                }
            }

            if(timeupChanged)
            {
                // The notification passes null as the old value and the whole Channels array as
                // the new one.
                MemberDescriptor member = TypeDescriptor.GetProperties(component)["Channels"];
                RaiseComponentChanged(member, null, component.Channels); 
            }
        }
    }
}
