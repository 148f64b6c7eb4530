/*
 * Binds one report-table column's settings to the grid editor. Each change is written straight
 * into the wrapped GridColunmSetting, and visibility and filter changes are passed on to the
 * owning report-table view model.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    public class GridColunmSettingViewModel : ViewModel
    {

        /// <summary>
        /// This is the same object that sits in the owner's persisted column list, so edits here
        /// change the saved settings directly.
        /// </summary>
        public GridColunmSetting MySetting;

        HMICommonReportTableViewModel myViewModel;


        public GridColunmSettingViewModel(GridColunmSetting setting, HMICommonReportTableViewModel viewModel)
        {
            MySetting = setting;
            myViewModel = viewModel;
        }



        public string ColunmName
        {
            get => MySetting.ColunmName;
            set
            {
                MySetting.ColunmName = value;
                RaisePropertyChanged("ColunmName");
            }
        }

        public bool IsColunmVisible
        {
            get => MySetting.IsVisible;
            set
            {
                MySetting.IsVisible = value;
                RaisePropertyChanged("IsColunmVisible");
                // The owner's aggregate check boxes are refreshed before the settings-changed
                // event is raised. Setting IsAllVisible on the owner comes back through here once
                // for each column.
                myViewModel.UpdateIsAllVisibleAndIsAllFilterEnabled();
                myViewModel.RaiseGridColunmSettingsChanged();
            }
        }

        public bool IsFilterEnabled
        {
            get => MySetting.IsFilterEnabled;
            set
            {
                MySetting.IsFilterEnabled = value;
                RaisePropertyChanged("IsFilterEnabled");
                myViewModel.UpdateIsAllVisibleAndIsAllFilterEnabled();
                myViewModel.RaiseGridColunmSettingsChanged();
            }
        }

    }
}
