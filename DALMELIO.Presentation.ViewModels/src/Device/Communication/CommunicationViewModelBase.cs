/*
 * Exposes the view model's device as ICommunication by casting the entity held by
 * DeviceViewModelBase; the constructor only forwards the device entity to the base.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.Communication;

namespace DALMELIO.Presentation.ViewModels.Device.Communication
{
    public class CommunicationViewModelBase : DeviceViewModelBase
    {
        public ICommunication Device
        {
            get { return (ICommunication)base.Device; }
        }


        public CommunicationViewModelBase(IDevice deviceEntity) : base(deviceEntity)
        {

        }


    }
}
