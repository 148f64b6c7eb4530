/*
 * A user control whose code-behind only adds a PermissionText string dependency property for its
 * XAML to display, with a translated default text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace DALMELIO.Presentation.Shell.Common
{
    /// <summary>
    /// Interaction logic for AuthorizeMask.xaml
    /// </summary>
    public partial class AuthorizeMask : UserControl
    {
        /// <summary>
        /// The default is translated once, when the class's static fields are initialized, so it
        /// keeps that language for the rest of the run; setting PermissionText replaces it for one
        /// instance.
        /// </summary>
        public static readonly DependencyProperty PermissionTextProperty =
            DependencyProperty.Register("PermissionText", typeof(string), typeof(AuthorizeMask),
                new PropertyMetadata(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("FreeLicense")));

        public string PermissionText
        {
            get
            {
                return (string)GetValue(PermissionTextProperty);
            }
            set
            {
                SetValue(PermissionTextProperty, value);
            }
        }
        public AuthorizeMask()
        {
            InitializeComponent();
        }
    }
}
