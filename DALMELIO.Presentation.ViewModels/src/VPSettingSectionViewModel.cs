/*
 * Groups setting items under one display name for the settings page. OnClean cleans every item and
 * then empties the list.
 */
using System.Collections.ObjectModel;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels
{
    /// <summary>
    /// 设置分类
    /// </summary>
    public class VPSettingSectionViewModel : ViewModel
    {
        protected override void OnClean()
        {
            SettingItems.Foreach(x => x.Clean());
            SettingItems.Clear();   
        }

        /// <summary>
        /// 具体类别名字
        /// </summary>
        public string SectionName { get; }

        /// <summary>
        /// 具体页面方法
        /// </summary>
        public ObservableCollection<VPSettingItemViewModelBase> SettingItems { get; set; } = new ObservableCollection<VPSettingItemViewModelBase>();

        /// <summary>
        /// The settings view model passes a section name that has already been translated.
        /// </summary>
        public VPSettingSectionViewModel(string section)
        {
            SectionName = section;
        }
    }
}
