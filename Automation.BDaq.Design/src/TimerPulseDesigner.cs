/*
 * Saves a timer pulse control's design-time settings to a scenario XML file and loads them back.
 * Export writes Wizard and Scenario, then, for a selected device only, the device, the counter
 * channel settings and a comma-separated Frequency list. Import dispatches each recognized element
 * to its section reader. The Frequency reader range-checks each value, assigns it by position and
 * raises one change notification for the Channels array if anything differed.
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
    /// Designer for the timer pulse control; it adds a per-channel frequency list.
    /// </summary>
    internal class TimerPulseDesigner : CounterDesignerBase 
    {
        public TimerPulseDesigner() : base()
        {
        }

         protected override string GetScenarioDataFileName()
        {
            // The hash code in the name keeps scenario files of several timer pulse controls
            // apart.
            return "timer_pulse_" + Component.GetHashCode().ToString();
        }

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Counter");
            fileWriter.WriteElementString("Scenario", "Pulse Output with Timer Interrupt");
            
            TimerPulseCtrl component = Component as TimerPulseCtrl;
            // With no device selected (-1) nothing device-specific is written.
            if (component.SelectedDevice.DeviceNumber != -1)
            {
                ExportDeviceInformationToFile(fileWriter);
                ExportCounterChannelSettingsToFile(fileWriter);
                ExportFrequencySettingsToFile(fileWriter);
            }
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            TimerPulseCtrl component = Component as TimerPulseCtrl;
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
                        if(fileReader.IsStartElement("Frequency"))
                        {
                            ImportFrequencySettingsFromFile(fileReader);
                        }
                        break;
                }
            }
        }

        private void ExportFrequencySettingsToFile(XmlWriter fileWriter)
        {
             TimerPulseCtrl component = Component as TimerPulseCtrl;

             StringBuilder sb = new StringBuilder(256);
             // "F03" keeps three decimals in invariant culture, so 1234.56789 is written as
             // "1234.568"; on import that rounded value differs from the current one and is
             // assigned.
             foreach (TmrChannel ch in component.Channels)
                 sb.Append(ch.Frequency.ToString("F03", CultureInfo.InvariantCulture)).Append(",");
             // Drops the trailing comma; zero channels would make Remove(-1, 1) throw.
             sb.Remove(sb.Length-1, 1);
             fileWriter.WriteElementString("Frequency", sb.ToString());             
        }

        private void ImportFrequencySettingsFromFile(XmlReader fileReader)
        {
            TimerPulseCtrl component = Component as TimerPulseCtrl;
            string data = ReadElementText(fileReader);
            string[] strArray = data.Split(',');
            // The text is read first, then the reader is moved past the element's end.
            FinishReadingCurrentElement(fileReader);

            bool freqChanged = false;
            // Positional assignment; surplus values are ignored and channels without a value keep
            // their frequency.
            for (int i = 0, n = strArray.Length; i < n && i < component.Channels.Length; i++)
            {
                double f = Convert.ToDouble(strArray[i], CultureInfo.InvariantCulture);
                // Each frequency is range-checked before assignment; a failing value stops the
                // remaining channels from loading.
                VerifyNumericValueInRange(component.Features.TmrFrequencyRange, f);
                // Only differing values are assigned, so an unchanged file raises no notification.
                if(f != component.Channels[i].Frequency)
                {
                    component.Channels[i].Frequency = f;
                    freqChanged = true;
                }
            }

            if(freqChanged)
            {
                // One notification for the whole array, with null as the old value, after every
                // channel has been processed.
                MemberDescriptor member = TypeDescriptor.GetProperties(component)["Channels"];
		        RaiseComponentChanged(member, null, component.Channels); 
            }
        }
    }
}
