/*
 * Defines the option groups of the device description page. Each group is a collection of inner
 * items, and each inner item holds a description and a selection flag. Each concrete group adds
 * its options in a fixed order and marks the first as selected. Some later options are created
 * with IsEnabled false. DeviceDescriptionViewModel turns the position of the selected option into
 * a configuration value, so changing the order here changes what gets saved.
 */
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class DeviceDescriptionItemBaseViewModel : CollectionViewModel<DeviceDescriptionInnerItem>
    {
        public DeviceDescriptionItemBaseViewModel(string description)
            : base(description)
        {

        }
    }

    public class DeviceDescriptionInnerItem : ViewModel
    {
        bool _isSelected;
        public DeviceDescriptionInnerItem(string description)
        {
            Description = description;
        }

        /// <summary>
        /// Nothing in these classes clears the other items in the group when one is selected. The
        /// reader takes the first selected item it finds.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }
    }

    public class CameraCountViewModel : DeviceDescriptionItemBaseViewModel
    {
        public CameraCountViewModel()
            : base("GlueWizard.CameraCount")
        {
            // Options are camera counts 1, 2 and 4. Their positions 0, 1 and 2 are mapped back to
            // counts in DeviceDescriptionViewModel.Update.
            Add(new DeviceDescriptionInnerItem("1") { IsSelected = true });
            Add(new DeviceDescriptionInnerItem("2") { IsEnabled = false });
            Add(new DeviceDescriptionInnerItem("4") { IsEnabled = false });
        }
    }

    public class LightControlViewModel : DeviceDescriptionItemBaseViewModel
    {
        public LightControlViewModel()
            : base("GlueWizard.LightControl")
        {
            // Position 0 is control by this application and position 1 is external control. This
            // index is saved directly as the light control mode.
            Add(new DeviceDescriptionInnerItem("GlueWizard.ControlByThis") { IsSelected = true });
            Add(new DeviceDescriptionInnerItem("GlueWizard.ControlByExternal"));
        }
    }

    public class PinCountViewModel : DeviceDescriptionItemBaseViewModel
    {
        public PinCountViewModel()
            : base("GlueWizard.PinCount")
        {
            // Position plus one gives the needle count: position 0 gives 1 and position 1 gives 2.
            Add(new DeviceDescriptionInnerItem("1") { IsSelected = true });
            Add(new DeviceDescriptionInnerItem("2") { IsEnabled = false });
        }
    }

    public class DeviceTypeViewModel : DeviceDescriptionItemBaseViewModel
    {
        public DeviceTypeViewModel()
            : base("GlueWizard.DeviceType")
        {
            Add(new DeviceDescriptionInnerItem("GlueWizard.RobotXYModule") { IsSelected = true });
            Add(new DeviceDescriptionInnerItem("GlueWizard.SeparationShaftMechanism") { IsEnabled = false });
        }
    }

    public class MotionModeViewModel : DeviceDescriptionItemBaseViewModel
    {
        public MotionModeViewModel()
            : base("GlueWizard.MotionMode")
        {
            Add(new DeviceDescriptionInnerItem("GlueWizard.AlwaysMoveAlongTheChannel") { IsSelected = true });
            Add(new DeviceDescriptionInnerItem("GlueWizard.GraspingMotionByMotionMechanism") { IsEnabled = false });
        }
    }
}
