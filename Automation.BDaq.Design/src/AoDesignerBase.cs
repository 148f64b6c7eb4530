/*
 * Writes the analog-output channel value ranges of an AoCtrlBase component to XML and reads them
 * back into the component. Export emits a Channels element with one Channel child per channel,
 * carrying its array index and its range name. Import walks those children, applies each range
 * that differs from the current one, and reports the Channels property as changed once if any
 * entry was updated.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Xml;
using Automation.BDaq;

namespace  Automation.BDaq.Design
{
    internal abstract class AoDesignerBase : AnalogDesignerBase
    {
        private static readonly int AttributeCountForAoChannelElement = 2;

        protected AoDesignerBase() : base()
        {
        }

        /// <summary>
        /// The Number attribute is the array index, not a hardware channel id, so import maps it
        /// straight back to Channels[Number]; for example, the third entry is written as
        /// Number="2".
        /// </summary>
        protected void ExportChannelSettingsToFile(XmlWriter fileWriter)
        {
            AoCtrlBase component = Component as AoCtrlBase;  
            fileWriter.WriteStartElement("Channels");  
            for(int i =0; i < component.Channels.Length; i++)
            {
                fileWriter.WriteStartElement("Channel");   
                fileWriter.WriteAttributeString("Number", i.ToString());  
                fileWriter.WriteAttributeString("ValueRange", 
                                                BDaqApi.AdxEnumToString(component.Channels[i].ValueRange));  
                fileWriter.WriteEndElement();
            }
            fileWriter.WriteEndElement();
        }

        /// <summary>
        /// Must be called with the reader on the Channels start tag; on return the reader sits on
        /// the matching Channels end tag.
        /// </summary>
        protected  void ImportChannelSettingsFromFile(XmlReader fileReader)
        {
            AoCtrlBase component = Component as AoCtrlBase; 
            bool channelSettingsChanged = ImportChannelSettings(fileReader,
                                                                component.Features.ChannelCountMax,
                                                                component.Channels);

            // The notification is raised only when at least one range actually changed; the array
            // was edited in place, so it is passed as the new value with null as the old one.
            if(channelSettingsChanged)
            {
                MemberDescriptor member = TypeDescriptor.GetProperties(component)["Channels"];
                RaiseComponentChanged(member, null, component.Channels);
            }
        }

        private bool ImportChannelSettings(XmlReader fileReader, int channelCountMax, 
                                           AoChannel[] channelSettings)
        {
            int channelSettingEntryCount = 0;
            bool channelsSettingsChanged = false;
           
            // Each pass reads one node, and nodes other than Channel start tags, such as
            // whitespace or Channel end tags, are passed over until the Channels end tag stops the
            // loop.
            do
            {   
                fileReader.Read();
                if(fileReader.IsStartElement("Channel"))
                {
                    int channel = Convert.ToInt32(fileReader.GetAttribute("Number"));
                    ValueRange range = GetValueRange(fileReader.GetAttribute("ValueRange"));
                    channelSettingEntryCount++;

                    // A Number outside the channel array or beyond channelCountMax is skipped.
                    if(channel >= 0 && channel < channelCountMax && channel < channelSettings.Length
                       && range != channelSettings[channel].ValueRange )
                    {
                        channelSettings[channel].ValueRange = range;
                        channelsSettingsChanged = true;
                    }
                }
            }
            while((fileReader.NodeType != XmlNodeType.EndElement) 
                      || !fileReader.Name.Equals("Channels"));

            return channelsSettingsChanged;
        }
    }
}
