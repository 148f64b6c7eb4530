/*
 * Builds the setting rows for the first SybeLor protocol and links them to a SybeLor1Setting.
 * SybeLorSettingViewModel holds the owning card view model and the setting it edits.
 * SybeLor1SettingViewModel creates one row per property, and most rows write through setter
 * delegates. The module-index choice and the profile flag instead write through handlers that then
 * call Owner.UpdateControlState, so dependent rows refresh. ResetParams resyncs the module-index
 * choice after a reset, and OnClean detaches the choice's event handler.
 */
namespace DALMELIO.SybeLor.IOCard

{
    using System;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Infrastructure.Enums;
    using DALMELIO.Presentation.ViewModels;
    using DALMELIO.Presentation.ViewModels.Property;

    /// <summary>
    /// Abstract base that pairs a group of rows with its owner and its setting. ResetParams lets
    /// the owner resync the rows after the settings are reset.
    /// </summary>
    public abstract class SybeLorSettingViewModel : GroupHeaderControlViewModel
    {
        public SybeLorCardViewModel Owner
        {
            get;
        }

        public SybeLorSettingBase SybeLorSetting
        {
            get;
        }

        public SybeLorSettingViewModel(SybeLorCardViewModel owner, SybeLorSettingBase sybelorSetting, string description)
            : base(description)
        {
            Owner = owner;
            SybeLorSetting = sybelorSetting;
        }

        public abstract void ResetParams();
    }

    public class SybeLor1SettingViewModel : SybeLorSettingViewModel
    {
        /// <summary>
        /// Casts the shared SybeLorSetting; the cast holds because the constructor accepts only a
        /// SybeLor1Setting.
        /// </summary>
        public SybeLor1Setting SybeLor1Setting => (SybeLor1Setting)SybeLorSetting;

        public EnumChoiceHeaderViewModel ModuleIndex
        {
            get;
        }

        public StringTextBoxHeaderViewModel DeviceDescription
        {
            get;
        }

        public CheckBoxHeaderViewModel IsInputReverse
        {
            get;
        }

        public CheckBoxHeaderViewModel IsOutputReverse
        {
            get;
        }

        public CheckBoxHeaderViewModel IsUseProfile
        {
            get;
        }

        public ButtonTextBoxHeaderViewModel Profile
        {
            get;
        }

        public ButtonCommand OpenProfileCommand
        {
            get;
        }

        public SybeLor1SettingViewModel(SybeLorCardViewModel owner, SybeLor1Setting setting) : base(owner, setting, "SybeLorSetting")
        {
            // ModuleIndex gets the current value rather than getter and setter delegates. Changes
            // therefore reach the setting only through ModuleIndex_SelectItemChanged, and
            // ResetParams must reapply the value after a reset.
            ModuleIndex = new EnumChoiceHeaderViewModel("SybeLor.ModuleIndexEnum", typeof(ModuleIndexEnum), setting.ModuleIndex);
            DeviceDescription = new StringTextBoxHeaderViewModel("SybeLor.DeviceDescription", x => { setting.DeviceDescription = x; }, () => setting.DeviceDescription);
            OpenProfileCommand = new ButtonCommand("SybeLor.OpenProfile", OnOpenProfileExecuted) { Icon = IconEnum.Document };
            Profile = new ButtonTextBoxHeaderViewModel("SybeLor.Profile", OpenProfileCommand, x => { setting.Profile = x; }, () => setting.Profile);
            IsInputReverse = new CheckBoxHeaderViewModel("SybeLor.IsInputReverse", x => { setting.IsInputReverse = x; }, () => setting.IsInputReverse);
            IsOutputReverse = new CheckBoxHeaderViewModel("SybeLor.IsOutputReverse", x => { setting.IsOutputReverse = x; }, () => setting.IsOutputReverse);
            // IsUseProfile writes through SetIsUseProfile, so the owner can then enable or disable
            // the Profile row.
            IsUseProfile = new CheckBoxHeaderViewModel("SybeLor.IsUseProfile", SetIsUseProfile, () => setting.IsUseProfile);
            // Only these three rows are added to Items, which is the list the owner displays and
            // toggles.
            Items.Add(DeviceDescription);
            Items.Add(IsInputReverse);
            Items.Add(IsOutputReverse);
            ModuleIndex.SelectItemChanged += ModuleIndex_SelectItemChanged;
        }

        private void SetIsUseProfile(bool value)
        {
            SybeLor1Setting.IsUseProfile = value;
            Owner.UpdateControlState();
        }

        private void OnOpenProfileExecuted(object obj)
        {
            string filter = ".xml";
            var defaultPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The filter becomes "SybeLor Profile(*.xml)|*.xml", and the dialog opens on the
            // desktop. A cancelled dialog leaves Profile unchanged.
            if (DialogUtilities.OpenFile($"SybeLor Profile(*{filter})|*{filter}", defaultPath, out var value))
            {
                // The chosen path is assigned to the row's Value rather than directly to the
                // setting.
                Profile.Value = (value);
            }
        }

        private void ModuleIndex_SelectItemChanged(object sender, EventArgs e)
        {
            // The selected item's Value must be a ModuleIndexEnum. The owner update that follows
            // shows or hides DeviceDescription depending on whether the index is Asterisk.
            SybeLor1Setting.ModuleIndex = (ModuleIndexEnum)ModuleIndex.SelectedItem.Value;
            Owner.UpdateControlState();
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Detaching the handler stops the choice row from calling into this view model after
            // cleanup.
            ModuleIndex.SelectItemChanged -= ModuleIndex_SelectItemChanged;
        }

        public override void ResetParams()
        {
            // Reapplies the setting's ModuleIndex to the choice row, which keeps its own copy of
            // the selection.
            ModuleIndex.SetSelectedItem(SybeLor1Setting.ModuleIndex);
        }
    }
}
