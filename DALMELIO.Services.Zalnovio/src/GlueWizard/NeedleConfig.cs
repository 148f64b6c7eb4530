/*
 * Stores two integer needle settings, capture mode and light control mode, as plain properties
 * with no validation; each reads 0 until set.
 */
using DALMELIO.Models.Base.Specific.GlueWizard;

namespace DALMELIO.Services.Zalnovio.GlueWizard
{
    public class NeedleConfig : INeedleConfig
    {
        private int _captureMode;
        /// <summary>
        /// Independent of DeviceDescriptionConfig.LightControlMode despite the shared name.
        /// </summary>
        private int _lightControlMode;

        /// <summary>
        /// 数据采集方式
        /// </summary>
        public int CaptureMode
        {
            get => _captureMode;
            set => _captureMode = value;
        }

        /// <summary>
        /// 光源控制方式
        /// </summary>
        public int LightControlMode
        {
            get => _lightControlMode;
            set => _lightControlMode = value;
        }
    }
}
