/*
 * Holds account-authority, auto-logout, runtime-start and image-cache settings, stored as
 * attributes of one ZalnovioExternConfig XML element. The setters of the two enable flags write an
 * operation log entry with translated text and the new value. Deserialize assigns through those
 * setters, so loading a config also logs. AutoLogoutIntervalByFactory combines the interval with
 * its unit string into a single count. Serialize and Deserialize use the property names as
 * attribute names, and the defaults in Deserialize match the property initializers.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio
{
    public class ZalnovioExternConfig : IZalnovioExternConfig, ISerialize
    {
        public const string SegZalnovioExternConfig = "ZalnovioExternConfig";
        private bool _authorityManagementEnable;
        private bool _autoLogoutEnable;

        public ZalnovioExternConfig()
        {
            // The initial cache size is read from the FactoryDebug/MaxImagesCache resource, with
            // 10 passed as the default.
            MaxImageCacheNum = ResourceManager.GetValue("FactoryDebug", "MaxImagesCache", 10);
        }

        /// <summary>
        /// 权限管理是否启用
        /// </summary>
        public bool AuthorityManagementEnable
        {
            get => _authorityManagementEnable;
            set 
            {
                _authorityManagementEnable = value;
                // The null-conditional calls skip logging when ServiceManager.Instance or the
                // logger service is null, but the value is still stored.
                ServiceManager.Instance?.GetService<ILoggerService>()?.OperationLog.WriteLog($"{TranslateHelper.Translate("AccountAuthority.AuthorityManagementEnable.Changed", true)} {value}");
            }
        }

        /// <summary>
        /// 是否启用自动登出
        /// </summary>
        public bool AutoLogoutEnable
        {
            get => _autoLogoutEnable;
            set
            {
                _autoLogoutEnable = value;
                ServiceManager.Instance?.GetService<ILoggerService>()?.OperationLog.WriteLog($"{TranslateHelper.Translate("AccountAuthority.AutoLogOutEnabled.Changed", true)} {value}");
            }
        }

        /// <summary>
        /// 自动登出时长
        /// </summary>
        public int AutoLogoutInterval { get; set; } = 1;

        /// <summary>
        /// 操作时间工厂
        /// </summary>
        public string AutoLogoutFactory { get; set; } = "AutoLogoutFactory.Minute";

        /// <summary>
        /// Starts from 60 per unit, multiplies by 60 for the Hour unit (3600) or by 1440 for the
        /// Day unit (86400), then multiplies by the interval. Any other unit string counts as
        /// Minute. For example, interval 2 with Day gives 86400 * 2 = 172800. There is no range
        /// check, so an interval of zero or below gives zero or below.
        /// </summary>
        public int AutoLogoutIntervalByFactory
        {
            get
            {
                var factory = this.AutoLogoutFactory;
                var interval = this.AutoLogoutInterval;
                int hour = 60;
                if (factory == "AutoLogoutFactory.Hour")
                {
                    hour *= 60;
                }
                else if (factory == "AutoLogoutFactory.Day")
                {
                    hour *= 60 * 24;
                }
                return hour * interval;
            }
        }

        /// <summary>
        /// 是否自动进入运行页面
        /// </summary>
        public bool EnterRuntimeDirectly { get; set; } = true;

        /// <summary>
        /// 是否自动运行
        /// </summary>
        public bool AotuRunInRuntime { get; set; }

        public int MaxImageCacheNum { get; set; }


        public void Deserialize(XElement ele)
        {
            // A null element or a differently named element leaves every current value unchanged.
            if (ele is null) return;
            if (ele.Name != SegZalnovioExternConfig) return;
            AuthorityManagementEnable = ele.GetAttributeValue(nameof(AuthorityManagementEnable), false);
            AutoLogoutEnable = ele.GetAttributeValue(nameof(AutoLogoutEnable), false);
            AutoLogoutInterval = ele.GetAttributeValue(nameof(AutoLogoutInterval), 1);
            AutoLogoutFactory = ele.GetAttributeValue(nameof(AutoLogoutFactory), "AutoLogoutFactory.Minute");
            EnterRuntimeDirectly = ele.GetAttributeValue(nameof(EnterRuntimeDirectly), true);
            AotuRunInRuntime = ele.GetAttributeValue(nameof(AotuRunInRuntime), false);
            // When the attribute is missing, the fallback re-reads the resource value, as the
            // constructor does.
            MaxImageCacheNum = ele.GetAttributeValue(nameof(MaxImageCacheNum), ResourceManager.GetValue("FactoryDebug", "MaxImagesCache", 10));
        }

        /// <summary>
        /// Writes every setting unconditionally, so a round trip through Deserialize restores the
        /// same values.
        /// </summary>
        public XElement Serialize()
        {
            XElement xe = new XElement(SegZalnovioExternConfig);
            xe.SetAttributeValue(nameof(AuthorityManagementEnable), AuthorityManagementEnable);
            xe.SetAttributeValue(nameof(AutoLogoutEnable), AutoLogoutEnable);
            xe.SetAttributeValue(nameof(AutoLogoutInterval), AutoLogoutInterval);
            xe.SetAttributeValue(nameof(AutoLogoutFactory), AutoLogoutFactory);
            xe.SetAttributeValue(nameof(EnterRuntimeDirectly), EnterRuntimeDirectly);
            xe.SetAttributeValue(nameof(AotuRunInRuntime), AotuRunInRuntime);
            xe.SetAttributeValue(nameof(MaxImageCacheNum), MaxImageCacheNum);
            return xe;
        }

    }
}
