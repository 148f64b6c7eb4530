/*
 * Exposes the inherited integer TriggerMode as a Wonsor3DTriggerSource, so both properties share
 * one stored value.
 */
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.Wonsor
{
    public class Wonsor3DSetting:Camera3DSettingBase
    {
        public Wonsor3DTriggerSource Wonsor3DTriggerSource
        {
            get=>(Wonsor3DTriggerSource)TriggerMode; 
            set=>TriggerMode = (int)value;
        }
    }
}
