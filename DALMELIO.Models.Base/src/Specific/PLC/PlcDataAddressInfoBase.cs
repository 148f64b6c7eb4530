/*
 * Adds a data area and a fixed read/write mode to a PLC data item and extends the base XML hooks
 * to save them.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.Device
{
    public abstract class PlcDataAddressInfoBase : PlcDataInfoBase , IPlcDataAddressInfo
    {
        public string DataArea { get; set; }

        public PlcDataReadWriteModeEnum Mode { get; private set; }

        /// <summary>
        /// Mode can only be set here, so each subclass fixes it when it is constructed.
        /// </summary>
        protected PlcDataAddressInfoBase(PlcDataReadWriteModeEnum mode)
        {
            this.ID = System.Guid.NewGuid().ToString();
            this.Length = 1;
            this.Mode = mode;
        }

        protected virtual void OnDataAreaChanged()
        {
        }

        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
            ele.SetAttributeValue("DataArea", this.DataArea);
            // Mode is saved but not read back by OnDeSerialize; after loading it keeps the value
            // the subclass passed to the constructor.
            ele.SetAttributeValue("Mode", this.Mode);
        }

        protected override void OnDeSerialize(XElement ele)
        {
            base.OnDeSerialize(ele);
            // An element without a DataArea attribute gets "M".
            this.DataArea = ele.GetAttributeValue("DataArea", "M");
        }
    }
}
