/*
 * Extends the generic result-grid filter with four connector-specific column switches. Each one
 * reads and writes the ColunmVisible flag of the matching sub-filter inside the shared
 * HMISettingDataGridFilter, so the switch state lives in the settings object and not in this
 * class.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    public class DataGridConnectorFilterViewModel : DataGridFilterViewModel
    {
        public DataGridConnectorFilterViewModel(HMISettingDataGridFilter filterSetting) : base(filterSetting)
        {
        }

        /// <summary>
        /// The setter writes straight into FilterSetting and raises PropertyChanged on every
        /// assignment, even when the value is unchanged. A null FilterSetting makes both the getter
        /// and the setter throw.
        /// </summary>
        public bool DiameterFilterEnable { get { return FilterSetting.DiameterFilter.ColunmVisible; } set { FilterSetting.DiameterFilter.ColunmVisible = value; RaisePropertyChanged(nameof(DiameterFilterEnable)); } }
        public bool XYResultFilterEnable { get { return FilterSetting.XYREesultFilter.ColunmVisible; } set { FilterSetting.XYREesultFilter.ColunmVisible = value; RaisePropertyChanged(nameof(XYResultFilterEnable)); } }
        public bool PositionValueFilterEnable { get { return FilterSetting.PositionValueFilter.ColunmVisible; } set { FilterSetting.PositionValueFilter.ColunmVisible = value; RaisePropertyChanged(nameof(PositionValueFilterEnable)); } }
        public bool ToleranceFilterEnable { get { return FilterSetting.ToleranceFilter.ColunmVisible; } set { FilterSetting.ToleranceFilter.ColunmVisible = value; RaisePropertyChanged(nameof(ToleranceFilterEnable)); } }
    }
}
