/*
 * Holds the XML export and import helpers shared by the counter designers, built on the reader and
 * writer helpers of DesignerBase. Each export helper writes one element (Channel,
 * SampleClockSource, Record or Trigger) from the control's current settings. Each matching import
 * helper is called with the reader on that element's start tag and consumes it up to the end tag.
 * It copies differing values onto the control and raises ComponentChanged so the designer learns
 * of them. Channel settings take two forms: a comma-separated ChannelMap for the four buffered
 * counter controls, and a start,count pair for every other counter control.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Xml;
using System.Reflection;
namespace Automation.BDaq.Design
{
    internal abstract class CounterDesignerBase : DesignerBase
    {
        #region Constructor
        protected CounterDesignerBase()
        { }
        #endregion

        #region Event Handler
        #region Common Export/Import to file

        /// <summary>
        /// A channel map of 1, 0, 2 is written as 1,0,2. A non-buffered control with ChannelStart 0
        /// and ChannelCount 2 is written as 0,2.
        /// </summary>
        protected void ExportCounterChannelSettingsToFile(XmlWriter fileWriter)
        {
            CntrCtrlBase thisCtrl = this.Component as CntrCtrlBase;
            // This type test must match the one in ImportCounterChannelSettingsFromFile, or a file
            // written in one form would be read in the other.
            if( ( this.Component is BufferedEventCounterCtrl) ||
                ( this.Component is BufferedPwMeterCtrl) ||
                ( this.Component is BufferedPwModulatorCtrl) ||
                ( this.Component is BufferedUdCounterCtrl) )
            {
                // ChannelMap is read by name through TypeDescriptor, so this works for each of the
                // four buffered types without casting to any of them.
                PropertyDescriptor channelMapProperty = TypeDescriptor.GetProperties(
                this.Component)["ChannelMap"];
                byte[] channelMap = (byte[])channelMapProperty.GetValue(this.Component);
                if (channelMap != null)
                {
                    StringBuilder channelMapString = new StringBuilder(256);
                    foreach (byte timer in channelMap)
                    {
                        channelMapString.Append(timer.ToString()).Append(",");
                    }
                    channelMapString.Remove(channelMapString.Length - 1, 1); //remove the last ","
                    fileWriter.WriteElementString("Channel", channelMapString.ToString());
                }
                else
                {
                    // A null map is written as eight zero entries, which the import turns into an
                    // eight-byte map of zeros.
                    fileWriter.WriteElementString("Channel", "0,0,0,0,0,0,0,0");
                }     
            }
            else
            {
                fileWriter.WriteElementString("Channel",
                    thisCtrl.ChannelStart + "," + thisCtrl.ChannelCount);
            }
        }

        #endregion


        #region Common Export/Import to file
        /// <summary>
        /// Each string goes through Convert.ToByte. Text outside 0 to 255 throws OverflowException,
        /// and non-numeric text throws FormatException.
        /// </summary>
        protected byte[] StringArrayToByteArray(string[] s)
        {
            byte[] byteArray = new byte[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                byteArray[i] = Convert.ToByte(s[i]);
            }
            return byteArray;
        }        
        /// <summary>
        /// Reads the Channel text and moves to the Channel end tag. It then applies the values in
        /// the same form ExportCounterChannelSettingsToFile chose for this control type.
        /// </summary>
        protected void ImportCounterChannelSettingsFromFile(XmlReader fileReader, int channelCountMax)
        {
            string[] strArrrayTemp = ReadElementText(fileReader).Split(',');
            FinishReadingCurrentElement(fileReader);
            if ((this.Component is BufferedEventCounterCtrl) ||
               (this.Component is BufferedPwMeterCtrl) ||
               (this.Component is BufferedPwModulatorCtrl) ||
               (this.Component is BufferedUdCounterCtrl))
            {
                PropertyDescriptor channelMapProperty = TypeDescriptor.GetProperties(
                    this.Component)["ChannelMap"];
                byte[] byteArray = StringArrayToByteArray(strArrrayTemp);
                // The map is always assigned and announced, even when it equals the current one.
                // The start and count below change only when they differ.
                channelMapProperty.SetValue(this.Component, byteArray);
                RaiseComponentChanged(channelMapProperty, null, byteArray);
            }
            else
            {
                // Only the first two fields are used: 2,4 gives ChannelStart 2 and ChannelCount 4.
                // Text with no comma gives a single field, so strArrrayTemp[1] throws
                // IndexOutOfRangeException.
                int valueInFile1 = Convert.ToInt32(strArrrayTemp[0]);
                int valueInFile2 = Convert.ToInt32(strArrrayTemp[1]);
                CntrCtrlBase thisCtrl = this.Component as CntrCtrlBase;
                // configured channel settings.
                if (valueInFile1 != thisCtrl.ChannelStart)
                {
                    thisCtrl.ChannelStart = valueInFile1;
                    // notify property grid that for setting changed.
                    PropertyDescriptor channelStartProperty =
                        TypeDescriptor.GetProperties(thisCtrl)["ChannelStart"];
                    RaiseComponentChanged(channelStartProperty, null,
                        thisCtrl.ChannelStart);
                }
                if (valueInFile2 != thisCtrl.ChannelCount)
                {
                    thisCtrl.ChannelCount = valueInFile2;
                    // notify property grid that for setting changed.
                    PropertyDescriptor channelCountProperty =
                        TypeDescriptor.GetProperties(thisCtrl)["ChannelCount"];
                    RaiseComponentChanged(channelCountProperty, null,
                        thisCtrl.ChannelCount);

                }
            }
        }
        
        #region BfdCt settings export/import
        /// <summary>
        /// Writes the clock as the name BDaqApi.AdxEnumToString gives, and GetSignalSource turns
        /// that name back on import.
        /// </summary>
        protected void BfdCt_ExportSampleClockToFile(XmlWriter fileWriter, SignalDrop clock)
        {
            fileWriter.WriteElementString("SampleClockSource",
                BDaqApi.AdxEnumToString(clock));
        }
        /// <summary>
        /// pi must be the component's SampleClkSrc property. The value is read and written through
        /// pi, but the change notice always names the SampleClkSrc descriptor.
        /// </summary>
        protected void BfdCt_ImportSampleClockFromFile(XmlReader fileReader, PropertyInfo pi)
        {
            // A name GetSignalSource cannot convert becomes SignalDrop.SignalNone, which is then
            // applied like any other value.
            SignalDrop sampleClkSource = GetSignalSource(ReadElementText(fileReader));
            FinishReadingCurrentElement(fileReader);
            // notify event sources of changes. 
            SignalDrop tmpSrc = (SignalDrop)pi.GetValue(this.Component, null);
            if (sampleClkSource != tmpSrc)
            {
                pi.SetValue(this.Component, sampleClkSource, null);
                MemberDescriptor property = TypeDescriptor.GetProperties(
                    Component)["SampleClkSrc"];
                RaiseComponentChanged(property, null, sampleClkSource);
            }
        }
        /// <summary>
        /// Writes SectionLength, SectionCount and Cycles inside a Record element.
        /// BfdCt_ImportRecordSettingsFromFile reads the same names in any order.
        /// </summary>
        protected void BfdCt_ExportRecordSettingsToFile(XmlWriter fileWriter, Record record)
        {
            fileWriter.WriteStartElement("Record");
            fileWriter.WriteElementString("SectionLength", record.SectionLength.ToString());
            fileWriter.WriteElementString("SectionCount", record.SectionCount.ToString());
            fileWriter.WriteElementString("Cycles", record.Cycles.ToString());
            fileWriter.WriteEndElement();
        }
        /// <summary>
        /// Changes the given record object in place. It raises one ComponentChanged for the
        /// component's Record property after the whole element is read, and only if at least one
        /// field differed.
        /// </summary>
        protected void BfdCt_ImportRecordSettingsFromFile(XmlReader fileReader, Record record)
        {
            bool changed = false;
            do
            {
                // Reading first moves the reader off the Record start tag. The loop ends only on
                // the Record end tag, not on the end tags of its children.
                fileReader.Read();
                if (fileReader.IsStartElement("SectionLength"))
                {
                    int valueInFile = Convert.ToInt32(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    if (valueInFile != record.SectionLength)
                    {
                        record.SectionLength = valueInFile;
                        changed = true;
                    }
                }
                if (fileReader.IsStartElement("SectionCount"))
                {
                    int valueInFile = Convert.ToInt32(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    if (valueInFile != record.SectionCount)
                    {
                        record.SectionCount = valueInFile;
                        changed = true;
                    }
                }
                if (fileReader.IsStartElement("Cycles"))
                {
                    int valueInFile = Convert.ToInt32(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    if (valueInFile != record.Cycles)
                    {
                        record.Cycles = valueInFile;
                        changed = true;
                    }
                }
            }
            while ((fileReader.NodeType != XmlNodeType.EndElement) ||
                !fileReader.Name.Equals("Record"));

            if (changed)
            {
                PropertyDescriptor recordProperty =
                    TypeDescriptor.GetProperties(this.Component)["Record"];
                RaiseComponentChanged(recordProperty, null, record);
            }
        }
        /// <summary>
        /// Source, action and edge are written as enum names, and the level with three decimals:
        /// 1.23456 is written as 1.235.
        /// </summary>
        protected void BfdCt_ExportTriggerSettingsToFile(XmlWriter fileWriter, Trigger trigger)
        {
            fileWriter.WriteStartElement("Trigger");
            fileWriter.WriteElementString("SignalSource",
                BDaqApi.AdxEnumToString(trigger.Source));
            fileWriter.WriteElementString("Action",
                BDaqApi.AdxEnumToString(trigger.Action));
            fileWriter.WriteElementString("Edge",
                BDaqApi.AdxEnumToString(trigger.Edge));
            fileWriter.WriteElementString("Level",
                trigger.Level.ToString("F03"));
            fileWriter.WriteEndElement();
        }
        /// <summary>
        /// Follows the same pattern as the record import: fields are compared one by one, differing
        /// ones are written into the trigger object, and one ComponentChanged for Trigger follows
        /// the loop. Unknown source, action or edge names become SignalNone, ActionNone or
        /// ActiveNone.
        /// </summary>
        protected void BfdCt_ImportTriggerSettingsFromFile(XmlReader fileReader, Trigger trigger)
        {
            bool changed = false;
            do
            {
                fileReader.Read();
                if (fileReader.IsStartElement("SignalSource"))
                {
                    SignalDrop valueInFile = 
                        GetSignalSource(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    if (valueInFile != trigger.Source)
                    {
                        trigger.Source = valueInFile;
                        changed = true;
                    }
                }
                if (fileReader.IsStartElement("Action"))
                {
                    TriggerAction valueInFile = 
                        GetTriggerAction(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    if (valueInFile != trigger.Action)
                    {
                        trigger.Action = valueInFile;
                        changed = true;
                    }
                }
                if (fileReader.IsStartElement("Level"))
                {
                    double valueInFile = 
                        Convert.ToDouble(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    // The comparison is exact, so a current level of 1.23456 read back as 1.235
                    // counts as a change, and the rounded value is stored.
                    if (valueInFile != trigger.Level)
                    {
                        trigger.Level = valueInFile;
                        changed = true;
                    }
                }
                if (fileReader.IsStartElement("Edge"))
                {
                    ActiveSignal valueInFile = 
                        GetTriggerEdge(ReadElementText(fileReader));
                    FinishReadingCurrentElement(fileReader);
                    if (valueInFile != trigger.Edge)
                    {
                        trigger.Edge = valueInFile;
                        changed = true;
                    }
                }
            }
            while ((fileReader.NodeType != XmlNodeType.EndElement) ||
                !fileReader.Name.Equals("Trigger"));

            if (changed)
            {
                PropertyDescriptor triggerProperty =
                    TypeDescriptor.GetProperties(this.Component)["Trigger"];
                RaiseComponentChanged(triggerProperty, null, trigger);
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
