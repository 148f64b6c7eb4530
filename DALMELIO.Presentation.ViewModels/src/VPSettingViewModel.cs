/*
 * Builds the settings page when constructed, and saves all edits on command. Each system parameter
 * becomes an item in a section keyed by its DefaultValueSections; two path parameters get a
 * folder-picker item. A fixed section with two Zalnovio boolean options is added after that, and
 * the first section is selected. Saving first checks whether any item is marked Changed and asks
 * for confirmation. After Ok, every item is asked to save into the system setting manager, and the
 * manager then persists the modified parameters. Cancel or no changes leaves everything as it is.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Parameters;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.SystemServices;

namespace DALMELIO.Presentation.ViewModels
{
    /// <summary>
    /// VP系统中具体配置ViewModel管理
    /// </summary>
    public class VPSettingViewModel : ViewModel
    {

        private ISystemSettingManager _systemSettingManager { get; set; }

        private VPSettingSectionViewModel selectedSection;

        public VPSettingSectionViewModel SelectedSection
        {
            get => selectedSection;
            set
            {
                selectedSection = value;
                RaisePropertyChanged(nameof(SelectedSection));
            }
        }

        /// <summary>
        /// 具体的系统配置分类
        /// </summary>
        public ObservableCollection<VPSettingSectionViewModel> Sections { get; set; } = new ObservableCollection<VPSettingSectionViewModel>();

        /// <summary>
        /// 保存所有配置值
        /// </summary>
        public ButtonCommand SaveSettingsCommand { get; set; }

        protected override void OnClean()
        {
            Sections.Foreach(x => x.Clean());
            Sections.Clear();
        }

        public VPSettingViewModel()
        {
            SaveSettingsCommand = new ButtonCommand("AppSettingViewModel.SaveSettings", SaveSettings);
            InitAppSetting();
        }

        private void SaveSettings(object obj)
        {
            // Stops at the first changed item in any section.
            var changed = false;
            foreach (var item in Sections)
            {
                if (item.SettingItems.FirstOrDefault(x => x.Changed)!=null)
                {
                    changed = true;
                    break;
                }
            }
                
            // Short-circuit evaluation means the confirmation box is shown only when something
            // changed; only Ok leads to saving.
            if ((changed==true)&&ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("AppSettingViewModel.Title"), TranslateHelper.Translate("AppSettingViewModel.Content"), MessageBoxButtonEnum.OkCancel) == MessageBoxResultExtend.Ok)
            {
                foreach (var item in Sections)
                {
                    // Every item is called, but a SystemSettingItemViewModel skips itself unless
                    // Changed. A Zalnovio item runs its save action whenever one is set.
                    item.SettingItems.Foreach(x => x.SaveSettingValue(_systemSettingManager));
                }
                // Runs after all items have written their values into the manager's parameters.
                _systemSettingManager.SaveModifiedParameters();
            }
        }

        /// <summary>
        /// 系统参数初始化
        /// </summary>
        private void InitAppSetting()
        {
            _systemSettingManager = ServiceManager.Instance.GetService<ISystemSettingManager>();
            // Sections are keyed by the untranslated section key, while each section's displayed
            // name is translated.
            Dictionary<string, VPSettingSectionViewModel> sectionViewModels = new Dictionary<string, VPSettingSectionViewModel>();

            #region 初始化Section 和 ViewModel
            foreach (ParameterBase item in _systemSettingManager.Parameters)
            {
                VPSettingSectionViewModel sectionViewModel = null;
                if (sectionViewModels.ContainsKey(item.DefaultValueSections))
                {
                    sectionViewModel = sectionViewModels[item.DefaultValueSections];
                }
                else
                {
                    sectionViewModel = new VPSettingSectionViewModel(TranslateHelper.Translate(item.DefaultValueSections));
                    sectionViewModels.Add(item.DefaultValueSections, sectionViewModel);
                }

                SystemSettingItemViewModel systemSettingItemViewModel = new SystemSettingItemViewModel();
                // The choice compares the parameter's ToString(), not its Name, against the two
                // path settings.
                if (item.ToString() == "VideoSavePath"||item.ToString()== "BackUpSavePath")
                {
                    // The plain item created just above is replaced, so the folder-picker type
                    // gets initialised.
                    systemSettingItemViewModel=new SelectFolderSettingItemViewModel();
                }
                // Called after the item type is settled, so the subclass that is actually used
                // loads the value.
                systemSettingItemViewModel.InitSettingValue(item);
                sectionViewModel.SettingItems.Add(systemSettingItemViewModel);
            }

            // 如需增加，在这里增加一个分配
            var zalnovioSettingSectionViewModel = new VPSettingSectionViewModel(TranslateHelper.Translate("ZALNOVIOSetting.VPSettingSectionName"));
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            ZalnovioSettingItemViewModel vpssettingItem_EnterRuntimeDirectly = new ZalnovioSettingItemViewModel();
            // The name is set before InitSettingValue, because the name setter marks the item
            // changed and InitSettingValue resets that.
            vpssettingItem_EnterRuntimeDirectly.SettingItemName = TranslateHelper.Translate("ZALNOVIOSetting.ZalnovioSetting.EnterRuntimeDirectly");
            vpssettingItem_EnterRuntimeDirectly.InitSettingValue(zalnovioService.ExternConfig.EnterRuntimeDirectly);
            ZalnovioSettingItemViewModel autoRunInRuntime = new ZalnovioSettingItemViewModel();
            autoRunInRuntime.SettingItemName = TranslateHelper.Translate("ZALNOVIOSetting.ZalnovioSetting.AutoRunInRuntime");
            autoRunInRuntime.InitSettingValue(zalnovioService.ExternConfig.AotuRunInRuntime);

            // Only the first item has a save action, and it writes both values. The second item
            // saves nothing by itself, but its value is still stored when this action runs.
            vpssettingItem_EnterRuntimeDirectly.SaveConfigAction = () =>
            {
                zalnovioService.ExternConfig.EnterRuntimeDirectly = (bool)vpssettingItem_EnterRuntimeDirectly.SettingValue;
                zalnovioService.ExternConfig.AotuRunInRuntime = (bool)autoRunInRuntime.SettingValue;
            };

            zalnovioSettingSectionViewModel.SettingItems.Add(vpssettingItem_EnterRuntimeDirectly);
            zalnovioSettingSectionViewModel.SettingItems.Add(autoRunInRuntime);

            // This section is keyed by its translated name, unlike the parameter sections.
            sectionViewModels.Add(zalnovioSettingSectionViewModel.SectionName, zalnovioSettingSectionViewModel);
            #endregion

            #region 添加到选择栏
            foreach (KeyValuePair<string, VPSettingSectionViewModel> item in sectionViewModels)
            {
                Sections.Add(item.Value);
            }
            #endregion

            // The Zalnovio section is always added, so a section is always selected here.
            SelectedSection = Sections.FirstOrDefault();
        }
    }
}
