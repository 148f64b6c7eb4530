/*
 * Two PLC struct data infos that differ from PlcStructDataInfo only in the read/write mode handed
 * to its constructor, ReadOnly for one and WriteOnly for the other. Their serialize and
 * deserialize overrides only call the base, so both use the base XML layout.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device
{
    public class PlcReadOnlyStructDataInfo : PlcStructDataInfo
    {
        /// <summary>
        /// The mode is fixed by the constructor, so choosing the class chooses the mode.
        /// </summary>
        public PlcReadOnlyStructDataInfo()
            : base(PlcDataReadWriteModeEnum.ReadOnly)
        {

        }
        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
        }

        protected override void OnDeSerialize(XElement ele)
        {
            base.OnDeSerialize(ele);
        }
    }

    public class PlcWriteOnlyStructDataInfo : PlcStructDataInfo
    {
        public PlcWriteOnlyStructDataInfo()
            : base(PlcDataReadWriteModeEnum.WriteOnly)
        {

        }
        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
        }

        protected override void OnDeSerialize(XElement ele)
        {
            base.OnDeSerialize(ele);
        }
    }
}
