/*
 * Saves and restores the settings of an InstantDiCtrl through a scenario XML file. Export writes
 * the Wizard and Scenario header and, only when a device is selected, device information, port
 * directions when ports are programmable, and one section per interrupt kind that the device
 * features report. Those kinds are per-channel interrupts, per-port status-change interrupts and
 * per-port pattern-match interrupts. Import scans the file and hands each section to a reader that
 * finds the target entry by its Source attribute, overwrites only fields that differ, and raises
 * one change notification for the affected array property. Each writer and its reader must agree
 * on element and attribute names and on the hex form of masks.
 */
using System;
using System.Reflection;
using System.Xml;
using System.ComponentModel;
using Automation.BDaq;

namespace  Automation.BDaq.Design
{
    internal class InstantDiDesigner :  DioDesignerBase 
    {
        private static readonly int AttributeCountForInterruptMin = 3;
        private static readonly int AttributeCountForInterruptMax = 4;
        private static readonly int AttributeCountForStatusChangeInterrupt = 2;
        private static readonly int AttributeCountForPatternMatchInterrupt = 3;

        public InstantDiDesigner() : base()
        {
        }

        /// <summary>
        /// Combines a prefix with the hash code; for example, a hash of 99 gives "instant_di_99".
        /// </summary>
        protected override string GetScenarioDataFileName()
        {
            return "instant_di_" + Component.GetHashCode().ToString();
        }

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Digital Input/Output");
            fileWriter.WriteElementString("Scenario", "Static DI");
            
            InstantDiCtrl component = Component as InstantDiCtrl;
            // With DeviceNumber -1 nothing but the Wizard and Scenario elements is written, and
            // the import below ignores both of them.
            if (component.SelectedDevice.DeviceNumber != -1)
            {
                ExportDeviceInformationToFile(fileWriter);
                // Port directions are written only for programmable ports. This mirrors the
                // import, which skips a Ports section on a device without that feature.
                if(component.Features.PortProgrammable)
                {
                    ExportPortDirectionSettingsToFile(fileWriter);
                }
                ExportInterruptSettingsToFile(fileWriter);
            }
        }
       
        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            InstantDiCtrl component = Component as InstantDiCtrl;
           
