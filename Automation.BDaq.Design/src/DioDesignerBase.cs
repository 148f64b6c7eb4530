/*
 * Shared XML import and export helpers for digital I/O designers, covering port direction masks,
 * the scan-port layout and digital scan triggers. Export methods write one element per setting.
 * Each import method reads forward from the section start until that section's closing tag and
 * compares each value it reads with the current setting. It writes back only the values that
 * differ and returns whether any did. Import and export must agree on element names, including the
 * trigger element name derived from triggerIndex. Port-direction import also raises a
 * component-changed notification.
 */
using Automation.BDaq.Design;
using System;
using System.Xml;

namespace Automation.BDaq.Design
{
    internal abstract class DioDesignerBase : DesignerBase
    {
        private static readonly int AttributeCountForDigitalPortElement = 2;

        protected DioDesignerBase()
        {
        }

        /// <summary>
        /// Writes a Ports element with one Port child per entry in the control's Ports array.
        /// Number is the zero-based index and DirectionMask is two uppercase hex digits, e.g. mask
        /// 15 is written as "0F".
        /// </summary>
        protected void ExportPortDirectionSettingsToFile(XmlWriter fileWriter)
        {

            DioCtrlBase digitalIoControl = (DioCtrlBase)(Component as DioCtrlBase);
            fileWriter.WriteStartElement("Ports");
            for (int index = 0; index < digitalIoControl.Ports.Length; ++index)
            {
                fileWriter.WriteStartElement("Port");
                fileWriter.WriteAttributeString("Number", index.ToString());
                byte directionValue = digitalIoControl.Ports[index].DirectionMask;
                fileWriter.WriteAttributeString("DirectionMask", directionValue.ToString("X2"));
                fileWriter.WriteEndElement();
            }

            fileWriter.WriteEndElement();
        }

        /// <summary>
        /// Names the element Trigger for index 0 and Trigger1, Trigger2 and so on for higher
        /// indexes. Enum values go through BDaqApi.AdxEnumToString;
        /// ImportDigitalScanTriggerSettings parses them with GetSignalSource, GetTriggerAction and
        /// GetTriggerEdge.
        /// </summary>
        protected void ExportDigitalScanTriggerSettingsToFile(XmlWriter fileWriter, int triggerIndex, int scanChannelCount, Trigger trigger)
        {
            string triggerElementName = "Trigger";
            if (triggerIndex > 0)
            {
                triggerElementName += triggerIndex.ToString();
            }
            fileWriter.WriteStartElement(triggerElementName);
            fileWriter.WriteElementString("SignalSource", BDaqApi.AdxEnumToString(trigger.Source));
            fileWriter.WriteElementString("Action", BDaqApi.AdxEnumToString(trigger.Action));
            fileWriter.WriteElementString("Edge", BDaqApi.AdxEnumToString(trigger.Edge));
            fileWriter.WriteElementString("Level", trigger.Level.ToString());
            // Multiplied by scanChannelCount, as ImportDigitalScanTriggerSettings divides by it.
            fileWriter.WriteElementString("DelayCount", (trigger.DelayCount * scanChannelCount).ToString());
            fileWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the scan-port layout as child elements. A non-null PortMap becomes a
        /// comma-separated list of decimal byte values, e.g. {0, 1, 2} gives "0,1,2".
        /// </summary>
        protected void ExportScanPortSettingsToFile(XmlWriter fileWriter, ScanPort scanPortSettings)
        {
            fileWriter.WriteStartElement("ScanPort");
            fileWriter.WriteElementString("PortStart", scanPortSettings.PortStart.ToString());
            fileWriter.WriteElementString("PortCount", scanPortSettings.PortCount.ToString());
            fileWriter.WriteElementString("SectionLength", scanPortSettings.SectionLength.ToString());
            fileWriter.WriteElementString("SectionCount", scanPortSettings.SectionCount.ToString());
            fileWriter.WriteElementString("Cycles", scanPortSettings.Cycles.ToString());
            if (null != scanPortSettings.PortMap)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
                foreach (byte value in scanPortSettings.PortMap)
                {
                    sb.Append(value.ToString()).Append(",");
                }
                sb.Remove(sb.Length - 1, 1);    // Remove the last delimit char.

                fileWriter.WriteElementString("PortMap", sb.ToString());
            }

            fileWriter.WriteEndElement();
        }

