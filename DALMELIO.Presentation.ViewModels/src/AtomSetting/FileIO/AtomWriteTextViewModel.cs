/*
 * Settings page for an atom that writes text to a file. InitializeSettingItems reads
 * AtomWriteTextSetting and builds four editors, which it adds to Items in this order: folder, file
 * name, content and write mode. The first three are reference-item editors bound to the setting's
 * own items. The mode is a radio group whose selection is copied back to the setting through
 * SelectItemChanged. UpdateControlStatus disables all four while the atom is running, and OnClean
 * detaches the mode handler.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.FileIO
{
    using System;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Presentation.ViewModels.Common.Reference;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;
    using DALMELIO.Presentation.ViewModels.Property;

    public class AtomWriteTextViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Cast from InputSetting with as; stays null until InitializeSettingItems has run.
        /// </summary>
        private AtomWriteTextSetting _setting;

        public RefItemControlViewModel Content { get; private set; }

        public RefItemControlViewModel FileName { get; private set; }

        public RefItemControlViewModel Folder { get; private set; }


        public EnumRadiosHeaderViewModel Mode { get; private set; }

        /// <summary>
        /// Builds no editors itself; they are created in the InitializeSettingItems override.
        /// </summary>
        public AtomWriteTextViewModel(IAtom atom) : base(atom)
        {

        }


        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            _setting = this.InputSetting as AtomWriteTextSetting;

            // SelectFolder mode makes the browse action pick a directory rather than a file.
            Folder = new AtomRefItemControlViewModel(Atom, _setting, _setting.Folder)
            {
                DirectoryMode = DirectoryMode.SelectFolder,
            };
            Folder.Description = "Atom.WriteText.Folder";

            FileName = new AtomRefItemControlViewModel(Atom, _setting, _setting.FileName);
            FileName.Description = "Atom.WriteText.FileName";

            Content = new AtomRefItemControlViewModel(Atom, _setting, _setting.Content);
            Content.Description = "Atom.WriteText.Content";

            // Starts on the setting's current mode; later choices are written back by
            // Mode_SelectItemChanged.
            Mode = new EnumRadiosHeaderViewModel("FileWriteMode.Mode", typeof(FileWriteModeEnum), _setting.Mode);
            Mode.SelectItemChanged += Mode_SelectItemChanged;

            Items.Add(Folder);
            Items.Add(FileName);
            Items.Add(Content);
            Items.Add(Mode);
         
        }

        /// <summary>
        /// All four editors are locked while IsRuntime is true and unlocked otherwise.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();

            bool isRun = IsRuntime;

            Folder.IsEnabled = !isRun;
            FileName.IsEnabled = !isRun;
            Content.IsEnabled = !isRun;
            Mode.IsEnabled = !isRun;
        }

        private void Mode_SelectItemChanged(object sender, EventArgs e)
        {
            // The selected radio item's Value is cast straight back to FileWriteModeEnum.
            _setting.Mode = (FileWriteModeEnum)Mode.SelectedItem.Value;
        }



        protected override void OnClean()
        {
            base.OnClean();
            // Relies on Mode having been created in InitializeSettingItems.
            Mode.SelectItemChanged -= Mode_SelectItemChanged;
        }
    }
}
