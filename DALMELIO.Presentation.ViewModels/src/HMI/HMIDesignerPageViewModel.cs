/*
 * Backs the HMI designer page. The constructor pulls the license, run-status and popup services
 * from ServiceManager. MaskValid mirrors whether the HMI canvas editor feature is licensed and is
 * kept in step through LicenseChangedEvent. The hmiSetting window is closed whenever a status
 * change finds the service in CycleRunning. The constructor also creates the tool box, tool bar
 * and designer child view models, and OnClean cleans the three children before detaching both
 * event handlers.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    public class HMIDesignerPageViewModel : ViewModel
    {
        #region Member

        private IZalnovioService _zalnovioService;
        private ILicenseService _licenseService;
        private IWindowPopupService _windowPopupService;
        private bool _maskValid;

        #endregion Member

        #region Properity

        public HMIToolBoxViewModel HMIToolBoxViewModel { get; private set; }
        public HMIDesignerViewModel HMIDesignerViewModel { get; private set; }
        public HMIToolBarViewModel HMIToolBarViewModel { get; private set; }

        #endregion Properity

        #region Construct function

        //函数
        public HMIDesignerPageViewModel()
        {
            _licenseService = ServiceManager.Instance.GetService<ILicenseService>();
            // MaskValid is read before the handler is attached, so it starts with the current
            // license state.
            MaskValid = LicenceValid;
            // Removing the handler before adding it keeps this instance subscribed to the license
            // event at most once.
            _licenseService.LicenseChangedEvent -= LicenseService_LicenseChangedEvent;
            _licenseService.LicenseChangedEvent += LicenseService_LicenseChangedEvent;

            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.StatusChanged += ZalnovioService_StatusChanged;

            _windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();

            //需要先初始化HMIToolBoxViewModel
            HMIToolBoxViewModel = new HMIToolBoxViewModel();
            HMIToolBarViewModel = new HMIToolBarViewModel();
            // The designer receives the tool bar instance, so the tool bar has to be created
            // first.
            HMIDesignerViewModel = new HMIDesignerViewModel(HMIToolBarViewModel);
        }

        private void LicenseService_LicenseChangedEvent(object sender, System.EventArgs e)
        {
            MaskValid = LicenceValid;
        }

        #endregion Construct function

        #region MVVM

        /// <summary>
        /// 遮罩重置
        /// </summary>
        public bool MaskValid
        {
            get
            {
                return _maskValid;
            }
            set
            {
                if (value != _maskValid)
                {
                    _maskValid = value;
                    RaisePropertyChanged("MaskValid");
                }
            }
        }

        #endregion MVVM

        #region private Function

        //判断是否有权限
        private bool LicenceValid
        {
            get
            {
                // Only a feature value of exactly 1 counts as licensed; 0 or any other number sets
                // MaskValid to false.
                return _licenseService.GetFeatureData(FeatureCodeType.HMICanvasEditorFeature) == 1;
            }
        }

        private void ZalnovioService_StatusChanged(object sender, System.EventArgs e)
        {
            // The settings window is closed only when the status is CycleRunning at the moment the
            // event fires; any other status leaves it open.
            if (_zalnovioService.Status == RunningStatus.CycleRunning)
            {
                _windowPopupService.CloseWindow(WindowType.hmiSetting);
            }
        }

        protected override void OnClean()
        {
            this.HMIToolBoxViewModel.Clean();
            this.HMIDesignerViewModel.Clean();
            this.HMIToolBarViewModel.Clean();
            base.OnClean();

            // Detaching from both services drops their references to this view model, so its
            // handlers no longer run after cleaning.
            _zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            _licenseService.LicenseChangedEvent -= LicenseService_LicenseChangedEvent;
        }
        #endregion private Function
    }
}
