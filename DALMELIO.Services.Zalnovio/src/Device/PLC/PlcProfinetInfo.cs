/*
 * Classes holding the parsed PLC catalogue tree. Each family holds model items. Each item holds
 * its protocols, its memory areas and a struct-data configuration with its own areas. Each area
 * lists the data types it accepts. Collections are created empty and filled in place by the
 * configuration loader.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public class PlcProfinetInfo : BaseInfo
    {
        public PLCProfinetEnum Profinet { get; set; }
        /// <summary>
        /// Read-only reference, so the loader adds to this list rather than replacing it.
        /// </summary>
        public List<PlcItemInfo> Items { get; } = new List<PlcItemInfo>();
    }

    public class PlcStructDataConfigInfo : BaseInfo
    {
        public List<PlcDataAreaInfo> Areas { get; }
        public int MaxLength { get; set; }

        public PlcStructDataConfigInfo()
        {
            Areas = new List<PlcDataAreaInfo>();
            // Defaults to 400, the same fallback the loader applies when the XML value is missing
            // or not positive.
            MaxLength = 400;
        }
    }

    public class PlcItemInfo : BaseInfo
    {
        public PLCModelEnums Model { get; set; }
        public List<PlcProtocolInfo> CommunicationProtocols { get; } = new List<PlcProtocolInfo>();
        public List<PlcDataAreaInfo> Areas { get; } = new List<PlcDataAreaInfo>();
        public bool IsSupportStructData { get; set; }
        /// <summary>
        /// Always present, even for items that do not support struct data.
        /// </summary>
        public PlcStructDataConfigInfo SupportStructDataType { get; } = new PlcStructDataConfigInfo();
    }

    public class PlcProtocolInfo : BaseInfo
    {
        public PLCCommunicationProtocolEnum Protocol { get; set; }
    }


    public class PlcDataAreaInfo : BaseInfo
    {
        /// <summary>
        /// The loader sets this to the element's Name.
        /// </summary>
        public string Area { get; set; }

        public List<PlcDataTypeInfo> DataTypes { get; }

        public PlcDataAreaInfo()
        {
            DataTypes = new List<PlcDataTypeInfo>();
        }
    }
}
