/*
 * Shows the current license type and a countdown to its expiry date, both read from the
 * ILicenseService. A shared instance is created on first access to Instance. Its constructor
 * fetches the service, sets the type name, and starts a System.Threading.Timer whose callback
 * refreshes the countdown immediately and then once per hour. OnClean disposes the timer, which
 * stops further refreshes.
 */
using System;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.License
{
    /// <summary>
    /// License详情视图ViewModel
    /// </summary>
    public class LicenseDetailViewModel : ViewModel
    {
        private Timer _licenseEffectiveTimer;
        /// <summary>
        /// This value is used as the timer period, while the first tick has a due time of 0.
        /// </summary>
        private const int _dueTime = 1000 * 60 * 60; //1 hour
        private string _licenseCountDownInfo = string.Empty;
        private string _licenseTypeDisplayName = string.Empty;
        private ILicenseService _licenseService;
        private bool _timeOutEnable;
        /// <summary>
        /// The threshold is compared with whole remaining days, so a span of 2 days 23 hours
        /// already counts as below it.
        /// </summary>
        private const int NOTIFY_LICENSE = 3;//定义剩余多少天开始提示License失效。

        /// <summary>
        /// 剩余License写入License栏
        /// </summary>
        public string LicenseCountDownInfo
        {
            get { return _licenseCountDownInfo; }
            set
            {
                if (_licenseCountDownInfo != value)
                {
                    _licenseCountDownInfo = value;
                    this.RaisePropertyChanged("LicenseCountDownInfo");
                }
            }
        }

        /// <summary>
        ///  License类型名
        /// </summary>
        public string LicenseTypeDisplayName
        {
            get { return _licenseTypeDisplayName; }
            set
            {
                if (_licenseTypeDisplayName != value)
                {
                    _licenseTypeDisplayName = value;
                    this.RaisePropertyChanged("LicenseTypeDisplayName");
                }
            }
        }

        public bool TimeOutEnable
        {
            get { return _timeOutEnable; }
            set
            {
                if (_timeOutEnable != value)
                {
                    _timeOutEnable = value;
                    this.RaisePropertyChanged("TimeOutEnable");
                }
            }
        }

        /// <summary>
        /// 用于管理的静态成员
        /// </summary>
        public static LicenseDetailViewModel Instance
        {
            get
            {
                // The instance is created on first access and reused afterwards.
                _instance = _instance ?? new LicenseDetailViewModel();
                return _instance;
            }
        }

        /// <summary>
        /// 用于管理的静态成员
        /// </summary>
        private static LicenseDetailViewModel _instance;

        public LicenseDetailViewModel()
        {
            _licenseService = ServiceManager.Instance.GetService<ILicenseService>();
            // With a due time of 0, the first tick runs right away on a thread-pool thread, then
            // every _dueTime milliseconds.
            _licenseEffectiveTimer = _licenseEffectiveTimer ?? new Timer(LicenseEffectiveTime_Tick, null, 0, _dueTime);
            UpdateLicenseType();
        }

        protected override void OnClean()
        {
            base.OnClean();
            _licenseEffectiveTimer.Dispose();
        }

        /// <summary>
        /// 更新License类型状态
        /// 通过License验证后，调用该方法
        /// </summary>
        public void UpdateLicenseType()
        {
            // Without a license service nothing is changed, so both display texts keep their
            // previous values.
            if (_licenseService == null) return;
            switch (_licenseService.CurrentLicenseType)
            {
                case LicenseType.Dev:
                    LicenseTypeDisplayName = TranslateHelper.Translate("DevLicense");
                    // Dev and unknown licenses clear the countdown text, while for Official and
                    // Temporary licenses the countdown text is left to the timer callback.
                    LicenseCountDownInfo = string.Empty;
                    break;
                case LicenseType.Official:
                    // The translation key is License.LicenseType followed by the text of the
                    // service's display value.
                    LicenseTypeDisplayName = TranslateHelper.Translate("License.LicenseType" + _licenseService.LicenseTypeDisplayValue.ToString());
                    break;
                case LicenseType.Temporary:
                    LicenseTypeDisplayName = TranslateHelper.Translate("License.TrialLicense");
                    break;
                default:
                    LicenseTypeDisplayName = TranslateHelper.Translate("License.UnKnownLicense");
                    LicenseCountDownInfo = string.Empty;
                    break;
            }

        }

        /// <summary>
        /// 检查License有效期，倒计时计算有效期
        /// DateTime.MinValue代表永久有效，否则为自定义日期
        /// </summary>
        private void LicenseEffectiveTime_Tick(object state)
        {
            if (_licenseService == null) return;

            DateTime effectiveTime = _licenseService.EffectiveTime;
            if (effectiveTime == DateTime.MinValue)//说明为永久有效
            {
                // A permanent Dev license shows the developer text instead of the permanent text.
                // In both permanent cases TimeOutEnable is left unchanged.
                if (_licenseService.CurrentLicenseType == LicenseType.Dev)
                {
                    LicenseCountDownInfo = TranslateHelper.Translate("DevLicense");
                }
                else
                {
                    LicenseCountDownInfo = TranslateHelper.Translate("License.Forever");
                }

                return;
            }

            //距离有效期倒计时计算
            TimeSpan effectiveSpan = effectiveTime - System.DateTime.Now;
            // Days and Hours are components of the span, not totals, and share its sign. For
            // example, 2 days 5 hours left gives day 2, hour 5, and a text of 2, the Day text, 5
            // and the Hour text. Once the date has passed by a day or more, Days turns negative.
            int day = effectiveSpan.Days;
            int hour = effectiveSpan.Hours;
            // The flag is set before the expiry check, so an expired license also enables it.
            this.TimeOutEnable = day < NOTIFY_LICENSE;
            if (day < 0 || hour < 0)
            {
                LicenseCountDownInfo = TranslateHelper.Translate("License.Expired"); ;
                return;
            }

            LicenseCountDownInfo = day.ToString() + TranslateHelper.Translate("Day") + hour.ToString() + TranslateHelper.Translate("Hour");
        }

    }
}
