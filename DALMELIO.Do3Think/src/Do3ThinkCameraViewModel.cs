/*
 * Adapts the shared camera view model to a Do3Think camera. It trims the hardware trigger source
 * list to the entries this camera keeps, and shows the reconnect group as unsupported by disabling
 * it and setting a translated notice.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera;

namespace DALMELIO.Do3Think
{

    public class Do3ThinkCameraViewModel : CameraViewModelBase
    {
        public Do3ThinkCameraViewModel(ICamera deviceEntity)
            : base(deviceEntity)
        {
            // The list shrinks after each removal, so three removals at index 1 drop original
            // items 1, 2 and 3. The original list needs at least eight items.
            HardTriggerSource.RemoveItem(HardTriggerSource.Items[1]);
            HardTriggerSource.RemoveItem(HardTriggerSource.Items[1]);
            HardTriggerSource.RemoveItem(HardTriggerSource.Items[1]);
            // After the first three removals, index 2 holds original item 5, so these drop
            // original items 5, 6 and 7. Original items 0, 4 and any from 8 on remain.
            HardTriggerSource.RemoveItem(HardTriggerSource.Items[2]);
            HardTriggerSource.RemoveItem(HardTriggerSource.Items[2]);
            HardTriggerSource.RemoveItem(HardTriggerSource.Items[2]);

            ReConnectGroup.IsEnabled = false;
            ReConnectGroup.Description = TranslateHelper.Translate("Camera.ReConnectGroupNotSupport");
        }
    }
}
