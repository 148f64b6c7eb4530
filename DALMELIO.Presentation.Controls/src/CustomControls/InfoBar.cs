using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.Controls.CustomControls.Enums;

namespace DALMELIO.Presentation.Controls.CustomControls
{
    /// <summary>A tip shown in a bar, whose look follows its severity.</summary>
    public class InfoBar : ContentControl
    {
        public static readonly DependencyProperty SeverityProperty = DependencyProperty.Register(
            nameof(Severity), typeof(InfoBarSeverity), typeof(InfoBar), new PropertyMetadata(InfoBarSeverity.Informational));

        public InfoBarSeverity Severity
        {
            get { return (InfoBarSeverity)GetValue(SeverityProperty); }
            set { SetValue(SeverityProperty, value); }
        }
    }
}
