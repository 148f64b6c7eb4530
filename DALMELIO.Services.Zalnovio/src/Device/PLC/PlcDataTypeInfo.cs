/*
 * Holds one PLC data type: its enum value plus the inherited name and description, with a copy
 * constructor for per-area copies.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public class PlcDataTypeInfo : BaseInfo
    {
        public PLCDataTypeEnum DataType { get; set; }

        public PlcDataTypeInfo()
        {
        }

        /// <summary>
        /// Copies only DataType, Name and Description. LoadSupportTypes uses it to give each area
        /// its own instance.
        /// </summary>
        internal PlcDataTypeInfo(PlcDataTypeInfo other)
        {
            DataType = other.DataType;
            Name = other.Name;
            Description= other.Description;
        }
    }
}
