/*
 * Chooses the Manual or Auto data template from a bool item. True gives Manual, false gives Auto,
 * and a null or non-bool item gives no template.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye
{
    public class NavigateExecutingStepTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Both templates are null until assigned, and a null template is what gets returned for
        /// the matching item.
        /// </summary>
        public DataTemplate Auto
        {
            get;set;
        }
        public DataTemplate Manual
        {
            get;set;
        }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Any exception during selection also yields null.
            try
            {
                if(item is null)
                {
                    return null;
                }
                if(!(item is bool bIsManual))
                {
                    return null;
                }
                if (bIsManual == true)
                {
                    return Manual;
                }
                else
                {
                    return Auto;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
