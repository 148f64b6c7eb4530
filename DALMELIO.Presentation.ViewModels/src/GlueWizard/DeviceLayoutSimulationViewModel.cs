/*
 * Runs the device layout page of the glue wizard. Initialize fills Items with one entry for each
 * configured camera, then one for each needle, using the counts from the shared glue
 * configuration. A drop sends DropCommand a CommandParameterArgs whose string parameter names one
 * of the five slot properties. The handler then copies SelectedItem into that slot, and the slot's
 * setter raises change notification. PreviewCommand opens the calibration preview window. Items
 * stays null until Initialize has run.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Windows.Infrastructure.Behaviors;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    /// <summary>
    /// Layout page: lists the configured cameras and needles and lets the user drop them onto fixed
    /// slots in the preview.
    /// </summary>
    public class DeviceLayoutSimulationViewModel : GlueItemPageBaseViewModel
    {
        /// <summary>
        /// Five layout slots, two for cameras and three for needles; each holds whatever item was
        /// selected when it was dropped, or null when empty.
        /// </summary>
        DeviceComponentItem _cameraVM1;
        DeviceComponentItem _cameraVM2;
        DeviceComponentItem _needleVM1;
        DeviceComponentItem _needleVM2;
        DeviceComponentItem _needleVM3;

        IDisplayManager _displayManager;
        DeviceComponentItem _selectedItem;
        /// <summary>
        /// The commands are created here so they exist before any binding; the item list is built
        /// later, in Initialize.
        /// </summary>
        public DeviceLayoutSimulationViewModel(GlueConfigViewModel config) : base(config)
        {
            _displayManager = ServiceManager.Instance.GetService<IDisplayManager>();
            PreviewCommand = new Command("Preview",OnPreviewCommandExecuted);
            DropCommand = new Command("Drop", OnDropCommandExecuted);
        }

        public ObservableCollection<DeviceComponentItem> Items { get; private set; }
        public DeviceComponentItem CameraVM1
        {
            get { return _cameraVM1; }
            set
            {
                // Assigning the item already held raises no notification, so bindings refresh only
                // on a real change.
                if(_cameraVM1 != value)
                {
                    _cameraVM1 = value;
                    RaisePropertyChanged(nameof(CameraVM1));
                }
            }
        }

        public DeviceComponentItem CameraVM2
        {
            get { return _cameraVM2; }
            set
            {
                if (_cameraVM2 != value)
                {
                    _cameraVM2 = value;
                    RaisePropertyChanged(nameof(CameraVM2));
                }
            }
        }

        public DeviceComponentItem NeedleVM1
        {
            get { return _needleVM1; }
            set
            {
                if (_needleVM1 != value)
                {
                    _needleVM1 = value;
                    RaisePropertyChanged(nameof(NeedleVM1));
                }
            }
        }

        public DeviceComponentItem NeedleVM2
        {
            get { return _needleVM2; }
            set
            {
                if (_needleVM2 != value)
                {
                    _needleVM2 = value;
                    RaisePropertyChanged(nameof(NeedleVM2));
                }
            }
        }

        public DeviceComponentItem NeedleVM3
        {
            get { return _needleVM3; }
            set
            {
                if (_needleVM3 != value)
                {
                    _needleVM3 = value;
                    RaisePropertyChanged(nameof(NeedleVM3));
                }
            }
        }

        public DeviceComponentItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if(_selectedItem != value)
                {
                    _selectedItem = value;

                    RaisePropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public string IconPath
        {
            get
            {
                // Recomputed on every read; it does not depend on page state, so no change
                // notification is ever raised for it.
                return IconRepository.GetIconPath(IconEnum.RobotWizard, IconStateEnums.Normal);
            }
        }

        public ICommand PreviewCommand { get; }
        public ICommand DropCommand { get; }

        public override void Initialize()
        {
            // Builds a new list each time, so earlier slot assignments may point at items no
            // longer listed.
            Items = new ObservableCollection<DeviceComponentItem>();
            // Cameras are added before needles, so with CameraCount 2 and NeedleCount 3, Items
            // holds two cameras at indices 0 and 1 and three needles at 2 to 4. A count of zero or
            // less adds no entries of that kind.
            for (int i = 0; i < GlueConfig.DeviceDescriptionConfig.CameraCount; i++)
            {
                // Labels are numbered from 1, so the second camera shows as CameraList2.
                Items.Add(new DeviceComponentItem() { ComponentType = DeviceComponentType.Camera, ImagePath = IconRepository.GetIconPath(IconEnum.Camera, IconStateEnums.Normal), Description = TranslateHelper.Translate("GlueWizard.CameraList") + (i + 1).ToString() });
            }

            for (int i = 0; i < GlueConfig.DeviceDescriptionConfig.NeedleCount; i++)
            {
                // Needle labels are numbered from 1 as well, separately from the cameras, so the
                // first needle shows as NeedleList1 even when cameras come before it.
                Items.Add(new DeviceComponentItem() { ComponentType = DeviceComponentType.Needle, ImagePath = IconRepository.GetIconPath(IconEnum.Needle, IconStateEnums.Normal), Description = TranslateHelper.Translate("GlueWizard.NeedleList") + (i + 1).ToString() });
            }

            // Items has a private setter with no notification, so the new collection has to be
            // announced here for bindings to pick up the replaced instance.
            RaisePropertyChanged(nameof(Items));
        }

        private void OnPreviewCommandExecuted(object obj)
        {
            // The popup service is looked up on every preview rather than stored like the display
            // manager.
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.CalibrationPreviewWindow);
        }

        /// <summary>
        /// The drop target name chooses the slot that receives the item currently selected; unknown
        /// names do nothing.
        /// </summary>
        private void OnDropCommandExecuted(object obj)
        {
            // A parameter of any other type, or a Parameter that is not a string, is ignored
            // without error.
            if (obj is CommandParameterArgs args)
            {
                if(args.Parameter is string className)
                {
                    // The case labels are compared exactly and case-sensitively, so they must
                    // equal the names the drop target sends; any mismatch falls to the default and
                    // changes nothing.
                    switch (className)
                    {
                        case "CameraVM1":
                            // An item can be dropped into several slots, and a null selection
                            // empties the slot.
                            CameraVM1 = SelectedItem;
                            break;
                        case "CameraVM2":
                            CameraVM2 = SelectedItem;
                            break;
                        case "NeedleVM1":
                            NeedleVM1 = SelectedItem;
                            break;
                        case "NeedleVM2":
                            NeedleVM2 = SelectedItem;
                            break;
                        case "NeedleVM3":
                            NeedleVM3 = SelectedItem;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
