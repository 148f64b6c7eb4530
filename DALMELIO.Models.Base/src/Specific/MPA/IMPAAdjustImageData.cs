using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.MPA
{
    /// <summary>
    /// 多参数调图数据: the camera and light settings of one MPA item.
    /// </summary>
    public interface IMPAAdjustImageData : ISerialize
    {
        IMPACameraSetting CameraSettings { get; set; }

        IList<IMPALightSetting> LightSettings { get; set; }

        string DisplayName { get; set; }

        /// <summary>Whether disabled light channels are hidden in the editor.</summary>
        bool HideUnEnabledLightItem { get; set; }

        /// <summary>
        /// Copies the settings of the given data into this one.
        /// </summary>
        void CopyForm(IMPAAdjustImageData imageData);

        IMPAAdjustImageData Clone();
    }
}
