/*
 * Picks a data template from the value of a FormatType enum. Each supported enum value has its own
 * template property, usually assigned where the selector is declared in XAML. Any other value, and
 * any item that is not a FormatType, gets the Empty template.
 */
using DALMELIO.Presentation.ViewModels.AtomSetting.Setting.MultiConverter;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Setting
{
    public class FormatTypeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DoubleToString
        {
            get;
            set;
        }

        public DataTemplate StringToDouble
        {
            get;
            set;
        }

        public DataTemplate BoolToString
        {
            get;
            set;
        }

        public DataTemplate DateTimeToString
        {
            get;
            set;
        }
        public DataTemplate StringToArray
        {
            get;
            set;
        }
        public DataTemplate Empty
        {
            get;
            set;
        }


        /// <summary>
        /// An item of a non-FormatType type, such as a string, skips the switch and falls through
        /// to Empty. A template property that was never assigned makes this return null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is FormatType formatType)
            {
                switch (formatType)
                {
                    case FormatType.DoubleToString:
                        return DoubleToString;

                    case FormatType.StringToDouble:
                        return StringToDouble;

                    case FormatType.BoolToString:
                        return BoolToString;

                    case FormatType.DateTimeToString:
                        return DateTimeToString;
                    case FormatType.StringToArray:
                        return StringToArray;
                    // This covers FormatType values that have no case above.
                    default:
                        return Empty;

                }
            }
            return Empty;
        }

    }
}
