/*
 * Builds the editor for response settings: each setting from the response service gets a typed
 * working copy wrapped in a view model, and those view models are listed in Items. The source
 * settings are not written while the user edits. DoSaveCloneSettings copies every copy back to its
 * source, and only after the user confirms while the Zalnovio service is running. Whether the
 * items can be edited is decided once, in the constructor.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Services.Zalnovio.Response;

namespace DALMELIO.Presentation.ViewModels.Response
{
    public class ResponseManagementViewModel : ViewModel
    {
        private IResponseService _responseService;

        private ResponseViewModel_Base _selectedViewModel;

        public ResponseViewModel_Heartbeat ViewModel_Heartbeat { get; set; }
        public ResponseViewModel_Online ViewModel_Online { get; set; }
        public ResponseViewModel_Offline ViewModel_Offline { get; set; }
        public ResponseViewModel_SwitchRecipe ViewModel_SwitchRecipe { get; set; }
        /// <summary>
        /// Raises the change notification on every set, even when the same view model is assigned
        /// again.
        /// </summary>
        public ResponseViewModel_Base SelectedViewModel
        {
            get { return this._selectedViewModel; }
            set
            {
                this._selectedViewModel = value;
                RaisePropertyChanged("SelectedViewModel");
            }
        }

        /// <summary>
        /// Items are kept in the same order as the service's ResponseSettings; settings with an
        /// unhandled ResponseMode do not appear here.
        /// </summary>
        public ObservableCollection<ResponseViewModel_Base> Items { get; set; } = new ObservableCollection<ResponseViewModel_Base>();

        public ResponseManagementViewModel()
        {
            this._responseService = ServiceManager.Instance.GetService<IResponseService>();

            // Each source setting is copied, so the view models edit copies and leave the
            // service's settings unchanged until a save.
            foreach (var setting in this._responseService.ResponseSettings)
            {
                this.InitSettingClone(setting);
            }
            // Editing is allowed only if the Zalnovio service is Running when this view model is
            // built; a later change of status does not update IsEnabled here.
            this.Items.Foreach(x => x.IsEnabled = ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Running);
            // If no setting produced an item, SelectedViewModel is null.
            this.SelectedViewModel = this.Items.FirstOrDefault();
        }

        protected override void OnClean()
        {
            base.OnClean();

        }

        protected void InitSettingClone(IResponseSetting sourceSetting)
        {

            // Serializing the source and deserializing it into a new typed setting gives an
            // independent copy with the same values, so edits made in the UI stay off the source.
            var xele = sourceSetting.Serialize();
            switch (sourceSetting.ResponseMode)
            {
                case ResponseMode.Heartbeat:
                    HeartbeatSetting dvm = new HeartbeatSetting();
                    dvm.Deserialize(xele);
                    var hvm = new ResponseViewModel_Heartbeat(sourceSetting, dvm);
                    this.Items.Add(hvm);
                    break;
                case ResponseMode.Online:
                    OnlineSetting onvm = new OnlineSetting();
                    onvm.Deserialize(xele);
                    var v1 = new ResponseViewModel_Online(sourceSetting, onvm);
                    this.Items.Add(v1);
                    break;
                case ResponseMode.Offline:
                    OfflineSetting offvm = new OfflineSetting();
                    offvm.Deserialize(xele);
                    var v2 = new ResponseViewModel_Offline(sourceSetting, offvm);
                    this.Items.Add(v2);
                    break;
                case ResponseMode.SwitchRecipe:
                    SwitchRecipeSetting srsvm = new SwitchRecipeSetting();
                    srsvm.Deserialize(xele);
                    var v3 = new ResponseViewModel_SwitchRecipe(sourceSetting, srsvm);
                    this.Items.Add(v3);
                    break;
                // Any other ResponseMode is skipped, so no item is created for it.
                default:
                    break;
            }
        }

        public void DoSaveCloneSettings()
        {
            // The save happens only if both conditions hold: the service is Running and the
            // message box returns Yes. If the service is stopped, nothing is saved and no box is
            // shown.
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Running &&
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Info", "Response.PLC.SaveInfo",MessageBoxButtonEnum.OKCancel,true) == Core.Enums.MessageBoxResultExtend.Yes)
            {
                // Every item writes its copy back to its own source before the online status
                // signal is refreshed, so that signal sees the saved values.
                this.Items.Foreach(x => x.SaveCloneToSource());
                ServiceManager.Instance.GetService<IGlobalSignalService>().UpdateSignalOnLineStatus();
            }
        }
    }
}
