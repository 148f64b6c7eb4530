/*
 * Builds the property items for a dialog-open HMI tool and, when its command runs, shows a file or
 * folder picker and stores the chosen path in a variable. InitializeSettingItems creates the
 * title, path-variable and dialog-type items from the HMIDialogOpenInputSetting and hooks their
 * change events. The radio choice writes "File" or "Folder" back into the setting, and path
 * reference changes update _selectedVariable. OnOpenCommand branches on DialogType; each branch
 * picks a starting directory from the stored path, then passes the picked path through
 * GetRelativeOrAbsolutePath to SetVariable. The command reads _setting, so InitializeSettingItems
 * must have run with a matching setting first.
 */
using DALMELIO.Infrastructure.ViewModels;

using System;
using System.Windows.Input;
using DALMELIO.Services.Zalnovio.HMI.Tools;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO;
using System.IO;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;


namespace DALMELIO.Presentation.ViewModels.HMI.Tools
{
    /// <summary>
    /// Tool that opens a file or folder picker and writes the chosen path into the variable
    /// referenced by PathVariable, relative to the ZalnovioFolder when it lies inside it.
    /// </summary>
    public class HMIDialogOpenViewModel : HMIToolThumbnailViewModel
    {
        /// <summary>
        /// SegFolder and SegFile are both the values stored in the setting's DialogType and the
        /// values carried by the two radio items.
        /// </summary>
        private const string SegFolder = "Folder";
        private const string SegFile = "File";
        /// <summary>
        /// Standard file-dialog filter syntax: a display text and a pattern separated by '|', here
        /// matching every file.
        /// </summary>
        private const string FileFilter = "All files(*.*)|*.*";
        private HMIDialogOpenInputSetting _setting;
        private IVariableService _variableService;
        private IZalnovioService _vspService;
        /// <summary>
        /// Id of the variable that receives the picked path. It is seeded from PathVM.SourceId and
        /// replaced on reference changes. While it is null or empty, SetVariable writes nothing.
        /// </summary>
        private string _selectedVariable;
        public RefItemControlViewModel TitleVM { get; set; }
        public RefItemControlViewModel PathVM { get; set; }
        public ElementRadiosChoiceHeaderViewModel DialogTypeVM { get; set; }
        public ICommand OpenCommand { get; set; }
        public HMIDialogOpenViewModel(IHMITool tool) : base(tool)
        {
            // The services are resolved once here and reused by both picker branches.
            this.OpenCommand = new Command("OpenCommand", OnOpenCommand);
            this._variableService = ServiceManager.Instance.GetService<IVariableService>();
            this._vspService = ServiceManager.Instance.GetService<IZalnovioService>();
        }
        protected override void InitializeSettingItems()
        {
            // If the tool's setting is not a HMIDialogOpenInputSetting, no items are built and the
            // VM properties stay null.
            this._setting = this.HMITool.InputSetting as HMIDialogOpenInputSetting;
            if (this._setting != null)
            {
                // The order matters: index 0 is File and index 1 is Folder, matching the index
                // computed for DialogTypeVM below.
                var list = new System.Collections.Generic.List<ElementStringVM>()
                {
                    new ElementStringVM(){Description =  "HMI.DialogOpen.Setting.File", Value = SegFile},
                    new ElementStringVM(){Description =  "HMI.DialogOpen.Setting.Folder", Value = SegFolder}
                };
                TitleVM = new HMIRefItemControlViewModel(this._setting, this._setting.Title) { Description = "HMI.DialogOpen.Setting.Title" };
                PathVM = new HMIRefItemControlViewModel(this._setting, this._setting.PathVariable) { DataSourceFilter = DataSource.Variable, Description = "HMI.DialogOpen.Setting.PathVariable" }; this._selectedVariable = this.PathVM.SourceId;
                // Any DialogType other than exactly "File", including null, preselects the Folder
                // radio (index 1).
                DialogTypeVM = new ElementRadiosChoiceHeaderViewModel("HMI.DialogOpen.Setting.DialogType", this._setting.DialogType == SegFile ? 0 : 1, list);
                this.Items.Add(this.TitleVM);
                this.Items.Add(this.PathVM);
                this.Items.Add(this.DialogTypeVM);
                this.PathVM.RefItemChanged += PathVM_RefItemChanged;
                this.DialogTypeVM.SelectItemChanged += OnDialogTypeChanged;
            }
        }

        private void PathVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Only reference changes (SourceId) carry a new variable id; value changes must not
            // overwrite it.
            if (mode == RefChangeMode.SourceId)
            {
                this._selectedVariable = e.NewValue as string;
            }
        }

