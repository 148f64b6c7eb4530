/*
 * Defines the Allen-Bradley PLC device: its device type and profinet values, factories for its
 * setting and visitor objects, and a text label for each PLC data item. The label joins the item's
 * name, address, length and a data-type description. It falls back to the runtime type name when
 * no model is configured or the item is neither an address item nor a struct item of the setting.
 */
using System.Linq;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.PLC.AllenBradley;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public class PLCAllenBradley : PLCDeviceBase
    {
        public PLCAllenBradley() : base("AllenBradley")
        {

        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.PLCAllenBradley;

        public override PLCProfinetEnum Profinet => PLCProfinetEnum.AllenBradley;

        protected override PLCInputSettingAbstractBase CreatePLCSetting()
        {
            return new PLCAllenBradleySetting();
        }

        protected override IPLCVisitor CreatePLCVisitor()
        {
            return new PLCAllenBradleyVisitor(this);
        }


        /// <summary>
        /// Returns an empty string for a null item. Otherwise the result has the form
        /// Name_Address_Length_Type, and the address part is left out in the fallback forms.
        /// </summary>
        public override string GetIPlcDataInfoDescription(IPlcDataInfo plcDataInfo)
        {
            if (plcDataInfo == null)
            {
                return string.Empty;
            }

            var setting = PlcSetting;
            var dataType = plcDataInfo.DataType;
            var type = PLCHelper.GetType(dataType);
            // With no model selected there is no area or type table to consult, so only the name,
            // the length and the .NET type name are used.
            if (setting.Model == PLCModelEnums.None)
            {
                return $"{plcDataInfo.Name}_{plcDataInfo.Length}_{type.Name}";
            }

            var model = PLCConfig.Instance.Models[setting.Model];
            if (plcDataInfo is IPlcDataAddressInfo plcAddressInfo)
            {
                // The area that matches the item's data area supplies the per-type description. If
                // that area lists no entry for this data type, the enum's own text is used
                // instead.
                string dataType2 = model.Areas.FirstOrDefault(x => x.Area == plcAddressInfo.DataArea).
                    DataTypes.FirstOrDefault(x => x.DataType == dataType)?.Description ?? dataType.ToString();
                return $"{plcDataInfo.Name}_{plcAddressInfo.Address}_{plcDataInfo.Length}_{dataType2}";
            }
            else if (plcDataInfo is IPlcStructItemInfo plcStructItemInfo)
            {
                IPlcStructDataInfo plcStructDataInfo = null;
                // The read-only struct is checked before the write-only one, so an item contained
                // in both is labelled from the read-only struct's area and address.
                if (setting.ReadOnlyStructDataInfo.Contains(plcStructItemInfo))
                {
                    plcStructDataInfo = setting.ReadOnlyStructDataInfo;
                }
                else if (setting.WriteOnlyStructDataInfo.Contains(plcStructItemInfo))
                {
                    plcStructDataInfo = setting.WriteOnlyStructDataInfo;
                }
                if (plcStructDataInfo != null)
                {
                    PlcDataAreaInfo plcAreaInfo = model.Areas.FirstOrDefault(x => x.Area == plcStructDataInfo.DataArea);
                    PlcDataTypeInfo plcDateTypeDescriptionInfo = plcAreaInfo.DataTypes.FirstOrDefault(x => x.DataType == dataType);
                    // The address shown is worked out by the setting from the struct's base
                    // address and this item, not read from the item itself.
                    string realAddress = setting.GetRealAddress(plcStructDataInfo.Address, plcStructItemInfo);
                    return $"{plcDataInfo.Name}_{plcAreaInfo.Description}{realAddress}_{plcDataInfo.Length}_{plcDateTypeDescriptionInfo?.Description ?? dataType.ToString()}";
                }
            }
            // Reached for other item kinds, and for struct items found in neither of the setting's
            // structs.
            return $"{plcDataInfo.Name}_{plcDataInfo.Length}_{type.Name}";
        }
    }
}
