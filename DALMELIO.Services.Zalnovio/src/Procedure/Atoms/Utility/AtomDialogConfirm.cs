/*
 * Shows a confirmation dialog while a procedure runs and publishes which button closed it. DoRun
 * resolves the title, text and button captions from AtomSettingDialogConfirm into its display
 * properties. Then, on the main dispatcher, it picks the button layout, opens the dialog window
 * with the setting object and maps the dialog's nullable result onto the OK, Cancel and Result
 * outputs. Any exception along the way is recorded under an error code and the atom reports FAIL.
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomDialogConfirm : AtomBase
    {
        public const string OutputName_OK = "OK";
        public const string OutputName_Cancel = "Cancel";
        public const string OutputName_Yes = "Yes";
        public const string OutputName_No = "No";
        public const string OutputName_Retry = "Retry";
        public const string OutputName_Result = "Result";

        public override IAtom Clone()
        {
            var setting = new AtomDialogConfirm();
            this.DoClone(setting);
            return setting;
        }

        protected override void CreateSetting()
        {
            var setting = new AtomSettingDialogConfirm();
            Setting = setting;
            // OK and Cancel are bool outputs; Result carries the MessageBoxResultExtend value.
            AddOutputItem(OutputName_OK, true, typeof(bool));
            AddOutputItem(OutputName_Cancel, true, typeof(bool));
            AddOutputItem(OutputName_Result, true, typeof(MessageBoxResultExtend));
        }

        protected override AtomStatus DoRun()
        {
            var setting = Setting as AtomSettingDialogConfirm;
            try
            {
                ServiceManager.Instance.GetService<IMessageBoxService>();
                // Referenced values are resolved on the calling thread before dispatching, so the
                // dialog reads only plain display strings.
                setting.TitleDisplay = setting.GetReferencedData(setting.Title);
                setting.InfoDisplay = setting.GetReferencedData(setting.Info);
                setting.OkTextDisplay = setting.GetReferencedData(setting.OKText);
                setting.CancelTextDisplay = setting.GetReferencedData(setting.CancelText);
                // Invoke runs the dialog on the UI thread and waits for it, so the outputs are set
                // before SUCCESS is returned.
                ServiceManager.MainDispatcher.Invoke(new System.Action(() =>
                {
                    // The layout is recomputed on every run from CancleButtonEnabled, overwriting
                    // whatever ButtonType held before.
                    setting.ButtonType = setting.CancleButtonEnabled ? MessageBoxButtonEnum.OKCancel : MessageBoxButtonEnum.OK;
                    bool? result = ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.AtomDialogConfirm, setting);
                    UpdateOutputResult(result);
                }));
                return AtomStatus.SUCCESS;
            }
            catch (System.Exception e)
            {
                SetErrorInfo("0x00430161", e.ToString());
                return AtomStatus.FAIL;
            }
        }

        /// <summary>
        /// true maps to OK, false to Cancel, and null sets both flags false with Result None.
        /// </summary>
        private void UpdateOutputResult(bool? result)
        {
            if (result == true)
            {
                OutputItems.SetValueByName(OutputName_OK, true);
                OutputItems.SetValueByName(OutputName_Cancel, false);
                OutputItems.SetValueByName(OutputName_Result, MessageBoxResultExtend.Ok);
            }
            else if (result == false)
            {
                OutputItems.SetValueByName(OutputName_OK, false);
                OutputItems.SetValueByName(OutputName_Cancel, true);
                OutputItems.SetValueByName(OutputName_Result, MessageBoxResultExtend.Cancel);
            }
            else
            {
                OutputItems.SetValueByName(OutputName_OK, false);
                OutputItems.SetValueByName(OutputName_Cancel, false);
                OutputItems.SetValueByName(OutputName_Result, MessageBoxResultExtend.None);
            }
        }

        /// <summary>
        /// Reports OK only when the current layout has an OK-type button and the result is Ok, and
        /// Cancel only when the layout has a Cancel-type button and the result is Cancel. E.g.
        /// ButtonType OK with result Cancel sets both flags false while Result still holds Cancel.
        /// </summary>
        private void UpdateOutputResult(MessageBoxResultExtend result)
        {
            var setting = Setting as AtomSettingDialogConfirm;
            OutputItems.SetValueByName(OutputName_OK, (setting.ButtonType == MessageBoxButtonEnum.OK || setting.ButtonType == MessageBoxButtonEnum.OKCancel || setting.ButtonType == MessageBoxButtonEnum.YesNo) && result == MessageBoxResultExtend.Ok);
            OutputItems.SetValueByName(OutputName_Cancel, (setting.ButtonType == MessageBoxButtonEnum.Cancel || setting.ButtonType == MessageBoxButtonEnum.OKCancel || setting.ButtonType == MessageBoxButtonEnum.YesNo || setting.ButtonType == MessageBoxButtonEnum.YesNoCancel) && result == MessageBoxResultExtend.Cancel);
            OutputItems.SetValueByName(OutputName_Result, result);
        }
    }
}
