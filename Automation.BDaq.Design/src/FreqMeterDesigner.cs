/*
 * Saves and restores FreqMeterCtrl settings as XML scenario data. Each per-channel setting
 * (CollectionPeriod, FmMethod and Timeup) is flattened into one comma-separated element with one
 * entry per channel, in Channels order. Import splits that text and assigns entries by position.
 * It applies only as many entries as both the list and the Channels array allow. It raises a
 * single component-changed notification for Channels when any entry differed. Device and channel
 * elements go through CounterDesignerBase helpers, and export writes the device-dependent elements
 * only when a device is selected.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using System.Xml;

using Automation.BDaq;

namespace Automation.BDaq.Design
{
    internal class FreqMeterDesigner : CounterDesignerBase
    {
        public FreqMeterDesigner()
        {
        }

        /// <summary>
        /// The component's hash code keeps the scenario data file name separate for each component
        /// instance.
        /// </summary>
        protected override string GetScenarioDataFileName()
        {
            return "freq_meter_" + Component.GetHashCode().ToString();
        }

        #region Import & Export

        protected override void ExportPropertiesToFile(XmlWriter fileWriter)
        {
            fileWriter.WriteElementString("Wizard", "Counter");
            fileWriter.WriteElementString("Scenario", "Frequency Measurement");

            FreqMeterCtrl fmCtrl = (this.Component) as FreqMeterCtrl;
            // DeviceNumber -1 leaves only the Wizard and Scenario elements in the file.
            if (fmCtrl.SelectedDevice.DeviceNumber != -1)
            {
                base.ExportDeviceInformationToFile(fileWriter);
                base.ExportCounterChannelSettingsToFile(fileWriter);

                ExportCollectionPeriodSettingsToFile(fileWriter);
                ExportMeasurementMethodSettingsToFile(fileWriter);
                ExportTimeupSettingsToFile(fileWriter);
            }
        }

        protected override void ImportPropertiesFromFile(XmlReader fileReader)
        {
            // Only the base type is needed here, for Features.ChannelCountMax; the per-setting
            // handlers cast to FreqMeterCtrl themselves.
            CntrCtrlBase counterCtrl = this.Component as CntrCtrlBase;
            while (fileReader.Read())
            {
                if (fileReader.NodeType == XmlNodeType.Element)
                {
                    if (fileReader.IsStartElement("Device"))
                    {
                        ImportDeviceInformationFromFile(fileReader);
                    }
                    if (fileReader.IsStartElement("Channel"))
                    {
                        ImportCounterChannelSettingsFromFile(fileReader, counterCtrl.Features.ChannelCountMax);
                    }
                    if (fileReader.IsStartElement("CollectionPeriod"))
                    {
                        ImportCollectionPeriodSettingsFromFile(fileReader);
                    }
                    if (fileReader.IsStartElement("Method"))
                    {
                        ImportMeasurementMethodSettingsFromFile(fileReader);
                    }
                    if (fileReader.IsStartElement("Timeup"))
                    {
                        ImportTimeupSettingsFromFile(fileReader);
                    }
                }
            }
        }

        #endregion

        #region Final methods

        /// <summary>
        /// Periods are written with three decimals in invariant culture, so channels with 0.5 and 1
        /// give "0.500,1.000" whatever the machine's locale.
        /// </summary>
        private void ExportCollectionPeriodSettingsToFile(XmlWriter fileWriter)
        {
            FreqMeterCtrl fmCtrl = (this.Component) as FreqMeterCtrl;

            StringBuilder periodString = new StringBuilder(256);
            foreach (FmChannel fmChan in fmCtrl.Channels)    //foreach channel
            {
                periodString.Append(fmChan.CollectionPeriod.ToString("F03", CultureInfo.InvariantCulture)).Append(",");
            }
            // Drops the comma after the last entry. This needs Channels to have at least one
            // entry, because on an empty builder Remove(-1, 1) throws ArgumentOutOfRangeException.
            periodString.Remove(periodString.Length - 1, 1);

            fileWriter.WriteElementString("CollectionPeriod", periodString.ToString());
        }       
        private void ExportMeasurementMethodSettingsToFile(XmlWriter fileWriter)
        {
            FreqMeterCtrl fmCtrl = (this.Component) as FreqMeterCtrl;

            StringBuilder methodString = new StringBuilder(256);
            foreach (FmChannel fmChan in fmCtrl.Channels)    //foreach channel
            {
                // AdxEnumToString gives the method's name; GetFrequencyMeasureMethod turns that
                // name back into the enum on import.
                methodString.Append(BDaqApi.AdxEnumToString(fmChan.FmMethod)).Append(",");
            }
            methodString.Remove(methodString.Length - 1, 1);

            fileWriter.WriteElementString("Method", methodString.ToString());
        }
        private void ExportTimeupSettingsToFile(XmlWriter fileWriter)
        {
            FreqMeterCtrl fmCtrl = (this.Component) as FreqMeterCtrl;

            StringBuilder timeupString = new StringBuilder(256);
            foreach (FmChannel fmChan in fmCtrl.Channels)    //foreach channel
            {
                // Invariant culture keeps the decimal point as "." so the entries split and parse
                // back the same way on import.
                timeupString.Append(fmChan.Timeup.ToString(CultureInfo.InvariantCulture)).Append(",");
            }
            timeupString.Remove(timeupString.Length - 1, 1);

            fileWriter.WriteElementString("Timeup", timeupString.ToString());
        }

        private void ImportCollectionPeriodSettingsFromFile(XmlReader fileReader)
        {
            FreqMeterCtrl fmCtrl = (this.Component) as FreqMeterCtrl;

            // The text is taken before FinishReadingCurrentElement moves the reader on, and the
            // values are applied only after that.
            string periodString = ReadElementText(fileReader);
            string[] values = periodString.Split(new char[] {','});
            base.FinishReadingCurrentElement(fileReader);

            bool hasChanged = false;
            // Entries pair with channels by index up to the shorter length. Three entries for two
            // channels drop the third, and one entry for two channels leaves channel 1 unchanged.
            for (int i = 0; i < values.Length && i < fmCtrl.Channels.Length; i++)
            {
                double period = Convert.ToDouble(values[i], CultureInfo.InvariantCulture);
                if (period != fmCtrl.Channels[i].CollectionPeriod)
                {
                    fmCtrl.Channels[i].CollectionPeriod = period;
                    hasChanged = true;
                }
            }
            if (hasChanged)
            {
                MemberDescriptor md = TypeDescriptor.GetProperties(fmCtrl)["Channels"];
                // One notification covers the whole Channels array, with a null old value, however
                // many channels changed.
                RaiseComponentChanged(md, null, fmCtrl.Channels);
            }
        }
        private void ImportMeasurementMethodSettingsFromFile(XmlReader fileReader)
        {
            FreqMeterCtrl fmCtrl = (this.Component) as FreqMeterCtrl;

            string methodString = ReadElementText(fileReader);
            string[] values = methodString.Split(new char[] { ',' });
            base.FinishReadingCurrentElement(fileReader);

            bool hasChanged = false;
            for (int i = 0; i < values.Length && i < fmCtrl.Channels.Length; i++)
            {
                // A name that cannot be matched falls back to AutoAdaptive in
                // GetFrequencyMeasureMethod rather than failing.
                FreqMeasureMethod method = GetFrequencyMeasureMethod(values[i]);
                if (method != fmCtrl.Channels[i].FmMethod)
                {
                    fmCtrl.Channels[i].FmMethod = method;
                    hasChanged = true;
                }
            }
            if (hasChanged)
            {
                MemberDescriptor md = TypeDescriptor.GetProperties(fmCtrl)["Channels"];
                RaiseComponentChanged(md, null, fmCtrl.Channels);
            }
        }
        private void ImportTimeupSettingsFromFile(XmlReader fileReader)
        {
            FreqMeterCtrl fmCtrl = (this.Component) as FreqMeterCtrl;

            string timeupString = ReadElementText(fileReader);
            string[] values = timeupString.Split(new char[] { ',' });
            base.FinishReadingCurrentElement(fileReader);

            bool hasChanged = false;
            for (int i = 0; i < values.Length && i < fmCtrl.Channels.Length; i++)
            {
                double timeup = Convert.ToDouble(values[i], CultureInfo.InvariantCulture);
                if (timeup != fmCtrl.Channels[i].Timeup)
                {
                    try
                    {
                        fmCtrl.Channels[i].Timeup = timeup;
                    }
                    catch { } // prevent the value out of range exception.
                    // hasChanged is set even when the setter rejected the value, so a notification
                    // can be raised with no channel actually updated.
                    hasChanged = true;
                }
            }
            if (hasChanged)
            {
                MemberDescriptor md = TypeDescriptor.GetProperties(fmCtrl)["Channels"];
                RaiseComponentChanged(md, null, fmCtrl.Channels);
            }
        }

        #endregion

        #region Utility functions

        /// <summary>
        /// Looks the name up under the "FreqMeasureMethod" enum type. Any result other than
        /// Success, for example a misspelled name, yields AutoAdaptive; otherwise the returned
        /// integer is cast to the enum.
        /// </summary>
        private FreqMeasureMethod GetFrequencyMeasureMethod(string methodString)
        {
            int value = 0;
            ErrorCode retVal = BDaqApi.AdxStringToEnum("FreqMeasureMethod", methodString, out value);
            if (retVal != ErrorCode.Success)
            {
                return FreqMeasureMethod.AutoAdaptive; //default
            }
            return (FreqMeasureMethod)value;
        }

        #endregion
    }
}
