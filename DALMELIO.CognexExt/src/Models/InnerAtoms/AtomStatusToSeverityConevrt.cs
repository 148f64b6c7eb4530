/*
 * Maps an AtomStatus to the InfoBarSeverity used to show a run result: None gives Informational,
 * Succeessful Success, Failed Error and Invalid Warning. Unlike the background converter, unknown
 * statuses, null and values of other types fall back to Informational instead of DoNothing, so the
 * bar always receives a severity. ConvertBack leaves the source unchanged.
 */
using System;
using System.Windows.Data;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.Controls.CustomControls.Enums;

namespace DALMELIO.CognexExt.Models.InnerAtoms
{
    /// <summary>
    /// 用于FacetRun结果中的状态显示转换
    /// </summary>
    class AtomStatusToSeverityConevrt : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is AtomStatus status)
            {
                switch (status)
                {
                    case AtomStatus.None:
                        return InfoBarSeverity.Informational;
                    case AtomStatus.Succeessful:
                        return InfoBarSeverity.Success;
                    case AtomStatus.Failed:
                        return InfoBarSeverity.Error;
                    case AtomStatus.Invalid:
                        return InfoBarSeverity.Warning;
                    default:
                        return InfoBarSeverity.Informational;
                }
            }
            return InfoBarSeverity.Informational;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
