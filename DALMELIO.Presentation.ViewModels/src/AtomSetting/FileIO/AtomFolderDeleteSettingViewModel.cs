/*
 * Builds the settings panel for a folder delete step, with a folder picker and an ignore-error
 * checkbox bound to the atom's folder delete setting. InitializeSettingItems creates the two rows
 * and adds them in fixed order. UpdateControlStatus disables both rows while IsRuntime is true.
 */
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;
using IAtom = DALMELIO.Models.Base.Specific.Procedure.IAtom;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.FileIO
{
    public class AtomFolderDeleteSettingViewModel : AtomSettingViewModelBase
    {
        private AtomFolderDeleteSetting _setting;

        public RefItemControlViewModel Folder { get; private set; }

        public CheckBoxHeaderViewModel IsIgnoreError { get; private set; }

        public AtomFolderDeleteSettingViewModel(IAtom atom) : base(atom)
        {
            // Also assigned again in InitializeSettingItems, which reads Atom.Setting when
            // building rows.
            _setting = atom.Setting as AtomFolderDeleteSetting;
        }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            // The checkbox getter and setter read this field when they run, not when they are
            // created, so they act on whichever setting it holds at that moment.
            _setting = Atom.Setting as AtomFolderDeleteSetting;

            Folder = new AtomRefItemControlViewModel(Atom, _setting, _setting.Folder)
            {
                DirectoryMode = DirectoryMode.SelectFolder,
                Description = "Folder",
            };

            IsIgnoreError = new CheckBoxHeaderViewModel("Atom.FileDelete.IgnoreError",
                x =>
                {
                    _setting.IsIgnoreError = x;
                },
                () => _setting.IsIgnoreError);

            Items.Add(Folder);
            Items.Add(IsIgnoreError);
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            var isRuntime = IsRuntime;
            // Both rows can be edited only outside runtime, and the base status update runs first.
            Folder.IsEnabled = !isRuntime;
            IsIgnoreError.IsEnabled = !isRuntime;
        }
    }
}
