/*
 * Shows Cognex version and license text for a view to bind to, reading every value live from the
 * ICognexInfoService that ServiceManager supplies. The four properties pass straight through to
 * the service and yield null when no service was found. When the service raises Changed, the view
 * model re-announces all four properties so bindings read them again. OnClean detaches the handler
 * and drops the service, after which every property returns null.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels
{
    /// <summary>
    /// CognexInfoView 视图模型，用于显示 Cognex 相关信息
    /// </summary>
    public class CognexInfoViewModel : ViewModel
    {
        #region 属性

        /// <summary>
        /// Can stay null if no service is registered; the getters and OnClean both check for that.
        /// </summary>
        private ICognexInfoService _service;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CognexInfoViewModel()
        {
            _service = ServiceManager.Instance.GetService<ICognexInfoService>();
            if (_service != null)
            {
                // Removing before adding keeps this instance's handler from being attached twice
                // to the same event.
                _service.Changed -= Service_Changed;
                _service.Changed += Service_Changed; ;
            }
        }

        /// <summary>
        /// Cognex 软件版本号
        /// </summary>
        public string CogVersion
        {
            get
            {
                // The null-conditional yields null both when no service was found and after
                // OnClean has cleared the field.
                return _service?.CogVersion;
            }
        }

        /// <summary>
        /// Cognex 软件授权信息
        /// </summary>
        public string CogLicense
        {
            get
            {
                return _service?.CogLicense;
            }
        }

        /// <summary>
        /// ZALNOVIO Cognex 软件版本号
        /// </summary>
        public string ZalnovioCogVersion
        {
            get
            {
                return _service?.ZalnovioCogVersion;
            }
        }

        /// <summary>
        /// ZALNOVIO Cognex 软件授权信息
        /// </summary>
        public string ZalnovioCogLicense
        {
            get
            {
                return _service?.ZalnovioCogLicense;
            }
        }

        #endregion

        #region Support Methods
        protected override void OnClean()
        {
            base.OnClean();
            if (_service != null)
            {
                // Removing the handler stops the service's event from keeping this view model
                // referenced; clearing the field makes all getters return null afterwards.
                _service.Changed -= Service_Changed;
                _service = null;
            }
        }

        private void Service_Changed(object sender, EventArgs e)
        {
            // Changed carries no detail of what changed, so all four bindings are refreshed
            // together.
            RaisePropertyChanged(nameof(CogVersion));
            RaisePropertyChanged(nameof(CogLicense));
            RaisePropertyChanged(nameof(ZalnovioCogVersion));
            RaisePropertyChanged(nameof(ZalnovioCogLicense));
        }


        #endregion
    }
}
