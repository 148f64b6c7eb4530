/*
 * Builds the settings panel for the first Advantech connection mode. Each control is given a
 * getter and setter over the shared Advantech1Setting, so edits are written straight into that
 * setting object. The constructor creates the controls, adds them to Items in display order, and
 * subscribes to the module-index choice. A change to the module index or to the use-profile flag
 * is written to the setting first, and then the owner's UpdateControlState runs. That call shows
 * or hides the description field and enables or disables the profile path. OnClean removes the
 * subscription, and ResetParams pushes the stored module index back into the choice control.
 */
using System;

using Microsoft.Win32;

using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Device.IOCard;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Advantech.IOCard
{
    /// <summary>
    /// Advantech第一种连接方式的配置界面
    /// </summary>
    public class Advantech1SettingViewModel : AdvantechSettingViewModel
    {
        /// <summary>
        /// 获取Advantech第一种连接方式的配置对象
        /// </summary>
        public Advantech1Setting Advantech1Setting => (Advantech1Setting)AdvantechSetting;

        /// <summary>
        /// 获取模块索引控件
        /// </summary>
        public EnumChoiceHeaderViewModel ModuleIndex
        {
            get;
        }

        /// <summary>
        /// 获取设备描述控件
        /// </summary>
        public StringTextBoxHeaderViewModel DeviceDescription
        {
            get;
        }

        /// <summary>
        /// 获取输入是否反转
        /// </summary>
        public CheckBoxHeaderViewModel IsInputReverse
        {
            get;
        }

        /// <summary>
        /// 获取输出是否反转
        /// </summary>
        public CheckBoxHeaderViewModel IsOutputReverse
        {
            get;
        }

        /// <summary>
        /// 是否使用Profile
        /// </summary>
        public CheckBoxHeaderViewModel IsUseProfile
        {
            get;
        }

        /// <summary>
        /// 获取Advantech的Profile文件路径
        /// </summary>
        public ButtonTextBoxHeaderViewModel Profile
        {
            get;
        }

        /// <summary>
        /// 打开Profile文件命令
        /// </summary>
        public ButtonCommand OpenProfileCommand
        {
            get;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="owner">视图模型的宿主</param>
        /// <param name="setting">连接配置</param>
        public Advantech1SettingViewModel(AdvantechIOCardViewModel owner, Advantech1Setting setting)
                                        : base(owner, setting, nameof(Advantech1Setting))
        {
            // Unlike the other controls, the module index gets no setter delegate. Its initial
            // selection is setting.ModuleIndex, and later changes reach the setting only through
            // ModuleIndex_SelectItemChanged.
            ModuleIndex = new EnumChoiceHeaderViewModel(
                "Advantech.ModuleIndexEnum", typeof(ModuleIndexEnum), setting.ModuleIndex);
            DeviceDescription = new StringTextBoxHeaderViewModel(
                "Advantech.DeviceDescription",
                (x) => setting.DeviceDescription = x,
                () => setting.DeviceDescription);

            // The command must exist before Profile is built, because the Profile control takes it
            // as its button action.
            OpenProfileCommand = new ButtonCommand("Advantech.OpenProfile", OnOpenProfileExecuted)
            {
                Icon = IconEnum.Open
            };

            Profile = new ButtonTextBoxHeaderViewModel(
                "Advantech.Profile",
                OpenProfileCommand,
                (x) => setting.Profile = x,
                () => setting.Profile);

            IsInputReverse  = new CheckBoxHeaderViewModel(
                "Advantech.IsInputReverse",
                (x) => setting.IsInputReverse = x,
                () => setting.IsInputReverse);

            IsOutputReverse = new CheckBoxHeaderViewModel(
                "Advantech.IsOutputReverse",
                (x) => setting.IsOutputReverse = x,
                () => setting.IsOutputReverse);

            // SetIsUseProfile is used instead of a plain lambda, so ticking the box also refreshes
            // whether the Profile path is enabled.
            IsUseProfile = new CheckBoxHeaderViewModel(
                "Advantech.IsUseProfile",
                SetIsUseProfile,
                () => setting.IsUseProfile);

            // The order of these Add calls is the display order. The owner copies this list into
            // its own Items right after it constructs this panel, so controls must be added here
            // in the constructor to appear at all.
            Items.Add(ModuleIndex);
            Items.Add(DeviceDescription);
            Items.Add(IsInputReverse);
            Items.Add(IsOutputReverse);
            Items.Add(IsUseProfile);
            Items.Add(Profile);

            // This subscription is removed again in OnClean.
            ModuleIndex.SelectItemChanged += ModuleIndex_SelectItemChanged;
        }

        /// <summary>
        /// 设置是否使用Profile
        /// </summary>
        /// <param name="value">是否使用Profile</param>
        private void SetIsUseProfile(bool value)
        {
            // The setting is written before the refresh, because UpdateControlState reads
            // IsUseProfile from the setting to decide whether Profile is enabled.
            Advantech1Setting.IsUseProfile = value;
            Owner.UpdateControlState();
        }

        /// <summary>
        /// 打开Profile
        /// </summary>
        /// <param name="obj"></param>
        private void OnOpenProfileExecuted(object obj)
        {
            string extension = ".xml";

            string startUpPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The filter is built as "Advantech Profile(*.xml)|*.xml" and the dialog starts in the
            // user's desktop folder. The path is replaced only when OpenFile reports that a file
            // was chosen; a cancelled dialog leaves it as it was.
            if(DialogUtilities.OpenFile("Advantech Profile" + $"(*{extension})|*{extension}",
                                         startUpPath,
                                         out string fileName))
            {
                Profile.Value = fileName;
            }
        }

        /// <summary>
        /// 模块索引项改变通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModuleIndex_SelectItemChanged(object sender, EventArgs e)
        {
            // The selected item's Value is cast back to ModuleIndexEnum. For example, choosing
            // Asterisk makes the following refresh show DeviceDescription, and any other index
            // hides it.
            Advantech1Setting.ModuleIndex = (ModuleIndexEnum)(ModuleIndex.SelectedItem).Value;
            Owner.UpdateControlState();
        }

        /// <summary>
        /// 清理资源
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            // Unsubscribing here stops the choice control from keeping this panel alive and from
            // calling into a cleaned-up owner.
            ModuleIndex.SelectItemChanged -= ModuleIndex_SelectItemChanged;
        }

        /// <summary>
        /// 重置参数
        /// </summary>
        public override void ResetParams()
        {
            // Only the module-index choice is pushed back from the setting. The other controls
            // were given getters over the setting rather than copied values.
            ModuleIndex.SetSelectedItem(Advantech1Setting.ModuleIndex);
        }
    }
}
