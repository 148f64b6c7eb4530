/*
 * Edits a folder-move step. It reuses the target folder, mode and overwrite rows from
 * AtomFileMoveViewModelBase and puts a source folder row, picked with a folder dialog, in front of
 * them.
 */
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;
using IAtom = DALMELIO.Models.Base.Specific.Procedure.IAtom;
namespace DALMELIO.Presentation.ViewModels.AtomSetting.FileIO
{
    public class AtomFolderMoveViewModel : AtomFileMoveViewModelBase
    {
        private AtomFolderMoveSetting _setting;
        public RefItemControlViewModel Folder { get; private set; }

        public AtomFolderMoveViewModel(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            // Runs first so that the shared rows exist before they are added after Folder.
            base.InitializeSettingItems();
            _setting = Atom.Setting as AtomFolderMoveSetting;

            Folder = new AtomRefItemControlViewModel(Atom, _setting, _setting.Folder)
            {
                Description = "Folder",
                DirectoryMode = DirectoryMode.SelectFolder
            };

            Items.Add(Folder);
            Items.Add(TargetFolder);
            Items.Add(Mode);
            Items.Add(IsOverWrite);
        }

        /// <summary>
        /// Disables the source folder row and each shared row while the step is running, and
        /// enables them again when it is not.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            var isRuntime = IsRuntime;
            Folder.IsEnabled = !isRuntime;
            TargetFolder.IsEnabled = !isRuntime;
            Mode.IsEnabled = !isRuntime;
            IsOverWrite.IsEnabled = !isRuntime;
        }
    }
}
