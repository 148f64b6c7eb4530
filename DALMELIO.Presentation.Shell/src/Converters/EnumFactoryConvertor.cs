using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Presentation.Shell.Converters
{
    /// <summary>Turns an enum value into the element of its <see cref="DataSource"/> that holds it, and back.</summary>
    public class EnumFactoryConvertor : MarkupExtension, IValueConverter
    {
        public IEnumerable DataSource { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DataSource?.OfType<EnumElementVM>().FirstOrDefault(e => Equals(e.Value, value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is EnumElementVM element ? element.Value : Binding.DoNothing;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }

    /// <summary>A binding source that stands for the displayed value itself.</summary>
    public class DisplayValueAdapter : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
