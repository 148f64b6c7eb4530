/*
 * Drives an ADLink IO card: on the first initialize it sends the card number from its setting to
 * the visitor, then runs the common IO card start-up in IOCardBase. It supplies its own setting
 * and visitor types through the factory overrides and offers a cached check for an installed
 * driver.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.IOCard.AdLink;

namespace DALMELIO.Services.Zalnovio.Device.IOCard
{
    /// <summary>
    /// ADLink PCI7230
    /// </summary>
    public class AdLinkIOCard : IOCardBase
    {
        /// <summary>
        /// Null until IsHasDriver is first read; the install check then runs and its result is
        /// reused for the rest of the process.
        /// </summary>
        private static bool? _hasDriver = null;
        /// <summary>
        /// 指示电脑上是否存在ADLINK IO卡的驱动。
        /// </summary>
        public static bool IsHasDriver
        {
            get
            {
                if (!_hasDriver.HasValue)
                {
                    _hasDriver = DriverCheck.HasInstallProgram("ADLINK");
                }

                return _hasDriver.Value;
            }
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.IOCardAdlink;
        public AdLinkIOCard()
            : base("AdLink")
        {
        }

        protected override DeviceResultEnum OnInitialize()
        {
            // The card number is sent only while Status is None; both branches then run the base
            // start-up.
            if (Status == DeviceStatus.None)
            {
                var setting = this.Setting as AdLinkIOCardSetting;

                //注意：AdLink的初始化还有设置卡号接口，必须先设置再启动卡。
                this.TrySetParamValueToVisitor(DeviceParameterEnum.IOCardNo, setting.CardNo, "Initialize Set CardNumber");

                return base.OnInitialize();
            }
            else
            {
                return base.OnInitialize();
            }
        }

        protected override IOCardSettingBase CreateIOCardSetting()
        {
            return new AdLinkIOCardSetting();
        }

        protected override IDeviceVisitor CreateVisitor()
        {
            return new AdLinkIOCardVisitor();
        }
    }
}
