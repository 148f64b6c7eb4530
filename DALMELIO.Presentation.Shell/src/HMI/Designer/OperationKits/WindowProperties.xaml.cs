/*
 * Holds the window properties panel's code-behind and a validation rule for an image path field.
 * The rule accepts null, non-string and empty input. It rejects a non-empty string that does not
 * name an existing file, using a translated message.
 */
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Presentation.ViewModels.HMI.Basic;
using DALMELIO.Services.Zalnovio.HMI.Tools;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer.OperationKits
{
    /// <summary>
    /// Interaction logic for WindowProperties.xaml
    /// </summary>
    public partial class WindowProperties : UserControl
    {
        public WindowProperties()
        {
            InitializeComponent();
        }
    }

    public class InputPathValidationRule :ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is string str)
            {
                if (!string.IsNullOrEmpty(str))
                {
                    // File.Exists is checked against the file system each time validation runs, so
                    // a path can go from valid to invalid if the file is removed.
                    if (!File.Exists(str))
                        return new ValidationResult(false, TranslateHelper.Translate("HMI.Window.ImageNotFound", true, false));
                }
            }
            return ValidationResult.ValidResult;
        }
    }
}
