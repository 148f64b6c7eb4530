/*
 * Holds the state shared by every response editor: a source setting, a working copy that all bound
 * properties read and write, a radio selector for the response type, and a command that opens a
 * profile document. The source is changed only through SaveCloneToSource, which hands the copy to
 * the source's Save. The document that opens depends on the selected response type.
 */
using System;
using System.Diagnostics;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.Response
{
    public class ResponseViewModel_Base : ViewModel
    {
        protected IDeviceService _deviceService;
        /// <summary>
        /// The working copy that is edited. Subclasses cast it to their concrete setting type, so
        /// the object passed in must be of that type.
        /// </summary>
        public IResponseSetting CloneSetting;
        /// <summary>
        /// The setting that SaveCloneToSource writes into; no member of this class changes it in
        /// any other way.
        /// </summary>
        private IResponseSetting _sourceSetting;
        public string Name { get; set; }
        public EnumSettableRadiosHeaderViewModel ResponseTypeSelectorViewModel { get; set; }

        /// <summary>
        /// Reads and writes IsOpened on the copy only; the source keeps its value until a save.
        /// </summary>
        public bool ResponseEventEnabled
        {
            get
            {
                return this.CloneSetting.IsOpened;
            }
            set
            {
                this.CloneSetting.IsOpened = value;
                RaisePropertyChanged("ResponseEventEnabled");
            }
        }

        /// <summary>
        /// Backs ResponseTypeSelectorViewModel through the two lambdas below, so a radio choice
        /// writes straight into the copy's ResponseType.
        /// </summary>
        public ResponseType SelectedResponseType
        {
            get
            {
                return CloneSetting.ResponseType;
            }
            set
            {
                CloneSetting.ResponseType = value;
                RaisePropertyChanged("SelectedResponseType");
            }
        }

        public ButtonCommand ExportPorfileCommand { get; set; }

        public ResponseViewModel_Base(string name,
            IResponseSetting sourceSetting, IResponseSetting cloneSetting)
        {
            this._sourceSetting = sourceSetting;
            this.CloneSetting = cloneSetting;
            this._deviceService = ServiceManager.Instance.GetService<IDeviceService>();

            // The name key passed in by a subclass, such as "Response.Heartbeat", is turned into
            // display text here.
            Name = name.Translate(true);

            // The first lambda is the setter that the radios call with the chosen enum value; the
            // second is the getter they use to show the current value.
            ResponseTypeSelectorViewModel = new
                EnumSettableRadiosHeaderViewModel
                ("Response.ResponseType", typeof(ResponseType),
                  (x) =>
                  {
                      SelectedResponseType = (ResponseType)x;
                  },
                  () =>
                  {
                      return SelectedResponseType;
                  });
            // The command calls ExportPorfile, which passes straight through to DoExportPorfile.
            ExportPorfileCommand = new ButtonCommand("ExportPorfileCommand", ExportPorfile, null, null);
        }

        protected override void OnClean()
        {
            base.OnClean();

            ResponseTypeSelectorViewModel?.Clean();
        }

        private void ExportPorfile(object obj)
        {
            DoExportPorfile();
        }

        protected void DoExportPorfile()
        {
            try
            {
                // Both settings come from the "Documents" section and fall back to an empty
                // string.
                var documentsDir = DALMELIO.Core.ResourceManager.AppSettings("Documents", "DocumentsDir", "");
                string docname = DALMELIO.Core.ResourceManager.AppSettings("Documents", "ResponseProfileDoc_TCP", "");
                // The TCP profile name is the default; only ResponseType.PLC replaces it with the
                // PLC profile name.
                if (SelectedResponseType == ResponseType.PLC)
                {
                    docname = DALMELIO.Core.ResourceManager.AppSettings("Documents", "ResponseProfileDoc_PLC", "");
                }
                // A null name leads to the same "file missing" message as a path that does not
                // exist.
                if (docname != null)
                {
                    var file = Path.Combine(documentsDir, docname);
                    // The file opens only if it exists; Process.Start hands it to whatever program
                    // the system associates with it.
                    if (File.Exists(file))
                        Process.Start(file);
                    else
                    {
                        ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Info", "Response.ExportProfile.FileLosed");
                    }
                }
                else
                {
                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Info", "Response.ExportProfile.FileLosed");
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading settings or starting the process is shown to the
                // user in full text instead of being passed on.
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Info", ex.ToString());
            }
           
        }

        /// <summary>
        /// Passes the whole copy to the source's Save; this is the only route by which edits reach
        /// the source.
        /// </summary>
        public void SaveCloneToSource()
        {
            _sourceSetting.Save(this.CloneSetting);
        }
    }
}
