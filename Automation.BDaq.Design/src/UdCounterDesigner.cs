/*
 * Moves an up/down counter control's design-time settings to and from XML. Export writes the
 * Wizard and Scenario elements and, when a device is selected, the device, channel and per-channel
 * list sections. Each per-channel list is one comma-separated string with one entry per channel,
 * in channel order. Import dispatches by element name. The list helpers split the text on commas,
 * pair entries with channels by index, assign only values that differ, and raise one change
 * notification for "Channels". The scenario field keeps the imported scenario text for the next
 * export.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Automation.BDaq.Design
{
    internal class UdCounterDesigner : CounterDesignerBase
    {
        #region Public methods
        public UdCounterDesigner() { }
        #endregion

        #region Classes & Enums

        #endregion

        #region Protected Methods
        protected override string GetScenarioDataFileName()
        {
            return "ud_counter_" + Component.GetHashCode();
        }

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Counter");
            // The field is null until a Scenario element is imported or the first export runs;
            // after that the default stays in place.
            if (null == scenario)
            {
                scenario = "Up Down Counter";
            }
            fileWriter.WriteElementString("Scenario", scenario);

            UdCounterCtrl udCounterCtrl = Component as UdCounterCtrl;
            if (udCounterCtrl.SelectedDevice.DeviceNumber != -1)
            {
                ExportDeviceInformationToFile(fileWriter);
                ExportCounterChannelSettingsToFile(fileWriter);

                ExportCountingTypeSettingsToFile(fileWriter);
                ExportInitialValueSettingsToFile(fileWriter);
                ExportResetTimesByIndexSettingsToFile(fileWriter);
                ExportPulseWidthSettingsToFile(fileWriter);
            }
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            UdCounterCtrl udCounterCtrl = Component as UdCounterCtrl;
            while (fileReader.Read())
            {
                XmlNodeType nType = fileReader.NodeType;
                if (nType == XmlNodeType.Element)
                {
                    if (fileReader.IsStartElement("Scenario"))
                    {
                        ImportScenarioSettingsFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("Device"))
                    {
                        ImportDeviceInformationFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("Channel"))
                    {
                        ImportCounterChannelSettingsFromFile(fileReader, udCounterCtrl.Features.ChannelCountMax);
                    }

                    if (fileReader.IsStartElement("CountingType"))
                    {
                        ImportCountingTypeSettingsFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("InitialValue"))
                    {
                        ImportInitialValueSettingsFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("ResetTimesByIndex"))
                    {
                        ImportResetTimesByIndexSettingsFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("PulseWidth"))
                    {
                        ImportPulseWidthSettingsFromFile(fileReader);
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        private void ExportCountingTypeSettingsToFile(XmlWriter fileWriter)
        {
            UdCounterCtrl udCounterCtrl = Component as UdCounterCtrl;
            StringBuilder countingTypeText = new StringBuilder(256);
            foreach (UdChannel channel in udCounterCtrl.Channels)
            {
                // Every entry gets a trailing comma, and the last comma is removed afterwards, so
                // three channels give "a,b,c".
                countingTypeText.Append(BDaqApi.AdxEnumToString(channel.CountingType)).Append(",");
            }
            // At least one channel is required: with none, Length - 1 is -1 and Remove throws
            // ArgumentOutOfRangeException.
            countingTypeText.Remove(countingTypeText.Length - 1, 1);

            fileWriter.WriteElementString("CountingType", countingTypeText.ToString());
        }

        private void ExportInitialValueSettingsToFile(XmlWriter fileWriter)
        {
            UdCounterCtrl udCounterCtrl = Component as UdCounterCtrl;
            StringBuilder initialValueText = new StringBuilder(256);
            foreach (UdChannel channel in udCounterCtrl.Channels)
            {
                // The unchecked cast writes a negative value as its unsigned bit pattern, so -1
                // becomes 4294967295; import reverses this through ToUInt32 and an Int32 cast.
                initialValueText.Append(unchecked((uint)channel.InitialValue)).Append(",");
            }
            initialValueText.Remove(initialValueText.Length - 1, 1);

            fileWriter.WriteElementString("InitialValue", initialValueText.ToString());
        }

        private void ExportResetTimesByIndexSettingsToFile(XmlWriter fileWriter)
        {
            UdCounterCtrl udCounterCtrl = Component as UdCounterCtrl;
            StringBuilder resetTimesByIndexText = new StringBuilder(256);
            foreach (UdChannel channel in udCounterCtrl.Channels)
            {
                resetTimesByIndexText.Append(channel.ResetTimesByIndex).Append(",");
            }
            resetTimesByIndexText.Remove(resetTimesByIndexText.Length - 1, 1);

            fileWriter.WriteElementString("ResetTimesByIndex", resetTimesByIndexText.ToString());
        }

        private void ExportPulseWidthSettingsToFile(XmlWriter fileWriter)
        {
            UdCounterCtrl udCounterCtrl = Component as UdCounterCtrl;
            // PulseWidth wraps two child lists, HighPeriod and LowPeriod, whose entries line up by
            // channel index.
            fileWriter.WriteStartElement("PulseWidth");
            StringBuilder hiPeriodText = new StringBuilder(256);
            StringBuilder loPeriodText = new StringBuilder(256);
            PulseWidth pulseWidth;
            foreach (UdChannel channel in udCounterCtrl.Channels)
            {
                pulseWidth = channel.PulseWidth;
                // "F09" with the invariant culture always uses '.' as the decimal point, so it
                // cannot clash with the comma separator; 0.5 becomes "0.500000000".
                hiPeriodText.Append(pulseWidth.HiPeriod.ToString("F09", CultureInfo.InvariantCulture)).Append(",");
                loPeriodText.Append(pulseWidth.LoPeriod.ToString("F09", CultureInfo.InvariantCulture)).Append(",");
            }
            hiPeriodText.Remove(hiPeriodText.Length - 1, 1);
            loPeriodText.Remove(loPeriodText.Length - 1, 1);

            fileWriter.WriteElementString("HighPeriod", hiPeriodText.ToString());
            fileWriter.WriteElementString("LowPeriod", loPeriodText.ToString());
            fileWriter.WriteEndElement();
        }

        private void ImportScenarioSettingsFromFile(XmlReader fileReader)
        {
            // The text is only stored, with no change notification; it affects nothing until the
            // next export writes it back.
            scenario = ReadElementText(fileReader);
        }
        private void ImportResetTimesByIndexSettingsFromFile(XmlReader fileReader)
        {
            UdCounterCtrl udCounterCtrl = Component as UdCounterCtrl;
            // Convert.ToInt32 throws FormatException on any non-numeric entry, including the empty
            // entry that "1,,2" produces.
            string[] resetTimesByIndex = ReadElementText(fileReader).Split(new char[] {','});
            FinishReadingCurrentElement(fileReader);

            Boolean changed = false;
            // Entries beyond the channel count are ignored, and channels beyond the entry count
            // keep their current values.
            for (int i = 0; i < resetTimesByIndex.Length && i < udCounterCtrl.Channels.Length; i++)
            {
                int resetTimesByIndexValue = System.Convert.ToInt32(resetTimesByIndex[i]);
                if (resetTimesByIndexValue != udCounterCtrl.Channels[i].ResetTimesByIndex)
                {
                    udCounterCtrl.Channels[i].ResetTimesByIndex = resetTimesByIndexValue;
                    changed = true;
                }
            }

            if (changed)
            {
                MemberDescriptor pm = TypeDescriptor.GetProperties(udCounterCtrl)["Channels"];
                RaiseComponentChanged(pm, null, udCounterCtrl.Channels);
            }
        }

        private void ImportCountingTypeSettingsFromFile(XmlReader fileReader)
        {
            UdCounterCtrl udCounterCtrl = Component as UdCounterCtrl;
            string[] countingType = ReadElementText(fileReader).Split(new char[] { ',' });
            FinishReadingCurrentElement(fileReader);

            Boolean changed = false;
            for (int i = 0; i < countingType.Length && i < udCounterCtrl.Channels.Length; i++)
            {
                // GetCountingType turns each entry's text back into a CountingType value; export
                // produces that text with AdxEnumToString.
                Automation.BDaq.CountingType countingTypeValue = GetCountingType(countingType[i]);
                if (countingTypeValue != udCounterCtrl.Channels[i].CountingType)
                {
                    udCounterCtrl.Channels[i].CountingType = countingTypeValue;
                    changed = true;
                }
            }

            if (changed)
            {
                MemberDescriptor pm = TypeDescriptor.GetProperties(udCounterCtrl)["Channels"];
                RaiseComponentChanged(pm, null, udCounterCtrl.Channels);
            }
        }

        private void ImportInitialValueSettingsFromFile(XmlReader fileReader)
        {
            UdCounterCtrl udCounterCtrl = Component as UdCounterCtrl;
            string[] initialValue = ReadElementText(fileReader).Split(new char[] { ',' });
            FinishReadingCurrentElement(fileReader);

            Boolean changed = false;
            for (int i = 0; i < initialValue.Length && i < udCounterCtrl.Channels.Length; i++)
            {
                // Parsing as UInt32 accepts the unsigned form written by export, and casting to
                // Int32 in the default unchecked context turns 4294967295 back into -1.
                Int32 initialValueValue = (Int32)System.Convert.ToUInt32(initialValue[i]);
                if (initialValueValue != udCounterCtrl.Channels[i].InitialValue)
                {
                    udCounterCtrl.Channels[i].InitialValue = initialValueValue;
                    changed = true;
                }
            }

            if (changed)
            {
                MemberDescriptor pm = TypeDescriptor.GetProperties(udCounterCtrl)["Channels"];
                RaiseComponentChanged(pm, null, udCounterCtrl.Channels);
            }
        }

        private void ImportPulseWidthSettingsFromFile(XmlReader fileReader)
        {
            UdCounterCtrl udcntrCtrl = Component as UdCounterCtrl;
            string[] hiPeriods = null;
            string[] loPeriods = null;
            // The loop reads node by node until it reaches the PulseWidth end tag, picking up
            // HighPeriod and LowPeriod in either order.
            do
            {
                fileReader.Read();
                if (fileReader.IsStartElement("HighPeriod"))
                {
                    hiPeriods = ReadElementText(fileReader).Split(new char[] { ',' });
                    FinishReadingCurrentElement(fileReader);
                }

                if (fileReader.IsStartElement("LowPeriod"))
                {
                    loPeriods = ReadElementText(fileReader).Split(new char[] { ',' });
                    FinishReadingCurrentElement(fileReader);
                }
            }
            while (!(fileReader.NodeType == XmlNodeType.EndElement && fileReader.Name.Equals("PulseWidth")));

            Boolean changed = false;
            // Both lists must have been found: if either is missing, its array is still null when
            // Length is read here. Pairing stops at the shortest of the two lists and the channel
            // array.
            for (int i = 0; i < hiPeriods.Length && i < loPeriods.Length && i < udcntrCtrl.Channels.Length; ++i)
            {
                double hiPeriodValue = System.Convert.ToDouble(hiPeriods[i], CultureInfo.InvariantCulture);
                double loPeroidValue = System.Convert.ToDouble(loPeriods[i], CultureInfo.InvariantCulture);
                // Each value is checked against the device's high- or low-period range before
                // anything is assigned to that channel.
                VerifyNumericValueInRange(udcntrCtrl.Features.CcpHiPeriodRange, hiPeriodValue);
                VerifyNumericValueInRange(udcntrCtrl.Features.CcpLoPeriodRange, loPeroidValue);

                PulseWidth pulseWidth = udcntrCtrl.Channels[i].PulseWidth;
                // A change in either half counts as a change, and both halves are then written
                // together by assigning the whole PulseWidth back to the channel.
                if (hiPeriodValue != pulseWidth.HiPeriod || loPeroidValue != pulseWidth.LoPeriod)
                {
                    pulseWidth.HiPeriod = hiPeriodValue;
                    pulseWidth.LoPeriod = loPeroidValue;
                    udcntrCtrl.Channels[i].PulseWidth = pulseWidth;
                    changed = true;
                }
            }

            if (changed)
            {
                MemberDescriptor pm = TypeDescriptor.GetProperties(udcntrCtrl)["Channels"];
                RaiseComponentChanged(pm, null, udcntrCtrl.Channels);
            }
        }
        #endregion

        #region Member variables
        /// <summary>
        /// This holds the scenario text read on import, or "Up Down Counter" once an export has run
        /// without one.
        /// </summary>
        private string scenario;
        #endregion
    }
}
