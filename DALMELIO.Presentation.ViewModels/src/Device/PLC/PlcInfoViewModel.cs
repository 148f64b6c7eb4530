/*
 * Wraps one PLC data address for display. PLCInfoViewModel keeps the PLCInfo and refreshes its
 * data area once the base is built. OpcInfoViewModel adds a subscription flag that is stored on
 * the OPC data info itself. When the address of a subscribed OPC item changes, the subscription is
 * added again on the owner's PLC.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Core;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    /// <summary>
    ///     信息视图模型
    /// </summary>
    public class PLCInfoViewModel : PlcDataAddressInfoViewModel
    {
        public PLCInfo PlcInfo { get; }

        public PLCInfoViewModel(PlcDeviceAbstractViewModelBase owner, PLCInfo plcInfo)
            : base(owner, plcInfo)
        {
            PlcInfo = plcInfo;
            UpdateDataArea();
        }
    }

    public class OpcInfoViewModel : PLCInfoViewModel
    {
        private readonly IOpcDataInfo _opcInfo;

        public bool IsSubscribed
        {
            get => _opcInfo.IsSubscribed;
            set
            {
                // PropertyChanged fires only when the stored flag really changes.
                if (_opcInfo.IsSubscribed != value)
                {
                    _opcInfo.IsSubscribed = value;
                    RaisePropertyChanged("IsSubscribed");
                }
            }
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if the OPC info is not a PLCInfo.
        /// </summary>
        public OpcInfoViewModel(PlcDeviceAbstractViewModelBase owner, IOpcDataInfo opcInfo)
            : base(owner, (PLCInfo)opcInfo)
        {
            _opcInfo = opcInfo;
        }

        protected override void OnAddressChanged()
        {
            // Items that are not subscribed are left alone when their address changes.
            if (IsSubscribed)
            {
                (PlcVm.Plc as IOpcDevice).AddSubscription(_opcInfo);
            }
        }
    }
}
