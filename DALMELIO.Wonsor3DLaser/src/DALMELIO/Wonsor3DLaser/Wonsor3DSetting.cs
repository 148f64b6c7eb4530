/*
 * Exposes the base setting's integer TriggerMode as the Wonsor3DTriggerSource enum, casting in
 * both directions so the two stay in step.
 */
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;


namespace DALMELIO.Wonsor3DLaser
{
    public class Wonsor3DSetting : Camera3DSettingBase
    {
        public Wonsor3DTriggerSource Wonsor3DTriggerSource
        {
            get
            {
                return (Wonsor3DTriggerSource)TriggerMode;
            }

            set
            {
                TriggerMode = (int)value;
            }
        }
    }
}
