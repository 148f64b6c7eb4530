/*
 * Chooses which editor template a settings row shows, based on the setting view model's kind and
 * metadata. A folder-picker view model is matched first. Otherwise the value type decides: a
 * string gets a selection template when it has listed choices and an input template when it has
 * none, and a bool always gets BoolDataTemplate. A float picks selection, then range, then plain
 * input, in that order. Any other item or value type returns null, which leaves WPF's default
 * template lookup in place.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.Presentation.Shell.UserControls
{
    public class AppSettingItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// These template properties are assigned by whoever owns the selector; if one is left
        /// unset, SelectTemplate returns null for that case.
        /// </summary>
        public DataTemplate BoolDataTemplate { get; set; }
        public DataTemplate FloatInptDataTemplate { get; set; }
        public DataTemplate FloatSelectDataTemplate { get; set; }
        public DataTemplate FloatRangeDataTemplate { get; set; }
        public DataTemplate StringInptDataTemplate { get; set; }
        public DataTemplate StringSelectDataTemplate { get; set; }

        public DataTemplate SelectFolderDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            VPSettingItemViewModelBase settingItem = item as VPSettingItemViewModelBase;
            if (settingItem != null)
            {
                // This check runs before the value-type checks, so a folder setting gets its own
                // template even if its value type would match a branch below.
                if (settingItem is SelectFolderSettingItemViewModel)
                    return this.SelectFolderDataTemplate;

                if (settingItem.ItemValueType == typeof(string))
                {
                    if (settingItem.StringMetaValues != null && settingItem.StringMetaValues.Count > 0)
                        return this.StringSelectDataTemplate;
                    else
                        return this.StringInptDataTemplate;
                }
                else if (settingItem.ItemValueType == typeof(bool))
                {
                    return this.BoolDataTemplate;
                }
                else if (settingItem.ItemValueType == typeof(float))
                {
                    if (settingItem.FloatMetaValues != null && settingItem.FloatMetaValues.Count > 0)
                        return this.FloatSelectDataTemplate;
                    else if (settingItem.ValStep != 0)
                        return FloatRangeDataTemplate;
                    else
                        return FloatInptDataTemplate;
                }
            }
            return null;
        }
    }
}
