/*
 * Chooses a template by comparing the item with type names: "Double", "DateTime" or "Array". Any
 * other item, including null, gets the Empty template.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Setting
{
    public class TypeFormatSelector : DataTemplateSelector
    {
        public DataTemplate FormatDouble
        {
            get;
            set;
        }

        public DataTemplate FormatDateTime
        {
            get;
            set;
        }

        public DataTemplate FormatArray
        {
            get;
            set;
        }

        public DataTemplate Empty
        {
            get;
            set;
        }       

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // Equals is called on the item itself. A string "Double" matches, while a Type
                // object such as typeof(double) does not, because it is not equal to its own name.
                if (item.Equals(typeof(double).Name))
                {
                    return FormatDouble;
                }
                else if (item.Equals(typeof(DateTime).Name))
                {
                    return FormatDateTime;
                }
                else if (item.Equals(typeof(Array).Name))
                {
                    return FormatArray;
                }
            }
            return Empty;
        }


    }
}