        /// <summary>
        /// Applies the file's Port elements to the control's Ports. Only when some mask actually
        /// changed does it raise component-changed for the PortDirection property, passing the
        /// Ports array as the new value and null as the old one.
        /// </summary>
        protected void ImportPortDirectionSettingsFromFile(XmlReader fileReader, int portCountMax)
        {
            DioCtrlBase digitalIoControl = (DioCtrlBase)(Component as DioCtrlBase);
            bool isPortDirectionChanged = ImportPortDirectionSettings(fileReader, portCountMax, digitalIoControl.Ports);
            if (isPortDirectionChanged)
            {
                System.ComponentModel.MemberDescriptor propertyDescriptor = System.ComponentModel.TypeDescriptor.GetProperties(digitalIoControl)["PortDirection"];
                RaiseComponentChanged(propertyDescriptor, null, digitalIoControl.Ports);
            }
        }

        /// <summary>
        /// The locals start from the current trigger settings, so any element missing from the file
        /// keeps its present value. After the section is read, only the differing values are
        /// assigned, and the return value tells whether any were.
        /// </summary>
        protected bool ImportDigitalScanTriggerSettings(XmlReader fileReader,
                                                        int triggerIndex,
                                                        MathInterval supportedTriggerDelayRange,
                                                        int scanChannelCount,
                                                        Trigger triggerSettings)
        {
            string triggerElementName = "Trigger";
            if (triggerIndex > 0)
            {
                triggerElementName += triggerIndex.ToString();
            }

            SignalDrop signalSource = triggerSettings.Source;
            TriggerAction triggerAction = triggerSettings.Action;
            ActiveSignal triggerEdge = triggerSettings.Edge;
            double triggerLevel = triggerSettings.Level;
            int triggerDelayCount = triggerSettings.DelayCount;

            // Each pass advances one node and tests every known element name. The checks are
            // separate ifs, so an element the reader lands on after consuming another can still
            // match later in the same pass. The loop ends at the closing tag with this trigger's
            // element name, so the reader must be positioned within that section.
            do
            {
                fileReader.Read();
                if (fileReader.IsStartElement("SignalSource"))
                {
                    signalSource = GetSignalSource(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                }
                if (fileReader.IsStartElement("Action"))
                {
                    triggerAction = GetTriggerAction(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                }
                if (fileReader.IsStartElement("Edge"))
                {
                    triggerEdge = GetTriggerEdge(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                }
                if (fileReader.IsStartElement("Level"))
                {
                    triggerLevel = Convert.ToDouble(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                }
                if (fileReader.IsStartElement("DelayCount"))
                {
                    // The file stores the delay multiplied by scanChannelCount, so it is divided
                    // back with integer division, e.g. a stored 402 with 4 channels gives 100. The
                    // divided value is what gets checked against supportedTriggerDelayRange.
                    triggerDelayCount = Convert.ToInt32(ReadElementText(fileReader)) / scanChannelCount;
                    VerifyNumericValueInRange(supportedTriggerDelayRange, triggerDelayCount);
                    FinishReadingCurrentElement(fileReader);
                }
            }
            while (!(fileReader.NodeType == XmlNodeType.EndElement && fileReader.Name.Equals(triggerElementName)));

            bool isTriggerSettingsChanged = false;
            if (signalSource != triggerSettings.Source)
            {
                triggerSettings.Source = signalSource;
                isTriggerSettingsChanged = true;
            }
            if (triggerAction != triggerSettings.Action)
            {
                triggerSettings.Action = triggerAction;
                isTriggerSettingsChanged = true;
            }
            if (triggerEdge != triggerSettings.Edge)
            {
                triggerSettings.Edge = triggerEdge;
                isTriggerSettingsChanged = true;
            }
            if (triggerLevel != triggerSettings.Level)
            {
                triggerSettings.Level = triggerLevel;
                isTriggerSettingsChanged = true;
            }
            if (triggerDelayCount != triggerSettings.DelayCount)
            {
                triggerSettings.DelayCount = triggerDelayCount;
                isTriggerSettingsChanged = true;
            }

            return isTriggerSettingsChanged;
        }

        /// <summary>
        /// Reads Port elements until the closing Ports tag. Number is parsed as decimal and
        /// DirectionMask as hexadecimal, matching the export format, e.g. "0F" gives 15. A mask is
        /// applied only when Number is below both portCountMax and the array length and the mask
        /// differs from the current one; other Port elements are skipped without error.
        /// </summary>
        private bool ImportPortDirectionSettings(XmlReader fileReader, int portCountMax, PortDirection[] portDirectionSettings)
        {
            int portCount = 0;
            bool isPortDirectionChanged = false;
            do
            {
                fileReader.Read();
                if (fileReader.IsStartElement("Port"))
                {
                    int portNumber = Convert.ToInt32(fileReader.GetAttribute("Number"));
                    byte directionValue = Convert.ToByte(fileReader.GetAttribute("DirectionMask"), 16);
                    ++portCount;
                    if (portNumber < portCountMax && portNumber < portDirectionSettings.Length
                        && portDirectionSettings[portNumber].DirectionMask != directionValue)
                    {
                        portDirectionSettings[portNumber].DirectionMask = directionValue;
                        isPortDirectionChanged = true;
                    }
                }
            }
            while (!(fileReader.NodeType == XmlNodeType.EndElement && fileReader.Name.Equals("Ports")));
            return isPortDirectionChanged;

        }

        /// <summary>
        /// Reads the ScanPort section until its closing tag. Each scalar setting is assigned only
        /// when the value read differs from the current one, and the result reports whether any
        /// setting changed.
        /// </summary>
        protected bool ImportScanPortSettings(XmlReader fileReader, DioFeatures features, ScanPort scanPortSettings)
        {
            bool scanPortSetttingsChanged = false;
            do
            {
                fileReader.Read();
                if (fileReader.IsStartElement("PortStart"))
                {
                    int portStart = Convert.ToInt32(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    if (portStart != scanPortSettings.PortStart)
                    {
                        scanPortSettings.PortStart = portStart;
                        scanPortSetttingsChanged = true;
                    }
                }
                if (fileReader.IsStartElement("PortCount"))
                {
                    int portCount = Convert.ToInt32(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    if (portCount != scanPortSettings.PortCount)
                    {
                        scanPortSettings.PortCount = portCount;
                        scanPortSetttingsChanged = true;
                    }
                }
                if (fileReader.IsStartElement("SectionLength"))
                {
                    int sectionLength = Convert.ToInt32(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    if (sectionLength != scanPortSettings.SectionLength)
                    {
                        scanPortSettings.SectionLength = sectionLength;
                        scanPortSetttingsChanged = true;
                    }
                }
                if (fileReader.IsStartElement("SectionCount"))
                {
                    int sectionCount = Convert.ToInt32(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    if (sectionCount != scanPortSettings.SectionCount)
                    {
                        scanPortSettings.SectionCount = sectionCount;
                        scanPortSetttingsChanged = true;
                    }
                }
                if (fileReader.IsStartElement("Cycles"))
                {
                    int cycles = Convert.ToInt32(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    if (cycles != scanPortSettings.Cycles)
                    {
                        scanPortSettings.Cycles = cycles;
                        scanPortSetttingsChanged = true;
                    }
                }
                if (fileReader.IsStartElement("PortMap"))
                {
                    string portMapString = ReadElementText(fileReader);
                    FinishReadingCurrentElement(fileReader);
                    // PortMap is split on commas and applied position by position, up to the
                    // smaller of the device's port count and the number of entries. Slots past
                    // that point keep their values. Each entry must parse as a decimal byte, and
                    // scanPortSettings.PortMap must already hold enough slots for the positions
                    // written.
                    string[] portMapStringArray = portMapString.Split(new char[] { ',' });
                    for (int index = 0; index < features.PortCount && index < portMapStringArray.Length; index++)
                    {
                        byte tempPortMap = Convert.ToByte(portMapStringArray[index]);
                        if (tempPortMap != scanPortSettings.PortMap[index])
                        {
                            scanPortSettings.PortMap[index] = tempPortMap;
                            scanPortSetttingsChanged = true;
                        }
                    }
                }
            }
            while (!(fileReader.NodeType == XmlNodeType.EndElement && fileReader.Name.Equals("ScanPort")));

            return scanPortSetttingsChanged;
        }

        /// <summary>
        /// Returns the DioPortDir member whose byte value, formatted as two uppercase hex digits,
        /// equals the text, e.g. "0F" matches a member with value 15. Text that matches no member
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private DioPortDir GetPortDirection(string portDirectionString)
        {
            DioPortDir portDirection = DioPortDir.Input;
            foreach (DioPortDir value in Enum.GetValues(typeof(DioPortDir)))
            {
                if (portDirectionString.Equals(((byte)value).ToString("X2")))
                {
                    portDirection = value;
                    return portDirection;
                }
            }
            throw new ArgumentOutOfRangeException();
        }
    }
}
