/*
 * Gives device input settings a public Reset that forwards to the overridable OnReset hook, which
 * is empty by default; DeviceBase reaches it through Setting.Reset.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Device
{
    public abstract class DeviceInputSettingBase : InputSettingBase, IDeviceInputSetting
    {
        #region Helper
        public void Reset()
        {
            OnReset();
        }
        protected virtual void OnReset()
        {
        }

        #endregion
    }
}
