/*
 * Backs the general-settings page of the hand-eye calibration wizard and passes nearly every value
 * straight through to the shared CalibManager held by the base class. The constructor builds the
 * choice and checkbox view models, whose getter and setter lambdas read and write CalibManager. It
 * also mirrors CalibManager.CameraStands into CameraStandVMs in the same order, wrapping the main
 * stand in MainCameraStandViewModel and all other stands as sub stands. Later stand additions and
 * removals arrive through OnCameraStandChanged, which the base class calls from CalibManager's
 * event. Device-service changes only re-announce Cameras, and OnClean detaches that handler and
 * cleans the child view models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class NavigateGeneralConfigStepViewModel : NavigateItemViewModel
    {
        #region Property

        /// <summary>
        /// Opens the hand-eye window; it is shown only while the image source mode is Camera.
        /// </summary>
        public ButtonCommand OperateCameraCommand { get; }

        public ButtonCommand AddCameraStandCommand { get; }

        public ButtonCommand RemoveCameraStandCommand { get; }

        public ButtonCommand SwitchToMainCameraStandCommand { get; }
        public ButtonCommand SnapCommand { get; }

        public AtomHandEyeSetting Setting { get; private set; }
        /// <summary>
        /// Unlike the IsManual step page, this setter neither skips equal values nor raises
        /// PropertyChanged, so other bindings to it do not refresh from here.
        /// </summary>
        public bool IsManual
        {
            get => this.CalibManager.IsManual;
            set
            {
                this.CalibManager.IsManual = value;
            }
        }

        public CameraMode CameraMode => CalibManager.CameraMode;


        /// <summary>
        /// Reads and writes only the main camera stand. Equal values return early, so UpdateSteps
        /// runs only on a real change, and PropertyChanged is raised after the steps have been
        /// updated.
        /// </summary>
        public int TranslateStepCount
        {
            get => this.CalibManager.MainCameraStand.TranslateStepCount;
            set
            {
                if (this.CalibManager.MainCameraStand.TranslateStepCount == value)
                    return;
                this.CalibManager.MainCameraStand.TranslateStepCount = value;
                this.CalibManager.UpdateSteps();
                RaisePropertyChanged(nameof(TranslateStepCount));
            }
        }
        public int RotateStepCount
        {
            get => this.CalibManager.MainCameraStand.RotateStepCount;
            set
            {
                if (this.CalibManager.MainCameraStand.RotateStepCount == value)
                    return;
                this.CalibManager.MainCameraStand.RotateStepCount = value;
                this.CalibManager.UpdateSteps();
                RaisePropertyChanged(nameof(RotateStepCount));
            }
        }
        public EnumSettableChoiceHeaderViewModel CalculateModeVM { get; set; }
        public EnumSettableChoiceHeaderViewModel SaveImageModeVM { get; set; }
        public CheckBoxHeaderViewModel IsSingleAxisVM { get; set; }
        public EnumSettableChoiceHeaderViewModel ImageSourceModeVM { get; set; }
        public RefItemControlViewModel ZipFilePathVM { get; set; }

        public ObservableCollection<CameraStandViewModel> CameraStandVMs { get; set; }

        /// <summary>
        /// Recomputed from the device service on every read and never cached, which is why
        /// DevicesChanged only has to raise PropertyChanged for bindings to re-query it.
        /// </summary>
        public IEnumerable<ICamera> Cameras
        {
            get
            {
                var service = ServiceManager.Instance.GetService<IDeviceService>();
                return service.Devices.Where(x => x is ICamera).Select(x => x as ICamera);
            }
        }
        #endregion

        #region Construction + Destruction
        public NavigateGeneralConfigStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility) : base(calibManager, index, header, tip, isVisibility)
        {
            this.Setting = calibManager.Setting;
            // Initial visibility comes from the current image source mode; after that the
            // ImageSourceModeVM setter keeps it in step.
            OperateCameraCommand = new ButtonCommand("OperateCamera", OnOperateCameraCommandExecuted) { IsVisible = CalibManager.ImageSourceMode == CalibImageSourceMode.Camera };
            AddCameraStandCommand = new ButtonCommand("AddCameraStand", OnAddCameraStandCommandExecuted);
            // Icon-only button whose tooltip text is looked up under the key
            // "Atom.Calibration.Remove" through Translate.
            RemoveCameraStandCommand = new ButtonCommand("RemoveCameraStand", OnRemoveCameraStandCommandExecuted) { IsShowText = false, Icon = IconEnum.Trash2XmarkRegular, Description = Translate("Remove") };
            // The command parameter is expected to be the bound stand view model; any other
            // parameter is silently ignored. The same holds for SnapCommand.
            SwitchToMainCameraStandCommand = new ButtonCommand("SwitchToMainCameraStand", x =>
            {
                if (x is CameraStandViewModel cameraStandVM)
                {
                    this.SwitchToMainCameraStand(cameraStandVM);
                }
            });

            SnapCommand = new ButtonCommand("Snap", x =>
            {
                if (x is CameraStandViewModel cameraStandVM)
                {
                    cameraStandVM.CameraStand.Snap(null);
                }
            });

            // Choosing ManualCalculate stops the background calculation task, and any other mode
            // starts it, so the task state follows the selection.
            this.CalculateModeVM = new EnumSettableChoiceHeaderViewModel("Atom.Calibration.CalculateMode",
                GetEnumValues(typeof(CalculateMode)),
                x =>
                {
                    this.CalibManager.CalculateMode = (CalculateMode)x;
                    if (this.CalibManager.CalculateMode == CalculateMode.ManualCalculate)
                        CalibManager.StopCalculateTask();
                    else
                        CalibManager.StartCalculateTask();
                },
                () =>
                {
                    return CalibManager.CalculateMode;
                });
            this.SaveImageModeVM = new EnumSettableChoiceHeaderViewModel("Atom.Calibration.SaveImageMode",
                GetEnumValues(typeof(SaveImageMode)),
                x =>
                {
                    this.CalibManager.SaveImageMode = (SaveImageMode)x;
                },
                () =>
                {
                    return CalibManager.SaveImageMode;
                });

            this.IsSingleAxisVM = new CheckBoxHeaderViewModel("Atom.Calibration.IsSingleAxis",
                x =>
                {
                    this.CalibManager.IsSingleAxis = x;
                },
                () =>
                {
                    return this.CalibManager.IsSingleAxis;
                });

            // Zip shows the zip-file picker and Camera shows the operate-camera button; any other
            // mode hides both. The lambda reads ZipFilePathVM when it runs, so it depends on
            // ZipFilePathVM having been assigned further down in this constructor.
            this.ImageSourceModeVM = new EnumSettableChoiceHeaderViewModel("Atom.Calibration.ImageSourceMode",
                GetEnumValues(typeof(CalibImageSourceMode)),
                x =>
                {
                    this.CalibManager.ImageSourceMode = (CalibImageSourceMode)x;
                    if (CalibManager.ImageSourceMode == CalibImageSourceMode.Zip)
                        ZipFilePathVM.IsVisible = true;
                    else
                        ZipFilePathVM.IsVisible = false;

                    if (CalibManager.ImageSourceMode == CalibImageSourceMode.Camera)
                        OperateCameraCommand.IsVisible = true;
                    else
                        OperateCameraCommand.IsVisible = false;
                },
                () =>
                {
                    return CalibManager.ImageSourceMode;
                });

            // A manual-only file picker limited to .zip files, bound to CalibManager.ZipFilePath,
            // and visible at first only in Zip mode.
            this.ZipFilePathVM = new AtomRefItemControlViewModel(calibManager.Atom, calibManager.Setting, calibManager.ZipFilePath)
            {
                DataSourceFilter = DataSource.Manual,
                DirectoryMode = DirectoryMode.OpenFile,
                Description = "Atom.Calibration.ZipFilePath",
                FileFilter = "Zip files (*.zip)|*.zip",
                IsVisible = CalibManager.ImageSourceMode == CalibImageSourceMode.Zip,
            };
            // CameraStandVMs is kept index-aligned with CalibManager.CameraStands.
            // SwitchToMainCameraStand and OnCameraStandChanged both rely on the same position in
            // each list referring to the same stand.
            this.CameraStandVMs = new ObservableCollection<CameraStandViewModel>(CalibManager.CameraStands.Select(x =>
            {
                if (x is MainCameraStand mainCameraStand)
                    return (CameraStandViewModel)new MainCameraStandViewModel(x as MainCameraStand);
                else
                    return new SubCameraStandViewModel(x);
            }));

            // Paired with the unsubscribe in OnClean; without it, the device service would keep
            // this view model reachable.
            ServiceManager.Instance.GetService<IDeviceService>().DevicesChanged += DeviceService_DevicesChanged;
        }

        protected override void OnClean()
        {
            // base.OnClean runs first and already nulls CalibManager, so the cleanup below must
            // not touch CalibManager.
            base.OnClean();
            ServiceManager.Instance.GetService<IDeviceService>().DevicesChanged -= DeviceService_DevicesChanged;
            this.Setting = null;

            CalculateModeVM?.Clean();
            CalculateModeVM = null;

            SaveImageModeVM?.Clean();
            SaveImageModeVM = null;

            IsSingleAxisVM?.Clean();
            IsSingleAxisVM = null;

            ImageSourceModeVM?.Clean();
            ImageSourceModeVM = null;

            // Each stand view model is cleaned before the collection is cleared, so no cleaned
            // item is left bound.
            foreach (var item in CameraStandVMs)
            {
                item?.Clean();
            }
            CameraStandVMs.Clear();
            CameraStandVMs = null;
        }
        #endregion

        #region Method

        private void OnOperateCameraCommandExecuted(object obj)
        {
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(Models.Base.Specific.Enums.WindowType.HandEye);
        }
        private void OnAddCameraStandCommandExecuted(object obj)
        {
            this.CalibManager.AddCameraStand();
        }

        private void OnRemoveCameraStandCommandExecuted(object obj)
        {
            if (obj is CameraStandViewModel vm)
            {
                // The main stand is never removed, and at least one stand must remain. In
                // EyeInHand mode at least two must remain: with 2 stands the request is ignored,
                // while with 3 one is removed, leaving 2.
                if (vm is MainCameraStandViewModel || CalibManager.CameraStands.Count <= 1)
                    return;
                if (CalibManager.CameraMode == CameraMode.EyeInHand && CalibManager.CameraStands.Count <= 2)
                    return;
                this.CalibManager.RemoveCameraStand(vm.CameraStand);
                // Every remaining stand view model is told to refresh after the removal.
                foreach (var item in CameraStandVMs)
                {
                    item.Notify();
                }
            }
        }

        /// <summary>
        /// Only sub stands can be promoted; passing the main stand does nothing. Both positions are
        /// captured before CalibManager swaps the stands. Afterwards the old main's slot is
        /// rewrapped as a sub over CameraStands[index1], and the chosen slot as the new main. For
        /// example, with the main at 0 and the chosen sub at 2, slot 0 gets a
        /// SubCameraStandViewModel and slot 2 a MainCameraStandViewModel. The lock on CalibManager
        /// serialises this with any other code that locks the same object.
        /// </summary>
        public void SwitchToMainCameraStand(CameraStandViewModel vm)
        {
            if (vm.CameraStand is SubCameraStand subCameraStand)
            {
                lock (this.CalibManager)
                {
                    var mainVM = CameraStandVMs.FirstOrDefault(x => x.CameraStand is MainCameraStand);
                    var index1 = CameraStandVMs.IndexOf(mainVM);
                    var index2 = CameraStandVMs.IndexOf(vm);
                    this.CalibManager.SwitchToMainCameraStand(subCameraStand);
                    // The old view models are kept so they can be cleaned only after they have
                    // left the collection.
                    var vm1 = CameraStandVMs[index1];
                    var vm2 = CameraStandVMs[index2];
                    CameraStandVMs[index1] = new SubCameraStandViewModel(CalibManager.CameraStands[index1]);
                    CameraStandVMs[index2] = new MainCameraStandViewModel(CalibManager.MainCameraStand);
                    vm1.Clean();
                    vm2.Clean();
                }
            }
        }
        /// <summary>
        /// An added stand is inserted at its own position in CalibManager.CameraStands to keep the
        /// lists aligned, and is always wrapped as a sub stand. A removed stand is matched by its
        /// Index, not by reference; if nothing matches, nothing happens. Other change modes are
        /// ignored.
        /// </summary>
        protected override void OnCameraStandChanged(CalibrationEventArgs<ICameraStand> e)
        {
            if (e.ChangeMode == CalibrationItemChangeMode.Added)
            {
                var cameraStand = e.NewValue as CameraStand;
                var index = CalibManager.CameraStands.IndexOf(cameraStand);
                CameraStandVMs.Insert(index, new SubCameraStandViewModel(cameraStand));
            }
            else if (e.ChangeMode == CalibrationItemChangeMode.Removed)
            {
                var cameraStand = e.OldValue as CameraStand;
                var cameraStandVM = CameraStandVMs.FirstOrDefault(x => x.CameraStand.Index == cameraStand.Index);
                if (cameraStandVM != null)
                    CameraStandVMs.Remove(cameraStandVM);
            }
        }

        private void DeviceService_DevicesChanged(object sender, Core.Collections.CollectionChangedArgs<IDevice> e)
        {
            RaisePropertyChanged(nameof(Cameras));
        }

        #endregion
    }
}
