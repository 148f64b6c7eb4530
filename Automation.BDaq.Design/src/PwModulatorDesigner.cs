/*
 * Saves and restores the design-time settings of a PwModulatorCtrl component as an XML scenario
 * file. Export always writes the Wizard and Scenario elements, then, when a device is selected,
 * writes the device, channel, pulse width and trigger settings, each as a comma-separated list in
 * channel order. Import walks the reader forward and passes each recognised element to its own
 * importer. Each importer parses the list, writes back only the values that differ from the
 * channel's current ones, and raises one change notice for the Channels property. Every method
 * reaches the control by casting the designer's Component.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Automation.BDaq.Design
{
    internal class PwModulatorDesigner : CounterDesignerBase
    {
        #region Public methods
        public PwModulatorDesigner() { }
        #endregion

        #region Classes & Enums
        #endregion

        #region Protected Methods
        /// <summary>
        /// Builds the name from a fixed prefix and the component's hash code, so a hash of 42 gives
        /// pw_modulator_42.
        /// </summary>
        protected override string GetScenarioDataFileName()
        {
            return "pw_modulator_" + Component.GetHashCode();
        }

        /// <summary>
        /// Device, channel, pulse width and trigger settings are written only when a device is
        /// selected.
        /// </summary>
        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            // The Scenario value is a fixed text here, and the import loop never matches a
            // Scenario element, so reading a file does not change it.
            fileWriter.WriteElementString("Wizard", "Counter");
            fileWriter.WriteElementString("Scenario", "PWM Output");

            PwModulatorCtrl pwModulatorCtrl = Component as PwModulatorCtrl;
            // A DeviceNumber of -1 is the no-device value, and in that case the file holds only
            // the Wizard and Scenario elements.
            if (pwModulatorCtrl.SelectedDevice.DeviceNumber != -1)
            {
                // Device and channel settings come from base-class helpers; the five lists that
                // follow are written by the methods below, one entry per channel.
                ExportDeviceInformationToFile(fileWriter);
                ExportCounterChannelSettingsToFile(fileWriter);
                ExportPulseWidthSettingsToFile(fileWriter);
                ExportTriggerSourceToFile(fileWriter);
                ExportTriggerActionToFile(fileWriter);
                ExportTriggerEdgeToFile(fileWriter);
                ExportTriggerDelayCountToFile(fileWriter);
            }
        }

        /// <summary>
        /// Elements are matched by name, so they may appear in any order.
        /// </summary>
        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            PwModulatorCtrl pwModulatorCtrl = Component as PwModulatorCtrl;
            while (fileReader.Read())
            {
                XmlNodeType nType = fileReader.NodeType;
                // Only start tags are considered; text, whitespace and end tags fall through to
                // the next Read.
                if (nType == XmlNodeType.Element)
                {
                    // These are separate ifs rather than else-if, so after one importer moves the
                    // reader, each later check tests whatever node the reader now sits on.
                    if (fileReader.IsStartElement("Device"))
                    {
                        ImportDeviceInformationFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("Channel"))
                    {
                        // The channel importer is given the device's maximum channel count as its
                        // limit.
                        ImportCounterChannelSettingsFromFile(fileReader, pwModulatorCtrl.Features.ChannelCountMax);
                    }

                    if (fileReader.IsStartElement("PulseWidth"))
                    {
                        ImportPulseWidthSettingsFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("TriggerSource"))
                    {
                        ImportTriggerSourceFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("TriggerAction"))
                    {
                        ImportTriggerActionFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("TriggerEdge"))
                    {
                        ImportTriggerEdgeFromFile(fileReader);
                    }

                    if (fileReader.IsStartElement("TriggerDelayCount"))
                    {
                        ImportTriggerDelayCountFromFile(fileReader);
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Periods are written with three decimals, so finer values are rounded, e.g. 0.0015
        /// becomes 0.002 on export.
        /// </summary>
        private void ExportPulseWidthSettingsToFile(XmlWriter fileWriter)
        {
            PwModulatorCtrl pwModulatorCtrl = Component as PwModulatorCtrl;
            fileWriter.WriteStartElement("PulseWidth");
            // 256 is only the starting capacity; the builder grows for longer lists.
            StringBuilder hiPeriodText = new StringBuilder(256);
            StringBuilder loPeriodText = new StringBuilder(256);
            PulseWidth pulseWidth;
            foreach (PoChannel channel in pwModulatorCtrl.Channels)
            {
                pulseWidth = channel.PulseWidth;
                // The invariant culture always writes a point as the decimal separator, so a
                // decimal comma can never be confused with the list separator, and the import
                // parses with the same culture.
                hiPeriodText.Append(pulseWidth.HiPeriod.ToString("F03", CultureInfo.InvariantCulture)).Append(",");
                loPeriodText.Append(pulseWidth.LoPeriod.ToString("F03", CultureInfo.InvariantCulture)).Append(",");
            }
            // Drops the trailing comma; with no channels the length is zero and Remove throws.
            hiPeriodText.Remove(hiPeriodText.Length - 1, 1);
            loPeriodText.Remove(loPeriodText.Length - 1, 1);

            // Both lists are nested inside the PulseWidth element, which is the closing tag the
            // import loop waits for.
            fileWriter.WriteElementString("HighPeriod", hiPeriodText.ToString());
            fileWriter.WriteElementString("LowPeriod", loPeriodText.ToString());
            fileWriter.WriteEndElement();
        }

        private void ImportPulseWidthSettingsFromFile(XmlReader fileReader)
        {
            PwModulatorCtrl pwModulatorCtrl = Component as PwModulatorCtrl;
            string[] hiPeriods = null;
            string[] loPeriods = null;
            // Reads the two child lists in either order until the closing PulseWidth tag.
            do         
            {
                // The first Read moves off the PulseWidth start tag into its children, and each
                // later Read moves on after a child has been consumed.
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

            // Tracks whether any channel differs, so that an unchanged file raises no change
            // notice.
            Boolean changed = false;
            // Both HighPeriod and LowPeriod must be present, otherwise the null array makes this
            // loop throw.
            for (int i = 0; i < hiPeriods.Length && i < loPeriods.Length && i < pwModulatorCtrl.Channels.Length; ++i)
            {
                double hiPeriodValue = System.Convert.ToDouble(hiPeriods[i], CultureInfo.InvariantCulture);
                double loPeroidValue = System.Convert.ToDouble(loPeriods[i], CultureInfo.InvariantCulture);
                // Range checks use the pulse-output limits, which differ from the counter limits
                // used by the up-down counter.
                VerifyNumericValueInRange(pwModulatorCtrl.Features.PoHiPeriodRange, hiPeriodValue);
                VerifyNumericValueInRange(pwModulatorCtrl.Features.PoLoPeriodRange, loPeroidValue);

                // PulseWidth is copied, edited and assigned back so the channel stores the new
                // value.
                PulseWidth pulseWidth = pwModulatorCtrl.Channels[i].PulseWidth;
                // Values are compared exactly, so a period rounded on export, such as 0.0016
                // written as 0.002, counts as a change when the file is read back.
                if (hiPeriodValue != pulseWidth.HiPeriod || loPeroidValue != pulseWidth.LoPeriod)
                {
                    pulseWidth.HiPeriod = hiPeriodValue;
                    pulseWidth.LoPeriod = loPeroidValue;
                    pwModulatorCtrl.Channels[i].PulseWidth = pulseWidth;
                    changed = true;
                }
            }

            if (changed)
            {
                // Looks up the descriptor of the Channels property by name, so the notice names
                // the whole collection rather than a single channel.
                MemberDescriptor pm = TypeDescriptor.GetProperties(pwModulatorCtrl)["Channels"];
                // No old value is passed, only the property and the current Channels array.
                RaiseComponentChanged(pm, null, pwModulatorCtrl.Channels);
            }
        }

        /// <summary>
        /// One trigger source per channel, in channel order, which the import maps back by index.
        /// </summary>
        private void ExportTriggerSourceToFile(XmlWriter fileWriter)
        {
            PwModulatorCtrl pwModulatorCtrl = Component as PwModulatorCtrl;
            StringBuilder triggerSourceText = new StringBuilder(256);
            foreach (PoChannel channel in pwModulatorCtrl.Channels)
            {
                // AdxEnumToString turns each enum value into text, which GetSignalSource parses
                // back on import.
                triggerSourceText.Append(BDaqApi.AdxEnumToString(channel.TriggerSource)).Append(",");
            }
            // Drops the trailing comma, in the same way as the pulse width lists.
            triggerSourceText.Remove(triggerSourceText.Length - 1, 1);

            fileWriter.WriteElementString("TriggerSource", triggerSourceText.ToString());
        }

        /// <summary>
        /// Uses the same one-entry-per-channel layout as the trigger source list; GetTriggerAction
        /// reads it back on import.
        /// </summary>
        private void ExportTriggerActionToFile(XmlWriter fileWriter)
        {
            PwModulatorCtrl pwModulatorCtrl = Component as PwModulatorCtrl;
            StringBuilder triggerActionText = new StringBuilder(256);
            foreach (PoChannel channel in pwModulatorCtrl.Channels)
            {
                triggerActionText.Append(BDaqApi.AdxEnumToString(channel.TriggerAction)).Append(",");
            }
            triggerActionText.Remove(triggerActionText.Length - 1, 1);

            fileWriter.WriteElementString("TriggerAction", triggerActionText.ToString());
        }

        /// <summary>
        /// Uses the same layout again; GetTriggerEdge turns each entry back into an ActiveSignal
        /// value.
        /// </summary>
        private void ExportTriggerEdgeToFile(XmlWriter fileWriter)
        {
            PwModulatorCtrl pwModulatorCtrl = Component as PwModulatorCtrl;
            StringBuilder triggerEdgeText = new StringBuilder(256);
            foreach (PoChannel channel in pwModulatorCtrl.Channels)
            {
                triggerEdgeText.Append(BDaqApi.AdxEnumToString(channel.TriggerEdge)).Append(",");
            }
            triggerEdgeText.Remove(triggerEdgeText.Length - 1, 1);

            fileWriter.WriteElementString("TriggerEdge", triggerEdgeText.ToString());
        }

        /// <summary>
        /// The delay count is written with three decimals, so any finer fraction is lost on the
        /// round trip.
        /// </summary>
        private void ExportTriggerDelayCountToFile(XmlWriter fileWriter)
        {
            PwModulatorCtrl pwModulatorCtrl = Component as PwModulatorCtrl;
            StringBuilder triggerDelayCountText = new StringBuilder(256);
            foreach (PoChannel channel in pwModulatorCtrl.Channels)
            {
                // The invariant culture keeps a point as the decimal separator, matching the parse
                // in ImportTriggerDelayCountFromFile.
                triggerDelayCountText.Append(channel.TriggerDelayCount.ToString("F03", CultureInfo.InvariantCulture)).Append(",");
            }
            triggerDelayCountText.Remove(triggerDelayCountText.Length - 1, 1);

            fileWriter.WriteElementString("TriggerDelayCount", triggerDelayCountText.ToString());
        }

        /// <summary>
        /// Values beyond the channel count are ignored, and channels beyond the value count keep
        /// their current setting.
        /// </summary>
        private void ImportTriggerSourceFromFile(XmlReader fileReader)
        {
            PwModulatorCtrl pwModulatorCtrl = Component as PwModulatorCtrl;
            // Splitting on commas gives one entry per channel, so a text of A,B yields two
            // entries.
            string[] triggerSource = ReadElementText(fileReader).Split(new char[] { ',' });
            // Moves the reader past this element so that the outer loop continues with the nodes
            // after it.
            FinishReadingCurrentElement(fileReader);

            Boolean changed = false;
            // The loop stops at the shorter of the two counts, so three values for two channels
            // update only channels 0 and 1.
            for (int i = 0; i < triggerSource.Length && i < pwModulatorCtrl.Channels.Length; i++)
            {
                // Converts the text written by AdxEnumToString back to the enum value.
                SignalDrop triggerSourceValue = GetSignalSource(triggerSource[i]);
                if (triggerSourceValue != pwModulatorCtrl.Channels[i].TriggerSource)
                {
                    pwModulatorCtrl.Channels[i].TriggerSource = triggerSourceValue;
                    changed = true;
                }
            }

            // One change notice covers the whole Channels collection, raised only when a value
            // differs.
            if (changed)
            {
                MemberDescriptor pm = TypeDescriptor.GetProperties(pwModulatorCtrl)["Channels"];
                RaiseComponentChanged(pm, null, pwModulatorCtrl.Channels);
            }
        }

        /// <summary>
        /// Follows the same pattern as the trigger source import: parse by index, copy only
        /// differing values, then send one notice.
        /// </summary>
        private void ImportTriggerActionFromFile(XmlReader fileReader)
        {
            PwModulatorCtrl pwModulatorCtrl = Component as PwModulatorCtrl;
            string[] triggerAction = ReadElementText(fileReader).Split(new char[] { ',' });
            FinishReadingCurrentElement(fileReader);

            Boolean changed = false;
            for (int i = 0; i < triggerAction.Length && i < pwModulatorCtrl.Channels.Length; i++)
            {
                TriggerAction triggerActionValue = GetTriggerAction(triggerAction[i]);
                if (triggerActionValue != pwModulatorCtrl.Channels[i].TriggerAction)
                {
                    pwModulatorCtrl.Channels[i].TriggerAction = triggerActionValue;
                    changed = true;
                }
            }

            if (changed)
            {
                MemberDescriptor pm = TypeDescriptor.GetProperties(pwModulatorCtrl)["Channels"];
                RaiseComponentChanged(pm, null, pwModulatorCtrl.Channels);
            }
        }

        /// <summary>
        /// Edge entries are matched to channels by index, as in the other trigger lists.
        /// </summary>
        private void ImportTriggerEdgeFromFile(XmlReader fileReader)
        {
            PwModulatorCtrl pwModulatorCtrl = Component as PwModulatorCtrl;
            string[] triggerEdge = ReadElementText(fileReader).Split(new char[] { ',' });
            FinishReadingCurrentElement(fileReader);

            Boolean changed = false;
            for (int i = 0; i < triggerEdge.Length && i < pwModulatorCtrl.Channels.Length; i++)
            {
                ActiveSignal triggerEdgeValue = GetTriggerEdge(triggerEdge[i]);
                if (triggerEdgeValue != pwModulatorCtrl.Channels[i].TriggerEdge)
                {
                    pwModulatorCtrl.Channels[i].TriggerEdge = triggerEdgeValue;
                    changed = true;
                }
            }

            if (changed)
            {
                MemberDescriptor pm = TypeDescriptor.GetProperties(pwModulatorCtrl)["Channels"];
                RaiseComponentChanged(pm, null, pwModulatorCtrl.Channels);
            }
        }

        /// <summary>
        /// Delay counts are read back with the invariant culture, mirroring the three-decimal
        /// export.
        /// </summary>
        private void ImportTriggerDelayCountFromFile(XmlReader fileReader)
        {
            PwModulatorCtrl pwModulatorCtrl = Component as PwModulatorCtrl;
            string[] triggerDelayCount = ReadElementText(fileReader).Split(new char[] { ',' });
            FinishReadingCurrentElement(fileReader);

            Boolean changed = false;
            for (int i = 0; i < triggerDelayCount.Length && i < pwModulatorCtrl.Channels.Length; i++)
            {
                double triggerDelayCountValue = System.Convert.ToDouble(triggerDelayCount[i], CultureInfo.InvariantCulture);
                // Values are compared exactly, so a delay that was rounded to three decimals on
                // export counts as changed when read back.
                if (triggerDelayCountValue != pwModulatorCtrl.Channels[i].TriggerDelayCount)
                {
                    pwModulatorCtrl.Channels[i].TriggerDelayCount = triggerDelayCountValue;
                    changed = true;
                }
            }

            if (changed)
            {
                MemberDescriptor pm = TypeDescriptor.GetProperties(pwModulatorCtrl)["Channels"];
                RaiseComponentChanged(pm, null, pwModulatorCtrl.Channels);
            }
        }
        #endregion

        #region Member variables
        #endregion
    }
}
