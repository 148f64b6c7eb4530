using System;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using Automation.BDaq;

namespace Automation.BDaq.Design
{
    internal abstract class AiDesignerBase : AnalogDesignerBase
    {
        #region Private member declaration
       
        /// <summary>
        /// Channel elements carry the attributes Number, ValueRange and SignalType.
        /// SensorDescription is added only when it is non-empty.
        /// </summary>
        private static readonly int AttributeCountForAiChannelElement = 3;

        #endregion

        #region Public constructor member

        protected AiDesignerBase( )
        {
        }

        #endregion

        #region Private & Protected member fucntions

        /// <summary>
        /// A protected method to export channel settings to storage file. 
        /// </summary>
        /// <param name="fileWriter"> A XmlWriter instance for exporting properties. </param>
        protected void ExportChannelSettingsToFile( XmlWriter fileWriter )
        {
            AiCtrlBase aiCtrl = (AiCtrlBase)Component;

            fileWriter.WriteStartElement( "Channels" );
            for (int chNum = 0; chNum < aiCtrl.Channels.Length; ++chNum)
            {
                fileWriter.WriteStartElement( "Channel" );
                fileWriter.WriteAttributeString( "Number" , chNum.ToString( ) );
                fileWriter.WriteAttributeString( "ValueRange" , BDaqApi.AdxEnumToString( ( ( AnalogInputChannel )aiCtrl.Channels[chNum] ).ValueRange ) );
                fileWriter.WriteAttributeString( "SignalType" , BDaqApi.AdxEnumToString( ( ( AnalogInputChannel )aiCtrl.Channels[chNum] ).SignalType ) );
                // A null or empty description is not written. On import a missing attribute leaves
                // the current description as it is.
                if( ( ( AnalogInputChannel )aiCtrl.Channels[chNum] ).SensorDescription != null
                    && ( ( AnalogInputChannel )aiCtrl.Channels[chNum] ).SensorDescription != "" 
                    )
                {
                    fileWriter.WriteAttributeString( "SensorDescription" , ( ( AnalogInputChannel )aiCtrl.Channels[chNum] ).SensorDescription );                   
                }
                fileWriter.WriteEndElement( );
            }
            fileWriter.WriteEndElement( );
        }

        /// <summary>
        /// A protected method to import channel settings from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing properties. </param>
        protected void ImportChannelSettingsFromFile( XmlReader fileReader )
        {
            AiCtrlBase aiCtrl = (AiCtrlBase)Component;

            // One notice covers the whole Channels array, and it is raised only if at least one
            // channel changed.
            bool chanSettingChanged = ImportChannelSettings( fileReader , aiCtrl.Features.ChannelCountMax , aiCtrl.Channels );
            if (chanSettingChanged)
            {
                MemberDescriptor curHpropDesc = TypeDescriptor.GetProperties( aiCtrl )["Channels"];
                this.RaiseComponentChanged( curHpropDesc , null , aiCtrl.Channels );
            }
        }

        /// <summary>
        /// A private method to import channel settings from configuration file. 
        /// </summary>
        /// <param name="fileReader"> A XmlReader instance for importing properties. </param>
        /// <param name="chanCountMax"> Maximum supported channel count. </param>
        /// <param name="chanSettings"> An array of AiChannel object for storing channel value range and signal type. </param>
        /// <returns> Return true if imported properties are different from current one, otherwise, return false. </returns>
        private bool ImportChannelSettings( XmlReader fileReader , int chanCountMax , AiChannel[] chanSettings )
        {
            int importedChanCount = 0;
            bool allChanSettingsChanged = false;
            do
            {
                fileReader.Read( );

                if (fileReader.IsStartElement( "Channel" ))
                {
                    // The Number attribute indexes chanSettings directly. A number outside the
                    // array or beyond chanCountMax is skipped, and duplicate numbers mean the last
                    // one wins.
                    int chanNum = Convert.ToInt32( fileReader.GetAttribute( "Number" ) );
                    ValueRange valueRange = GetValueRange( fileReader.GetAttribute( "ValueRange" ) );
                    AiSignalType signalType = GetSignalType( fileReader.GetAttribute( "SignalType" ) );
                    string sensorDescription = fileReader.GetAttribute( "SensorDescription" );


                    importedChanCount = importedChanCount + 1;
                    if( chanNum < 0 || chanNum >= chanCountMax || chanNum >= chanSettings.Length )
                    {
                        continue;
                    }
                    if( valueRange != ( ( AnalogInputChannel )chanSettings[chanNum] ).ValueRange )
                    {
                        ( ( AnalogInputChannel )chanSettings[chanNum] ).ValueRange = valueRange;
                        allChanSettingsChanged = true;
                    }
                    if( signalType != ( ( AnalogInputChannel )chanSettings[chanNum] ).SignalType )
                    {
                        ( ( AnalogInputChannel )chanSettings[chanNum] ).SignalType = signalType;
                        allChanSettingsChanged = true;
                    }
                    // A missing SensorDescription attribute returns null and is skipped, so an
                    // import never clears a stored description.
                    if( sensorDescription != null && sensorDescription != ( ( AnalogInputChannel )chanSettings[chanNum] ).SensorDescription )
                    {
                        ( ( AnalogInputChannel )chanSettings[chanNum] ).SensorDescription = sensorDescription;
                        allChanSettingsChanged = true;
                    }
                }
                
            }
            while (!((fileReader.NodeType == XmlNodeType.EndElement) && (fileReader.Name.Equals( "Channels"))));
            return allChanSettingsChanged;
        }
      
        /// <summary>
        /// A private method to convert a string instance to the relative signal type. This function will be used for import configuration file.
        /// </summary>
        /// <param name="signalTypeString"> A string value of the signal type. </param>
        /// <returns> Return the relative signal type in AiSignalType enumeration. </returns>
        private AiSignalType GetSignalType( string signalTypeString )
        {
            int temp ;
            ErrorCode errCode = BDaqApi.AdxStringToEnum( "AiSignalType" , signalTypeString , out temp );

            if (errCode != ErrorCode.Success)
            {
                // Unknown or missing signal-type strings fall back to SingleEnded.
                return AiSignalType.SingleEnded;
            }
            else
            {
                return ( AiSignalType )temp;
            }
        }
        #endregion
    }
}
