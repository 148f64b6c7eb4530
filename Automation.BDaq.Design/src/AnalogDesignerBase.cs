/*
 * Writes and reads the XML sections that analog designers share: the scan channel range,
 * conversion settings with an optional channel map, record settings, scan data counts and up to
 * two trigger blocks. Each Export method writes one named element whose child tags are the ones
 * its Import counterpart looks for. Each Import method expects the reader to sit on the opening
 * tag of its section and reads node by node until the matching end tag. It stores only values that
 * differ from the current settings object. The returned flag tells the caller whether anything
 * changed, and BufferedAiDesigner raises a component-changed notification only when it is true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.ComponentModel.Design;
using Automation.BDaq;


namespace Automation.BDaq.Design
{
    /// <summary>
    /// Holds no state of its own: the reader or writer and the settings objects are always passed
    /// in. ReadElementText, FinishReadingCurrentElement and VerifyNumericValueInRange are not
    /// defined here and are inherited through DesignerBase.
    /// </summary>
    internal abstract class AnalogDesignerBase : DesignerBase
    {
        #region Private member declaration
        #endregion

        #region Public constructor member

        protected AnalogDesignerBase( )
        {
        }

        #endregion

        #region Private & Protected member functions

        /// <summary>
        /// A protected method to export scan channel settings to storage file. 
        /// </summary>
        /// <param name="fileWriter"> A XmlWriter instance for exporting properties. </param>
        protected void ExportScanChannelSettingsToFile( XmlWriter fileWriter , ScanChannel scanChannelSettings )
        {
            // Produces <ScanChannels><Start>n</Start><Count>m</Count></ScanChannels>;
            // ImportScanChannelSettings stops only on the </ScanChannels> end tag, so these names
            // must stay in step with it.
            fileWriter.WriteStartElement( "ScanChannels" );
            fileWriter.WriteElementString( "Start" , scanChannelSettings.ChannelStart.ToString( ) );
            fileWriter.WriteElementString( "Count" , scanChannelSettings.ChannelCount.ToString( ) );
            fileWriter.WriteEndElement( );
        }

        /// <summary>
        /// Writes one trigger block whose child tags match the ones ImportAnalogScanTriggerSettings
        /// reads back.
        /// </summary>
        protected void ExportAnalogScanTriggerSettingsToFile( XmlWriter fileWriter , Trigger trigger , int index )
        {
            // Index 0 maps to the Trigger element and 1 to Trigger1; the import uses the same
            // mapping to find its end tag, and the dispatcher in BufferedAiDesigner picks the
            // index from the tag name.
            if( index == 0 )
            {
                fileWriter.WriteStartElement( "Trigger" );
            }
            else if( index == 1 )
            {
                fileWriter.WriteStartElement( "Trigger1" );
            }
            fileWriter.WriteElementString( "SignalSource" , BDaqApi.AdxEnumToString( trigger.Source ) );
            fileWriter.WriteElementString( "Action" , BDaqApi.AdxEnumToString( trigger.Action ) );
            fileWriter.WriteElementString( "Edge" , BDaqApi.AdxEnumToString( trigger.Edge ) );
            // The level is written with three decimals, so 2.5 becomes "2.500" and 0.1234 becomes
            // "0.123"; a value with more precision therefore comes back rounded on import.
            fileWriter.WriteElementString( "Level" , trigger.Level.ToString( "F03" ) );
            fileWriter.WriteElementString( "DelayCount" , trigger.DelayCount.ToString( ) );
            fileWriter.WriteEndElement( );
        }

        /// <summary>
        /// A protected method to export conversion settings to storage file. 
        /// </summary>
        /// <param name="fileWriter"> A XmlWriter instance for exporting properties. </param>
        protected void ExportConversionSettingsToFile( XmlWriter fileWriter , Conversion convSettings )
        {
            // Writes ChannelStart, ChannelCount, ClockSource and ClockRate as child elements;
            // ClockRate also uses three decimals, so a rate of 1000 is written as "1000.000".
            fileWriter.WriteStartElement( "Conversion" );
            fileWriter.WriteElementString( "ChannelStart" , convSettings.ChannelStart.ToString( ) );
            fileWriter.WriteElementString( "ChannelCount" , convSettings.ChannelCount.ToString( ) );
            fileWriter.WriteElementString( "ClockSource" , BDaqApi.AdxEnumToString( convSettings.ClockSource ) );
            fileWriter.WriteElementString( "ClockRate" , convSettings.ClockRate.ToString( "F03" ) );

            // The channel map is optional; when it is null the element is left out, and the import
            // then keeps the current map.
            if( convSettings.ChannelMap != null )
            {
                StringBuilder channelMapBuffer = new StringBuilder( 256 );
                foreach (byte singleChMap in convSettings.ChannelMap)
                {
                    // Each byte is followed by a comma and the last comma is cut afterwards, so a
                    // map of {0, 2, 5} is written as "0,2,5", the form the import splits on
                    // commas.
                    channelMapBuffer.Append( singleChMap.ToString( ) ).Append( "," );
                }
                channelMapBuffer.Remove( channelMapBuffer.Length - 1 , 1 );
                fileWriter.WriteElementString( "ChannelMap" , channelMapBuffer.ToString( ) );
            }
            fileWriter.WriteEndElement( );
        }

        /// <summary>
        /// A protected method to export record settings to storage file. 
        /// </summary>
        /// <param name="fileWriter"> A XmlWriter instance for exporting properties. </param>
        protected void ExportRecordSettingsToFile( XmlWriter fileWriter , Record recSettings )
        {
            // Writes SectionLength, SectionCount and Cycles as plain integers inside <Record>, the
            // three tags ImportRecordSettings looks for.
            fileWriter.WriteStartElement( "Record" );
            fileWriter.WriteElementString( "SectionLength" , recSettings.SectionLength.ToString( ) );
            fileWriter.WriteElementString( "SectionCount" , recSettings.SectionCount.ToString( ) );
            fileWriter.WriteElementString( "Cycles" , recSettings.Cycles.ToString( ) );
            fileWriter.WriteEndElement( );
        }

        /// <summary>
        /// A protected method to import scan channel settings from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing properties. </param>
        /// <param name="channelCountMax"> Maximum supported channel count. </param>
        /// <param name="scanChannelSettings"> A ScanChannel object for storing scan channel start and count. </param>
        /// <returns> Return true if imported properties are different from current one, otherwise, return false. </returns>
        protected bool ImportScanChannelSettings( XmlReader fileReader , int channelCountMax , ScanChannel scanChannelSettings  )
        {
            // The locals start from the current values, so a missing Start or Count element leaves
            // that setting as it was.
            int scanChStart = scanChannelSettings.ChannelStart;
            int scanChCount = scanChannelSettings.ChannelCount;
            // Reads one node per pass and exits when the current node is the </ScanChannels> end
            // tag, leaving the reader there for the caller's next Read. The tests are not chained
            // with else, so both elements can be handled in one pass.
            do
            {
                fileReader.Read( );

                if (fileReader.IsStartElement( "Start" ))
                {
                    scanChStart = Convert.ToInt32( ReadElementText( fileReader ) );
                    FinishReadingCurrentElement( fileReader );
                }
                if (fileReader.IsStartElement( "Count" ))
                {
                    scanChCount = Convert.ToInt32( ReadElementText( fileReader ) );
                    FinishReadingCurrentElement( fileReader );
                }
            }
            while (!( ( fileReader.NodeType == XmlNodeType.EndElement ) && ( fileReader.Name.Equals( "ScanChannels" ) ) ));

            // Changes are applied only after the whole section has been read. Each property is
            // assigned only when it differs, so a file that matches the current settings assigns
            // nothing and returns false.
            bool scanChSettingChanged = false;
            if( scanChStart != scanChannelSettings.ChannelStart )
            {
                scanChannelSettings.ChannelStart = scanChStart;
                scanChSettingChanged = true;
            }
            if( scanChCount != scanChannelSettings.ChannelCount )
            {
                scanChannelSettings.ChannelCount = scanChCount;
                scanChSettingChanged = true;
            }
            return scanChSettingChanged;
        }

        /// <summary>
        /// A protected method to import conversion settings from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing conversion settings. </param>
        /// <param name="features"> A AiFeature object for verifying nubmer value whether is out of range. </param>
        /// <param name="convSettings"> A Conversion object for storeing conversion settings from configuration file. </param>
        protected bool ImportConversionSettings( XmlReader fileReader, AiFeatures features , Conversion convSettings  )
        {
            // Unlike the scan channel import, each conversion value is stored as soon as its
            // element is read. If a later element fails to parse, the earlier values stay applied.
            bool conversionSettingsChanged = false;
            do
            {
                fileReader.Read( );

                if (fileReader.IsStartElement( "ClockSource" ))
                {
                    SignalDrop clockSource = GetSignalSource( ReadElementText( fileReader ) );
                    FinishReadingCurrentElement( fileReader );
                    if( clockSource != convSettings.ClockSource  )
                    {
                        convSettings.ClockSource = clockSource;
                        conversionSettingsChanged = true;
                    }
                }
                if (fileReader.IsStartElement( "ClockRate" ))
                {
                    double clockRate = Convert.ToDouble( ReadElementText(fileReader) );
                    FinishReadingCurrentElement( fileReader );
                    // The rate is checked against the device's conversion clock range before it is
                    // compared or stored.
                    VerifyNumericValueInRange( features.ConvertClockRange , clockRate );
                    if( clockRate != convSettings.ClockRate )
                    {
                        convSettings.ClockRate = clockRate;
                        conversionSettingsChanged = true;                        
                    }
                }
                if (fileReader.IsStartElement( "ChannelStart" ))
                {
                    int convChannelStart = Convert.ToInt32( ReadElementText(fileReader) );
                    FinishReadingCurrentElement( fileReader );                  
                    if( convChannelStart != convSettings.ChannelStart )
                    {
                        convSettings.ChannelStart = convChannelStart;
                        conversionSettingsChanged = true;
                    }
                }
                if (fileReader.IsStartElement( "ChannelCount" ))
                {
                    int convChannelCount = Convert.ToInt32( ReadElementText(fileReader) );
                    FinishReadingCurrentElement( fileReader );                   
                    if( convChannelCount != convSettings.ChannelCount )
                    {
                        convSettings.ChannelCount = convChannelCount;
                        conversionSettingsChanged = true;
                    }
                }
                if (fileReader.IsStartElement( "ChannelMap" ))
                {
                    string stringOfChanMaps = ReadElementText( fileReader );
                    FinishReadingCurrentElement( fileReader );
                    // A text such as "3,1,0" yields three entries; Convert.ToByte throws for an
                    // entry that is not a number or is above 255.
                    string[] channelMaps = stringOfChanMaps.Split( ',' );
                    // Stops at the smaller of ChannelCountMax and the entry count. With
                    // ChannelCountMax 4 and "3,1", positions 0 and 1 are compared and set while 2
                    // and 3 keep their old values; entries past ChannelCountMax are ignored.
                    for (int chNum = 0; ( chNum < features.ChannelCountMax ) && ( chNum < channelMaps.Length ); chNum++)
                    {
                        byte channelMap = Convert.ToByte( channelMaps[chNum] );
                        // Indexing requires the current map to already hold at least as many
                        // entries as are read here.
                        if( channelMap != convSettings.ChannelMap[chNum] )
                        {
                            convSettings.ChannelMap[chNum] = channelMap;
                            conversionSettingsChanged = true;
                        }
                    }
                }
            }
            while (!( ( fileReader.NodeType == XmlNodeType.EndElement ) && ( fileReader.Name.Equals( "Conversion" ) ) ));
            return conversionSettingsChanged;
        }

        /// <summary>
        /// A protected method to import Record settings from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing record settings. </param>
        /// <param name="recSettings"> A Record object for storeing record settings from configuration file. </param>
        protected bool ImportRecordSettings( XmlReader fileReader , AiFeatures features ,  Record recSettings  )
        {
            // Like the conversion import, each record value is stored as soon as its element is
            // read, and the loop ends on the </Record> end tag.
            bool recordSettingsChanged = false;
            do
            {
                fileReader.Read( );

                // Elements may come in any order; a repeated element is applied again, so the last
                // occurrence wins.
                if (fileReader.IsStartElement( "SectionLength" ))
                {
                    int sectionLength = Convert.ToInt32( ReadElementText(fileReader) );
                    FinishReadingCurrentElement( fileReader );                    
                    if( sectionLength != recSettings.SectionLength )
                    {
                        recSettings.SectionLength = sectionLength;
                        recordSettingsChanged = true;
                    }
                }
                if (fileReader.IsStartElement( "SectionCount" ))
                {
                    int sectionCount= Convert.ToInt32( ReadElementText(fileReader) );
                    FinishReadingCurrentElement( fileReader );                    
                    if( sectionCount != recSettings.SectionCount )
                    {
                        recSettings.SectionCount= sectionCount;
                        recordSettingsChanged = true;
                    }
                }
                if (fileReader.IsStartElement( "Cycles" ))
                {
                    int cycles = Convert.ToInt32( ReadElementText(fileReader) );
                    FinishReadingCurrentElement( fileReader );                    
                    if( cycles != recSettings.Cycles)
                    {
                        recSettings.Cycles = cycles;
                        recordSettingsChanged = true;
                    }
                }
            }
            while (!( ( fileReader.NodeType == XmlNodeType.EndElement ) && ( fileReader.Name.Equals( "Record" ) ) ));
            return recordSettingsChanged;
        }

        /// <summary>
        /// A protected method to convert a string instance to the relative channel value range. This function will be used for import configuration file. 
        /// </summary>
        /// <param name="valueRangeString"> A string value of the channel value range. </param>
        /// <returns> Return the relative channel value range in ValueRange enumeration. </returns>
        protected ValueRange GetValueRange( string valueRangeString )
        {
            int temp ;
            // Maps the exported enum name back through BDaqApi.AdxStringToEnum, the reverse of the
            // AdxEnumToString calls the exporters use.
            ErrorCode errCode = BDaqApi.AdxStringToEnum( "ValueRange" , valueRangeString , out temp );

            // Any lookup that does not return Success gives V_OMIT instead of an error, so the
            // import carries on.
            if (errCode != ErrorCode.Success)
            {
                return ValueRange.V_OMIT;
            }
            else
            {
                return ( ValueRange )temp;
            }
        }

        /// <summary>
        /// A protected method to import scan data settings from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing properties. </param>
        /// <param name="scanChannelSettings"> A ScanChannel object for storing the sample count and interval count. </param>
        protected bool ImportAnalogScanDataSettings( XmlReader fileReader , ScanChannel scanChannelSettings  )
        {
            // SampleCount is read into Samples and SectionSize into IntervalCount. Both start from
            // the current values, so absent elements change nothing.
            int sampleCount = scanChannelSettings.Samples;
            int intervalCount = scanChannelSettings.IntervalCount;
            do
            {
                // Stops on the </Data> end tag, so the caller must pass the reader while it sits
                // on <Data>.
                fileReader.Read( );
                if (fileReader.IsStartElement( "SampleCount" ))
                {
                    sampleCount = Convert.ToInt32( ReadElementText(fileReader) );
                    FinishReadingCurrentElement( fileReader );
                }
                
                if (fileReader.IsStartElement( "SectionSize" ))
                {
                    intervalCount = Convert.ToInt32( ReadElementText(fileReader) );
                    FinishReadingCurrentElement( fileReader );
                }
            }
            while (!( ( fileReader.NodeType == XmlNodeType.EndElement ) && ( fileReader.Name.Equals( "Data" ) ) ));
            // As with scan channels, the counts are compared only after the section ends; the flag
            // is true if either count differs.
            bool analogDataSettingsChanged = false;
            
            if( sampleCount != scanChannelSettings.Samples )
            {
                scanChannelSettings.Samples = sampleCount;
                analogDataSettingsChanged = true;
            }
            if( intervalCount != scanChannelSettings.IntervalCount )
            {
                scanChannelSettings.IntervalCount = intervalCount;
                analogDataSettingsChanged = true;
            }

            return analogDataSettingsChanged;
        }

        /// <summary>
        /// A protected method to import trigger settings from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing properties. </param>
        protected bool ImportAnalogScanTriggerSettings( XmlReader fileReader , MathInterval supportedTriggerDelayRange , int scanChannelCount , Trigger triggerSettings , int triggerIndex )
        {
            // triggerIndex picks the element name, 0 for Trigger and 1 for Trigger1, both for the
            // entry check and for the end tag that stops the loop.
            string triggerStr = null;
            if( triggerIndex == 0 )
            {
                triggerStr = "Trigger";
                // If the reader is not on the expected element, nothing is read and false is
                // returned, leaving the reader where it was.
                if (!fileReader.Name.Equals( "Trigger" ))
                {
                    return false;
                }
            }
            else if( triggerIndex == 1 )
            {
                triggerStr = "Trigger1";
                if (!fileReader.Name.Equals( "Trigger1" ))
                {
                    return false;
                }
            }          
            // Starting from the current trigger values means only elements present in the file can
            // change a setting.
            SignalDrop tgsSource = triggerSettings.Source;
            TriggerAction tgsAction = triggerSettings.Action;
            ActiveSignal tgsEdge = triggerSettings.Edge;
            double tgsLevel = triggerSettings.Level;
            int tgsApdCount = triggerSettings.DelayCount;

            // Elements may appear in any order; each one overwrites its local, and a repeated
            // element keeps the last value read.
            do
            {
                fileReader.Read( );

                if (fileReader.IsStartElement( "SignalSource" ))
                {
                    tgsSource = GetSignalSource( ReadElementText( fileReader ) );
                    FinishReadingCurrentElement( fileReader );
                }
                if (fileReader.IsStartElement( "Action" ))
                {
                    tgsAction = GetTriggerAction( ReadElementText(fileReader) );
                    FinishReadingCurrentElement( fileReader );
                }
                if (fileReader.IsStartElement( "Level" ))
                {
                    tgsLevel = Convert.ToDouble( ReadElementText(fileReader) );
                    FinishReadingCurrentElement( fileReader );
                }
                if (fileReader.IsStartElement( "Edge" ))
                {
                    tgsEdge = GetTriggerEdge(ReadElementText(fileReader) );
                    FinishReadingCurrentElement( fileReader );
                }
                if (fileReader.IsStartElement( "DelayCount" ))
                {
                    tgsApdCount = Convert.ToInt32( ReadElementText(fileReader) );
                    // The delay count is range-checked against supportedTriggerDelayRange before
                    // the element is finished and before anything is stored.
                    VerifyNumericValueInRange(supportedTriggerDelayRange , tgsApdCount );
                    FinishReadingCurrentElement( fileReader );
                }
            }
            while (!( ( fileReader.NodeType == XmlNodeType.EndElement ) && ( fileReader.Name.Equals( triggerStr ) ) ));
            // All five values are compared with the current trigger only after the end tag is
            // reached, and only differing ones are assigned.
            bool trgsSettingChanged = false;
            if( tgsSource != triggerSettings.Source )
            {
                triggerSettings.Source = tgsSource;
                trgsSettingChanged = true;
            } 
            if( tgsAction != triggerSettings.Action )
            {
                triggerSettings.Action = tgsAction;
                trgsSettingChanged = true;
            }
            // Level uses exact double equality. A stored level of 0.1234, exported as "0.123" and
            // imported again, counts as a change and is replaced by 0.123.
            if( tgsLevel != triggerSettings.Level )
            {
                triggerSettings.Level = tgsLevel;
                trgsSettingChanged = true;
            }
            if( tgsEdge != triggerSettings.Edge )
            {
                triggerSettings.Edge = tgsEdge;
                trgsSettingChanged = true;
            }
            if( tgsApdCount != triggerSettings.DelayCount )
            {
                triggerSettings.DelayCount = tgsApdCount;
                trgsSettingChanged= true;
            }
            return trgsSettingChanged;
        }

        #endregion
    }
}
