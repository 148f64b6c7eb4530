/*
 * Defines the string names of the card notifications and of the data types for result data
 * (prefixes ID, IW, IB) and user data (QD, QW, QB), plus the lists that enumerate them. GetNumBits
 * maps a data-type name to 4, 2 or 1 by its prefix. The setting class compares NotifyFunc against
 * these constants and takes its defaults from them.
 */
using System.Collections.Generic;

namespace DALMELIO.CognexExt.Models.Atoms
{
    public class CognexCommCardNotifyHelper
    {
        public const string Notify_SystemStatus = "SystemStatus";
        public const string Notify_AcquisitionReady = "AcquisitionReady";
        public const string Notify_AcquisitionComplete = "AcquisitionComplete";
        public const string Notify_InspectionComplete = "InspectionComplete";
        public const string Notify_JobID = "JobID";
        public const string Notify_SoftEventID = "SoftEventID";
        public const string Notify_Running = "Running";
        public const string Notify_UserReadData = "UserReadData";

        // Data type
        public const string DataType_ID_Int = "ID_Int";
        public const string DataType_ID_UInt = "ID_UInt";
        public const string DataType_ID_Float = "ID_Float";
        public const string DataType_IW_Short = "IW_Short";
        public const string DataType_IW_UShort = "IW_UShort";
        public const string DataType_IB_Byte = "IB_Byte";
        public const string DataType_IB_SByte = "IB_SByte";
        public const string DataType_IB_Char = "IB_Char";
        /// <summary>
        /// Clear has no prefix, so GetNumBits sends it to the default case and returns 1.
        /// </summary>
        public const string DataType_Clear = "Clear";

        public const string DataTypePrefix_ID = "ID";
        public const string DataTypePrefix_IW = "IW";
        public const string DataTypePrefix_IB = "IB";

        public const string DataType_QD_Int = "QD_Int";
        public const string DataType_QD_UInt = "QD_UInt";
        public const string DataType_QD_Float = "QD_Float";
        public const string DataType_QW_Short = "QW_Short";
        public const string DataType_QW_UShort = "QW_UShort";
        public const string DataType_QB_Byte = "QB_Byte";
        public const string DataType_QB_SByte = "QB_SByte";
        public const string DataType_QB_Char = "QB_Char";

        public const string DataTypePrefix_QD = "QD";
        public const string DataTypePrefix_QW = "QW";
        public const string DataTypePrefix_QB = "QB";

        /// <summary>
        /// Holds all eight Notify_ constants; a notification missing from this list is still
        /// accepted by the setting's validation switch if it matches a case there.
        /// </summary>
        public static readonly IList<string> AllNotifyFuncs = new List<string>()
        {
            Notify_SystemStatus,
            Notify_AcquisitionReady,
            Notify_AcquisitionComplete,
            Notify_InspectionComplete,
            Notify_JobID,
            Notify_SoftEventID,
            Notify_Running,
            Notify_UserReadData,
        };
        /// <summary>
        /// Result data types include Clear; the user data list below has no such entry.
        /// </summary>
        public static readonly IList<string> AllResultDataTypes = new List<string>()
        {
            DataType_ID_Int,
            DataType_ID_UInt,
            DataType_ID_Float,
            DataType_IW_Short,
            DataType_IW_UShort,
            DataType_IB_Byte,
            DataType_IB_SByte,
            DataType_IB_Char,
            DataType_Clear
        };
        public static readonly IList<string> AllUserDataTypes = new List<string>()
        {
            DataType_QD_Int,
            DataType_QD_UInt,
            DataType_QD_Float,
            DataType_QW_Short,
            DataType_QW_UShort,
            DataType_QB_Byte,
            DataType_QB_SByte,
            DataType_QB_Char,
        };

        /// <summary>
        /// Uses only the text before the first underscore. For example, "QW_UShort" splits to "QW"
        /// and returns 2, and "ID_Float" gives "ID" and 4. A name with no underscore is matched
        /// whole, and any unknown prefix falls to 1.
        /// </summary>
        public static int GetNumBits(string dataType)
        {
            // Null or empty input returns 0, the only case that does.
            if(string.IsNullOrEmpty(dataType))
            {
                return 0;
            }

            int numBits = 0;
            string type = dataType;
            if (type.Contains("_"))
            {
                type = type.Split('_')[0];
            }

            switch (type)
            {
                case DataTypePrefix_QD:
                case DataTypePrefix_ID:
                    numBits = 4;
                    break;
                case DataTypePrefix_QW:
                case DataTypePrefix_IW:
                    numBits = 2;
                    break;
                default:
                    numBits = 1;
                    break;
            }

            return numBits;
        }
    }
}
