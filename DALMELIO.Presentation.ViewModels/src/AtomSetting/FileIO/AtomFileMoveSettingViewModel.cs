/*
 * Provides the rows shared by move steps, and the file-move step built on them.
 * AtomFileMoveViewModelBase creates the target folder, mode and overwrite rows bound to the step's
 * setting but adds none of them to Items. Each subclass therefore runs the base initialization
 * first and then adds these rows in its own order. The mode radio writes back through a
 * SelectItemChanged handler that OnClean detaches.
 */
using System;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;
using IAtom = DALMELIO.Models.Base.Specific.Procedure.IAtom;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.FileIO
{
    public class AtomFileMoveViewModelBase : AtomSettingViewModelBase
    {
        private AtomFileMoveSettingBase _setting;

        public RefItemControlViewModel TargetFolder { get; private set; }

        public EnumRadiosHeaderViewModel Mode { get; private set; }

        public CheckBoxHeaderViewModel IsOverWrite { get; private set; }

        public AtomFileMoveViewModelBase(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            // The base reads its setting from InputSetting. The subclasses keep their own typed
            // references taken from Atom.Setting.
            _setting = InputSetting as AtomFileMoveSettingBase;

            TargetFolder = new AtomRefItemControlViewModel(Atom, _setting, _setting.TargetFolder)
            {
                DirectoryMode = DirectoryMode.SelectFolder,
                Description = "Atom.FileMove.TargetFolder",
            };

            // The radio starts on the setting's current mode. Later changes reach the setting only
            // through Mode_SelectItemChanged.
            Mode = new EnumRadiosHeaderViewModel("FileMoveMode.Mode", typeof(FileMoveModeEnum), _setting.Mode);

            IsOverWrite = new CheckBoxHeaderViewModel("Atom.FileMove.IsOverWrite",
                x => _setting.IsOverWrite = x,
                () => _setting.IsOverWrite);

            Mode.SelectItemChanged += Mode_SelectItemChanged;
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            var isRuntime = IsRuntime;
            TargetFolder.IsEnabled = !isRuntime;
            Mode.IsEnabled = !isRuntime;
            IsOverWrite.IsEnabled = !isRuntime;
        }

        private void Mode_SelectItemChanged(object sender, EventArgs e)
        {
            // Casts the selected radio value back to FileMoveModeEnum and stores it in the
            // setting.
            _setting.Mode = (FileMoveModeEnum)Mode.SelectedItem.Value;
        }

        protected override void OnClean()
        {
            base.OnClean();
            Mode.SelectItemChanged -= Mode_SelectItemChanged;
        }
    }

    public class AtomFileMoveViewModel : AtomFileMoveViewModelBase
    {
        private AtomFileMoveSetting _setting;

        public RefItemControlViewModel FilePath { get; private set; }

        public AtomFileMoveViewModel(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            // Base initialization must run first so that TargetFolder, Mode and IsOverWrite exist
            // before they are added below.
            base.InitializeSettingItems();
            _setting = Atom.Setting as AtomFileMoveSetting;

            FilePath = new AtomRefItemControlViewModel(Atom, _setting, _setting.FilePath)
            {
                Description = "FilePath",
                DirectoryMode = DirectoryMode.OpenFile
            };

            // The rows appear as source file, target folder, mode and then overwrite. The file
            // path is picked with an open-file dialog.
            Items.Add(FilePath);
            Items.Add(TargetFolder);
            Items.Add(Mode);
            Items.Add(IsOverWrite);
        }
    }
}
