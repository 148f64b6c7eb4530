/*
 * Adds two numeric editors for the analysis chart's minimum and maximum line values to the base
 * chart view model. Each editor is a DoubleTextBoxHeaderViewModel whose setter and getter
 * delegates write to and read from the tool's input setting.
 */
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.TelerikExt.Models.HMI;

namespace DALMELIO.TelerikExt.ViewModels.HMI
{
    public class HMIDBAnalysisLineChartViewModel : HMIDBChartViewModel
    {
        private DoubleTextBoxHeaderViewModel _minLineValueVM;
        private DoubleTextBoxHeaderViewModel _maxLineValueVM;
        public HMIDBAnalysisLineChartViewModel(IHMITool tool) : base(tool) { }

        public DoubleTextBoxHeaderViewModel MinLineValueVM
        {
            get { return _minLineValueVM; }
            set
            {
                if (_minLineValueVM != value)
                {
                    _minLineValueVM = value;
                    RaisePropertyChanged(nameof(MinLineValueVM));
                }
            }
        }

        public DoubleTextBoxHeaderViewModel MaxLineValueVM
        {
            get { return _maxLineValueVM; }
            set
            {
                if (_maxLineValueVM != value)
                {
                    _maxLineValueVM = value;
                    RaisePropertyChanged(nameof(MaxLineValueVM));
                }
            }
        }

        private HMIDBAnalysisLineChartInputSetting _setting;
        /// <summary>
        /// Precondition: HMITool.InputSetting must be an HMIDBAnalysisLineChartInputSetting.
        /// Otherwise _setting is null and the editor delegates throw when they are invoked.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            _setting = HMITool.InputSetting as HMIDBAnalysisLineChartInputSetting;
            base.InitializeSettingItems();

            // The lambdas read the _setting field each time they run rather than capturing a copy.
            // The fields are assigned directly, so no PropertyChanged is raised for MinLineValueVM
            // or MaxLineValueVM.
            _minLineValueVM = new DoubleTextBoxHeaderViewModel("HMI.AnalysisLineChart.Minimum", (obj) =>
            {
                _setting.MinLineValue = obj;
            }, () =>
            {
                return _setting.MinLineValue;
            });
            _maxLineValueVM = new DoubleTextBoxHeaderViewModel("HMI.AnalysisLineChart.Maximum", (obj) =>
            {
                _setting.MaxLineValue = obj;
            }, () =>
            {
                return _setting.MaxLineValue;
            });
        }

        protected override void OnClean()
        {
            // Assumes InitializeSettingItems has already created both editors; they are cleaned
            // before the base class does its own cleanup.
            _minLineValueVM.Clean();
            _maxLineValueVM.Clean();
            base.OnClean();
        }
    }
}
