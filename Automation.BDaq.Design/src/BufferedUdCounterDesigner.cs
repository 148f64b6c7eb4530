/*
 * Saves and restores the settings of a BufferedUdCounterCtrl through a scenario XML file. Export
 * writes a Wizard and Scenario header and then, only when a device is selected, the device,
 * channel, sample-clock, counting-type, record and trigger sections through shared helpers. Import
 * reads node by node and hands each recognized start element to its reader. Only the counting type
 * is handled in this class, stored as one comma-separated list in channel order.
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
    internal class BufferedUdCounterDesigner : CounterDesignerBase 
    {
        public BufferedUdCounterDesigner() : base()
        {
        }

         /// <summary>
         /// Combines a fixed prefix with the component's hash code; for example, a hash of 4711
         /// gives "bfd_ud_counter_4711".
         /// </summary>
         protected override string GetScenarioDataFileName()
        {
            return "bfd_ud_counter_" + Component.GetHashCode().ToString();
        }

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Counter");
            fileWriter.WriteElementString("Scenario", "Buffered Up Down Counter");
            
            BufferedUdCounterCtrl component = Component as BufferedUdCounterCtrl;
            // With DeviceNumber -1 the file holds only the Wizard and Scenario elements.
            if (component.SelectedDevice.DeviceNumber != -1)
            {
                ExportDeviceInformationToFile(fileWriter);
                ExportCounterChannelSettingsToFile(fileWriter);

                BfdCt_ExportSampleClockToFile(fileWriter, component.SampleClkSrc);
                BfdCt_ExportCountingTypeToFile(fileWriter, component.Channels);
                BfdCt_ExportRecordSettingsToFile(fileWriter, component.Record);
                BfdCt_ExportTriggerSettingsToFile(fileWriter, component.Trigger);
            }
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            BufferedUdCounterCtrl component = Component as BufferedUdCounterCtrl;
            // Elements are dispatched as the reader reaches them, so section order in the file
            // does not matter, and unrecognized elements are read through without effect.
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
                            ImportCounterChannelSettingsFromFile(fileReader, component.Features.ChannelCountMax);
                        }
                        if(fileReader.IsStartElement("SampleClockSource"))
                        {
                            // The helper receives the SampleClkSrc property itself through
                            // reflection rather than its current value.
                            PropertyInfo pi = component.GetType().GetProperty("SampleClkSrc");
			                BfdCt_ImportSampleClockFromFile(fileReader, pi);
                        }
                        if(fileReader.IsStartElement("CountingType"))
                        {
                            BfdCt_ImportCountingTypeFromFile(fileReader, component.Channels);
                        }
                        if(fileReader.IsStartElement("Record"))
                        {
                            BfdCt_ImportRecordSettingsFromFile(fileReader, component.Record);
                        }
                        if(fileReader.IsStartElement("Trigger"))
                        {
                            BfdCt_ImportTriggerSettingsFromFile(fileReader, component.Trigger);
                        }
                        break;
                }
            }
        }
        

        /// <summary>
        /// Produces one enum name per channel, joined by commas: the loop appends a comma after
        /// every name and Remove drops the last one, so three channels give the shape "a,b,c" with
        /// no trailing comma.
        /// </summary>
        protected void BfdCt_ExportCountingTypeToFile(XmlWriter fileWriter, UdChannel[] channels)
        {
		    StringBuilder sb = new StringBuilder(256);
		    for(int i = 0; i < channels.Length; ++i)
            {
			    sb.Append(BDaqApi.AdxEnumToString(channels[i].CountingType));
			    sb.Append(",");
		    }
		    sb.Remove(sb.Length-1,1);
            fileWriter.WriteElementString("CountingType", sb.ToString());
        }


        protected void BfdCt_ImportCountingTypeFromFile(XmlReader fileReader, UdChannel[] channels)
        {
            // The element text is split on commas before the reader is moved past the element.
            string data = ReadElementText(fileReader);
            string[] strArray = data.Split(',');
            FinishReadingCurrentElement(fileReader);

            bool countingTypeChanged = false;
            // Only the first min(entries, channels) values are applied; for example, a list of 2
            // names for 4 channels updates channels 0 and 1, leaves 2 and 3 as they were, and any
            // extra names are ignored.
            for(int i=0,n=Math.Min(strArray.Length,channels.Length); i<n; i++)
            {
                CountingType countingType = GetCountingType(strArray[i]);
                if(countingType != channels[i].CountingType)
                {
                    channels[i].CountingType = countingType;
                    countingTypeChanged = true;
                }
            }
            // A single notification for the Channels property covers every changed entry, and it
            // is raised only if at least one counting type differed.
            if(countingTypeChanged)
            {
                MemberDescriptor member = TypeDescriptor.GetProperties(Component)["Channels"];
		        RaiseComponentChanged(member, null, channels); 
            }
        }
    }
}
