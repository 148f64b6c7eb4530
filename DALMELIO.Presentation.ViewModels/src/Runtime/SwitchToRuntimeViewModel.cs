/*
 * Switches the designer into runtime mode, either through a bound command or when the HMI service
 * raises its enter-runtime-directly event. Both paths run the same method. That method asks the
 * account authority service to confirm permission, brackets the switch with performance start and
 * end marks, and marks the HMI service as running. It then sets the main window as current and
 * opens the HMI window. The event subscription made in the constructor is removed in OnClean.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Presentation.ViewModels.Runtime
{
    /// <summary>
    /// Switch to runtime
    /// </summary>
    public class SwitchToRuntimeViewModel : ViewModel
    {
        #region Fields
        /// <summary>
        /// Hmi service
        /// </summary>
        private IHMIService _hMIService;

        /// <summary>
        /// 弹出视图服务
        /// </summary>
        private IWindowPopupService _windowPopupService;

        #endregion Fields

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchToRuntimeViewModel" /> class.
        /// </summary>
        public SwitchToRuntimeViewModel()
        {
            // Services are resolved once from the global ServiceManager and kept for the object's
            // lifetime.
            this._hMIService = ServiceManager.Instance.GetService<IHMIService>();

            // subscribe handle event of enter runtime
            this._hMIService.EnterRuntimeDirectlyEventHandler += this.HMIService_EnterRuntimeDirectlyEvent;
            this._windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();

            // add commands
            this.OpenRuntimeWindow = new ButtonCommand("OpenRuntime", this.OnOpenRuntimeWindowExecuted, null);
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// 进行打开运行时的命令
        /// </summary>
        public ButtonCommand OpenRuntimeWindow { get; }

        /// <summary>
        /// Runtime
        /// </summary>
        public string Runtime => TranslateHelper.Translate("HMI.Runtime");

        #endregion Properties

        #region Methods

        /// <summary>
        /// handle event of enter runtime
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arg</param>
        private void HMIService_EnterRuntimeDirectlyEvent(object sender, EventArgs e)
        {
            // Running the command handler directly means a direct runtime entry goes through the
            // same authority check as a button click.
            this.OnOpenRuntimeWindowExecuted(null);
        }

        /// <summary>
        /// 清除
        /// </summary>
        protected override void OnClean()
        {
            // Unsubscribing stops the long-lived HMI service from calling into this view model
            // after it has been cleaned up.
            this._hMIService.EnterRuntimeDirectlyEventHandler -= this.HMIService_EnterRuntimeDirectlyEvent;
            base.OnClean();
        }

        /// <summary>
        /// 进入运行时
        /// </summary>
        /// <param name="obj">参数</param>
        private void OnOpenRuntimeWindowExecuted(object obj)
        {
            try
            {
                // The switch stops quietly when the user fails or cancels the authority prompt;
                // nothing is logged and no runtime state changes.
                bool isVerifySuccessful = ServiceManager.Instance.GetService<IAccountAuthorityService>()
                    .ShowAuthorityEnableWindow(SystemAuthorities.SwitchToRuntime, "Designer.IfSwitchAccount");
                if (!isVerifySuccessful)
                {
                    return;
                }

                // 性能评估开始
                var measureService = ServiceManager.Instance.GetService<IPerformanceService>();
                measureService.Submit("SwitchToRuntime", StartEndType.Start);

                RunningLog.WriteInfo(VPModule.Designer, LogKeyWords.Designer, "SwitchToHMI Start");

                // 打开运行时屏幕
                this._hMIService.IsRuntime = true;
                // IsRuntime and CurrentWindow are set before the HMI window is shown, so the
                // window opens with runtime state and the main window already in place.
                this._hMIService.CurrentWindow = this._hMIService.HMIWindowSet.MainWindow;
                this._windowPopupService.ShowWindow(Models.Base.Specific.Enums.WindowType.HMI);
                RunningLog.WriteInfo(VPModule.Designer, LogKeyWords.Designer, "SwitchToHMI End");

                // 性能评估结束
                measureService.Submit("SwitchToRuntime", StartEndType.End);
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is only logged with an error code. When it
                // occurs after the start mark, no end mark is submitted for that attempt.
                RunningLog.WriteError(VPModule.ZALNOVIOCore, " SwitchToRuntimeButton", "0x00800003", ex.ToString());
            }
        }
        #endregion Methods
    }
}
