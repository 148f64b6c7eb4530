/*
 * Exposes the inherited integer trigger mode as the SDK's trigger type enum and adds an integer
 * control mode.
 */
using BriveDor;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.LVM
{
    public class LVM3DSetting : Camera3DSettingBase
    {
        public TriggerTypeEnum LVM3DTriggerSource
        {
            get { return (TriggerTypeEnum)TriggerMode; }
            set { TriggerMode = (int)value; }
        }
        public int LVMControlMode { get; set; }
    }
}
