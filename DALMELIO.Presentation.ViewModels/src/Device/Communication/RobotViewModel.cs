/*
 * Communication view model for a robot device; it adds nothing to the general communication base.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Presentation.ViewModels.Device.Communication
{
    public class RobotViewModel : GeneralCommunicationViewModelBase
    {
        public RobotViewModel(IDevice deviceEntity) : base(deviceEntity)
        {
        }
    }
}
