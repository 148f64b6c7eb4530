/*
 * A view model behind a managing window for image data groups, built on MPAItemSourceViewModel.
 * The constructor resolves the popup and account services, subscribes to account changes, wires
 * five commands and sets EditValid. The template-edit command closes video for the selection and
 * opens the customize window. It copies each group's template setup into the current data, then
 * throws away and rebuilds GroupTemplates on a background task behind a wizard. While an item is
 * selected, this view model listens to that item's current view model for UpdateData events and
 * passes them on to TableItems. OnClean removes both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup.Localizer;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Presentation.ViewModels.MPA;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.MPA;

namespace DALMELIO.Presentation.ViewModels.MPA
{
    public class MPAImageManagerViewModel : MPAItemSourceViewModel
    {
        #region 变量

        /// <summary>
        /// Set from the selection each time a sample image is opened, and read only by that
        /// command.
        /// </summary>
        MPAAdjustImageDataViewModel _currentDataViewModel;
        bool _editValid = true;
        bool _isOpened;
        private IWindowPopupService _windowPopupService;
        private IAccountAuthorityService _accountAuthorityService;
        /// <summary>
        /// The current view model whose UpdateData event is subscribed. It is kept so the handler
        /// can be detached again when the selection changes or on clean.
        /// </summary>
        private MPAAdjustImageDataViewModel _dataViewModel;
        private IMPASetting<IMPADataGroup> _setting;

        #endregion

        public MPAImageManagerViewModel(IMPASetting<IMPADataGroup> setting)
            : base(setting, true)
        {
            _setting = setting;
            this.IsOpened = false;
            _windowPopupService = DALMELIO.Core.ServiceManager.Instance.GetService<IWindowPopupService>();
            _accountAuthorityService = ServiceManager.Instance.GetService<IAccountAuthorityService>();
            // Removing before adding leaves exactly one subscription of this instance's handler.
            _accountAuthorityService.AccountChanged -= AccountAuthorityService_AccountChanged;
            _accountAuthorityService.AccountChanged += AccountAuthorityService_AccountChanged;

            this.DeviceSettingCommand = new ButtonCommand("DeviceSettingCommand",
  p => OnDeviceSettingCommand(p));

            this.OpenTemplateEditCommand = new ButtonCommand("OpenTemplateEditCommand",
    p => OnOpenTemplateEditCommand(p));

            this.OpenSampleImageCommand = new ButtonCommand("OpenSampleImage",
     p => OnOpenSampleImageCommand(p));

            this.SaveCurrentDeviceSettingCommand = new ButtonCommand("SaveCurrentDeviceSetting",
       p => OnSaveCurrentDeviceSettingCommand(p));

            this.CloseDeviceSettingCommand = new ButtonCommand("CloseDeviceSetting",
       p => OnCloseDeviceSettingCommand(p));
            // The starting value depends on the account that is active at construction. Later
            // changes arrive through AccountChanged.
            UpdateEditValid();
        }

        #region 属性
        public ButtonCommand DeviceSettingCommand { get; }

        public ButtonCommand OpenTemplateEditCommand { get; }
        public ButtonCommand SaveCurrentDeviceSettingCommand { get; }
        public ButtonCommand CloseDeviceSettingCommand { get; }
        public ButtonCommand OpenSampleImageCommand { get; }
        /// <summary>
        /// Unlike EditValid's source check, this setter raises a notification on every assignment,
        /// even when the value does not change.
        /// </summary>
        public bool IsOpened
        {
            get { return _isOpened; }
            set
            {
                _isOpened = value;
                RaisePropertyChanged("IsOpened");
            }
        }
        public bool EditValid
        {
            get
            {
                return _editValid;
            }
            set
            {
                _editValid = value;
                RaisePropertyChanged("EditValid");
            }
        }

        #endregion

        #region 函数
        /// <summary>
        /// This does nothing without a selected item that has a current view model. It then asks
        /// for a .bmp file, starting in the desktop folder. A cancelled dialog or a null bitmap
        /// leaves the sample unchanged; otherwise the bitmap is wrapped as Bmp image data and
        /// handed to the current view model.
        /// </summary>
        private void OnOpenSampleImageCommand(object obj)
        {
            _currentDataViewModel = SelectedImageData?.CurrentVM;
            if (_currentDataViewModel == null)
            {
                return;
            }
            string filter = "bmp(*.bmp)|*.bmp";
            string directory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string filePath = string.Empty;
            var result = DialogUtilities.OpenFile(filter, directory, out filePath);
            if (result)
            {
                IImageService imageService = ServiceManager.Instance.GetService<IImageService>();
                var bitmap = imageService.LoadBitmapFromFile(filePath, true);
                if (bitmap != null)
                {
                    _currentDataViewModel.OpenSampleImage(new ImageDataImpl(bitmap.Control, bitmap.Width, bitmap.Height, ImageType.Bmp, true));
                }
            }
        }

        /// <summary>
        /// This behaves the same as the close command: it only closes the manager window, and saves
        /// nothing.
        /// </summary>
        private void OnSaveCurrentDeviceSettingCommand(object obj)
        {
            _windowPopupService.CloseWindow(WindowType.WindowMpaManager);
        }

        private void OnCloseDeviceSettingCommand(object obj)
        {
            _windowPopupService.CloseWindow(WindowType.WindowMpaManager);
        }

        /// <summary>
        /// Order matters here. The selection's video is closed first. ROIs are cloned while
        /// GroupTemplates still holds the old view models, so GetDataVM can find and refresh them.
        /// Only after that are the groups cleaned and cleared, and LoadInCurrent rebuilds them.
        /// </summary>
        private void OnOpenTemplateEditCommand(object obj)
        {
            if (SelectedImageData != null)
            {
                CloseVidieo(SelectedImageData);
            }
            _windowPopupService.ShowWindow(WindowType.WindowMPATemplateCustomize);
            CloneROIToCurrent(this.Setting);

            var cameraName = SelectedImageData?.DisplayName;
            var imageName = SelectedImageData?.Owne.DisplayName;
            foreach (var item in GroupTemplates)
            {
                item.Clean();
            }
            GroupTemplates.Clear();
            LoadInCurrent();
        }

        /// <summary>
        /// Runs on the main dispatcher and opens a wizard titled with the translated processing
        /// text. Its callback starts a data-processing task that builds one group view model per
        /// template in _setting and replaces GroupTemplates.
        /// </summary>
        private void LoadInCurrent()
        {
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            ServiceManager.MainDispatcher.Invoke(new Action(() =>
            {
                var loadTitle = TranslateHelper.Translate("MPA.DataProcessing");

                wizardManager.Startup("", loadTitle, () =>
                {
                    ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy(Core.UtilityService.TaskType.DataProcessing.ToString(), () =>
                    {
                        try
                        {
                            List<MPAItemGroupViewModel> itemsList = new List<MPAItemGroupViewModel>();
                            foreach (var item in _setting.DataTemplates)
                            {
                                itemsList.Add(new MPAItemGroupViewModel(item, true));
                            }

                            this.GroupTemplates = new System.Collections.ObjectModel.ObservableCollection<MPAItemGroupViewModel>(itemsList);
                            // Clears the selection before the first group is marked selected. With
                            // no templates, the result is an empty collection and nothing is
                            // selected.
                            this.SelectedImageData = null;
                            if (this.GroupTemplates.Count > 0)
                            {
                                this.GroupTemplates[0].IsSelected = true;
                            }
                        }
                        finally
                        {
                            // The finally block closes the wizard even if building the groups
                            // throws.
                            wizardManager.Close();
                        }
                    }, null);
                }, double.NaN, WizardButtonEnum.Cancel, true);
            }));
        }


        private void OnDeviceSettingCommand(object obj)
        {
            _windowPopupService.ShowWindow(WindowType.WindowMpaManager);
        }
        private void AccountAuthorityService_AccountChanged(object sender, IVPAccount e)
        {
            UpdateEditValid();
        }

        /// <summary>
        /// For every item of every group, the current data takes on the template's view settings,
        /// data control and recipe item. It then refreshes the selected item's view model.
        /// </summary>
        private void CloneROIToCurrent(IMPASetting<IMPADataGroup> setting)
        {
            foreach (var group in setting.DataTemplates)
            {
                foreach (var item in group.Setting.DataTemplates)
                {
                    MPAAdjustImageData template = item.TemplateData as MPAAdjustImageData;
                    MPAAdjustImageData current = item.CurrentData as MPAAdjustImageData;
                    // Current gets a clone of the template's view settings. If the item has a view
                    // model in GroupTemplates, that view model redraws its ROIs from these
                    // settings; otherwise the ROI refresh is skipped.
                    current.ImageViewSettings = template.ImageViewSettings.Clone();
                    var vm = GetDataVM(item);
                    if (vm != null)
                    {
                        vm.CurrentVM.MPARecordVM.RefreshROIs(current.ImageViewSettings, false);
                    }
                    current.DataControl.CopyFrom(template.DataControl);
                    // CopyFrom brings over the template's control setup, and the reset then clears
                    // every value. The current data thus keeps the setup but holds no values.
                    ResetDataControlValue(current.DataControl);
                    current.RecipeItem = template.RecipeItem;
                }
            }
            SelectedImageData?.CurrentVM?.UpdateViewModel();
        }

        /// <summary>
        /// Nulls the Value of image size, depth, exposure, gain, gamma and each light. An empty
        /// LightList leaves only the five fixed fields to clear.
        /// </summary>
        private void ResetDataControlValue(MPADataControl dataControl)
        {
            dataControl.ImageSize.Value = null;
            dataControl.ImageDepth.Value = null;
            dataControl.Exposure.Value = null;
            dataControl.Gain.Value = null;
            dataControl.Gamma.Value = null;
            foreach (var item in dataControl.LightList)
            {
                item.Value = null;
            }
        }

        /// <summary>
        /// A linear search through every group's data view models. The == on the interface type
        /// compares references, so only the exact data instance matches. It returns the first
        /// match, or null when GroupTemplates holds none.
        /// </summary>
        private MPADataViewModel GetDataVM(IMPAData data)
        {
            MPADataViewModel result = null;
            foreach (var template in GroupTemplates)
            {
                foreach (var model in template.DataTemplates)
                {
                    if (model.Data == data)
                    {
                        return model;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A public entry point that makes every data view model in every group refresh itself.
        /// </summary>
        public void UpdateData()
        {
            UpdateTolerance();
        }

        private void UpdateEditValid()
        {
            // True only while the active account holds the MPAManagement system authority.
            EditValid = _accountAuthorityService.GetSystemAuthorityEnable(SystemAuthorities.MPAManagement);
        }

        private void UpdateTolerance()
        {
            foreach (var group in this.GroupTemplates)
            {
                foreach (var data in group.DataTemplates)
                {
                    data.UpdateData();
                }
            }
        }

        /// <summary>
        /// Both handlers are detached before base cleanup, so neither the service nor the last
        /// selected view model keeps calling into this instance.
        /// </summary>
        protected override void OnClean()
        {
            _accountAuthorityService.AccountChanged -= AccountAuthorityService_AccountChanged;
            if (_dataViewModel != null)
            {
                _dataViewModel.UpdateData -= DataViewModel_UpdateData;
            }
            base.OnClean();
        }

        /// <summary>
        /// The old handler is removed before the new one is added, which keeps it subscribed to at
        /// most one view model. When the selection becomes null, _dataViewModel keeps the old
        /// reference with its handler already removed, so a later removal does nothing.
        /// </summary>
        protected override void UpdateSelected()
        {
            if (_dataViewModel != null)
            {
                _dataViewModel.UpdateData -= DataViewModel_UpdateData;
            }
            if (SelectedImageData != null)
            {
                this._dataViewModel = SelectedImageData.CurrentVM;
                _dataViewModel.UpdateData += DataViewModel_UpdateData;
            }
        }

        /// <summary>
        /// Forwards each update, together with the subscribed view model, to TableItems, and skips
        /// it when TableItems is null.
        /// </summary>
        private void DataViewModel_UpdateData(object sender, UpdateDataInfo e)
        {
            TableItems?.UpdateData(e, this._dataViewModel);
        }
        #endregion


    }
}
