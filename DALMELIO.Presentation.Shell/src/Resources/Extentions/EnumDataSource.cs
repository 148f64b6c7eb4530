using System;
using System.Windows.Markup;
using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Presentation.Shell.Resources.Extentions
{
    /// <summary>The values of an enum, each with its translated description, as a list for XAML.</summary>
    public class EnumDataSource : MarkupExtension
    {
        public EnumDataSource()
        {
        }

        public EnumDataSource(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return EnumElementVM.GetItems(EnumType);
        }
    }
}