        private void OnDialogTypeChanged(object sender, EventArgs e)
        {
            // With no selected item, DialogType becomes null, which OnOpenCommand then handles as
            // folder mode.
            this._setting.DialogType = this.DialogTypeVM.SelectedItem?.GetValue() as string;
        }
        private void OnOpenCommand(object obj)
        {
            // Only the exact string "File" opens the file picker; every other value, null
            // included, goes to the folder picker.
            if (this._setting.DialogType == SegFile)
            {
                this.OnOpenFileCommandExecuted(obj);
            }
            else
            {
                this.OnOpenFolderCommandExecuted(obj);
            }
        }
        public void OnOpenFolderCommandExecuted(object obj)
        {
            // The desktop is the start location whenever no usable path is stored.
            string initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string pathId = this._setting.GetReference(this._setting.PathVariable);
            // Folder mode returns without showing any picker when the path reference is unset or
            // the variable service does not hold that id.
            if (pathId == null || !this._variableService.Contains(pathId))
            {
                return;
            }
            // The current path is read through the variable service here, while file mode reads it
            // from PathVM.Value.
            string path = this._variableService.GetValue(this._setting.GetReference(this._setting.PathVariable)) as string;
            if (!string.IsNullOrWhiteSpace(path))
            {
                // A relative stored path is resolved against the ZalnovioFolder so the picker opens
                // where the path points.
                if (!this.IsAbsolutePath(path))
                {
                    initialDirectory = System.IO.Path.Combine(this._vspService.ZalnovioFolder, path);
                }
                else
                {
                    // An absolute stored path opens the picker at its parent, e.g. C:\Data\Images
                    // gives C:\Data.
                    initialDirectory = System.IO.Path.GetDirectoryName(path);
                }
            }
            // Only a confirmed selection is written back; cancelling leaves the variable
            // unchanged.
            if (DialogUtilities.SelectFolder(initialDirectory, out string selectedfolder))
            {
                this.SetVariable(this.GetRelativeOrAbsolutePath(this._vspService.ZalnovioFolder, selectedfolder));
            }
        }
        public void OnOpenFileCommandExecuted(object obj)
        {
            string initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // File mode shows the picker even when no path variable is referenced; SetVariable
            // then skips the write if no variable id is set.
            string path = this.PathVM.Value as string;
            if (!string.IsNullOrWhiteSpace(path))
            {
                if (!this.IsAbsolutePath(path))
                {
                    // A relative value such as "img\a.png" with ZalnovioFolder D:\Proj yields
                    // D:\Proj\img\a.png as the initial directory.
                    initialDirectory = System.IO.Path.Combine(this._vspService.ZalnovioFolder, path);
                }
                else
                {
                    initialDirectory = System.IO.Path.GetDirectoryName(path);
                }
            }
            if (DialogUtilities.OpenFile(FileFilter, initialDirectory, out string selectedfolder))
            {
                this.SetVariable(this.GetRelativeOrAbsolutePath(this._vspService.ZalnovioFolder, selectedfolder));
            }
        }
        /// <summary>
        /// Returns fullPath relative to root when it lies inside root, otherwise its absolute form.
        /// Both inputs go through GetFullPath first, so relative inputs resolve against the
        /// process's current directory.
        /// </summary>
        private string GetRelativeOrAbsolutePath(string root, string fullPath)
        {
            string rootPath = System.IO.Path.GetFullPath(root);
            string absolutePath = System.IO.Path.GetFullPath(fullPath);

            // The boundary test keeps a sibling such as C:\ProjX from matching root C:\Proj. The
            // match must reach the end of the path, or root must end with a separator, or the next
            // character must be a separator. Example: C:\Proj\img\a.png gives "img\a.png";
            // C:\ProjX\a.png stays absolute; C:\Proj itself gives an empty string. Case is
            // ignored.
            if (absolutePath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase)
                && (absolutePath.Length == rootPath.Length
                    || rootPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())
                    || absolutePath[rootPath.Length] == System.IO.Path.DirectorySeparatorChar))
            {
                // Cuts off the root and any leading separators left behind, giving e.g.
                // "img\a.png".
                return absolutePath.Substring(rootPath.Length).TrimStart(System.IO.Path.DirectorySeparatorChar);
            }
            return absolutePath;
        }
        private void SetVariable(string value)
        {
            if (!string.IsNullOrEmpty(this._selectedVariable))
            {
                // Writes the picked path to the variable chosen as PathVariable, not to the one
                // named in the setting at open time.
                this._variableService.SetValue(this._selectedVariable, value, true);
            }
        }
        /// <summary>
        /// Any path holding a colon, such as a drive letter, counts as absolute; everything else is
        /// joined to the ZalnovioFolder.
        /// </summary>
        private bool IsAbsolutePath(string path)
        {
            return path.Contains(":");
        }
        protected override void OnClean()
        {
            this.DialogTypeVM.SelectItemChanged -= OnDialogTypeChanged;
            base.OnClean();
        }
    }

}