            // Each of the three interrupt readers leaves the reader on its container's end tag, so
            // the next Read continues with whatever follows that section.
            while(fileReader.Read())
            {
                switch(fileReader.NodeType)
                {
                    case XmlNodeType.Element:
                        if(fileReader.IsStartElement("Device"))
                        {
                             ImportDeviceInformationFromFile(fileReader);
                        }
                        if(fileReader.IsStartElement("Ports"))
                        {
                            // A Ports section in the file is ignored when the current device's
                            // ports are not programmable.
                            if(component.Features.PortProgrammable)
                            {
                                ImportPortDirectionSettingsFromFile(fileReader, component.Features.PortCount);
                            }
                        }
                        if(fileReader.IsStartElement("Interrupts"))
                        {
                            ImportDiInteruptSettingsFromFile(fileReader);
                        }
                        if(fileReader.IsStartElement("StatusChangeInterrupts"))
                        {
                            ImportDiStatusChangeInteruptSettingsFromFile(fileReader);
                        }
                        if(fileReader.IsStartElement("PatternMatchInterrupts"))
                        {
                            ImportDiPatternMatchInteruptSettingsFromFile(fileReader);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Each interrupt kind is written only when its Features flag is set, so a device
        /// supporting none of them gets no interrupt sections at all.
        /// </summary>
        private void ExportInterruptSettingsToFile(XmlWriter fileWriter)
        {
            InstantDiCtrl component = Component as InstantDiCtrl;
            if(component.Features.DiintSupported)
            {
                ExportDiInterruptSettingsToFile(fileWriter, component.Features.DiintGateSupported,
                                                component.DiintChannels);
            }
            if(component.Features.DiCosintSupported)
            {
                ExportDiStatusChangeInterruptSettingsToFile(fileWriter,component.DiCosintPorts);
            }
            if(component.Features.DiPmintSupported)
            {
                ExportDiPatternMatchInterruptSettingsToFile(fileWriter,component.DiPmintPorts);
            }
        }
      
        /// <summary>
        /// Writes one Interrupt element per entry, with Source set to the entry's channel number
        /// rather than its array index. GateEnabled is added only when gating is supported, and the
        /// import reads it back only under the same condition.
        /// </summary>
        private void ExportDiInterruptSettingsToFile(XmlWriter fileWriter, bool gateSupported, 
                                                     DiintChannel[] interruptSettings)
        {
            fileWriter.WriteStartElement("Interrupts");
            for(int i =0; i < interruptSettings.Length; i++)
            {
                fileWriter.WriteStartElement("Interrupt");
                fileWriter.WriteAttributeString("Source", interruptSettings[i].Channel.ToString());
                fileWriter.WriteAttributeString("Enabled", interruptSettings[i].Enabled.ToString());
                if(gateSupported)
                {
                    fileWriter.WriteAttributeString("GateEnabled", interruptSettings[i].Gated.ToString());
                }
                // The edge is stored as its enum name and turned back into an ActiveSignal by
                // GetTriggerEdge on import.
                fileWriter.WriteAttributeString("Edge", BDaqApi.AdxEnumToString(interruptSettings[i].TrigEdge));
                fileWriter.WriteEndElement();
            }
            fileWriter.WriteEndElement();
        }

        /// <summary>
        /// Each port's channel mask is written as two uppercase hex digits, so mask 5 becomes "05"
        /// and mask 200 becomes "C8"; this matches the base-16 parse on import.
        /// </summary>
        private void ExportDiStatusChangeInterruptSettingsToFile(XmlWriter fileWriter,
                                                                 DiCosintPort[] statusChangeInterruptSettings)
        {
            fileWriter.WriteStartElement("StatusChangeInterrupts");
            for(int i =0; i < statusChangeInterruptSettings.Length; i++)
            {
                fileWriter.WriteStartElement("Interrupt");
                fileWriter.WriteAttributeString("Source",statusChangeInterruptSettings[i].Port.ToString());
                fileWriter.WriteAttributeString("ChannelMask", 
                                                statusChangeInterruptSettings[i].Mask.ToString("X2"));
                fileWriter.WriteEndElement();
            }
            fileWriter.WriteEndElement();
        }

        /// <summary>
        /// Works like the status-change section, except that each port entry also carries a
        /// Pattern, with both values written as two hex digits.
        /// </summary>
        private void ExportDiPatternMatchInterruptSettingsToFile(XmlWriter fileWriter, 
                                                                 DiPmintPort[] patternMatchInterruptSettings)
        {
            fileWriter.WriteStartElement("PatternMatchInterrupts");
            for(int i =0; i < patternMatchInterruptSettings.Length; i++)
            {
                fileWriter.WriteStartElement("Interrupt");
                fileWriter.WriteAttributeString("Source",patternMatchInterruptSettings[i].Port.ToString());
                fileWriter.WriteAttributeString("ChannelMask",
                                                patternMatchInterruptSettings[i].Mask.ToString("X2"));
                fileWriter.WriteAttributeString("Pattern",
                                                patternMatchInterruptSettings[i].Pattern.ToString("X2"));
                fileWriter.WriteEndElement();
            }
            fileWriter.WriteEndElement();
        }

        /// <summary>
        /// Expects the reader on the Interrupts start tag and stops on its end tag.
        /// </summary>
        private void ImportDiInteruptSettingsFromFile(XmlReader fileReader)
        {
            InstantDiCtrl component = Component as InstantDiCtrl;
            int interruptSettingEntryCount = 0;
            bool interruptSettingsChanged = false;
            
            // The do/while starts with a Read, so the Interrupts start tag itself is skipped. An
            // empty <Interrupts/> element has no separate end tag, so it is left before the loop.
            if(fileReader.IsEmptyElement)
            {
                return;
            }
            do
            {   
                fileReader.Read();
                if(fileReader.IsStartElement("Interrupt"))
                {
                    // Source is the channel number written by the export, and
                    // FindIndexForDiInterruptSettingEntry maps it to the array slot.
                    int channel= Convert.ToInt32(fileReader.GetAttribute("Source"));
                    int currentSettingEntryIndex= FindIndexForDiInterruptSettingEntry(component.DiintChannels, 
                                                                                      channel);
                    bool enabled = Convert.ToBoolean(fileReader.GetAttribute("Enabled"));
                    // Starting from the current Gated value means that, without gate support, the
                    // stored setting is kept rather than read from a GateEnabled attribute that
                    // the export never wrote.
                    bool gated = component.DiintChannels[currentSettingEntryIndex].Gated;
                    if(component.Features.DiintGateSupported)
                    {
                        gated = Convert.ToBoolean(fileReader.GetAttribute("GateEnabled"));
                    }
                    
                    ActiveSignal edge =  GetTriggerEdge(fileReader.GetAttribute("Edge"));
                    interruptSettingEntryCount++;

                    // Each field is compared before it is assigned, so the change flag is set only
                    // by real differences; one entry can change several fields and still feed the
                    // single notification below.
                    if(enabled != component.DiintChannels[currentSettingEntryIndex].Enabled)
                    {
                        component.DiintChannels[currentSettingEntryIndex].Enabled = enabled;
                        interruptSettingsChanged = true;
                    }
                    if(gated != component.DiintChannels[currentSettingEntryIndex].Gated)
                    {
                        component.DiintChannels[currentSettingEntryIndex].Gated = gated;
                        interruptSettingsChanged = true;
                    }
                    if(edge != component.DiintChannels[currentSettingEntryIndex].TrigEdge)
                    {
                        component.DiintChannels[currentSettingEntryIndex].TrigEdge = edge;
                        interruptSettingsChanged = true;
                    }
                }
            }
            // The loop runs until the reader stands on the Interrupts end tag, so Interrupt end
            // tags and whitespace nodes are read past.
            while((fileReader.NodeType != XmlNodeType.EndElement) 
                      || !fileReader.Name.Equals("Interrupts"));

            // The changed elements were edited in place, so the same array is passed as the new
            // value and null as the old one.
            if(interruptSettingsChanged)
            {
                MemberDescriptor member = TypeDescriptor.GetProperties(component)["DiintChannels"];
                RaiseComponentChanged(member, null, component.DiintChannels);
            }
        }

        /// <summary>
        /// Linear search by channel number; for example, entries holding channels 0, 8 and 9 map
        /// Source 8 to index 1. A channel with no entry throws ArgumentOutOfRangeException rather
        /// than returning a sentinel.
        /// </summary>
        private int FindIndexForDiInterruptSettingEntry(DiintChannel[] diInterruptSettings, int channel)
        {
            for(int i =0; i < diInterruptSettings.Length; i++)
            {
                if(diInterruptSettings[i].Channel == channel)
                {
                    return i;
                }
            }
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Uses the same scheme as the interrupt reader, but keyed by port, and only the mask is
        /// imported.
        /// </summary>
        private void ImportDiStatusChangeInteruptSettingsFromFile(XmlReader fileReader)
        {
            InstantDiCtrl component = Component as InstantDiCtrl;
            int statusChangeInterruptSettingEntryCount = 0;
            bool statusChangeInterruptSettingsChanged = false;
            
            
            // An empty element has no separate end tag, so it is left before the loop.
            if(fileReader.IsEmptyElement)
            {
                return;
            }
            do
            {   
                fileReader.Read();
                if(fileReader.IsStartElement("Interrupt"))
                {
                    int port = Convert.ToInt32(fileReader.GetAttribute("Source"));
                    // The mask is parsed in base 16 to match the X2 export, so "0F" becomes 15.
                    byte mask = Convert.ToByte(fileReader.GetAttribute("ChannelMask"), 16);
                    statusChangeInterruptSettingEntryCount++;

                    // The port number, not the position in the file, decides which array entry is
                    // updated.
                    int currentSettingEntryIndex= FindIndexForDiStatusChangeInterruptSettingEntry(component.DiCosintPorts, 
                                                                                                   port);
                    if(mask != component.DiCosintPorts[currentSettingEntryIndex].Mask)
                    {
                        component.DiCosintPorts[currentSettingEntryIndex].Mask = mask;
                        statusChangeInterruptSettingsChanged = true;
                    }
                }
            }
            while((fileReader.NodeType != XmlNodeType.EndElement) 
                      || !fileReader.Name.Equals("StatusChangeInterrupts"));

            // One notification for DiCosintPorts covers every port whose mask changed.
            if(statusChangeInterruptSettingsChanged)
            {
                MemberDescriptor member = TypeDescriptor.GetProperties(component)["DiCosintPorts"];
                RaiseComponentChanged(member, null, component.DiCosintPorts);
            }
        }

        /// <summary>
        /// Returns the array position of the entry for the given port number, and throws when no
        /// entry has that port.
        /// </summary>
        private int FindIndexForDiStatusChangeInterruptSettingEntry(DiCosintPort[] diStatusChangeInterruptSettings,
                                                                    int port)
        {
            for(int i =0; i < diStatusChangeInterruptSettings.Length; i++)
            {
                if(diStatusChangeInterruptSettings[i].Port == port)
                {
                    return i;
                }
            }
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Reads the pattern-match section: for each port, both mask and pattern are parsed from
        /// hex, and each is written only if it differs.
        /// </summary>
        private void ImportDiPatternMatchInteruptSettingsFromFile(XmlReader fileReader)
        {
            InstantDiCtrl component = Component as InstantDiCtrl;
            int patternMatchInterruptSettingEntryCount = 0;
            bool patternMatchInterruptSettingsChanged = false;
            
            // An empty element has no separate end tag, so it is left before the loop.
            if(fileReader.IsEmptyElement)
            {
                return;
            }
            do
            {   
                fileReader.Read();
                if(fileReader.IsStartElement("Interrupt"))
                {
                    int port= Convert.ToInt32(fileReader.GetAttribute("Source"));
                    byte mask = Convert.ToByte(fileReader.GetAttribute("ChannelMask"), 16);
                    // Pattern is also parsed in base 16, so "A5" becomes 165.
                    byte pattern = Convert.ToByte(fileReader.GetAttribute("Pattern"), 16);
                    patternMatchInterruptSettingEntryCount++;

                    int currentSettingEntryIndex= FindIndexForDiPatternMatchInterruptSettingEntry(component.DiPmintPorts, 
                                                                                                   port);
                    if(mask != component.DiPmintPorts[currentSettingEntryIndex].Mask)
                    {
                        component.DiPmintPorts[currentSettingEntryIndex].Mask = mask;
                        patternMatchInterruptSettingsChanged = true;
                    }
                    if(pattern != component.DiPmintPorts[currentSettingEntryIndex].Pattern)
                    {
                        component.DiPmintPorts[currentSettingEntryIndex].Pattern = pattern;
                        patternMatchInterruptSettingsChanged = true;
                    }
                  
                }
            }
            // The loop ends on the PatternMatchInterrupts end tag and leaves the reader there for
            // the caller's next Read.
            while((fileReader.NodeType != XmlNodeType.EndElement) 
                      || !fileReader.Name.Equals("PatternMatchInterrupts"));

            if(patternMatchInterruptSettingsChanged)
            {
                MemberDescriptor member = TypeDescriptor.GetProperties(component)["DiPmintPorts"];
                RaiseComponentChanged(member, null, component.DiPmintPorts);
            }
        }

        /// <summary>
        /// Lookup by port number, like the status-change one, but over the pattern-match array.
        /// </summary>
        private int FindIndexForDiPatternMatchInterruptSettingEntry(DiPmintPort[] diPatternMatchInterruptSettings,
                                                                    int port)
        {
            for(int i =0; i < diPatternMatchInterruptSettings.Length; i++)
            {
                if(diPatternMatchInterruptSettings[i].Port == port)
                {
                    return i;
                }
            }
            throw new ArgumentOutOfRangeException();
        }
    }
}
