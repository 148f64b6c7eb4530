/*
 * Adds this camera's sensitivity, trigger mode and displacement-trigger flag to the shared 3D
 * camera settings, and moves them to and from XML attributes. Each override calls the base first,
 * so the common settings are handled before these three. The defaults given to GetAttributeValue
 * (HighPrecision1, InternalTrigger, false) are the same values OnReset assigns, so a missing
 * attribute and a reset give the same state.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.DorderixRobot3D
{
    /// <summary>
    /// 海康(3D)相机的设置信息
    /// </summary>
    public class Dorderix3DSetting : Camera3DSettingBase
    {
        #region Const
        const string SegPhotosenSitivity = "PhotosenSitivity";//灵敏度
        const string SegDorderix3DTriggerMode = "Dorderix3DTriggerMode";//触发模式
        const string SegAcquisitionFrameRateEnable = "AcquisitionFrameRateEnable";//启用位移触发
        #endregion

        public Mv3dLpPhotosenSitivity PhotosenSitivity { get; set; }
        /// <summary>
        /// Has no field of its own. It reads and writes the base integer TriggerMode, so changing
        /// TriggerMode directly changes this value too, and an int outside 0–3 gives an undefined
        /// enum value instead of an error.
        /// </summary>
        public Dorderix3DTriggerModeEnum Dorderix3DTriggerMode { get { return (Dorderix3DTriggerModeEnum)this.TriggerMode; } set { this.TriggerMode = (int)value; } }
        public bool AcquisitionFrameRateEnable { get; set; }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            PhotosenSitivity = XmlHelper.GetAttributeValue<Mv3dLpPhotosenSitivity>(ele, SegPhotosenSitivity, Mv3dLpPhotosenSitivity.HighPrecision1);
            // The value goes through the property and is stored in base TriggerMode, replacing any
            // value the base step put there.
            Dorderix3DTriggerMode = XmlHelper.GetAttributeValue<Dorderix3DTriggerModeEnum>(ele, SegDorderix3DTriggerMode, Dorderix3DTriggerModeEnum.InternalTrigger);
            AcquisitionFrameRateEnable = XmlHelper.GetAttributeValue<bool>(ele, SegAcquisitionFrameRateEnable, false);
        }

        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            // Enums are written by name, so renaming a member of Mv3dLpPhotosenSitivity or
            // Dorderix3DTriggerModeEnum breaks reading of saved files.
            ele.SetAttributeValue(SegPhotosenSitivity, this.PhotosenSitivity);
            ele.SetAttributeValue(SegDorderix3DTriggerMode, this.Dorderix3DTriggerMode);
            ele.SetAttributeValue(SegAcquisitionFrameRateEnable, this.AcquisitionFrameRateEnable);
            return ele;
        }

        protected override void OnReset()
        {
            base.OnReset();
            PhotosenSitivity = Mv3dLpPhotosenSitivity.HighPrecision1;
            Dorderix3DTriggerMode = Dorderix3DTriggerModeEnum.InternalTrigger;
            AcquisitionFrameRateEnable = false;
        }
    }
}
