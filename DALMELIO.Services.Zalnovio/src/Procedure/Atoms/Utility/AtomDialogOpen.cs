/*
 * Lets a procedure ask the user for a file or folder and stores the chosen path in the
 * SelectedPath output. DoRun reads the mode from AtomSettingDialogOpen and, on the main
 * dispatcher, calls OpenFile or SelectFolder. Both build a request for the file-support service
 * and pass back the chosen path. Errors are recorded under an error code and the atom returns
 * FAIL.
 */
using System.IO;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.IO;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomDialogOpen : AtomBase
    {
        public const string OutputName_SelectedPath = "SelectedPath";
        public override IAtom Clone()
        {
            var setting = new AtomDialogOpen();
            this.DoClone(setting);
            return setting;
        }

        protected override void CreateSetting()
        {
            var settting = new AtomSettingDialogOpen();
            Setting = settting;
            AddOutputItem(OutputName_SelectedPath, true, typeof(string));
        }

        protected override AtomStatus DoRun()
        {
            var setting = Setting as AtomSettingDialogOpen;
            try
            {
                if (setting.SelectMode == AtomDiglogOpenMode.File)
                {
                    ServiceManager.MainDispatcher.Invoke(new System.Action(() =>
                    {
                        // The last space-separated token of the selected filter becomes the dialog
                        // filter; e.g. "JPEG (*.jpg)|*.jpg" yields "(*.jpg)|*.jpg". If the user
                        // cancels, the output becomes an empty string.
                        OpenFile(setting.FilterSelected.Split(' ').Last(), setting.GetReferencedData(setting.StartPath), out string fileName);
                        OutputItems.SetValueByName(OutputName_SelectedPath, fileName);
                    }));
                }
                else if (setting.SelectMode == AtomDiglogOpenMode.Directory)
                {
                    ServiceManager.MainDispatcher.Invoke(new System.Action(() =>
                    {
                        SelectFolder(setting.GetReferencedData(setting.StartPath), out string folder);
                        OutputItems.SetValueByName(OutputName_SelectedPath, folder);
                    }));
                }
                // A mode other than File or Directory leaves SelectedPath unchanged and still
                // reports SUCCESS.
                return AtomStatus.SUCCESS;
            }
            catch (System.Exception e)
            {
                SetErrorInfo("0x00430171", e.ToString());
                return AtomStatus.FAIL;
            }
        }

        /// <summary>
        /// Returns whether the user confirmed, and fileName is empty when not. It allows a single
        /// selection only, requires the file to exist and opens in initFolder.
        /// </summary>
        public bool OpenFile(string filter, string initFolder, out string fileName)
        {
            IFileSupportService dialogSvr = ServiceManager.Instance.GetService<IFileSupportService>();
            DetermineOpenFileContext context = new DetermineOpenFileContext();
            context.Filter = filter;
            context.IsMultiSelect = false;
            context.CheckFileExists = true;
            context.Title = TranslateHelper.Translate("OpenFile");
            context.InitialDirectory = initFolder;
            context.RestoreDirectory = false;
            DetermineOpenFileResult result = dialogSvr.DetermineOpenFile(context);
            fileName = result.Result ? result.FileName : string.Empty;
            return result.Result;
        }
        public bool SelectFolder(string initFolder, out string folder)
        {
            IFileSupportService dialogSvr = ServiceManager.Instance.GetService<IFileSupportService>();
            DetermineSelectFolderResult result = dialogSvr.DetermineSelectFolder(new DetermineFolderContext() { InitialDirectory = initFolder, RestoreDirectory = false });
            // FolderName is passed back whatever Result says, unlike OpenFile, which blanks the
            // name on cancel.
            folder = result.FolderName;
            return result.Result;
        }
    }
}
