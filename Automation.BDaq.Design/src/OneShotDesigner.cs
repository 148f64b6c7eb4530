/*
 * Saves and restores a OneShotCtrl's settings in a scenario XML file. Export writes the Wizard and
 * Scenario header and, only when a device is selected, device information, the counter channel
 * settings, and a DelayCount element that lists every channel's delay count separated by commas.
 * Import dispatches Device, Channel and DelayCount start elements to their readers as the XML
 * reader reaches them.
 */
using System;
using System.Text;

using System.Reflection;
using System.ComponentModel;
using System.Xml;
using System.Windows.Forms;
using Automation.BDaq;

namespace  Automation.BDaq.Design
{
    internal class OneShotDesigner :  CounterDesignerBase 
    {
        /// <summary>
        /// Public, like the other designers here, so the design host can create it.
        /// </summary>
        public OneShotDesigner() : base()
        {
        }

         protected override string GetScenarioDataFileName()
        {
            // Combines the prefix with the component's hash code; for example, a hash of 7 gives
            // "one_shot_7".
            return "one_shot_" + Component.GetHashCode().ToString();
        }

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Counter");
            fileWriter.WriteElementString("Scenario", "Delayed Pulse Generation");
            
            OneShotCtrl component = Component as OneShotCtrl;
            // With DeviceNumber -1 only the Wizard and Scenario elements reach the file.
            if (component.SelectedDevice.DeviceNumber != -1)
            {
                ExportDeviceInformationToFile(fileWriter);
                ExportCounterChannelSettingsToFile(fileWriter);
                ExportDelayCountSettingsToFile(fileWriter);
            }
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            OneShotCtrl component = Component as OneShotCtrl;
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
                        if(fileReader.IsStartElement("DelayCount"))
                        {
                            ImportDelayCountSettingsFromFile(fileReader);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Writes delay counts in channel order, so counts 100 and 250 give "100,250"; the last
        /// Append leaves a trailing comma, which Remove strips.
        /// </summary>
        private void ExportDelayCountSettingsToFile(XmlWriter fileWriter)
        {
             OneShotCtrl component = Component as OneShotCtrl;

             StringBuilder sb = new StringBuilder(256);
             foreach (OsChannel ch in component.Channels)
                 sb.Append(ch.DelayCount.ToString()).Append(",");
             sb.Remove(sb.Length-1, 1);
             fileWriter.WriteElementString("DelayCount", sb.ToString());             
        }

        private void ImportDelayCountSettingsFromFile(XmlReader fileReader)
        {
            OneShotCtrl component = Component as OneShotCtrl;
            string data = ReadElementText(fileReader);
            string[] strArray = data.Split(',');
            FinishReadingCurrentElement(fileReader);

            bool delayCountChanged = false;
            // Stops at the shorter of the list and the channel array, so extra values are ignored
            // and missing ones leave the remaining channels as they were.
            for (int i = 0,n=strArray.Length; i < n && i < component.Channels.Length; i++)
            {
                // A non-numeric entry makes Convert.ToInt32 throw. Each parsed value is passed to
                // VerifyNumericValueInRange with OsDelayCountRange before it is compared with the
                // stored count.
                int delayCount = Convert.ToInt32(strArray[i]);
                VerifyNumericValueInRange(component.Features.OsDelayCountRange, delayCount);
                if(delayCount != component.Channels[i].DelayCount)
                {
                    component.Channels[i].DelayCount = delayCount;
                    delayCountChanged = true;
                }
            }

            // Channels is reported as changed once, and only if at least one count differed.
            if(delayCountChanged)
            {
                MemberDescriptor member = TypeDescriptor.GetProperties(component)["Channels"];
		        RaiseComponentChanged(member, null, component.Channels); 
            }
        }
    }
}
